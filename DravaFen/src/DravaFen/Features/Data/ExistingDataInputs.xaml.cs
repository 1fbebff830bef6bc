/*
 * A user control with two bindable dependency properties: IO, a string that is empty by default,
 * and ShowTitle, a bool that is true by default; the CLR wrappers only read and write through
 * GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravaFen.Features.Data
{
	/// <summary>
	/// Interaction logic for ExistingDataInputs.xaml
	/// </summary>
	public partial class ExistingDataInputs : UserControl
	{
		public ExistingDataInputs()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Registered under the name "IO", which the wrapper property below shares, so XAML that
		/// sets IO sets this property.
		/// </summary>
		public static readonly DependencyProperty IOProperty = DependencyProperty.Register("IO", typeof(string), typeof(ExistingDataInputs), new PropertyMetadata(string.Empty));
		public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register("ShowTitle", typeof(bool), typeof(ExistingDataInputs), new PropertyMetadata(true));
		public bool ShowTitle { get => (bool)GetValue(ShowTitleProperty); set => SetValue(ShowTitleProperty, value); }
		public string IO { get => (string)GetValue(IOProperty); set => SetValue(IOProperty, value); }
	}
}
