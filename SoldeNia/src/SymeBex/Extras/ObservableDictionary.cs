using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SymeBex.Extras
{
    /// <summary>
    /// A dictionary that tells bound views when entries are set, added, removed or cleared.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public new TValue this[TKey key]
        {
            get => base[key];
            set
            {
                base[key] = value;
                OnChanged();
            }
        }

        public new void Add(TKey key, TValue value)
        {
            base.Add(key, value);
            OnChanged();
        }

        public new bool Remove(TKey key)
        {
            var removed = base.Remove(key);
            if (removed)
                OnChanged();
            return removed;
        }

        public new void Clear()
        {
            base.Clear();
            OnChanged();
        }

        private void OnChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }
}
