/*
 * Keeps the list of event names shown to the user in step with an events service. The whole list
 * is replaced whenever the service raises EventsLoaded. Creating an event adds it locally first
 * and then asks the service to store it. Taking an event asks the service first and then shows a
 * snackbar message naming it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Inspector.WPF.UI.Extensions;
using SoldeNia.Inspector.WPF.UI.Interfaces;
using SoldeNia.Inspector.WPF.UI.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SoldeNia.Inspector.WPF.UI.ViewModels
{
    public class EventsVM : ObservableObject
    {
        public ObservableCollection<string> Events { get; } = new ObservableCollection<string>();
        private readonly IEventsService eventsService;
        private readonly SnackbarService snackbarService;
        private RelayCommand<string> createEventCmd;


        private RelayCommand<string> removeEventCmd;
        private RelayCommand<string> takeEventCmd;

        public EventsVM(IEventsService eventsService, SnackbarService snackbarService)
        {
            this.eventsService = eventsService;
            this.snackbarService = snackbarService;
            // Loaded lists arrive only through this handler; nothing is fetched in the
            // constructor.
            eventsService.EventsLoaded += EventsService_EventsLoaded;
        }

        public RelayCommand<string> CreateEventCmd
        {
            get
            {
                return createEventCmd ??= new RelayCommand<string>(
                    async (e) => { 
                        // The name is added before the service call, so it shows at once while the
                        // service is still working.
                        Events.Add(e);
                        await eventsService.CreateEventAsync(e);
                    }
                );
            }
        }
        public RelayCommand<string> RemoveEventCmd
        {
            get
            {
                return removeEventCmd ??= new RelayCommand<string>(
                    async (e) => { }
                );
            }
        }
        public RelayCommand<string> TakeEventCmd
        {
            get
            {
                return takeEventCmd ??= new RelayCommand<string>(
                    async (e) => {
                        await eventsService.TakeEventAsync(e);
                        // The message is queued only after the service call completes, for example
                        // "Event taken: start".
                        snackbarService.AddMessage("Event taken: " + e);
                    }
                );
            }
        }


        private void EventsService_EventsLoaded(object sender, IEnumerable<string> e)
        {
            // Clear followed by AddRange replaces the list outright rather than merging it, so a
            // load drops any events added locally since the last one.
            Events.Clear();
            Events.AddRange(e);
            RaisePropertyChanged(nameof(Events));
        }
    }
}
