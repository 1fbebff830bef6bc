namespace FendeTix
{
    using System.Windows;

    /// <summary>
    /// The licence tool's window over a LicenseVM. Once shown, it offers to create a virtual licence container
    /// when the computer has none.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var vm = new LicenseVM();
            DataContext = vm;
            Loaded += (sender, e) => vm.PromptCreateContainer();
        }
    }
}
