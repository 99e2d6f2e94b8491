/*
 * Shows a modal licence message and lets the user copy this device's identifier to the clipboard.
 * The window plays a system beep when it opens.
 */
using System.Media;
using System.Windows;

namespace POSCelulares_WPF.Windows;

public partial class ExpiredLicenceWindow : System.ComponentModel.INotifyPropertyChanged
{
    private string _mensaje;

    public string Mensaje
    {
        get => _mensaje;
        set
        {
            _mensaje = value;
            // Raising the change lets the bound text follow values set after construction, such as
            // the one set by the object initializer in Show.
            NotifyPropertyChanged(nameof(Mensaje));
        }
    }

    public ExpiredLicenceWindow()
    {
        InitializeComponent();
        // The window binds to itself, so Mensaje and Title come from this instance.
        this.DataContext = this;
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") 
        => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

    public static void Show(Window owner, string msg, string title)
    {
        // ShowDialog blocks the caller until the user closes the window.
        new ExpiredLicenceWindow {Owner = owner, Mensaje = msg, Title = title}.ShowDialog();
    }

    private void ButtonCopyDeviceId_Click(object sender, RoutedEventArgs e)
    {
        Clipboard.SetText(((App)Application.Current).DeviceId);
        MessageBox.Show("Copiado al portapapeles.");
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        SystemSounds.Beep.Play();
    }
}
