using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// A message to the server: the command first, then the values in order. Strings carry their
/// length before them (2 bytes, 4 for writeLongAcii).
/// </summary>
public class OutBounMessage
{
	private string cmd;

	private MemoryStream stream = new MemoryStream();

	private BinaryWriter w;

	public OutBounMessage(string cmd)
	{
		this.cmd = cmd;
		w = new BinaryWriter(stream);
	}

	public void addHead()
	{
		writeAcii(cmd);
	}

	public void writeAcii(string s)
	{
		byte[] b = Encoding.ASCII.GetBytes(s);
		w.Write((ushort)b.Length);
		w.Write(b);
	}

	public void writeLongAcii(string s)
	{
		byte[] b = Encoding.ASCII.GetBytes(s);
		w.Write(b.Length);
		w.Write(b);
	}

	public void writeString(string s)
	{
		byte[] b = Encoding.UTF8.GetBytes(s);
		w.Write((ushort)b.Length);
		w.Write(b);
	}

	public void writeByte(int v) => w.Write((byte)v);

	public void writeShort(int v) => w.Write((short)v);

	public void writeInt(int v) => w.Write(v);

	public void writeLong(long v) => w.Write(v);

	public byte[] getReq() => stream.ToArray();

	/// <summary>
	/// What goes on the socket: a flag byte saying whether the rest is deflated.
	/// </summary>
	public static byte[] pack(byte[] req, bool isCompres)
	{
		MemoryStream ms = new MemoryStream();
		ms.WriteByte((byte)(isCompres ? 1 : 0));
		if (isCompres)
		{
			using (DeflateStream d = new DeflateStream(ms, CompressionLevel.Fastest))
			{
				d.Write(req);
			}
		}
		else
		{
			ms.Write(req);
		}
		return ms.ToArray();
	}
}
