using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SoldeNia.Standard.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Makes the collection hold exactly items, in their order, keeping the elements it
        /// already has so bound views only see the changes.
        /// </summary>
        public static void MakeEqualTo<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            var target = items.ToList();
            for (int i = collection.Count - 1; i >= 0; i--)
            {
                if (!target.Contains(collection[i]))
                {
                    collection.RemoveAt(i);
                }
            }

            for (int i = 0; i < target.Count; i++)
            {
                int found = -1;
                for (int j = i; j < collection.Count && found < 0; j++)
                {
                    if (EqualityComparer<T>.Default.Equals(collection[j], target[i]))
                    {
                        found = j;
                    }
                }

                if (found < 0)
                {
                    collection.Insert(i, target[i]);
                }
                else if (found != i)
                {
                    collection.Move(found, i);
                }
            }

            while (collection.Count > target.Count)
            {
                collection.RemoveAt(collection.Count - 1);
            }
        }

        /// <summary>
        /// Replaces the list's elements in place with items.
        /// </summary>
        public static void SetElementsTo<T>(this List<T> list, IEnumerable<T> items)
        {
            var newItems = items.ToList();
            list.Clear();
            list.AddRange(newItems);
        }
    }
}
