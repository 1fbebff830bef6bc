/*
 * A mutable bool box that is false at construction and is read and written through GetFlag and
 * SetFlag.
 */
namespace ProtectionRuntime
{
	public class FlagHolder
	{
		private bool flag;

		public FlagHolder()
		{
			SetFlag(false);
		}

		public void SetFlag(bool a)
		{
			flag = a;
		}

		public bool GetFlag()
		{
			return flag;
		}
	}
}
