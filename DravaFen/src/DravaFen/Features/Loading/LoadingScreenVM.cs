using GalaSoft.MvvmLight;

namespace DravaFen.Features.Loading
{
    /// <summary>
    /// The loading screen a transitioner shows, built with its configuration.
    /// </summary>
    public class LoadingScreenVM : ObservableObject
    {
        public LoadingScreenVM(LoadingScreenConfiguration configuration)
        {
            Configuration = configuration;
        }

        public LoadingScreenConfiguration Configuration { get; }
    }
}
