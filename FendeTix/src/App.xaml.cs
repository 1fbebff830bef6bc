namespace FendeTix
{
    using System.Windows;

    /// <summary>
    /// Lógica de interacción para App
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// The main window opens from StartupUri in App.xaml, not from code here.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }
    }
}
