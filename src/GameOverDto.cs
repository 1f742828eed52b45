/*
 * Message that carries one int score, written and read as four little-endian bytes.
 */
using System.IO;

namespace TabTale
{
	public class GameOverDto : BaseDto
	{
		public int    score;

	    protected override void DoSerialize(BinaryWriter writer)
	    {
	        writer.Write(score);
	    }

	    protected override void DoDesserialize(BinaryReader reader)
	    {
	        score  = reader.ReadInt32();
	    }
	}
}
