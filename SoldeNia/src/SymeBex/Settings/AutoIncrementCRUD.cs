using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SymeBex.Settings
{
    /// <summary>
    /// The stored objects of one type, whose int [PrimaryKey] is handed out on Create as one more
    /// than the highest stored.
    /// </summary>
    public class AutoIncrementCRUD<T>
    {
        private readonly ICRUD crud;
        private readonly PropertyInfo key = typeof(T).GetProperties().First(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);

        public AutoIncrementCRUD(ICRUD crud)
        {
            this.crud = crud;
        }

        public T Create(T item)
        {
            key.SetValue(item, ReadAll().Select(i => (int)key.GetValue(i)).DefaultIfEmpty(0).Max() + 1);
            crud.Update(item);
            return item;
        }

        public IEnumerable<T> ReadAll() => crud.ReadAll<T>();

        public void Update(T item) => crud.Update(item);

        public void Delete(T item) => crud.Delete(item);
    }
}
