using System.Collections.Generic;
using System.Linq;

namespace SoldeNia.Inspector.WPF.UI.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Makes the list hold the given items in the given order, keeping the items it already
        /// holds in place where they still belong, so a bound view changes only where needed.
        /// </summary>
        public static void MakeEqualTo<T>(this IList<T> list, IEnumerable<T> items)
        {
            var target = items.ToList();
            var comparer = EqualityComparer<T>.Default;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (!target.Contains(list[i], comparer))
                    list.RemoveAt(i);
            }
            for (int i = 0; i < target.Count; i++)
            {
                if (i < list.Count && comparer.Equals(list[i], target[i]))
                    continue;
                for (int j = i + 1; j < list.Count; j++)
                {
                    if (comparer.Equals(list[j], target[i]))
                    {
                        list.RemoveAt(j);
                        break;
                    }
                }
                list.Insert(i, target[i]);
            }
            while (list.Count > target.Count)
                list.RemoveAt(list.Count - 1);
        }
    }
}
