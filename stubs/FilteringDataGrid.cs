// Stand-in for the third-party grid Labs.Filtering.FilteringDataGrid: a plain DataGrid.
namespace Labs.Filtering
{
    public class FilteringDataGrid : System.Windows.Controls.DataGrid
    {
    }
}
