namespace SoldeNia.Standard.Interfaces
{
    public interface IId
    {
        int Id { get; }
    }
}
