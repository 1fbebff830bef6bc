using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Pages;

public partial class GridMode : UserControl
{
    public static readonly DependencyProperty ColumnsProperty;
    public static readonly DependencyProperty RowsProperty;
    /// <summary>
    /// Plain auto-properties, so setting them notifies no binding and leaves RowsProperty and
    /// ColumnsProperty untouched.
    /// </summary>
    public int Rows { get; set; }
    public int Columns { get; set; }
}
