using SoldeNia.Inspector.WPF.UI.Views;
using System.Runtime;

using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Inspector
{
    public partial class MultiFramegrabService
    {
        private readonly IEnumerable<IInspectionFramegrabService> framegrabServices;
        private RelayCommand? takeFramegrabCmd;
        /// <summary>
        /// The command is created on first read and reused after that; the task returned by
        /// TakeFramegrabAsync is discarded, so callers are not told when grabs finish or fail.
        /// </summary>
        public RelayCommand TakeFrameGrabCmd => takeFramegrabCmd ??= new RelayCommand(() => TakeFramegrabAsync());
    }
}
