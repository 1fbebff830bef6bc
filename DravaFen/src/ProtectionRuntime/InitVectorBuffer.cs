/*
 * Holds a replaceable byte array that starts as a new 16-byte array. The getter returns that same
 * array, not a copy.
 */
namespace ProtectionRuntime
{
	public class InitVectorBuffer
	{
		private byte[] initVector;

		public byte[] InitVector()
		{
			return initVector;
		}

		public InitVectorBuffer()
		{
			InitVector(new byte[16]);
		}

		public void InitVector(byte[] a)
		{
			initVector = a;
		}
	}
}
