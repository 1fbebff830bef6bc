/*
 * Exposes the shared snackbar service to a view, which can reach the message queue through the
 * SnackbarService property.
 */
using SoldeNia.Inspector.WPF.UI.Services;

namespace SoldeNia.Inspector.WPF.UI.ViewModels
{
    public class SnackbarVM
    {
        public SnackbarVM(SnackbarService snackbarService)
        {
            SnackbarService = snackbarService;
        }

        public SnackbarService SnackbarService { get; }
    }
}
