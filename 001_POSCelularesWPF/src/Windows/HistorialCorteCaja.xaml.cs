/*
 * Shows the cash-register cut for a chosen past date inside a modal window. MostrarFecha builds
 * the window, sets the date on the embedded corteCaja control and shows it through the owning
 * MainWindow. Loading then prepares the control's data while a busy window is displayed. The date
 * has to be set before the window loads, because preparation runs when the window loads.
 */
using System;
using System.Windows;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Windows;

public partial class HistorialCorteCaja : System.ComponentModel.INotifyPropertyChanged
{
    public HistorialCorteCaja(Window owner)
    {
        Owner = owner;
        InitializeComponent();
        this.DataContext = this;
        // The owner must be a MainWindow, because it is cast here and again in MostrarFecha.
        corteCaja.MainWindow = (MainWindow)owner;
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") 
        => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

    private DateTime _fechaHistorial;

    public DateTime FechaHistorial
    {
        get => _fechaHistorial;
        set
        {
            _fechaHistorial = value;
            NotifyPropertyChanged();
        }
    }
    public static void MostrarFecha(Window owner,  DateTime date)
    {
        var window = new HistorialCorteCaja(owner);
        // Setting Fecha before the window is shown means PrepareAsync in the load handler sees the
        // requested date.
        window.corteCaja.Fecha = date;
        ((MainWindow)owner).ShowWindowAsDialog(window);
    }

    private async void MetroWindow_Loaded(object sender, RoutedEventArgs e)
    {
        await this.DoWithBusyWindow(async () =>
        {
            // The data is prepared after the window has loaded, wrapped in the busy indicator so
            // the user sees progress.
            await corteCaja.PrepareAsync();
        });
    }
}
