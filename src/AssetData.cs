using System;
using System.Linq;

namespace TabTale
{
	/// <summary>
	/// Represents an asset that was downloaded from the server
	/// </summary>
	public class AssetData : ICloneable
	{
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string id;

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public AssetType type;

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string value;

		public AssetData()
		{
			
		}

		public AssetData(string id, AssetType type, string value)
		{
			this.id = id;
			this.type = type;
			this.value = value;
		}

		/// <summary>
		/// Copies field by field. Reassigning a field on the copy leaves the original unchanged.
		/// </summary>
		public object Clone()
		{
			AssetData result = new AssetData();
			result.id = id;
			result.type = type;
			result.value = value;
			return result;
		}

		public override string ToString ()
		{
			return string.Format ("[AssetData: Id={0}, Type={1}, Value={2}]", id, type, value);
		}
	}
}
