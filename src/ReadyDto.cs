/*
 * Message that carries one int level, written and read as four bytes.
 */
using System.IO;

namespace TabTale
{
	public class ReadyDto : BaseDto
	{
		public int    level;

	    protected override void DoSerialize(BinaryWriter writer)
	    {
	        writer.Write(level);
	    }

	    protected override void DoDesserialize(BinaryReader reader)
	    {
	        level  = reader.ReadInt32();
	    }
	}
}
