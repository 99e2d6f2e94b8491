/*
 * Shows a modal dialog for creating or editing a Tecnico. Its fields bind to this instance, and
 * the primary button cannot close it while the name box is blank. For editing, ShowEditAsync swaps
 * in the given technician and begins an edit on it. The closing handler cancels that edit whenever
 * the dialog closes through anything other than the primary button. Typing in a box clears the
 * error text.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.ContentDialogs;

public partial class TecnicoDialog : AppContentDialog, INotifyPropertyChanged
{
    /// <summary>
    /// Starts as a blank technician for the create case, and ShowEditAsync replaces it.
    /// </summary>
    public Tecnico Tecnico { get; set; } = new();

    private bool _isEditMode;

    private string? _errorMessage;

    public TecnicoDialog()
    {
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

    /// <summary>
    /// True when there is a message to show. It has no setter, so ErrorMessage raises its change
    /// notice as well.
    /// </summary>
    public bool Error => !_errorMessage.NullOrWhitespace(trim: false);

    public event PropertyChangedEventHandler? PropertyChanged;

    public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new(propertyName));
    }

    public Task<ContentDialogResult> ShowEditAsync(Tecnico tecnico)
    {
        _isEditMode = true;

        Tecnico = tecnico;
        // Raised so the bindings leave the blank technician and read the one passed in.
        NotifyPropertyChanged(nameof(Tecnico));
        Tecnico.BeginEdit();

        Title = "Editar técnico";

        return ShowAsync();
    }

    private void ContentDialog_PrimaryButtonClick(ModernWpf.Controls.ContentDialog sender,
        ContentDialogButtonClickEventArgs args)
    {
        if (TextBoxNombre.Text.NullOrWhitespace(trim: false))
        {
            ErrorMessage = "El nombre no puede estar vacío";
            // Cancelling keeps the dialog open so the message can be read and the name corrected.
            args.Cancel = true;
        }
    }

    private void ContentDialog_Closing(ModernWpf.Controls.ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        // Any result other than Primary undoes the edit begun in ShowEditAsync. In create mode no
        // edit was begun, so nothing is undone.
        if (_isEditMode && args.Result != ContentDialogResult.Primary)
        {
            Tecnico.CancelEdit();
        }
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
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

        // Puts the caret after any existing text, which matters when an already filled name is
        // being edited.
        TextBoxNombre.CaretIndex = TextBoxNombre.Text.Length;
    }
}
