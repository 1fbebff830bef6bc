/*
 * Exposes a fixed set of priority videos to a WPF view, along with the currently chosen video and
 * a preview flag that only its two commands can change; both setters go through Set, so bindings
 * get change notifications.
 */
using System.Collections.Generic;
using SymeBex.Interfaces;
using DravaFen.Features;
using SymeBex.FenreRia.Models;
using DravaFen;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Services
{
    public class PriorityVideoService : ObservableObject
    {
        private bool isAnyStarted;

        private bool isPreviewing;

        private PriorityVideo priorityVideo;

        private RelayCommand<PriorityVideo> setPriorityVideoCmd;

        private RelayCommand toggleIsPreviewingCmd;

        public PriorityVideoService(IEnumerable<PriorityVideo> videos)
        {
            Videos = videos;
        }

        /// <summary>
        /// Created on first access and reused afterwards; each execution flips the preview flag.
        /// </summary>
        public RelayCommand ToggleIsPreviewingCmd => toggleIsPreviewingCmd ??= new RelayCommand(() => { IsPreviewing = !IsPreviewing; });

        public bool IsAnyStarted => isAnyStarted;

        public bool IsPreviewing
        {
            get => isPreviewing;
            private set => Set(ref isPreviewing, value);
        }

        /// <summary>
        /// Executing with a parameter makes it the current video; a null parameter clears the
        /// selection.
        /// </summary>
        public RelayCommand<PriorityVideo> SetPriorityVideoCmd =>
            setPriorityVideoCmd ??= new RelayCommand<PriorityVideo>(v => { PriorityVideo = v; });

        public PriorityVideo PriorityVideo
        {
            get => priorityVideo;
            private set => Set(ref priorityVideo, value);
        }

        public IEnumerable<PriorityVideo> Videos
        {
            get;
        }
    }
}
