/*
 * Holds a swappable key array that starts as a new 64-byte array and is returned by reference.
 */
namespace ProtectionRuntime
{
	public class KeyBuffer
	{
		private byte[] key;

		public byte[] Key()
		{
			return key;
		}

		public KeyBuffer()
		{
			Key(new byte[64]);
		}

		public void Key(byte[] a)
		{
			key = a;
		}
	}
}
