using System.Threading.Tasks;
using ModernWpf.Controls;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Base of the app's dialogs. Set Owner (ModernWpf's) to show the dialog over that window;
    /// without it the dialog shows over the active window.
    /// </summary>
    public class AppContentDialog : ContentDialog
    {
        /// <summary>
        /// ModernWpf allows one open dialog per window, so a dialog opened while another is shown
        /// (App.Current.ActiveContentDialog) hides that one first, and the hidden dialog's
        /// ShowAsync ends with ContentDialogResult.None.
        /// </summary>
        public new async Task<ContentDialogResult> ShowAsync()
        {
            App.Current.ActiveContentDialog?.Hide();
            App.Current.ActiveContentDialog = this;
            try
            {
                return await base.ShowAsync();
            }
            finally
            {
                if (App.Current.ActiveContentDialog == this)
                    App.Current.ActiveContentDialog = null;
            }
        }
    }
}
