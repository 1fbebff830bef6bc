namespace SoldeNia.Standard.Interfaces
{
    public interface IContainer<T>
    {
        void Add(T item);

        void Remove(T item);
    }
}
