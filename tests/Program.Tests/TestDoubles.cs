using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MPLATFORMLib;
using SoldeNia.Standard.Interfaces;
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
    /// Runs the action at once; the WPF command refresh it may end with (CommandManager, in
    /// PresentationCore) is not there headless, and only that is let go.
    /// </summary>
    internal class HeadlessDispatcher : IDispatcher
    {
        public void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (FileNotFoundException ex) when (ex.FileName?.StartsWith("PresentationCore") == true)
            {
            }
        }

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
    }

    /// <summary>
    /// Keeps what it is given in memory: JsonCRUD reads every member of a RecentInspection, whose
    /// thumbnail is a WPF type.
    /// </summary>
    internal class MemoryCRUD : ICRUD
    {
        private readonly List<object> items = new List<object>();

        public IEnumerable<T> ReadAll<T>() => items.OfType<T>().ToList();
        public void Update<T>(T item) => items.Add(item);
        public void Delete<T>(T item) => items.Remove(item);
    }
}
