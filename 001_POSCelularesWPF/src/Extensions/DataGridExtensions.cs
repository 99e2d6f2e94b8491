/*
 * Adds DataGrid helpers that resize columns to their current content and re-run sorting and
 * filtering on the grid's default collection view.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace POSCelulares_WPF.Extensions
{
    public static class DataGridExtensions
    {
        public static void FitColumnsToContent(this DataGrid dataGrid)
        {
            foreach (var column in dataGrid.Columns) {
                var oldWidth = column.Width;
                // Shrinking to zero and forcing a layout pass before restoring the old width makes
                // auto-sized columns measure again.
                column.Width = 0;
                dataGrid.UpdateLayout();
                column.Width = oldWidth;
            }
        }

        public static void RefreshViewSource(this DataGrid dataGrid)
        {
            CollectionViewSource.GetDefaultView(dataGrid.ItemsSource).Refresh();
        }
    }
}
