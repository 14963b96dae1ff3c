// Stand-in for the Extensions.Data xxHash library: 32-bit xxHash, computed by System.IO.Hashing.
namespace Extensions.Data
{
	public static class XXHash
	{
		public static uint XXH32 (byte[] buf, int offset, int len, uint seed)
		{
			return System.IO.Hashing.XxHash32.HashToUInt32(new System.ReadOnlySpan<byte>(buf, offset, len), unchecked((int)seed));
		}
	}
}
