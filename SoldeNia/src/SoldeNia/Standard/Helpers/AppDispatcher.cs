/*
 * Runs delegates on the WPF application's dispatcher thread: directly when the caller is already
 * on that thread, otherwise through Dispatcher.Invoke, which waits for the call to finish. A null
 * delegate does nothing.
 */
using SymeBex.Interfaces;
using System;
using System.Windows;
using System.Windows.Threading;

namespace SoldeNia.Standard.Helpers
{
    public class AppDispatcher : IDispatcher
    {
        public T Invoke<T>(Func<T> func)
        {
            if (func == null)
            {
                return default;
            }

            if (Application.Current?.Dispatcher?.CheckAccess() is true)
            {
                return func();
            }
            else
            {
                return Application.Current.Dispatcher.Invoke(func);
            }
        }

        public void Invoke(Action action)
        {
            if (action is null)
            {
                return;
            }

            if (Application.Current?.Dispatcher?.CheckAccess() is true)
            {
                action();
            }
            else
            {
                // When there is no current Application, the action is skipped without running.
                Application.Current?.Dispatcher?.Invoke(action);
            }
        }
    }
}
