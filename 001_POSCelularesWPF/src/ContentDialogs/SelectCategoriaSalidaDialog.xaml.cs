using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ModernWpf.Controls;

using POSCelulares_WPF.Models;

using MivoRio.Persistence.Common.Enums.dbo;

using ComboBox = System.Windows.Controls.ComboBox;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for SelectCategoriaSalidaDialog.xaml
    /// </summary>
    public partial class SelectCategoriaSalidaDialog : AppContentDialog
    {
        #region Constructors

        public SelectCategoriaSalidaDialog()
        {
            // Starts empty so the binding has a list even when the parameterless constructor is
            // used.
            this.Categorias = [];

            this.InitializeComponent();

            this.DataContext = this;
        }

        public SelectCategoriaSalidaDialog(IEnumerable<CategoriaSalida> categoriaSalidas)
            : this()
        {
            // Cancelled and removed (Baja) categories are hidden and the rest sorted by
            // description. This runs after InitializeComponent and Categorias raises no change
            // notice, so DataContext is set again for the binding to read this list.
            this.Categorias = [.. categoriaSalidas.Where(x => x.Estatus != Estatus.Cancelado && x.Estatus != Estatus.Baja).OrderBy(x => x.Descripcion)];
            this.DataContext = null;
            this.DataContext = this;
        }

        #endregion

        #region Properties

        public List<CategoriaSalida> Categorias { get; }

        public CategoriaSalida? SelectedCategoria { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Selection is set on open, not in the constructor, so a SelectedCategoria assigned by the
        /// caller after construction is respected. With no preset, the first category is chosen, or
        /// none if the list is empty.
        /// </summary>
        private void AppContentDialog_Opened(ContentDialog sender, ContentDialogOpenedEventArgs args)
        {
            // Asignando la categoria seleccionada...
            this.ComboBoxCategorias.SelectedItem = this.SelectedCategoria ?? this.Categorias.FirstOrDefault();
        }

        #endregion
    }
}
