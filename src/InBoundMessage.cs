using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// A message from the server, read in the layout that OutBounMessage writes.
/// </summary>
public class InBoundMessage
{
	public string cmd;

	private BinaryReader r;

	public InBoundMessage(byte[] data)
	{
		r = new BinaryReader(new MemoryStream(data));
		cmd = readAscii();
	}

	public static InBoundMessage unpack(byte[] frame)
	{
		Stream s = new MemoryStream(frame, 1, frame.Length - 1);
		if (frame[0] == 1)
		{
			s = new DeflateStream(s, CompressionMode.Decompress);
		}
		MemoryStream ms = new MemoryStream();
		s.CopyTo(ms);
		return new InBoundMessage(ms.ToArray());
	}

	public long readLong() => r.ReadInt64();

	public int readInt() => r.ReadInt32();

	public short readShort() => r.ReadInt16();

	public sbyte readByte() => r.ReadSByte();

	public string readAscii() => Encoding.ASCII.GetString(r.ReadBytes(r.ReadUInt16()));

	public string readLongAscii() => Encoding.ASCII.GetString(r.ReadBytes(r.ReadInt32()));

	public string readString(bool converUTF8 = true) => Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));

	/// <summary>
	/// A count, then that many strings, joined one a line.
	/// </summary>
	public string readStrings(bool allowEmpty = false)
	{
		List<string> list = new List<string>();
		for (int n = readShort(); n > 0; n--)
		{
			string s = readString();
			if (allowEmpty || s.Length > 0)
			{
				list.Add(s);
			}
		}
		return string.Join("\n", list);
	}
}
