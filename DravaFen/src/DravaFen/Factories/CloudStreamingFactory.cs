using System.Collections.Generic;
using DravaFen.ViewModels;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Models;

namespace DravaFen.Factories
{
    public static class CloudStreamingFactory
    {
        /// <summary>
        /// Closure state that holds the streamers and the view model for lambdas in this factory.
        /// </summary>
        private sealed class StreamerContext
        {
            public SymeBex.FenreRia.Interfaces.ISoldeNiaStream[] streamers;
            public SoldeNiaMultiStreamingVM multiVM;

            internal IEnumerable<SymeBex.FenreRia.Interfaces.ISoldeNiaStream> GetStreamers()
            {
                return streamers;
            }

            internal SoldeNiaMultiStreamingVM GetMultiStreamingVM()
            {
                return multiVM;
            }
        }
    }
}
