using System.Collections.Generic;

namespace SoldeNia.Standard.Interfaces
{
    /// <summary>
    /// A store of objects told apart by their type and their [PrimaryKey] property.
    /// </summary>
    public interface ICRUD
    {
        IEnumerable<T> ReadAll<T>();

        void Update<T>(T item);

        void Delete<T>(T item);
    }
}
