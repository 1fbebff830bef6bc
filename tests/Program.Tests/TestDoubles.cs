using System;
using System.Drawing;
using System.Threading.Tasks;
using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using SymeBex.Interfaces;

namespace Program.Tests
{
    /// <summary>
    /// Runs the action at once on the calling thread (AppDispatcher needs a WPF Application).
    /// </summary>
    internal class InlineDispatcher : IDispatcher
    {
        public void Invoke(Action action) => action();
        public T Invoke<T>(Func<T> func) => func();
    }

    /// <summary>
    /// An input that is already started on the given SDK object.
    /// </summary>
    internal class StartedInput : IPreviewInput
    {
        private readonly IMObject source;

        public StartedInput(IMObject source) => this.source = source;

        public event EventHandler<bool?> IsStartedChanged;

        public bool? IsStarted => true;
        public IMObject GetMObject() => source;
        public Size GetResolution() => Size.Empty;
        public Task StartAsync() => Task.CompletedTask;
        public Task StopAsync() => Task.CompletedTask;

        /// <summary>
        /// Reports a (re)start, as an input does when it comes up.
        /// </summary>
        public void RaiseStarted() => IsStartedChanged?.Invoke(this, true);
    }
}
