using System.IO;

/// <summary>
/// A memory stream over an existing receive buffer, so packets can be read where they landed.
/// </summary>
public class ReadMemoryStream : MemoryStream
{
	public ReadMemoryStream(byte[] buffer) : base(buffer)
	{
	}
}
