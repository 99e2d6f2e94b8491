/*
 * Collects how many barcode copies to print, starting at 1, and whether to include the price,
 * which starts on. Both are exposed as notifying properties. The primary button refuses to close
 * the dialog while the copy count is not positive. The copies box gets focus once the panel loads.
 */
using ModernWpf.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for ImprimirBarcodeDialog.xaml
    /// </summary>
    public partial class ImprimirBarcodeDialog : AppContentDialog, INotifyPropertyChanged
    {
        private int _copies = 1;
        private bool _incluirPrecioBarcode = true;

        public ImprimirBarcodeDialog()
        {
            InitializeComponent();
        }

        public int Copies
        {
            get { return _copies; }
            set
            {
                // Both setters notify on every assignment, even when the value has not changed.
                _copies = value;
                NotifyPropertyChanged();
            }
        }

        public bool IncluirPrecioBarcode
        {
            get { return _incluirPrecioBarcode; }
            set
            {
                _incluirPrecioBarcode = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void AppContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // Copies of 0 or -2 keep the dialog open with no message, while 3 lets it close.
            args.Cancel = Copies <= 0;
        }

        private void SimpleStackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            NumberBoxCopies.Focus();
        }
    }
}
