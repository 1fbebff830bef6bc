using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Pages;

public partial class GridMode : UserControl
{
    public GridMode()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(nameof(Columns), typeof(int), typeof(GridMode));
    public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(nameof(Rows), typeof(int), typeof(GridMode));
    /// <summary>
    /// 0 (the default) lets the grid work out the rows or columns from the number of channels.
    /// </summary>
    public int Rows
    {
        get => (int)GetValue(RowsProperty);
        set => SetValue(RowsProperty, value);
    }
    public int Columns
    {
        get => (int)GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }
}
