/*
 * Filter dialog whose DataContext must be a BitacoraViewModel. The reset link empties the text
 * filters and the status selection and unchecks every enable checkbox. The primary button copies
 * the statuses selected in ListViewEstados into the view model's FiltroEstatusValues.
 */
using ModernWpf.Controls;
using POSCelulares_WPF.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for FiltrosBitacoraDialog.xaml
    /// </summary>
    public partial class FiltrosBitacoraDialog : AppContentDialog
    {
        public FiltrosBitacoraDialog()
        {
            InitializeComponent();
        }

        private void HyperlinkReset_Click(object sender, RoutedEventArgs e)
        {
            TextBoxServicio.Text = string.Empty;
            TextBoxMarca.Text = string.Empty;
            TextBoxModelo.Text = string.Empty;
            TextBoxColor.Text = string.Empty;
            TextBoxTipo.Text = string.Empty;
            // The bound controls clear their view model values too; the status list and the
            // filters themselves change only when Aplicar is pressed.
            ListViewEstados.UnselectAll();

            // All six enable checkboxes are cleared, including Estado, which goes with the status
            // list.
            CheckBoxServicio.IsChecked = false;
            CheckBoxMarca.IsChecked = false;
            CheckBoxModelo.IsChecked = false;
            CheckBoxColor.IsChecked = false;
            CheckBoxTipo.IsChecked = false;
            CheckBoxEstado.IsChecked = false;
        }

        private void AppContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            if (DataContext is BitacoraViewModel vieModel)
            {
                // Clearing before AddRange replaces the stored statuses rather than merging them.
                // With no rows selected, the list ends up empty.
                vieModel.FiltroEstatusValues.Clear();
                // List items are KeyValuePair<Estatus, string>, and only the Estatus key is kept.
                vieModel.FiltroEstatusValues.AddRange(ListViewEstados.SelectedItems.Cast<KeyValuePair<Estatus, string>>().Select(x => x.Key));
            }
            else
            {
                // Any other DataContext throws here rather than closing with the filters
                // unchanged.
                throw new Exception("Wrong DataContext");
            }
        }
    }
}
