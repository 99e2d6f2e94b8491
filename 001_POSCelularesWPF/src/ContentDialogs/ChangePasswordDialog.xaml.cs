/*
 * Asks for the current password and a new one entered twice. The primary-button handler checks the
 * input and sets args.Cancel to keep the dialog open while ErrorMessage shows the problem. Only
 * when every check passes does it copy the values into CurrentPassword and NewPassword for the
 * caller to read. DataContext is the dialog itself, so the XAML binds directly to ErrorMessage and
 * Error. Any edit in a password box clears the message.
 */
using ModernWpf.Controls;
using POSCelulares_WPF.Internal;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Interaction logic for ChangePasswordDialog.xaml
    /// </summary>
    public partial class ChangePasswordDialog : AppContentDialog, INotifyPropertyChanged
    {
        private string _errorMessage;

        public ChangePasswordDialog()
        {
            InitializeComponent();
            DataContext = this;
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (value != _errorMessage)
                {
                    _errorMessage = value;
                    NotifyPropertyChanged();
                    // Error has no setter and is derived from _errorMessage, so its change must be
                    // announced here or bindings to it would not refresh.
                    NotifyPropertyChanged("Error");
                }
            }
        }

        public bool Error => !Misc.NullOrWhitespace(_errorMessage);

        /// <summary>
        /// Set only by a successful primary click, so they keep their earlier value (initially
        /// null) when the dialog is dismissed another way.
        /// </summary>
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // The checks run in a fixed order: empty fields, then the strength rule, then the
            // confirmation match. The first one that fails sets the message and cancels the close.
            if (Misc.NullOrWhitespace(TextBoxCurrentPassword.Password) || Misc.NullOrWhitespace(TextBoxNewPassword.Password) || Misc.NullOrWhitespace(TextBoxNewPasswordConfirm.Password))
            {
                ErrorMessage = "Completa todos los campos para continuar.";
                args.Cancel = true;
                return;
            }
            else
            {
                // The regex needs a lowercase letter, a digit and 6 to 50 characters in total. For
                // example, "abc123" passes, "ABC123" fails with no lowercase letter, and "abc12"
                // is too short.
                if (!Regex.IsMatch(TextBoxNewPassword.Password, @"^(?=.*[a-z])(?=.*\d).{6,50}$"))
                {
                    ErrorMessage = "La contraseña debe cumplir con los siguientes requisitos:\n" +
                        "- Contener al menos una letra minúscula\n" +
                        "- Contener al menos un número\n" +
                        "- Longitud mínima de 6 caracteres";
                    args.Cancel = true;
                    return;
                }

                if (TextBoxNewPassword.Password != TextBoxNewPasswordConfirm.Password)
                {
                    ErrorMessage = "Las contraseñas no coinciden";
                    args.Cancel = true;
                    return;
                }
            }

            // Reached only when no check cancelled the close.
            CurrentPassword = TextBoxCurrentPassword.Password;
            NewPassword = TextBoxNewPassword.Password;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ClearErrorMessage();
        }

        private void ClearErrorMessage()
        {
            // Skipping the set when there is no message stops a null message from being replaced
            // by an empty string. That would otherwise raise both change notifications on every
            // keystroke.
            if (!Misc.NullOrWhitespace(ErrorMessage))
            {
                ErrorMessage = string.Empty;
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxCurrentPassword.Focus();
        }
    }
}
