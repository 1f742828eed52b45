/*
 * Turns a message object into a byte array and back. Serialize and Desserialize own the stream,
 * reader and writer, while subclasses override only the two hooks, which must read fields in the
 * same order they write them.
 */
using System.IO;

namespace TabTale
{
	public class BaseDto
	{
	    /// <summary>
	    /// The writer is disposed before ToArray so that any buffered bytes reach the stream, and a
	    /// plain BaseDto gives an empty array.
	    /// </summary>
	    public byte[] Serialize()
	    {
	        using (var stream = new MemoryStream())
	        {
	            using (var writer = new BinaryWriter(stream))
	            {
	                DoSerialize(writer);
	            }
	            return stream.ToArray();
	        }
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
	    }

	    protected virtual void DoSerialize(BinaryWriter writer)
	    {
	    }

	    protected virtual void DoDesserialize(BinaryReader reader)
	    {
	    }
	}
}
