/*
 * Shows a modal dialog for creating or editing a Usuario bound to this instance. When the primary
 * button is pressed it validates the input, and the first rule that fails sets a message and
 * cancels the close. Creating asks for a name, username, password and confirmation. ShowEditAsync
 * switches to edit mode, begins an edit on the passed user and removes both password boxes, so
 * only name and username are checked. The closing handler cancels the edit only when the dialog
 * closes with no result, and typing in any box clears the message.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.ContentDialogs;

public partial class UserDialog : AppContentDialog, INotifyPropertyChanged
{
    private bool _isEditMode;

    private string? _errorMessage;

    public UserDialog()
    {
        // Create mode starts from the default user built by the model.
        Usuario = Usuario.CreateDefault();

        InitializeComponent();

        DataContext = this;
    }

    public string? ErrorMessage
    {
        get => _errorMessage;
        set
        {
            if (value != _errorMessage)
            {
                _errorMessage = value;

                NotifyPropertyChanged(nameof(ErrorMessage));
                NotifyPropertyChanged(nameof(Error));
            }
        }
    }

    public bool Error => !_errorMessage.NullOrWhitespace(trim: false);

    public Usuario Usuario { get; set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new(propertyName));
    }

    public Task<ContentDialogResult> ShowEditAsync(Usuario usuario)
    {
        _isEditMode = true;

        Usuario = usuario;
        // Raised so the bindings switch from the default user to the one passed in.
        NotifyPropertyChanged(nameof(Usuario));
        Usuario.BeginEdit();

        // Editing does not touch the password, so its two boxes are taken out of the panel.
        StackPanelControls.Children.Remove(TextBoxPassword);
        StackPanelControls.Children.Remove(TextBoxPasswordConfirm);

        Title = "Editar usuario";

        return ShowAsync();
    }

    private void ContentDialog_PrimaryButtonClick(ModernWpf.Controls.ContentDialog sender,
        ContentDialogButtonClickEventArgs args)
    {
        if (!_isEditMode)
        {
            // PasswordBox.Password cannot be data-bound in WPF, so its value is copied into the
            // model here, ahead of the pattern check on it.
            Usuario.Password = TextBoxPassword.Password;

            if (TextBoxNombre.Text.NullOrWhitespace(trim: false) ||
                TextBoxUsername.Text.NullOrWhitespace(trim: false) ||
                TextBoxPassword.Password.NullOrWhitespace(trim: false) ||
                TextBoxPasswordConfirm.Password.NullOrWhitespace(trim: false))
            {
                ErrorMessage = "Completa todos los campos para continuar";
                args.Cancel = true;

                return;
            }

            // Needs 3 to 50 characters, each one a letter, a digit or one of the listed symbols.
            // For example, "ab" fails on length.
            if (!Regex.IsMatch(Usuario.Username, @"^[A-Za-z0-9-\._@+]{3,50}$"))
            {
                ErrorMessage = "El nombre de usuario debe tener una longuitud mínima de 3 caracteres y solo acepta letras, números y símbolos  (-@_+.)";
                args.Cancel = true;

                return;
            }

            // The lookaheads demand at least one lowercase letter and one digit anywhere, followed
            // by 6 to 50 characters of anything. For example, "abc123" passes and "ABC123" fails
            // for lack of a lowercase letter.
            if (!Regex.IsMatch(Usuario.Password, @"^(?=.*[a-z])(?=.*\d).{6,50}$"))
            {
                ErrorMessage = "La contraseña debe cumplir con los siguientes requisitos:\n" +
                    "- Contener al menos una letra minúscula\n" +
                    "- Contener al menos un número\n" +
                    "- Longitud mínima de 6 caracteres";

                args.Cancel = true;

                return;
            }

            // Checked only after the pattern check, so a mismatch is reported last.
            if (Usuario.Password != TextBoxPasswordConfirm.Password)
            {
                ErrorMessage = "Las contraseñas no coinciden";
                args.Cancel = true;

                return;
            }
        }
        else
        {
            if (TextBoxNombre.Text.NullOrWhitespace(trim: false) ||
                TextBoxUsername.Text.NullOrWhitespace(trim: false))
            {
                ErrorMessage = "Completa todos los campos para continuar";
                args.Cancel = true;

                return;
            }

            if (!Regex.IsMatch(Usuario.Username, @"^[A-Za-z0-9-\._@+]{3,50}$"))
            {
                ErrorMessage = "El nombre de usuario debe tener una longuitud mínima de 3 caracteres y solo acepta letras, números y símbolos  (-@_+.)";
                args.Cancel = true;
            }
        }
    }

    private void ContentDialog_Closing(ModernWpf.Controls.ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        // Only a close with no result undoes the edit. A Primary or Secondary result leaves the
        // edited user as it is.
        if (_isEditMode && args.Result == ContentDialogResult.None)
        {
            Usuario.CancelEdit();
        }
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        ClearErrorMessage();
    }

    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        // PasswordBox raises PasswordChanged rather than TextChanged, so it needs its own handler
        // to clear the message.
        ClearErrorMessage();
    }

    private void ClearErrorMessage()
    {
        if (!ErrorMessage.NullOrWhitespace(trim: false))
        {
            ErrorMessage = string.Empty;
        }
    }

    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
        TextBoxNombre.Focus();

        TextBoxNombre.CaretIndex = TextBoxNombre.Text.Length;
    }
}
