using ModernWpf;
using ModernWpf.Controls;
using POSCelulares_WPF.API;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.UserControls;
using POSCelulares_WPF.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace POSCelulares_WPF
{
    /// <summary>
    /// The shell shown after login: it creates every IMainMenuItem screen, prepares their data and
    /// shows in its navigation menu the ones the current user may open.
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// ModernWpf resource keys of the navigation pane backgrounds, recoloured by SetWindowColor.
        /// </summary>
        private static readonly string[] PaneBackgroundKeys =
        {
            "NavigationViewDefaultPaneBackground",
            "NavigationViewExpandedPaneBackground",
            "NavigationViewTopPaneBackground"
        };

        private readonly HashSet<IMainMenuItem> _preparedItems = new HashSet<IMainMenuItem>();
        private int _busyCount;
        private bool _isBusy;
        private IMainMenuItem _currentItem;
        private BitmapSource _imageLogoTaller;
        private TimedAction _reportesAutomaticos;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = this;

            Notifier = new Notifier(cfg =>
            {
                cfg.PositionProvider = new WindowPositionProvider(this, Corner.BottomRight, 10, 10);
                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(5), MaximumNotificationCount.FromCount(5));
                cfg.Dispatcher = Dispatcher;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Notifier Notifier { get; }

        /// <summary>
        /// Users of the shop; filled before any screen is prepared, because the screens link their
        /// records to users by Id.
        /// </summary>
        public ObservableCollection<Usuario> UsuariosCollection { get; } = new ObservableCollection<Usuario>();

        /// <summary>
        /// The screens shown in the navigation menu, in menu order, after the permission gates.
        /// </summary>
        public ObservableCollection<IMainMenuItem> MenuItems { get; } = new ObservableCollection<IMainMenuItem>();

        public Ventas Ventas { get; private set; }
        public CorteCaja CorteCaja { get; private set; }
        public Bitacora Bitacora { get; private set; }
        public Inventario Inventario { get; private set; }
        public Clientes Clientes { get; private set; }
        public Pendientes Pendientes { get; private set; }
        public Notas Notas { get; private set; }
        public Reportes Reportes { get; private set; }
        public WebModule WebModule { get; private set; }
        public Configuracion Configuracion { get; private set; }

        /// <summary>
        /// Each screen keeps its own flag: a screen sets it while it has a step to go back from, and
        /// only then do Escape and the back button call its GoBack.
        /// </summary>
        public bool CanGoBack
        {
            get => _currentItem?.CanGoBack ?? false;
            set
            {
                if (_currentItem == null) return;

                _currentItem.CanGoBack = value;
                NavigationViewMain.IsBackEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The shop logo shown at the foot of the navigation pane.
        /// </summary>
        public BitmapSource ImageLogoTaller
        {
            get => _imageLogoTaller;
            set
            {
                _imageLogoTaller = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Called by Login right after the credentials are accepted, while TallerInfo and the local
        /// database are ready and before this window is shown.
        /// </summary>
        public async Task Initialize()
        {
            App.Current.TallerSettings.Load();

            ApplyUserTheme();
            SetWindowColor();

            Title = App.Current.Title;
            NavigationViewMain.PaneTitle = App.Current.TallerInfo.Nombre;
            ImageLogoTaller = Misc.ToBitmapSource(App.Current.TallerSettings.ReadBlob(TallerSettings.LogoTaller));

            foreach (var usuario in App.Current.TallerInfo.Usuarios)
                UsuariosCollection.Add(usuario);

            // Bitacora and Inventario come before Pendientes, whose lists bind to their
            // collections through App.FoliosBitacora and App.Articulos when it is built.
            Clientes = new Clientes();
            Bitacora = new Bitacora();
            Inventario = new Inventario();
            CorteCaja = new CorteCaja();
            Ventas = new Ventas();
            Pendientes = new Pendientes();
            Notas = new Notas();
            Reportes = new Reportes();
            WebModule = new WebModule();
            Configuracion = new Configuracion();

            var screens = new IMainMenuItem[]
            {
                Ventas, CorteCaja, Bitacora, Inventario, Clientes, Pendientes, Notas, Reportes, WebModule, Configuracion
            };
            foreach (var screen in screens)
                screen.MainWindow = this;

            // The data other screens read is loaded whether or not the user may open the screen
            // that owns it: Bitácora links clients, Ventas reads the inventory, the folios and the
            // cash register, Configuración the technicians and the categories. The rest are
            // prepared the first time they are shown.
            foreach (var screen in new IMainMenuItem[] { Clientes, Bitacora, Inventario, CorteCaja, Ventas, Pendientes, Notas })
                await PrepareOnceAsync(screen);

            if (Login.CorteCajaEnabled)
            {
                MenuItems.Add(Ventas);
                MenuItems.Add(CorteCaja);
            }
            if (Login.BitacoraEnabled) MenuItems.Add(Bitacora);
            if (Login.InventarioEnabled) MenuItems.Add(Inventario);
            if (Login.ClientesEnabled) MenuItems.Add(Clientes);
            if (Login.PendientesEnabled) MenuItems.Add(Pendientes);
            MenuItems.Add(Notas);
            if (Login.ReportesEnabled) MenuItems.Add(Reportes);
            MenuItems.Add(WebModule);
            MenuItems.Add(Configuracion);

            NavigationViewMain.MenuItemsSource = MenuItems;
            await Navigate(MenuItems[0]);
        }

        /// <summary>
        /// Called by Login once this window is shown and the licence reminder is closed. Schedules
        /// today's automatic reports when the shop has them on.
        /// </summary>
        public Task PostInitialize()
        {
            var settings = App.Current.TallerSettings;
            var horaEnvio = settings.ReadString("HoraEnvioReportes");

            if (settings.ReadBoolean("AutoReportes") == true && !Misc.NullOrWhitespace(horaEnvio))
            {
                // Stored as "HH:mm", as Configuración writes it. A time already past today
                // schedules nothing.
                var dueTime = DateTime.ParseExact(horaEnvio, "HH:mm", CultureInfo.CurrentCulture).TimeOfDay;
                _reportesAutomaticos = new TimedAction(dueTime, () =>
                {
                    // The timer fires on a pool thread; the reports read the screens' views, so
                    // they run on the UI thread, where an error reaches the app's handler instead
                    // of ending the process from the timer's thread.
                    Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        await Bitacora.EnviarReporteDiarioAuto();
                        await Pendientes.EnviarReporteGlobalAuto();
                    }));
                });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the given screen and selects it in the menu. A screen that is not in the menu
        /// (the user lacks its permission) is not shown.
        /// </summary>
        public async Task Navigate(IMainMenuItem item)
        {
            if (!MenuItems.Contains(item)) return;

            await ShowItemAsync(item);
            NavigationViewMain.SelectedItem = item;
        }

        /// <summary>
        /// Runs the action under the busy overlay; nested calls keep it up until the last one ends.
        /// </summary>
        public async Task DoWhileBusyAsync(Func<Task> action)
        {
            _busyCount++;
            IsBusy = true;
            try
            {
                await action();
            }
            finally
            {
                if (--_busyCount == 0)
                    IsBusy = false;
            }
        }

        /// <summary>
        /// Shows the window modally, owned by this one unless it already has an owner.
        /// </summary>
        public bool? ShowWindowAsDialog(Window window)
        {
            if (window.Owner == null)
                window.Owner = this;

            return window.ShowDialog();
        }

        /// <summary>
        /// Colours the navigation pane from the user setting "WindowColor": "%SYSTEM%" takes the
        /// Windows colour, "%ACCENT%" the current accent colour and "#hex" that colour. Any other
        /// value leaves the theme's own pane colour.
        /// </summary>
        public void SetWindowColor()
        {
            var windowColor = Login.CurrentUser.UserSettings.ReadString("WindowColor");
            Brush brush = null;

            switch (windowColor)
            {
                case "%SYSTEM%":
                    brush = SystemParameters.WindowGlassBrush;
                    break;
                case "%ACCENT%":
                    if (TryFindResource("SystemAccentColor") is Color accentColor)
                        brush = new SolidColorBrush(accentColor);
                    break;
                default:
                    if (windowColor != null && windowColor.StartsWith("#"))
                        brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(windowColor));
                    break;
            }

            foreach (var key in PaneBackgroundKeys)
            {
                if (brush == null)
                    NavigationViewMain.Resources.Remove(key);
                else
                    NavigationViewMain.Resources[key] = brush;
            }
        }

        /// <summary>
        /// Theme and accent colour stored for the user, applied as Configuración applies them.
        /// </summary>
        private void ApplyUserTheme()
        {
            var userSettings = Login.CurrentUser.UserSettings;

            switch (userSettings.ReadString("ThemeColor"))
            {
                case "Light":
                    ThemeManager.Current.ApplicationTheme = ApplicationTheme.Light;
                    break;
                case "Dark":
                    ThemeManager.Current.ApplicationTheme = ApplicationTheme.Dark;
                    break;
            }

            var accentColor = userSettings.ReadString("AccentColor");
            if (!Misc.NullOrWhitespace(accentColor))
                ThemeManager.Current.AccentColor = (Color?)ColorConverter.ConvertFromString(accentColor);
        }

        private async Task PrepareOnceAsync(IMainMenuItem item)
        {
            // PrepareAsync subscribes handlers, so each screen is prepared only once.
            if (_preparedItems.Add(item))
                await item.PrepareAsync();
        }

        private async Task ShowItemAsync(IMainMenuItem item)
        {
            await PrepareOnceAsync(item);

            _currentItem = item;
            ContentControlScreen.Content = item;
            NavigationViewMain.Header = item.DisplayName;
            NavigationViewMain.IsBackEnabled = item.CanGoBack;
            NotifyPropertyChanged(nameof(CanGoBack));
        }

        private async void NavigationViewMain_SelectionChanged(NavigationView sender, NavigationViewSelectionChangedEventArgs args)
        {
            if (args.SelectedItem is IMainMenuItem item && item != _currentItem)
                await ShowItemAsync(item);
        }

        private async void NavigationViewMain_BackRequested(NavigationView sender, NavigationViewBackRequestedEventArgs args)
        {
            if (CanGoBack)
                await _currentItem.GoBack();
        }

        private async void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (_currentItem == null || IsBusy) return;

            // F10 arrives as a system key.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;

            // Some screens throw from GoBack, so it is called only while the screen allows it.
            if ((key == Key.Escape || key == Key.BrowserBack) && CanGoBack)
            {
                e.Handled = true;
                await _currentItem.GoBack();
                return;
            }

            await _currentItem.OnKeyDown(key);
        }

        private async void ButtonCambiarContrasena_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ChangePasswordDialog();
            if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;

            try
            {
                await DoWhileBusyAsync(() => App.PriveNiaApi.Authentication.ChangePassword(
                    Login.CurrentUser.Username, dialog.CurrentPassword, dialog.NewPassword));
                Notifier.ShowSuccess("Contraseña cambiada correctamente.");
            }
            catch (ApiException ex)
            {
                // A wrong current password, or the server's error for any other failure.
                Notifier.ShowError(ex.Message);
            }
        }

        private void ButtonEnviarComentarios_Click(object sender, RoutedEventArgs e)
        {
            ShowWindowAsDialog(new FeedbackWindow { WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }

        private async void ButtonEtiquetasPersonalizadas_Click(object sender, RoutedEventArgs e)
        {
            await new ImprimirEtiquetasDialog().ShowAsync();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // FeedbackWindow sets Tag to 0 before it shuts the app down after an error report: the
            // window then closes without asking.
            if (Tag is 0) return;

            if (MessageBox.Show(this, "¿Deseas cerrar la aplicación?", Title,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                e.Cancel = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _reportesAutomaticos?.Dispose();

            // The folio notifications still waiting in Bitácora's queue are timers; they are
            // stopped so none fires while the app is shutting down.
            if (Bitacora != null)
            {
                foreach (var pending in Bitacora.NotificationQueue)
                    pending?.Dispose();
            }

            Notifier.Dispose();
        }
    }
}
