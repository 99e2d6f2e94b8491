/*
 * Code-behind for a settings tab that manages three printable coupons held by the bound
 * Configuracion. Upload handlers let the user pick a JPEG and load it into the matching coupon.
 * Print handlers wrap the coupon in a PrintableCupon and print it only when printing is enabled;
 * otherwise they show a notice through the main window's notifier. Clear handlers replace a coupon
 * slot with a fresh numbered Cupon. Every handler reaches its coupon through
 * ConfiguracionDataContext, so the control's DataContext must be a Configuracion before any button
 * is used.
 */
using Microsoft.Win32;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Printable;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ToastNotifications.Messages;

namespace POSCelulares_WPF.UserControls
{
    /// <summary>
    /// Interaction logic for ConfiguracionTabImpresion.xaml
    /// </summary>
    public partial class ConfiguracionTabImpresion : UserControl
    {
        public Configuracion ConfiguracionDataContext
        {
            get
            {
                // A DataContext of any other type makes this cast throw InvalidCastException.
                return (Configuracion)this.DataContext;
            }
        }

        public ConfiguracionTabImpresion()
        {
            InitializeComponent();
        }



        private void ButtonUploadCupon1_Click(object sender, RoutedEventArgs e)
        {
            OpenCuponImageFile(ConfiguracionDataContext.Cupon1);
        }

        private void ButtonUploadCupon2_Click(object sender, RoutedEventArgs e)
        {
            OpenCuponImageFile(ConfiguracionDataContext.Cupon2);
        }

        private void ButtonUploadCupon3_Click(object sender, RoutedEventArgs e)
        {
            OpenCuponImageFile(ConfiguracionDataContext.Cupon3);
        }

        private void OpenCuponImageFile(Cupon cupon)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "Imagen (*.jpg;*.jpeg)|*.jpg;*.jpeg",
                Multiselect = false,
            };

            // ShowDialog yields false or null on cancel, and GetValueOrDefault turns null into
            // false, so cancelling leaves the coupon unchanged.
            bool? result = openFileDialog.ShowDialog();
            try
            {
                if (result.GetValueOrDefault())
                {
                    string fileName = openFileDialog.FileName;
                    // The converter decodes the file through its URI; a file it cannot decode
                    // throws NotSupportedException, which skips the flag below and leaves the
                    // previous image in place.
                    cupon.Image = (BitmapSource)new ImageSourceConverter().ConvertFrom(new Uri(fileName));
                    cupon.NewImageSelected = true;
                }
            }
            catch (NotSupportedException)
            {
                MessageBox.Show("El archivo seleccionado no es un tipo de imagen válido.",
                    "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ButtonPrintCupon1_Click(object sender, RoutedEventArgs e)
        {
            PrintCupon(ConfiguracionDataContext.Cupon1);
        }

        private void ButtonPrintCupon2_Click(object sender, RoutedEventArgs e)
        {
            PrintCupon(ConfiguracionDataContext.Cupon2);
        }

        private void ButtonPrintCupon3_Click(object sender, RoutedEventArgs e)
        {
            PrintCupon(ConfiguracionDataContext.Cupon3);
        }

        private void PrintCupon(Cupon cupon)
        {
            var printable = new PrintableCupon(cupon);
            // PrintablesHelper decides from the printable whether coupon printing is switched on,
            // so a disabled setting never reaches the printer.
            if (PrintablesHelper.IsPrintingEnabled(printable))
            {
                printable.Print();
            }
            else
            {
                ConfiguracionDataContext.MainWindow.Notifier.ShowInformation(
                    "La impresión de cupones está desactivada. Verifica la configuración de impresión.");
            }
        }

        private void ButtonClearCupon1_Click(object sender, RoutedEventArgs e)
        {
            // Clearing swaps in a new Cupon instead of resetting fields; the constructor number
            // matches the slot, as 2 and 3 do below.
            ConfiguracionDataContext.Cupon1 = new Cupon(1);
        }

        private void ButtonClearCupon2_Click(object sender, RoutedEventArgs e)
        {
            ConfiguracionDataContext.Cupon2 = new Cupon(2);
        }

        private void ButtonClearCupon3_Click(object sender, RoutedEventArgs e)
        {
            ConfiguracionDataContext.Cupon3 = new Cupon(3);
        }
    }
}
