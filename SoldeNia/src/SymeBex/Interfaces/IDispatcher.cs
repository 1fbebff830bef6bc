using System;

namespace SymeBex.Interfaces
{
    /// <summary>
    /// Runs work on the thread that owns the UI.
    /// </summary>
    public interface IDispatcher
    {
        void Invoke(Action action);

        T Invoke<T>(Func<T> func);
    }
}
