/*
 * A mutable int box that is zero at construction and is read and written through GetIndex and
 * SetIndex.
 */
namespace ProtectionRuntime
{
	public class IndexHolder
	{
		private int index;

		public int GetIndex()
		{
			return index;
		}

		public void SetIndex(int a)
		{
			index = a;
		}

		public IndexHolder()
		{
			SetIndex(0);
		}
	}
}
