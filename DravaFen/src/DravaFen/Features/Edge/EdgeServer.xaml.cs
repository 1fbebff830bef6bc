/*
 * A user control whose code only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace DravaFen.Features.Edge {
	public partial class EdgeServer : UserControl {
		public EdgeServer( ) {
			InitializeComponent( );
		}
	}
}
