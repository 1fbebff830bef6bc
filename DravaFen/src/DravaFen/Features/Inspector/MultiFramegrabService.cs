/*
 * Fans framegrab work out over a set of inspection framegrab services: SetDirectory points each
 * one at the same folder, and TakeFramegrabAsync starts a still on each and completes when all
 * finish. An empty set completes at once. The command wraps the same call for binding.
 */
using SoldeNia.Inspector.WPF.UI.Views;
using System.Runtime;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Inspector
{
    public partial class MultiFramegrabService
    {
        private readonly IEnumerable<IInspectionFramegrabService> framegrabServices;
        private RelayCommand? takeFramegrabCmd;

        public MultiFramegrabService(IEnumerable<IInspectionFramegrabService> framegrabServices)
        {
            // The sequence is stored as given and enumerated again on every call.
            this.framegrabServices = framegrabServices;
        }

        /// <summary>
        /// The folder every channel saves its stills into.
        /// </summary>
        public void SetDirectory(DirectoryInfo directory)
        {
            foreach (var service in framegrabServices)
            {
                service.Directory = directory;
            }
        }

        /// <summary>
        /// Takes a still on every channel at once.
        /// </summary>
        public Task TakeFramegrabAsync() => Task.WhenAll(framegrabServices.Select(s => s.TakeFramegrabAsync()));
        /// <summary>
        /// Created on first read and cached; the command starts the grabs without awaiting them.
        /// </summary>
        public RelayCommand TakeFrameGrabCmd => takeFramegrabCmd ??= new RelayCommand(() => TakeFramegrabAsync());
    }
}
