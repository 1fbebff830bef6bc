using System.Windows.Data;

namespace DravaFen.Features.Rayfin;

public partial class GridRowConverter : IValueConverter
{
}
