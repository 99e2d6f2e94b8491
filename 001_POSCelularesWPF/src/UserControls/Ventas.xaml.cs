/*
 * A WPF point-of-sale screen that builds the current sale through dialogs and keeps all sale state
 * in a VentasViewModel taken from the application's service provider. Articles, log folios and
 * clients are picked from collections owned by other screens, reached through MainWindow, so
 * MainWindow must be set before PrepareAsync or any handler runs. Function keys are routed to the
 * matching buttons. Charging saves the sale through the view model, then reloads inventory and
 * clients behind a busy window, and it also handles printer errors.
 */
using CSharpFunctionalExtensions;
using Microsoft.Extensions.DependencyInjection;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ToastNotifications.Messages;

namespace POSCelulares_WPF.UserControls;

public partial class Ventas : UserControl, IMainMenuItem
{
    public Ventas()
    {
        ViewModel = App.Current.ServiceProvider.GetRequiredService<VentasViewModel>();
        // DataContext is assigned before InitializeComponent, so XAML bindings resolve against the
        // view model as soon as they are created.
        DataContext = ViewModel;
        InitializeComponent();
    }

    public VentasViewModel ViewModel { get; set; }
    /// <summary>
    /// Has no storage of its own and reads and writes the view model's CorteCaja, so the control
    /// and the view model always share one value.
    /// </summary>
    public CorteCaja CorteCaja
    {
        get => ViewModel.CorteCaja;
        set => ViewModel.CorteCaja = value;
    }
    public MainWindow MainWindow { get; set; }
    public bool CanGoBack { get; set; }
    public string DisplayName => ViewModel.DisplayName;
    public string Glyph => ViewModel.Glyph;
    public Task GoBack() => Task.CompletedTask;
    /// <summary>
    /// Only F1–F4, F6 and F12 do anything, by simulating a click on the button with the same role;
    /// F5 and every other key are ignored.
    /// </summary>
    public Task OnKeyDown(Key key)
    {
        switch (key)
        {
            case Key.F1: Misc.PerformClick(ButtonAgregarArticulo); break;
            case Key.F2: Misc.PerformClick(ButtonAgregarFolioBitacora); break;
            case Key.F3: Misc.PerformClick(ButtonAgregarEntradaLibre); break;
            case Key.F4: Misc.PerformClick(ButtonSeleccionarCliente); break;
            case Key.F6: Misc.PerformClick(ButtonAgregarDescuento); break;
            case Key.F12: Misc.PerformClick(ButtonCobrar); break;
            case Key.F5: break;
            default:
                break;
        }

        return Task.CompletedTask;
    }

    public async Task PrepareAsync()
    {
        // The cash session is copied from MainWindow before the view model prepares, so the view
        // model's PrepareAsync already sees it.
        CorteCaja = MainWindow.CorteCaja;

        await ViewModel.PrepareAsync();
    }

    private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e)
    {
    }

    private void ButtonRemoverItem_Click(object sender, RoutedEventArgs e)
    {
        // The row's button carries its VentaListItem as DataContext; a click whose original source
        // is not a Button leaves the list unchanged.
        if (e.OriginalSource is Button dep && dep.DataContext is VentaListItem item)
        {
            ViewModel.Items.Remove(item);
        }
    }

    private async void ButtonAgregarArticulo_Click(object sender, RoutedEventArgs e)
    {
        // This query is deferred, so it lists whatever inventory articles are in the cart when the
        // dialog enumerates it.
        var addedItems = ViewModel.Items.Where(x => x.Kind == VentaItemKind.ArticuloInventario).Select(x => (Articulo)x.Item);
        var dialog = new VentaAgregarArticuloDialog(addedItems, MainWindow.Inventario.ViewModel.ArticulosCollection);
        await dialog.ShowAsync();
        // The dialog's button result is ignored; a non-null selection alone adds the article.
        if (dialog.ArticuloSeleccionado != null)
        {
            ViewModel.AddArticulo(dialog.ArticuloSeleccionado);
        }
    }

    private async void ButtonAgregarFolioBitacora_Click(object sender, RoutedEventArgs e)
    {
        var addedItems = ViewModel.Items.Where(x => x.Kind == VentaItemKind.FolioBitacora).Select(x => (FolioBitacora)x.Item);
        var dialog = new VentaAgregarFolioBitacoraDialog(addedItems, MainWindow.Bitacora.ViewModel.FolioBitacoraCollection);
        await dialog.ShowAsync();
        if (dialog.FolioBitacoraSeleccionado != null)
        {
            ViewModel.AddFolioBitacora(dialog.FolioBitacoraSeleccionado);
        }
    }

    private async void ButtonAgregarEntradaLibre_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new VentaAgregarEntradaLibreDialog();
        var res = await dialog.ShowAsync();
        // Unlike the article and folio dialogs, this entry is added only when the primary button
        // closed the dialog.
        if (res == ModernWpf.Controls.ContentDialogResult.Primary && dialog.EntradaLibre != null)
        {
            ViewModel.AddEntradaLibre(dialog.EntradaLibre);
        }
    }

    private async void ButtonSeleccionarCliente_Click(object sender, RoutedEventArgs e)
    {
        var clientes = MainWindow.Clientes.ViewModel.ClientesCollection;
        var dialog = new VentaSeleccionarClienteDialog(clientes);
        await dialog.ShowAsync();
        if (dialog.ClienteSeleccionado != null)
        {
            ViewModel.ClienteArticulos = dialog.ClienteSeleccionado;
        }
    }

    /// <summary>
    /// Setting the client to null drops the selection that ButtonSeleccionarCliente set.
    /// </summary>
    private void ButtonQuitarClienteSeleccionado_Click(object sender, RoutedEventArgs e) => ViewModel.ClienteArticulos = null;

    private async void ButtonAgregarDescuento_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new VentaAgregarDescuentoDialog(ViewModel);
        await dialog.ShowAsync();
    }

    private async void ButtonAgregarNotaItem_Click(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is Button dep && dep.DataContext is VentaListItem model)
        {
            var res = await MyInputDialog.ShowInputDialog("Escribe un breve nota o comentario.", "Agregar nota");
            // A null result means the input dialog was dismissed and the existing note is kept,
            // while blank or whitespace input clears the note to null.
            if (res is null)
            {
                return;
            }

            model.Nota = string.IsNullOrWhiteSpace(res) ? null : res;
        }
    }

    private async void ButtonCobrar_Click(object sender, RoutedEventArgs e)
    {
        // Disabling the button while the save is awaited blocks a second charge of the same cart,
        // and the finally block re-enables it on every path.
        ButtonCobrar.IsEnabled = false;
        try
        {
            var resultDoVenta = await ViewModel.SaveVentaActual();

            if (resultDoVenta.IsFailure)
            {
                // On a failed save nothing is refreshed, and the finally block still re-enables
                // the button.
                return;
            }

            await Misc.DoWithBusyWindow(this, async () =>
            {
                // Stock and client data change with a sale, so both lists are reloaded through the
                // cash session's MainWindow.
                await CorteCaja.MainWindow.Inventario.ViewModel.RefreshCollectionAndNodes();
                await CorteCaja.MainWindow.Clientes.ViewModel.LoadClientes();
            });
        }
        catch (Exception ex) when (ex is System.Drawing.Printing.InvalidPrinterException or Win32Exception)
        {
            MessageBox.Show($"Parece que ocurrió un error con la impresora.\nDETALLES: {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            // Printing runs only after RegistrarVenta stored the sale, so the cart is cleared and
            // the lists refreshed as after a successful charge; charging again would duplicate it.
            ViewModel.CleanVentaActual();
            await Misc.DoWithBusyWindow(this, async () =>
            {
                await CorteCaja.MainWindow.Inventario.ViewModel.RefreshCollectionAndNodes();
                await CorteCaja.MainWindow.Clientes.ViewModel.LoadClientes();
            });
        }
        finally
        {
            ButtonCobrar.IsEnabled = true;
        }
    }

    private async void ButtonCancelar_Click(object sender, RoutedEventArgs e)
    {
        await ViewModel.CancelVentaActual();
    }

    private void ButtonOpenImage_Click(object sender, RoutedEventArgs e)
    {
        // The casts assume that the clicked row holds an Articulo.
        var model = (Articulo)((VentaListItem)((Button)sender).DataContext).Item;
        try
        {
            model.OpenPhoto();
        }
        catch (Win32Exception)
        {
            // A Win32Exception while opening the photo is shown as a notification instead of
            // escaping the click handler.
            MainWindow.Notifier.ShowError("No se puede abrir la foto. Es probable que el archivo se haya eliminado o renombrado.");
        }
    }
}
