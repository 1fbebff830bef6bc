using System.Collections.Specialized;
using GalaSoft.MvvmLight;

namespace SoldeNia.Core.Desktop.Extensions
{
    public static class ObservableObjectExtensions
    {
        /// <summary>
        /// Raises PropertyChanged for propertyName whenever the collection held in that property
        /// changes, so bindings to the property refresh.
        /// </summary>
        public static void NotifyWhenCollectionChanges<T>(this ObservableObject observable, string propertyName)
        {
            var collection = (INotifyCollectionChanged)observable.GetType().GetProperty(propertyName).GetValue(observable);
            collection.CollectionChanged += (_, __) => observable.RaisePropertyChanged(propertyName);
        }
    }
}
