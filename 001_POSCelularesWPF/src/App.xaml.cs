/*
 * WPF startup and app-wide state for a point-of-sale desktop client. Main starts Velopack, shows
 * the splash screen and runs the App. OnStartup then sets the UI language, builds the AutoMapper
 * configuration, derives a hardware-based device id, and creates the settings object, the API
 * client and the dependency-injection container, in that order. Other code reads this shared state
 * through the static and instance properties, reaching instance members via the typed Current.
 * UpdateApp checks a Velopack feed, downloads any newer release and restarts, while the dispatcher
 * exception handler silences some errors and sends the rest to FeedbackWindow.
 */
using AutoMapper;
using DeviceId;
using Microsoft.Extensions.DependencyInjection;
using ModernWpf.Controls;
using Ookii.Dialogs.Wpf;
using POSCelulares_WPF.API;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Services;
using POSCelulares_WPF.UserControls;
using POSCelulares_WPF.Windows;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Velopack;
using Velopack.Locators;

namespace POSCelulares_WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// A reference to the runnign application
        /// </summary>
        public new static App Current => (App)Application.Current;
        /// <summary>
        /// The API client
        /// </summary>
        public static PriveNiaApiClient PriveNiaApi { get; private set; }
        /// <summary>
        /// Automapper instance
        /// </summary>
        public static IMapper Mapper { get; private set; }
        /// <summary>
        /// Current shop settings
        /// </summary>
        public TallerSettings TallerSettings { get; private set; }
        /// <summary>
        /// Deviceid of the current device
        /// </summary>
        public string DeviceId { get; private set; }
        /// <summary>
        /// The changelog for the latest most recent update. Is passed from UpdateManager to Login window, then to
        /// WebModule, back to login to display it in the What's New dialog after updating
        /// </summary>
        public string HtmlChangelog { get; private set; }
        /// <summary>
        /// The service provider for the application.
        /// </summary>
        public IServiceProvider ServiceProvider { get; private set; }

        /// <summary>
        /// The taller info of the app. If its null it means its in a state where an API key hasn't been
        /// applied and therefore the application will quit
        /// </summary>
        public Taller TallerInfo { get; set; }

        /// <summary>
        /// Change this if you need to have another modern wpf dialog while this one is displayed
        /// </summary>
        public ContentDialog ActiveContentDialog { get; set; }

        /// <summary>
        /// The generic-license title takes priority over everything else. Otherwise the title
        /// carries the beta suffix only when the installed Velopack channel name contains "beta"; a
        /// missing locator or channel counts as not beta.
        /// </summary>
        public string Title
        {
            get
            {
                if (TallerInfo.IsLicenciaGenerica) return "Control de negocios Wolves";

                var xxx = Velopack.Locators.VelopackLocator.Current?.Channel?.Contains("beta") ?? false;

                return xxx ? "PriveNia BETA" : "PriveNia";

            }
        }

        /// <summary>
        /// Yields null when ThemeManager has no accent color set; otherwise the Color's text form,
        /// which WPF writes as #AARRGGBB.
        /// </summary>
        public String HexAccentColor
        {
            get
            {
                return ModernWpf.ThemeManager.Current.AccentColor?.ToString();
            }
        }

        /// <summary>
        /// FindResource searches the application's resource dictionaries and throws if the key is
        /// absent; the text is whatever ToString gives for the object found there.
        /// </summary>
        public String HexBackgroundColor
        {
            get
            {
                return FindResource("SystemControlTransparentBrush").ToString();
            }
        }

        /// <summary>
        /// Null when none of this application's windows currently has focus, for example while
        /// another program is in front.
        /// </summary>
        public Window CurrentActiveWindow => Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);

        /// <summary>
        /// Binding sources of Pendientes.xaml: the folios and articles loaded by the main window's
        /// Bitácora and Inventario screens, which must exist before Pendientes is created. The
        /// newest main window is the one being built: one whose loading failed at login stays listed.
        /// </summary>
        public ObservableCollection<FolioBitacora> FoliosBitacora => Current.Windows.OfType<MainWindow>().LastOrDefault()?.Bitacora?.ViewModel.FolioBitacoraCollection;
        /// <summary>
        /// Resolved through the same newest MainWindow as FoliosBitacora; null when there is no
        /// MainWindow or its Inventario screen has not been built yet.
        /// </summary>
        public ObservableCollection<Articulo> Articulos => Current.Windows.OfType<MainWindow>().LastOrDefault()?.Inventario?.ViewModel.ArticulosCollection;

        /// <summary>
        /// A case-sensitive substring test on the license type name, so any name that lacks
        /// "gratis" counts as paid.
        /// </summary>
        public bool IsLicenciaPaga => !Current.TallerInfo.TipoLicencia.Nombre.Contains("gratis");

        /// <summary>
        /// Gets the current version of the app
        /// </summary>
        public FileVersionInfo CurrentVersion => FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        public static void Main(string[] args)
        {
            // Runs before any WPF object exists so Velopack can handle its install, uninstall and
            // update hook arguments, which may end the process before any UI appears.
            VelopackApp.Build()
                .Run();
            var splashScreen = new SplashScreen("resources/splashscreen2.jpg");
            // Passing true lets WPF close the splash screen by itself once the application has
            // finished loading its first window.
            splashScreen.Show(true);
            var app = new App();
            // Loads the resources and settings declared in App.xaml; Run then blocks until the
            // application shuts down.
            app.InitializeComponent();
            app.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The override below replaces the default Language of every FrameworkElement with the
            // OS culture, so bindings format numbers and dates that way instead of as en-US. WPF
            // allows this metadata override only once per type, and OnStartup runs once.
            base.OnStartup(e);

            //Get rid of that annoying warning on windows about language not supported
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.Name)));

            // The mapper is built before anything else in startup so that code which uses
            // App.Mapper finds it ready.
            ConfigureAutomapper();
            // Combines processor id, motherboard serial and system drive serial, so the id stays
            // the same on the same hardware and changes when any of those parts changes.
            DeviceId = new DeviceIdBuilder()
                .AddProcessorId()
                .AddMotherboardSerialNumber()
                .AddSystemDriveSerialNumber()
                .ToString();

            TallerSettings = new TallerSettings();
            PriveNiaApi = PriveNiaApiClient.CreateInstance();

            // setup the container
            ServiceCollection services = new ServiceCollection();
            ConfigureServices(services);
            // Only registrations made before this call exist in the provider; later changes to the
            // collection are not seen.
            ServiceProvider = services.BuildServiceProvider();
        }

        /// <summary>
        /// Singletons give one shared instance per provider, so every view resolving the
        /// collection-view sources or the dialog service shares that instance. View models and
        /// filter engines are transient, so each resolve yields a new object.
        /// </summary>
        private void ConfigureServices(IServiceCollection services)
        {
            services.AddSingleton<CollectionViewSourceService<FolioBitacora>, FolioBitacoraCollectionViewSource>();
            services.AddSingleton<CollectionViewSourceService<Articulo>, InventarioCollectionViewSource>();
            services.AddSingleton<IDialogMessagesService, DialogMessagesService>();
            
            services.AddTransient(typeof(BitacoraViewModel));
            services.AddTransient(typeof(InventarioViewModel));
            services.AddTransient(typeof(ClientesViewModel));
            services.AddTransient(typeof(NotasViewModel));
            services.AddTransient(typeof(WebModuleViewModel));
            services.AddTransient(typeof(VentasViewModel));

            services.AddTransient<IFilterEngine<FolioBitacora>, FilterEngine<FolioBitacora>>();
            services.AddTransient<IFilterEngine<Articulo>, FilterEngine<Articulo>>();
        }

        private void ConfigureAutomapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                // Only properties with a setter take part in mapping, so read-only computed
                // properties are skipped rather than causing configuration errors.
                cfg.ShouldMapProperty = property => property.CanWrite;

                // ViewModel to model.
                cfg.CreateMap<Articulo, Articulo>();
                // Same-type maps copy every writable property of one instance onto another
                // instance of the same class.
                cfg.CreateMap<FolioBitacora, FolioBitacora>();
                cfg.CreateMap<Reabastecimiento, Reabastecimiento>();

                #region From DTO to Model
                cfg.CreateMap<TallerDTO, Direccion>();

                // LocalDateTime converts the server offset to this machine's zone: 18:00 at +00:00
                // becomes 12:00 on a machine at −06:00.
                cfg.CreateMap<VentaArticuloDTO, VentaArticulo>()
                    .ForMember(e => e.FechaHora, opt => opt.MapFrom(dto => dto.FechaHora.LocalDateTime));

                // Settings is ignored, so a mapped Taller keeps its local settings. ForPath fills
                // the nested TipoLicencia and NivelLicencia objects from the DTO's flat id and
                // name fields.
                cfg.CreateMap<TallerDTO, Taller>()
                    .ForMember(t => t.Settings, opt => opt.Ignore())
                    .ForPath(t => t.TipoLicencia.Id, opt => opt.MapFrom(dto => dto.TipoLicenciaId))
                    .ForPath(t => t.TipoLicencia.Nombre, opt => opt.MapFrom(dto => dto.TipoLicencia))
                    .ForPath(t => t.NivelLicencia.Id, opt => opt.MapFrom(dto => dto.NivelLicenciaId))
                    .ForPath(t => t.NivelLicencia.Nombre, opt => opt.MapFrom(dto => dto.NivelLicencia));

                cfg.CreateMap<HistorialCambioDTO, HistorialCambio>()
                    .ForMember(hc => hc.Fecha, opt => opt.MapFrom(dto => dto.FechaHora.LocalDateTime));

                // Kind decides which target is filled: Libre sets only Descripcion,
                // ArticuloInventario only Articulo, FolioBitacora only FolioBitacora, and the
                // other two stay null.
                cfg.CreateMap<VentaListItem, EntradaDetalle>()
                    .ForMember(ed => ed.Descripcion, opt =>
                        opt.MapFrom(vli => vli.Kind == VentaItemKind.Libre ? vli.Nombre : null))
                    .ForMember(ed => ed.CantArticulo, opt => opt.MapFrom(vli => vli.Cantidad))
                    .ForMember(ed => ed.PrecioUni, opt => opt.MapFrom(vli => vli.PrecioUnitario))
                    .ForMember(ed => ed.Articulo, opt =>
                        opt.MapFrom(vli => vli.Kind == VentaItemKind.ArticuloInventario ? (Articulo)vli.Item : null))
                    .ForMember(ed => ed.FolioBitacora, opt =>
                        opt.MapFrom(vli => vli.Kind == VentaItemKind.FolioBitacora ? (FolioBitacora)vli.Item : null));

                // ItemId takes the article id when an article is present, otherwise the folio
                // number; Item likewise prefers the article and falls back to the folio.
                cfg.CreateMap<EntradaDetalle, VentaListItem>()
                    .ForMember(vli => vli.Nombre, opt =>
                        opt.MapFrom(ed => ed.Descripcion))
                    .ForMember(vli => vli.Cantidad, opt =>
                        opt.MapFrom(ed => ed.CantArticulo))
                    .ForMember(vli => vli.PrecioUnitario, opt =>
                        opt.MapFrom(ed => ed.PrecioUni))
                    .ForMember(vli => vli.ItemId, opt =>
                        opt.MapFrom(ed => ed.Articulo != null ? ed.Articulo.Id : ed.FolioBitacora.Folio))
                    .ForMember(vli => vli.Item, opt => opt.MapFrom(ed => ed.Articulo ?? (object)ed.FolioBitacora));

                cfg.CreateMap<TecnicoDTO, Tecnico>()
                    .ReverseMap();

                cfg.CreateMap<CuponDTO, Cupon>()
                    .ReverseMap();

                cfg.CreateMap<CategoriaSalidaDTO, CategoriaSalida>()
                    .ReverseMap();

                // The DTO's ClienteTallerId fills the detail's ClienteId; ReverseMap adds the
                // model-to-DTO direction.
                cfg.CreateMap<EntradaDetalleDTO, EntradaDetalle>()
                    .ForMember(ed => ed.ClienteId, opt => opt.MapFrom(dto => dto.ClienteTallerId))
                    .ReverseMap();

                // A missing LastExistenciasCheck stays null; a present one becomes local time.
                // TipoArticulo fills Tipo because the names differ.
                cfg.CreateMap<ArticuloDTO, Articulo>()
                    .ForMember(a => a.LastExistenciasCheck,
                        opt => opt.MapFrom(dto => dto.LastExistenciasCheck.HasValue
                            ? (DateTime?)dto.LastExistenciasCheck.Value.LocalDateTime
                            : null))
                    .ForMember(a => a.Tipo, opt => opt.MapFrom(dto => dto.TipoArticulo));
                #endregion
                #region From Model to DTO
                // Casting a DateTime to DateTimeOffset uses the local offset for Local or
                // Unspecified kinds and zero for Utc.
                cfg.CreateMap<Articulo, ArticuloDTO>()
                    .ForMember(dto => dto.LastExistenciasCheck,
                        opt => opt.MapFrom(a => a.LastExistenciasCheck == null
                            ? null
                            : (DateTimeOffset?)a.LastExistenciasCheck.Value))
                    .ForMember(dto => dto.TipoArticulo, opt => opt.MapFrom(a => a.Tipo));

                // Roles travel as their Name strings; the reverse map below parses each string
                // back with RolUsuario.Parse.
                cfg.CreateMap<Usuario, UsuarioDTO>()
                    .ForMember(dto => dto.Roles, opt => opt.MapFrom(u => u.Roles.Select(x => x.Name)));
                cfg.CreateMap<UsuarioDTO, Usuario>()
                    .ForMember(u => u.Roles, opt => opt.MapFrom(dto => dto.Roles.Select(RolUsuario.Parse)));

                cfg.CreateMap<EntradaDTO, Entrada>()
                    .ForMember(e => e.FechaHora, opt => opt.MapFrom(dto => dto.FechaHora.Value.LocalDateTime))
                    .ForMember(e => e.ClienteId, opt =>
                        opt.MapFrom(dto => dto.ClienteTallerId != null ? dto.ClienteTallerId.Value : (long?)null));
                // The outgoing client id comes from the attached Cliente's GlobalId, not from
                // ClienteId, so an entry with no Cliente object sends null.
                cfg.CreateMap<Entrada, EntradaDTO>()
                    .ForMember(dto => dto.ClienteTallerId, opt =>
                        opt.MapFrom(e => e.Cliente != null ? e.Cliente.GlobalId : (long?)null));

                cfg.CreateMap<SalidaDTO, Salida>()
                    .ForMember(s => s.FechaHora, opt => opt.MapFrom(dto => dto.FechaHora.Value.LocalDateTime))
                    .ReverseMap();

                // TecnicoId 0 or below goes out as null, and the reverse map turns null back into
                // 0: a folio with TecnicoId 0 sends null and returns as 0.
                cfg.CreateMap<FolioBitacora, FolioBitacoraDTO>()
                    .ForMember(dto => dto.FechaHora,
                        opt => opt.MapFrom(fb => new DateTimeOffset(fb.FechaHora)))
                    .ForMember(dto => dto.FechaEntregado,
                        opt => opt.MapFrom(fb => fb.FechaEntregado == null
                            ? null
                            : (DateTimeOffset?)new DateTimeOffset(fb.FechaEntregado.Value)))
                    .ForMember(dto => dto.EmailClienteTaller, opt => opt.MapFrom(fb => fb.EmailCliente))
                    .ForMember(dto => dto.TecnicoId,
                        opt => opt.MapFrom(fb => fb.TecnicoId > 0 ? (long?)fb.TecnicoId : (long?)null));

                cfg.CreateMap<FolioBitacoraDTO, FolioBitacora>()
                    .ForMember(fb => fb.FechaHora, opt => opt.MapFrom(dto => dto.FechaHora.LocalDateTime))
                    .ForMember(fb => fb.FechaEntregado,
                        opt => opt.MapFrom(dto =>
                            dto.FechaEntregado == null ? null : (DateTime?)dto.FechaEntregado.Value.LocalDateTime))
                    .ForMember(fb => fb.EmailCliente, opt => opt.MapFrom(dto => dto.EmailClienteTaller))
                    .ForMember(fb => fb.TecnicoId, opt => opt.MapFrom(dto => dto.TecnicoId ?? 0L));

                // The server's Id is the global client id and IdCliente the shop-level id; they
                // are swapped into GlobalId and Id here and swapped back in the reverse map.
                cfg.CreateMap<ClienteDTO, Cliente>()
                    .ForMember(c => c.GlobalId, opt => opt.MapFrom(dto => dto.Id))
                    .ForMember(c => c.Id, opt => opt.MapFrom(dto => dto.IdCliente))
                    .ForMember(c => c.FechaAlta, opt => opt.MapFrom(dto => dto.FechaAlta.LocalDateTime))
                    .ForMember(c => c.FechaAdquisicionBeneficios,
                        opt => opt.MapFrom(dto => dto.FechaAdquisicionBeneficios.HasValue
                            ? (DateTime?)dto.FechaAdquisicionBeneficios.Value.LocalDateTime
                            : null))
                    .ForMember(c => c.FechaExpiracionBeneficios,
                        opt => opt.MapFrom(dto => dto.FechaExpiracionBeneficios.HasValue
                            ? (DateTime?)dto.FechaExpiracionBeneficios.Value.LocalDateTime
                            : null));
                cfg.CreateMap<Cliente, ClienteDTO>()
                    .ForMember(dto => dto.Id, opt => opt.MapFrom(c => c.GlobalId))
                    .ForMember(dto => dto.IdCliente, opt => opt.MapFrom(c => c.Id));

                cfg.CreateMap<MovimientoCreditoDTO, MovimientoCredito>()
                    .ForMember(mc => mc.Fecha, opt => opt.MapFrom(dto => dto.FechaHora.LocalDateTime))
                    .ReverseMap();

                // Contenido is stored on the server as a JSON string through JsonHelper; the
                // reverse map deserializes it back into ContenidoEtiqueta.
                cfg.CreateMap<EtiquetaPersonalizada, EtiquetaDTO>()
                    .ForMember(dto => dto.Fecha, opt => opt.MapFrom(fb => new DateTimeOffset(fb.Fecha)))
                    .ForMember(dto => dto.ContenidoJson, opt => opt.MapFrom(e => JsonHelper.Serialize(e.Contenido)));
                cfg.CreateMap<EtiquetaDTO, EtiquetaPersonalizada>()
                    .ForMember(fb => fb.Fecha, opt => opt.MapFrom(dto => dto.Fecha.Value.LocalDateTime))
                    .ForMember(e => e.Contenido, opt => opt.MapFrom(dto => JsonHelper.Deserialize<ContenidoEtiqueta>(dto.ContenidoJson)));

                // A note colored "Transparent" is sent with a null color.
                cfg.CreateMap<Nota, NotaDTO>()
                    .ForMember(dto => dto.Color, opt => opt.MapFrom(n => n.Color == "Transparent" ? null : n.Color))
                    .ForMember(dto => dto.CreatedAt, opt => opt.MapFrom(n => new DateTimeOffset(n.CreatedAt)))
                    .ForMember(dto => dto.ModifiedAt, opt => opt.MapFrom(n => new DateTimeOffset(n.ModifiedAt)));

                cfg.CreateMap<NotaDTO, Nota>()
                    .ForMember(n => n.CreatedAt, opt => opt.MapFrom(dto => dto.CreatedAt.Value.LocalDateTime))
                    .ForMember(n => n.ModifiedAt, opt => opt.MapFrom(dto => dto.ModifiedAt.Value.LocalDateTime));

                // Detalles is mapped element by element through the ReabastecimientoDetalle maps
                // declared below.
                cfg.CreateMap<Reabastecimiento, ReabastecimientoDTO>()
                    .ForMember(dto => dto.Detalles, opt => opt.MapFrom(r => r.Detalles))
                    .ForMember(dto => dto.FechaHora, opt => opt.MapFrom(r => new DateTimeOffset(r.FechaHora)));
                cfg.CreateMap<ReabastecimientoDTO, Reabastecimiento>()
                    .ForMember(r => r.Detalles, opt => opt.MapFrom(dto => dto.Detalles))
                    .ForMember(r => r.FechaHora, opt => opt.MapFrom(dto => dto.FechaHora.Value.LocalDateTime));


                // ExistenciasActuales is read from the linked article's Existencias at the moment
                // of mapping, and AddingQty travels as ExistenciasAgregadas.
                cfg.CreateMap<ReabastecimientoDetalle, ReabastecimientoDetalleDTO>()
                    .ForMember(dto => dto.ExistenciasActuales, opt => opt.MapFrom(rd => rd.Articulo.Existencias))
                    .ForMember(dto => dto.ExistenciasAgregadas, opt => opt.MapFrom(dto => dto.AddingQty));
                cfg.CreateMap<ReabastecimientoDetalleDTO, ReabastecimientoDetalle>()
                    .ForMember(rd => rd.AddingQty, opt => opt.MapFrom(dto => dto.ExistenciasAgregadas));

                #endregion
            });

            // All maps are fixed here; a map not declared above cannot be added at runtime.
            Mapper = config.CreateMapper();
        }

        /// <summary>
        /// Call this method to start a check for updates. If there's updates it will replace the assets and restart the app
        /// </summary>
        /// <returns></returns>
        public async Task UpdateApp()
        {
            // fallback to prod
            string feedUrl = Environment.GetEnvironmentVariable("WLVS_RELEASE_FEED_URL") 
                ?? "https://updates.example/releases";
            // The channel comes from the WLVS_CHANNEL variable, then the installed channel, then
            // win-x64-stable. Allowing downgrades lets a switch to a channel whose latest version
            // is lower still install.
            var mgr = new UpdateManager(feedUrl, 
                new UpdateOptions
                {
                    ExplicitChannel = Environment.GetEnvironmentVariable("WLVS_CHANNEL")
                        ?? VelopackLocator.Current?.Channel 
                        ?? "win-x64-stable",
                    AllowVersionDowngrade = true
                });

            // Velopack reports not installed when the app runs outside an installed package; the
            // changelog then stays unset.
            if (mgr.IsInstalled)
            {
                var asset = VelopackLocator.Current.GetLocalPackages()
                        .OrderByDescending(x => x.Version)
                        .FirstOrDefault();

                // Notes are taken from the highest-versioned locally stored package, which after
                // an update is the one just installed.
                HtmlChangelog = asset?.NotesHTML;
            }


            // check for new version
            var newVersion = await mgr.CheckForUpdatesAsync();
            // CheckForUpdatesAsync returns null when the feed has nothing newer for the chosen
            // channel.
            if (newVersion == null)
                return; // no update available

            // Stays true when no MainWindow exists, so in that case the update downloads and
            // installs without asking.
            var result = true;

            if (MainWindow != null)
            {
                using (var dialog = new TaskDialog
                {
                    WindowTitle = $"Actualización {newVersion.TargetFullRelease.Version} disponible",
                    MainIcon = TaskDialogIcon.Information,
                    MainInstruction = $"Se descargará la actualización y luego se reiniciará la aplicación.",
                    Buttons =
                    {
                        new TaskDialogButton(ButtonType.Ok),
                    },
                })
                {
                    // The dialog offers only an OK button; any other outcome leads to the Shutdown
                    // branch below.
                    result = dialog.ShowDialog(MainWindow).ButtonType == ButtonType.Ok;
                }

                // download update silently while showing splash screen
                Dispatcher.Invoke(() =>
                {
                    // Login uses IsAppUpdating to show its updating state instead of the normal
                    // login form.
                    if (result && MainWindow is Login login)
                        login.IsAppUpdating = true;
                });
            }

            if (result)
            {
                // download new version
                await mgr.DownloadUpdatesAsync(newVersion, progress =>
                {
                    // The progress callback can run off the UI thread, so the Login update goes
                    // through the dispatcher; Velopack reports progress as a percentage.
                    Dispatcher.Invoke(() =>
                    {
                        if (MainWindow is Login login)
                            login.UpdateProgress = progress;
                    });
                });

                // install new version and restart app
                mgr.ApplyUpdatesAndRestart(newVersion.TargetFullRelease);
            }
            else
            {
                // Declining the update closes the application rather than continuing on the old
                // version.
                this.Shutdown();
            }
        }

        /// <summary>
        /// Exceptions are checked in order: ContentDialog errors, then expired sessions, then
        /// everything else goes to the feedback window.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {

            // An InvalidOperationException whose message names ContentDialog is marked handled and
            // dropped without any message to the user.
            if (e.Exception is InvalidOperationException &&
                e.Exception.Message.Contains(nameof(ContentDialog)))
            {
                e.Handled = true;
                return;
            }

            if (e.Exception is ApiException a)
            {
                // An API error counts as an expired session when its message contains the text
                // "Unauthorized"; the user is told to log in again and the exception is marked
                // handled.
                if (a.Message?.Contains(System.Net.HttpStatusCode.Unauthorized.ToString()) ?? false)
                {
                    using (var dialog = new TaskDialog
                    {
                        WindowTitle = "Sesión expirada",
                        MainIcon = TaskDialogIcon.Error,
                        MainInstruction = $"Es necesario que vuelvas a iniciar sesión.",
                        Buttons =
                        {
                            new TaskDialogButton(ButtonType.Ok),
                        },
                    })
                    {
                        // The dialog has no owner window, so it appears on its own rather than
                        // over the active window.
                        var result = dialog.ShowDialog();
                    }

                    e.Handled = true;
                    return;
                }
            }



            // On this path neither branch above has set Handled, so the third argument is the
            // inverse of the flag as it arrived.
            FeedbackWindow.MostrarError(null, e.Exception, !e.Handled);
        }
    }
}
