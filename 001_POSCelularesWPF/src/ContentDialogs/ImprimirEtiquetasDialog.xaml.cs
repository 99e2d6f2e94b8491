/*
 * Lets the user fill in a custom label, preview it, and print several copies of it, each tied to a
 * folio from the API. The label has a title, a price and five rows, each with a left and a right
 * text. The row properties write straight into the Etiqueta model's lists and reject any edit that
 * would push a row's combined length past the limit. On load, a template saved in the settings is
 * reapplied if the save flag is set. The primary button only opens a preview. The secondary button
 * saves the label and the flag, then prints Copies times, registering each copy and warning when
 * the returned folio differs from the printed one.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Printable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Lógica de interacción para ImprimirEtiquetasDialog.xaml
    /// </summary>
    public partial class ImprimirEtiquetasDialog : AppContentDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// Limit on the combined length of a row's left and right text. A 10-character left text
        /// leaves room for at most 14 characters on the right.
        /// </summary>
        const int _maxRenglonLength = 24;

        /// <summary>
        /// App-wide settings store, read on load and written by the secondary button before
        /// printing.
        /// </summary>
        protected Internal.TallerSettings Settings
        {
            get
            {
                return App.Current.TallerSettings;
            }
        }

        short _copies = 1;
        bool _saveAsTemplate;
        /// <summary>
        /// Starts with five empty strings per side so the row properties can read by fixed index 0
        /// to 4. Any label assigned to Etiqueta needs at least five entries on each side, or those
        /// getters throw.
        /// </summary>
        Models.ContenidoEtiqueta _etiquetaPersonalizada = new Models.ContenidoEtiqueta()
        {
            RenglonesIzquierda = new List<string>() { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty },
            RenglonesDerecha = new List<string>() { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty },
        };

        /// <summary>
        /// The dialog is its own binding source, so the XAML binds directly to the row properties,
        /// Copies and SaveAsTemplate.
        /// </summary>
        public ImprimirEtiquetasDialog()
        {
            InitializeComponent();
            DataContext = this;
        }

        #region EVENT HANDLERS

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion EVENT HANDLERS

        #region PROPERTIES

        public bool SaveAsTemplate
        {
            get
            {
                return _saveAsTemplate;
            }
            set
            {
                _saveAsTemplate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Used as the print loop's upper bound, so zero or a negative value prints nothing and
        /// saves only the settings.
        /// </summary>
        public short Copies
        {
            get
            {
                return _copies;
            }
            set
            {
                _copies = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Replacing the label raises a notification only for Etiqueta, not for the row properties,
        /// even though they read from whichever instance is current.
        /// </summary>
        public Models.ContenidoEtiqueta Etiqueta
        {
            get
            {
                return _etiquetaPersonalizada;
            }
            set
            {
                _etiquetaPersonalizada = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// All ten row properties follow this pattern. Null becomes empty. The value is stored only
        /// if its length plus the opposite side's current length is at most _maxRenglonLength.
        /// Otherwise the assignment is dropped without notification, and the old text stays.
        /// </summary>
        public string PrimerRenglonIzquierda
        {
            get
            {
                return Etiqueta.RenglonesIzquierda[0];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                // Example: with a 14-character right text, a 12-character left value totals 26,
                // which is over 24, so it is rejected.
                if ((value.Length + PrimerRenglonDerecha.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesIzquierda[0] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string PrimerRenglonDerecha
        {
            get
            {
                return Etiqueta.RenglonesDerecha[0];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((PrimerRenglonIzquierda.Length + value.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesDerecha[0] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string SegundoRenglonIzquierda
        {
            get
            {
                return Etiqueta.RenglonesIzquierda[1];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((value.Length + SegundoRenglonDerecha.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesIzquierda[1] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string SegundoRenglonDerecha
        {
            get
            {
                return Etiqueta.RenglonesDerecha[1];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((SegundoRenglonIzquierda.Length + value.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesDerecha[1] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string TercerRenglonIzquierda
        {
            get
            {
                return Etiqueta.RenglonesIzquierda[2];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((value.Length + TercerRenglonDerecha.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesIzquierda[2] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string TercerRenglonDerecha
        {
            get
            {
                return Etiqueta.RenglonesDerecha[2];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((TercerRenglonIzquierda.Length + value.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesDerecha[2] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string CuartoRenglonIzquierda
        {
            get
            {
                return Etiqueta.RenglonesIzquierda[3];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((value.Length + CuartoRenglonDerecha.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesIzquierda[3] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string CuartoRenglonDerecha
        {
            get
            {
                return Etiqueta.RenglonesDerecha[3];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((CuartoRenglonIzquierda.Length + value.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesDerecha[3] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string QuintoRenglonIzquierda
        {
            get
            {
                return Etiqueta.RenglonesIzquierda[4];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((value.Length + QuintoRenglonDerecha.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesIzquierda[4] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string QuintoRenglonDerecha
        {
            get
            {
                return Etiqueta.RenglonesDerecha[4];
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                if ((QuintoRenglonIzquierda.Length + value.Length) <= _maxRenglonLength)
                {
                    Etiqueta.RenglonesDerecha[4] = value;
                    NotifyPropertyChanged();
                }
            }
        }

        #endregion PROPERTIES

        #region CONTROL EVENT HANDLERS

        /// <summary>
        /// Reapplies the saved template only when the stored flag is true.
        /// </summary>
        private void AppContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing flag reads as null, and GetValueOrDefault turns that into false, so
            // nothing is loaded.
            SaveAsTemplate = Settings.ReadBoolean("GuardarEtiquetaPersonalizada").GetValueOrDefault();

            if (SaveAsTemplate)
            {
                // The values pass through the length-checked setters. While the right side is
                // still empty, a left row longer than 24 characters is dropped.
                Models.ContenidoEtiqueta personalizada = JsonHelper.Deserialize<Models.ContenidoEtiqueta>(Settings.ReadString("EtiquetaPersonalizadaJson"));

                Etiqueta.Titulo = personalizada.Titulo;
                PrimerRenglonIzquierda = personalizada.RenglonesIzquierda[0];
                SegundoRenglonIzquierda = personalizada.RenglonesIzquierda[1];
                TercerRenglonIzquierda = personalizada.RenglonesIzquierda[2];
                CuartoRenglonIzquierda = personalizada.RenglonesIzquierda[3];
                QuintoRenglonIzquierda = personalizada.RenglonesIzquierda[4];
                Etiqueta.Precio = personalizada.Precio;

                // Title and price were written straight onto the model. Reassigning the same
                // instance raises a notification so bindings on the label re-read those values.
                Etiqueta = Etiqueta;
            }
        }

        /// <summary>
        /// Preview only: nothing is printed or registered here.
        /// </summary>
        private async void AppContentDialog_PrimaryButtonClick(ModernWpf.Controls.ContentDialog sender, ModernWpf.Controls.ContentDialogButtonClickEventArgs args)
        {
            // Cancelling keeps the dialog open after the preview window is closed.
            args.Cancel = true;

            // Reads the folio shown in the preview without inserting a record.
            int folio = await App.PriveNiaApi.Etiquetas.GetCurrentFolio();

            using EtiquetaCustom document = new EtiquetaCustom(Etiqueta, folio);
            using PrintPreviewDialog preview = new PrintPreviewDialog()
            {
                Document = document,
                UseAntiAlias = true,
            };
            // Modal, so the document and the preview window are disposed only after the user
            // closes it.
            preview.ShowDialog();
        }

        /// <summary>
        /// Settings are saved before any copy is printed, so the template and flag persist even if
        /// printing later throws.
        /// </summary>
        private async void AppContentDialog_SecondaryButtonClick(ModernWpf.Controls.ContentDialog sender, ModernWpf.Controls.ContentDialogButtonClickEventArgs args)
        {
            string json = JsonHelper.Serialize(Etiqueta);
            Settings.Write("EtiquetaPersonalizadaJson", json);
            Settings.Write("GuardarEtiquetaPersonalizada", SaveAsTemplate);
            await Settings.Save();

            // Each copy reads the folio, prints, registers the label through Insert, then compares
            // the folio returned by Insert with the printed one.
            for (int i = 0; i < Copies; i++)
            {
                // Read again for every copy, after the previous copy's Insert has run.
                int folio = await App.PriveNiaApi.Etiquetas.GetCurrentFolio();

                EtiquetaCustom document = new EtiquetaCustom(Etiqueta, folio);
                document.Print();
                int nuevoFolio = await App.PriveNiaApi.Etiquetas.Insert(new Models.EtiquetaPersonalizada { Contenido = Etiqueta });

                // A mismatch only shows a warning; the loop continues with the next copy.
                if (folio != nuevoFolio)
                {
                    System.Windows.MessageBox.Show("El folio impreso no coincide con el folio generado.", "ADVERTENCIA");
                }

                // Waits 200 ms before starting the next copy.
                await Task.Delay(200);
            }
        }

        #endregion CONTROL EVENT HANDLERS
    }
}
