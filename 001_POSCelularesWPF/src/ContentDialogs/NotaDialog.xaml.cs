/*
 * Dialog for creating or editing a note, with a fixed list of colors and a check that the text is
 * not blank. ShowEditAsync swaps in the given note, marks edit mode and calls BeginEdit on it. The
 * Closing handler then calls CancelEdit whenever the dialog closes by anything but the primary
 * button, so edits are undone. The primary button is blocked with an error message while the text
 * is empty or whitespace, and typing clears that message.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ContenDialogResult = ModernWpf.Controls.ContentDialogResult;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for NotaDialog.xaml
    /// </summary>
    public partial class NotaDialog : AppContentDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by ShowEditAsync. When false, closing never calls CancelEdit, so a new note is
        /// left as typed.
        /// </summary>
        bool _isInEdit = false;
        string _errorMessage;

        /// <summary>
        /// The first entry is a named color and the rest are hex color strings, exposed for
        /// binding.
        /// </summary>
        public List<string> AvailableColors { get; set; } = new List<string>()
        {
            "Transparent",
            "#FDCB04",
            "#DA7DB5",
            "#7B599E",
            "#38C6FE",
            "#8E8E8E",
            "#2D822C",
            "#297BCC",
            "#4DDB4B",
            "#FF6A2B",
            "#F1343E"
        };
        /// <summary>
        /// In create mode this is a fresh note that the caller reads after the dialog closes.
        /// </summary>
        public Models.Nota Nota { get; set; } = new Models.Nota();

        public NotaDialog()
        {
            InitializeComponent();
            DataContext = this;
        }

        #region EVENT HANDLERS

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion EVENT HANDLERS

        #region PROPERTIES

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                // Notifies only on an actual change, and also refreshes Error, which is derived
                // from this message.
                if (value != _errorMessage)
                {
                    _errorMessage = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(Error));
                }
            }
        }

        /// <summary>
        /// True when the message has visible text. Setting it to empty or whitespace turns it off.
        /// </summary>
        public bool Error
        {
            get
            {
                return !Internal.Misc.NullOrWhitespace(_errorMessage);
            }
        }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// The note is assigned and announced before BeginEdit, so the bindings edit the same
        /// instance that can later be rolled back.
        /// </summary>
        public new async Task<ContenDialogResult> ShowEditAsync(Models.Nota nota)
        {
            _isInEdit = true;
            Nota = nota;
            NotifyPropertyChanged(nameof(Nota));
            Nota.BeginEdit();

            Title = "Editar nota";

            return await base.ShowAsync();
        }

        #endregion METHODS

        #region CONTROL EVENT HANDLERS

        private void AppContentDialog_PrimaryButtonClick(ModernWpf.Controls.ContentDialog sender, ModernWpf.Controls.ContentDialogButtonClickEventArgs args)
        {
            if (Internal.Misc.NullOrWhitespace(Nota.Texto))
            {
                ErrorMessage = "El texto no puede estar vacío.";
                args.Cancel = true;
            }
        }

        private void AppContentDialog_Closing(ModernWpf.Controls.ContentDialog sender, ModernWpf.Controls.ContentDialogClosingEventArgs args)
        {
            // Any result other than Primary, including None and Secondary, discards the edits.
            if (_isInEdit && args.Result != ContenDialogResult.Primary)
                Nota.CancelEdit();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxTexto.Focus();
            // Places the caret after any existing text, so editing resumes at the end.
            TextBoxTexto.CaretIndex = TextBoxTexto.Text.Length;
        }

        private void TextBoxTexto_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clears the message on the first keystroke after a failed validation.
            if (Error)
                ErrorMessage = string.Empty;
        }

        #endregion CONTROL EVENT HANDLERS
    }
}
