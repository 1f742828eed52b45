using System.IO;

namespace TabTale
{
	public class BaseDto
	{
	    /// <summary>
	    /// The output is only what DoSerialize writes, with no header or type tag, so the reader
	    /// must already know the message type.
	    /// </summary>
	    public byte[] Serialize()
	    {
	        byte[] data;
	        using (var stream = new MemoryStream())
	        {
	            using (var writer = new BinaryWriter(stream))
	            {
	                DoSerialize(writer);
	            }
	            // MemoryStream.ToArray still works after the writer has closed the stream.
	            data = stream.ToArray();
	        }

	        return data;
	    }

	    public void Desserialize(byte[] data)
	    {
	        using (var stream = new MemoryStream(data))
	        {
	            using (var reader = new BinaryReader(stream))
	            {
	                DoDesserialize(reader);
	            }
	        }

	        return;
	    }

	    protected virtual void DoSerialize(BinaryWriter writer)
	    {
	        return;
	    }

	    protected virtual void DoDesserialize(BinaryReader reader)
	    {
	        return;
	    }
	}
}
