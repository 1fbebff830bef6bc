using System.Windows.Controls;
using SoldeNia.Core.Features.Connector;

namespace DravaFen.Features.Edge {
	public partial class EdgeServer : UserControl {
	}
}
