namespace SymeBex.Interfaces
{
    public interface ILoader<TOut, TIn>
    {
        TOut Load(TIn source);
    }
}
