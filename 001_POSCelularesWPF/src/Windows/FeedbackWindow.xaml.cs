/*
 * Shows a dialog that collects either user feedback or an error report, with optional image
 * attachments, and sends it by email through a Correo instance. MostrarError sets the dialog up
 * for an exception, shows it modally and can then shut the application down. The combo box
 * selection decides the mail destination, and attached image paths live only in ListBoxFiles until
 * sending, when they are copied into _nombreArchivos. EnviarClick builds the message from the
 * comments, the exception text and gathered device info, sends it, and closes the window whether
 * the send worked or failed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Windows
{
    public partial class FeedbackWindow
    {
        // Nombre de los archivos
        private readonly List<string> _nombreArchivos = new List<string>();

        // Correo a enviar
        private readonly Correo _correo = new Correo();


        public FeedbackWindow()
        {
            InitializeComponent();
            // Binding against the window itself lets the XAML read properties such as
            // IsExceptionReport directly.
            DataContext = this;
        }


        public Exception ReportedException { get; set; }

        public object[] InspectionableObjects { get; set; }

        /// <summary>
        /// A non-null exception makes the comments optional in EnviarClick and appends the
        /// exception to the sent message.
        /// </summary>
        public bool IsExceptionReport => ReportedException != null;

        public static void MostrarError(Window ownerWindow, Exception ex, bool closeAfter = true, params object[] inspectionableObjects)
        {
            // Index 0 maps to Correo.Tipo.Errores in ComboBox_SelectionChanged, and collapsing the
            // combo box keeps the user from switching an error report to suggestions.
            FeedbackWindow dialog = new FeedbackWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = ownerWindow,
                ReportedException = ex,
                InspectionableObjects = inspectionableObjects,

                ComboBoxFeedbackOption =
                {
                    SelectedIndex = 0,
                    Visibility = Visibility.Collapsed
                },

                TextBlockHeader =
                {
                    Visibility = Visibility.Collapsed
                },

                TextBlockHeaderError =
                {
                    Visibility = Visibility.Visible
                },

                TextBlockExceptionDetails =
                {
                    Text = ex.GetType().Name + ": " + ex.Message,
                    Visibility = Visibility.Visible
                },
            };

            dialog.TextBoxComentarios.SetValue(
                ModernWpf.Controls.Primitives.ControlHelper.HeaderProperty,
                "Comentarios adicionales acerca del error"
            );

            // ShowDialog blocks until the window closes, so the shutdown below runs only after the
            // user sends or dismisses the report.
            dialog.ShowDialog();

            if (closeAfter)
            {
                if (ownerWindow is MainWindow)
                {
                    ownerWindow.Tag = 0;
                }

                // With the default closeAfter of true, every reported error ends the application
                // once the dialog closes.
                Application.Current.Shutdown();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any index other than 0 or 1 leaves the current destination unchanged.
            if (ComboBoxFeedbackOption.SelectedIndex == 0)
            {
                _correo.Destino = Correo.Tipo.Errores;
            }
            else if (ComboBoxFeedbackOption.SelectedIndex == 1)
            {
                _correo.Destino = Correo.Tipo.Sugerencias;
            }
        }

        private void lb_archivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListBoxFiles.SelectedItem != null)
            {
                ButtonBorrar.Visibility = Visibility.Visible;

                string path = ListBoxFiles.SelectedItem.ToString();

                // The list items are full paths from OpenFileDialog, so they form valid absolute
                // file URIs for the preview.
                FilePreview.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(path));
                TextBlockFilePath.Text = System.IO.Path.GetFileName(path);
            }
            else
            {
                ButtonBorrar.Visibility = Visibility.Collapsed;

                // Resetea la imagen
                FilePreview.Source = null;
            }
        }

        private void AgregarImagenClick(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog abrirArchivo = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Imágenes (*.png;*.jpg)|*.png;*.jpg",
                Multiselect = true
            };

            // A failure while showing the dialog or adding files is reported to the user as an
            // invalid image.
            try
            {
                if (abrirArchivo.ShowDialog() == true)
                {
                    // Loops through all of the selected files
                    foreach (string file in abrirArchivo.FileNames)
                    {
                        ListBoxFiles.Items.Add(file);
                        ListBoxFiles.Visibility = Visibility.Visible;
                        TextBlockFilePath.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("El archivo seleccionado no es un tipo de imagen válido", "ERROR",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void BorrarClick(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so the button does nothing to the list
            // in that case.
            if (ListBoxFiles.SelectedIndex >= 0)
            {
                ListBoxFiles.Items.RemoveAt(ListBoxFiles.SelectedIndex);
            }

            // With no attachments left, the list and the file-name label are hidden and the label
            // text is cleared.
            if (ListBoxFiles.Items.Count == 0)
            {
                ListBoxFiles.Visibility = Visibility.Hidden;
                TextBlockFilePath.Text = string.Empty;
                TextBlockFilePath.Visibility = Visibility.Hidden;
            }
        }

        private async void EnviarClick(object sender, RoutedEventArgs e)
        {
            // The combo text is empty until an option is chosen; comments are mandatory only for
            // plain feedback, not for exception reports.
            if (string.IsNullOrWhiteSpace(ComboBoxFeedbackOption.Text) ||
                !IsExceptionReport && string.IsNullOrWhiteSpace(TextBoxComentarios.Text))
            {
                MessageBox.Show(
                    "Completa la información requerida para continuar.",
                    "Campos obligatorios",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error
                );

                return;
            }

            // Paths are gathered only at send time, so files added or removed earlier are
            // reflected exactly.
            foreach (object item in ListBoxFiles.Items)
            {
                _nombreArchivos.Add(item.ToString());
            }

            string mensaje = TextBoxComentarios.Text;

            if (IsExceptionReport)
            {
                // Exception.ToString includes the type, message, inner exceptions and stack trace,
                // not just the message shown in the header.
                mensaje += "\n\nEXCEPTION:\n" + ReportedException;
            }

            FeedbackInfo feedbackInfo = FeedbackInfo.Gather();
            feedbackInfo.InspectionableObjects = InspectionableObjects;

            mensaje += "\n\nDEVICE_INFO:\n" + feedbackInfo;

            try
            {
                // The overlay and disabled, blurred panel stop the user from editing the form
                // while the await below keeps the UI thread free.
                LoadingRing.IsActive = true;
                LoadingGrid.Visibility = Visibility.Visible;

                ContentPanel.IsEnabled = false;
                ContentPanel.Effect = new BlurEffect();

                await _correo.EnviarAsync(mensaje, _nombreArchivos);

                LoadingRing.IsActive = false;
                LoadingGrid.Visibility = Visibility.Collapsed;

                MessageBox.Show("Tus comentarios han sido enviados, gracias.", "Enviado", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception exc)
            {
                MessageBox.Show("No se pudo enviar el correo.\nDETALLES: " + exc.Message, "ERROR",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The window closes after success or failure alike, so the loading overlay is not
                // reset on the error path.
                Close();
            }
        }
    }
}
