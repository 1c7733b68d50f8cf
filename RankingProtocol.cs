using System;
using System.IO;
using System.Text;

/// <summary>
/// Wire format shared with the friend-ranking server: a 4-byte header (ushort length including
/// the header, ushort command) and a little-endian body. Kept free of UnityEngine so the server
/// stand-in can compile it too.
/// </summary>
public static class RankingProtocol
{
	public const int RANKING_HEADER_SIZE = 4;

	public enum Command : ushort
	{
		FRS_CS_CONNECT = 1,
		FRS_SC_CONNECT,
		FRS_CS_FRIEND_LIST,
		FRS_SC_FRIEND_LIST,
		FRS_CS_UPDATE_FRIEND_INFO,
		FRS_SC_UPDATE_FRIEND_INFO,
		FRS_CS_RANK_FACEBOOK,
		FRS_SC_RANK_FACEBOOK,
	}

	// BinaryWriter and BinaryReader are little-endian on every platform.
	public static void WriteShort(BinaryWriter bw, short value)
	{
		bw.Write(value);
	}

	public static void WriteInt(BinaryWriter bw, int value)
	{
		bw.Write(value);
	}

	public static void WriteLong(BinaryWriter bw, long value)
	{
		bw.Write(value);
	}

	public static short ReadShort(BinaryReader br)
	{
		return br.ReadInt16();
	}

	public static int ReadInt(BinaryReader br)
	{
		return br.ReadInt32();
	}

	public static long ReadLong(BinaryReader br)
	{
		return br.ReadInt64();
	}

	/// <summary>
	/// Writes exactly width bytes: the UTF-8 bytes of value, cut at width or padded with zeros.
	/// </summary>
	public static void WriteString(BinaryWriter bw, string value, int width)
	{
		byte[] field = new byte[width];
		if (value != null)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			Array.Copy(bytes, field, Math.Min(bytes.Length, width));
		}
		bw.Write(field);
	}
}
