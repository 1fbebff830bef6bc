/*
 * A user control whose code-behind only loads its XAML and adds one bindable boolean, OpensFolder,
 * backed by a dependency property.
 */
using SoldeNia.Core.Features.Client;
using SymeBex.Settings;
using Microsoft.Win32;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class ProjectSummary : UserControl
    {
        public ProjectSummary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is registered with a default of false, so OpensFolder reads false until
        /// XAML, a binding or the setter assigns it.
        /// </summary>
        public static readonly DependencyProperty OpensFolderProperty = DependencyProperty.Register("OpensFolder", typeof(bool), typeof(ProjectSummary),
            new UIPropertyMetadata(false));

        public bool OpensFolder
        {
            get { return (bool)GetValue(OpensFolderProperty); }
            set { SetValue(OpensFolderProperty, value); }
        }

    }
}
