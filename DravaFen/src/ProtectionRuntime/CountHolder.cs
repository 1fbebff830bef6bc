/*
 * A mutable int box that starts at zero and is read and written through GetCount and SetCount.
 */
namespace ProtectionRuntime
{
	public class CountHolder
	{
		private int count;

		public CountHolder()
		{
			SetCount(0);
		}

		public void SetCount(int a)
		{
			count = a;
		}

		public int GetCount()
		{
			return count;
		}
	}
}
