/*
 * Shows a list of notes that the user can search, create, edit and delete. The user control gets
 * its view model from the app's service provider and passes toolbar, row-button, key and
 * search-box events to it. The view model loads notes from the API, links each note to its author
 * from the main window's user collection, and exposes a filtered view that bound controls read
 * again whenever the search value or the collection changes. Creating a note reloads the whole
 * list, deleting removes the item locally, and editing sends the bound object back to the API. API
 * errors are shown in error dialogs.
 */
using Microsoft.Extensions.DependencyInjection;
using ModernWpf.Controls;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ToastNotifications.Messages;
using AppBarButton = ModernWpf.Controls.AppBarButton;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;

namespace POSCelulares_WPF.UserControls;

/// <terminado>
/// Lógica de interacción para Notas.xaml.
/// </terminado>
public partial class Notas : UserControl, IMainMenuItem
{
    public Notas()
    {
        // The view model is resolved and set as DataContext before InitializeComponent, so the
        // bindings created there already find it.
        ViewModel = App.Current.ServiceProvider.GetService<NotasViewModel>();
        DataContext = ViewModel;
        InitializeComponent();
    }

    public NotasViewModel ViewModel { get; set; }

    #region 'Public Properties from View Model'

    /// <summary>
    /// Stored on the view model, because the view model's Usuarios reads
    /// MainWindow.UsuariosCollection. It must be set before PrepareAsync runs.
    /// </summary>
    public MainWindow MainWindow
    {
        get
        {
            return ViewModel.MainWindow;
        }
        set
        {
            ViewModel.MainWindow = value;
        }
    }

    public bool CanGoBack { get; set; }

    public string DisplayName => ViewModel.DisplayName;
    public string Glyph => ViewModel.Glyph;

    #endregion

    #region 'IMainMenuItem Members'

    public Task GoBack() => throw new NotImplementedException();

    /// <summary>
    /// F5 runs the same path as clicking the refresh button. Other keys do nothing, and the task is
    /// already complete when it is returned.
    /// </summary>
    public Task OnKeyDown(Key key)
    {
        if (key == Key.F5) 
        {
            AppBarButtonRefresh.PerformClick();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Prepara la mayor parte de la data del UserControl. Se ejecuta al cargar el programa.
    /// </summary>
    public async Task PrepareAsync()
    {
        await ViewModel.PrepareAsync();
    }

    #endregion

    #region 'Events Handlers'

    private async void AppBarButtonNew_Click(object sender, RoutedEventArgs e)
    {
        NotaDialog dialog = new();
        if (await dialog.ShowAsync() == ContentDialogResult.Primary)
        {
            // The dialog's note is stored in NuevaNota before SaveNuevaNota reads it. Closing the
            // dialog without the primary button changes nothing.
            ViewModel.NuevaNota = dialog.Nota;
            await this.DoWithBusyWindow(async () =>
            {
                await ViewModel.SaveNuevaNota();
            });
        }
    }

    private async void AppBarButtonRefresh_Click(object sender, RoutedEventArgs e)
    {
        await this.DoWithBusyWindow(async () =>
        {
            await ViewModel.FillNotasCollection();
        });
    }

    private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e)
    {
    }

    private async void ButtonEditNota_Click(object sender, RoutedEventArgs e)
    {
        if (e.Source is Button btn)
        {
            // The button sits in a row template, so its DataContext is the Nota shown in that row.
            Nota nota = (Nota)btn.DataContext;
            NotaDialog dialog = new();
            // Any result other than Primary returns before the API is called.
            if (await dialog.ShowEditAsync(nota) != ContentDialogResult.Primary) 
            {
                return;
            }
            await this.DoWithBusyWindow(async () =>
            {
                await ViewModel.UpdateNota(nota);
            });
        }
    }

    private async void ButtonDeleteNota_Click(object sender, RoutedEventArgs e)
    {
        if (e.Source is Button btn)
        {
            Nota nota = (Nota)btn.DataContext;

            // No confirmation is asked here, because DeleteNota shows its own warning dialog
            // inside the busy window.
            await this.DoWithBusyWindow(async () =>
            {
                await ViewModel.DeleteNota(nota);
            });
        }
    }

    private void AutoSuggestBoxSearch_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
    {
        // The filter changes only when a query is submitted, not while the user types.
        ViewModel.SearchValue = sender.Text.Trim();
    }

    private void AutoSuggestBoxSearch_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
    {
        // Clearing the box, or leaving only spaces in it, resets the filter without a submit.
        if (sender.Text.NullOrWhitespace())
        {
            ViewModel.SearchValue = string.Empty;
        }
    }

    #endregion
}

/// <terminado>
/// Vista Modelo para <see cref="Notas"/>.
/// </terminado>
public class NotasViewModel : ViewModelBase
{
    private readonly IDialogMessagesService _dialogMessagesService;
    private string _searchValue;
    private Nota _nuevaNota;

    public ObservableCollection<Nota> NotasCollection { get; private set; } = [];

    public NotasViewModel()
    {
        // Notas and NotasCount are computed properties, so every Clear, Add or Remove on the
        // collection raises their change notifications to make bindings read them again.
        NotasCollection.CollectionChanged += (s, e) =>
        {
            RaisePropertyChanged(nameof(Notas));
            RaisePropertyChanged(nameof(NotasCount));
        };
    }

    public NotasViewModel(IDialogMessagesService dialogMessagesService) : this()
    {
        _dialogMessagesService = dialogMessagesService;
    }

    public string DisplayName => "Notas";
    public string Glyph => "\uE70B";

    public ObservableCollection<Usuario> Usuarios => MainWindow.UsuariosCollection;
    /// <summary>
    /// A deferred LINQ query, run again each time a binding reads it after a change notification.
    /// </summary>
    public IEnumerable<Nota> Notas => NotasCollection.Where(FilterNota);

    public MainWindow MainWindow { get; set; }

    public int NotasCount => NotasCollection.Count;
    public Nota NuevaNota 
    {
        get
        {
            return _nuevaNota;
        }
        set
        {
            SetProperty(ref _nuevaNota, value);
        }
    }
    public string SearchValue
    {
        get
        {
            return _searchValue;
        }
        set
        {
            // Notas is raised only when SetProperty reports that the value changed, so submitting
            // the same search again does not refresh the view.
            if (SetProperty(ref _searchValue, value))
            {
                RaisePropertyChanged(nameof(Notas));
            }
        }
    }

    public async Task PrepareAsync()
    {
        await FillNotasCollection();
    }

    public async Task FillNotasCollection()
    {
        // The list stays empty while the API call is in progress.
        NotasCollection.Clear();

        var notas = await App.PriveNiaApi.Notas.GetAll();

        // Ordered by descending Id, so notes with Ids 3, 7 and 5 are added as 7, 5, 3.
        foreach (var nota in notas.OrderByDescending(x => x.Id))
        {
            SetPropertiesForCollectionItem(nota);
            NotasCollection.Add(nota);
        }
    }

    private void SetPropertiesForCollectionItem(Nota n)
    {
        // FirstOrDefault leaves Usuario null when no user has that Id. FilterNota allows for that
        // case.
        n.Usuario = Usuarios.FirstOrDefault(x => x.Id == n.UsuarioId);
    }

    public async Task SaveNuevaNota()
    {
        // The success toast appears only when the insert worked. A failure has already shown its
        // own error dialog.
        if (await RegistrarNota(NuevaNota))
        {
            MainWindow.Notifier.ShowSuccess($"Se guardó la nota correctamente.");
        }
    }

    private async Task<bool> RegistrarNota(Nota nuevaNota)
    {
        //Guardar el registro
        try
        {
            // Only ApiException is caught here, so any other exception reaches the caller.
            await App.PriveNiaApi.Notas.Insert(nuevaNota);
        }
        catch (API.ApiException e)
        {
            await _dialogMessagesService.ShowErrorDialog("No se pudo guardar la nota", "Detalles: " + e.Message);
            return false;
        }

        // After an insert the whole list is reloaded rather than the item added locally, so the
        // new note appears as the API returns it and in Id order.
        await FillNotasCollection();
        return true;
    }

    public async Task UpdateNota(Nota nota)
    {
        try
        {
            // The collection is not reloaded, so the list keeps showing the same object that was
            // sent.
            await App.PriveNiaApi.Notas.Update(nota);

            MainWindow.Notifier.ShowSuccess("Cambios guardados.");
        }
        catch (API.ApiException e)
        {
            await _dialogMessagesService.ShowErrorDialog("Error al intentar eliminar", "Detalles: " + e.Message);
        }
    }

    public async Task DeleteNota(Nota nota)
    {
        try
        {
            bool? result = await _dialogMessagesService.ShowWarningDialog("¿Seguro que deseas eliminar esta nota?", "Esto no se puede revertir.", "Sí, eliminar", "No");
            // Both null and false count as "No", so the note is kept.
            if (result != true)
            {
                return;
            }

            await App.PriveNiaApi.Notas.Delete(nota);
            MainWindow.Notifier.ShowSuccess($"Se eliminó la nota correctamente.");
            // The note is removed from the list only after the API delete returns. If Delete
            // throws an ApiException, the note stays.
            NotasCollection.Remove(nota);
        }
        catch (API.ApiException e)
        {
            await _dialogMessagesService.ShowErrorDialog("Error al intentar eliminar", "Detalles: " + e.Message);
        }
    }

    private bool FilterNota(Nota nota)
    {
        // Empty or whitespace search shows every note. Otherwise a note matches when its text or
        // its author's name contains the search value, ignoring case under the current culture. A
        // note whose Usuario was not found in Usuarios matches by its text only.
        return SearchValue.NullOrWhitespace()
            || nota.Texto.Contains(SearchValue, StringComparison.CurrentCultureIgnoreCase)
            || nota.Usuario?.Nombre.Contains(SearchValue, StringComparison.CurrentCultureIgnoreCase) == true;
    }
}
