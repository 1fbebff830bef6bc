using GalaSoft.MvvmLight;
using System;

namespace SoldeNia.Core.Desktop.Services
{
    /// <summary>
    /// Holds the view model an area of a window shows; a view binds to CurrentViewModel.
    /// </summary>
    public class TransitionerService : ObservableObject
    {
        private object currentViewModel;

        public object CurrentViewModel
        {
            get => currentViewModel;
            set => Set(nameof(CurrentViewModel), ref currentViewModel, value);
        }

        /// <summary>
        /// Shows a new view model of the given type, built with the parameter when one is given,
        /// and returns the one shown before.
        /// </summary>
        public object TransitionToViewModel(Type viewModelType, object parameter = null)
        {
            var previous = CurrentViewModel;
            CurrentViewModel = parameter == null
                ? Activator.CreateInstance(viewModelType)
                : Activator.CreateInstance(viewModelType, parameter);
            return previous;
        }
    }
}
