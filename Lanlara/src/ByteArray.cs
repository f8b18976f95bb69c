/*
 * Collects written bytes in an in-memory stream through a BinaryWriter and hands them back as one
 * array.
 */
using System.IO;

public class ByteArray
{
	MemoryStream stream;
	BinaryWriter writer;

	public ByteArray()
	{
		stream = new MemoryStream ();
		writer = new BinaryWriter (stream);
	}

	public void writeByte(byte value)
	{
		writer.Write (value);
	}

	public byte[] GetAllBytes()
	{
		byte[] bytes = new byte[stream.Length];

		// Writing leaves the position at the end, so the stream is rewound before reading.
		stream.Position = 0;
		stream.Read (bytes, 0, bytes.Length);

		return bytes;
	}
}
