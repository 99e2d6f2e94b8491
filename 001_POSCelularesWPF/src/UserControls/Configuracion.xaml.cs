using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Win32;
using ModernWpf;
using ModernWpf.Controls;
using POSCelulares_WPF.API;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Windows;
using ToastNotifications.Messages;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.UserControls
{
    public partial class Configuracion : UserControl, INotifyPropertyChanged, IMainMenuItem
    {
        /// <summary>
        /// Fixed set of print-preference options exposed for binding; the list is created once and
        /// never changes at run time.
        /// </summary>
        public List<string> PreferenciaImpresionValues { get; } = new List<string>() { "Siempre", "Preguntar", "Nunca" };
        /// <summary>
        /// Filled only by LoadInstalledPrinters. Because it is an ObservableCollection, bound lists
        /// pick up the added names without a separate property notification.
        /// </summary>
        public ObservableCollection<string> InstalledPrintersCollection { get; set; } = new ObservableCollection<string>();

        public Configuracion()
        {
            InitializeComponent();
            // With the control as its own DataContext, every public property below is a binding
            // source for the XAML, and NotifyPropertyChanged is what refreshes those bindings.
            DataContext = this;
        }

        /// <summary>
        /// Assigned by the host after construction. Members using ?. do nothing while it is null,
        /// but the three collection properties return null then, and handlers that call MainWindow
        /// directly need it to be set.
        /// </summary>
        public MainWindow MainWindow { get; set; }

        /// <summary>
        /// Business-wide store behind most properties here. The save button calls Save on it and
        /// the cancel button calls Reload on it before reloading the page.
        /// </summary>
        public Internal.TallerSettings Settings
        {
            get => App.Current.TallerSettings;
        }

        /// <summary>
        /// Per-user store for colour and theme choices. It is fetched from Login.CurrentUser on
        /// every access, so it follows whichever user is current at that moment.
        /// </summary>
        public Internal.UserSettings UserSettings
        {
            get => Login.CurrentUser.UserSettings;
        }

        public bool IsCurrentUserAdmin
        {
            get => Login.IsCurrentUserAdmin;
        }

        public bool CurrentUserHasBitacoraPermission
        {
            get => Login.BitacoraEnabled;
        }


        public string CurrentVersion
        {
            get => App.Current.CurrentVersion.ProductVersion;
        }

        /// <summary>
        /// Address of the online page for editing business data, built from TallerId;
        /// ButtonQuieroModificarDatosNegocio_Click opens it.
        /// </summary>
        public string MivoRioOnlineEditarDatosLink
        {
            get => $"https://alrolia.com/online/productos/privenia/negocio/{TallerId}";
        }

        // Color / Temas

        public string HexAccentColor
        {
            // The getter returns the stored colour string as it is. LoadAccentColor assigns the
            // property to itself so that the setter applies the stored colour to the theme when
            // the page loads.
            get => UserSettings.ReadString("AccentColor");
            set
            {
                // ColorConverter throws on a string that is not a colour, for example "#12345G"; a
                // valid example is "#FF0078D7". It runs before the write, so such a string is
                // never stored.
                var accentColor = (Color?)ColorConverter.ConvertFromString(value);
                // The write comes before the theme change, so the stored value and the applied
                // accent stay in step.
                UserSettings.Write("AccentColor", value);
                ThemeManager.Current.AccentColor = accentColor;
                // The window panel is repainted only when its colour is set to follow the accent;
                // the system or custom panel colours do not depend on the accent.
                if (UserSettings.ReadString("WindowColor") == "%ACCENT%")
                    MainWindow?.SetWindowColor();

                NotifyPropertyChanged();
            }
        }

        // DATOS GENERALES

        public string NombreTaller
        {
            get
            {
                // The four business fields come straight from App.Current.TallerInfo and never
                // raise PropertyChanged. They are read-only here and are edited through the online
                // page.
                return App.Current.TallerInfo.Nombre;
            }
        }

        public string DireccionTaller
        {
            get
            {
                return App.Current.TallerInfo.Direccion.ToString();
            }
        }
        

        public string TelefonoTaller
        {
            get
            {
                return App.Current.TallerInfo.Telefono;
            }
        }

        public string TelefonoTallerSecundario
        {
            get
            {
                return App.Current.TallerInfo.Telefono2;
            }
        }

        /// <summary>
        /// Row selected in the expense-category list. The edit and remove handlers act on this
        /// object and show an error dialog when it is null.
        /// </summary>
        private CategoriaSalida _selectedCategoriaSalida;
        public CategoriaSalida SelectedCategoriaSalida
        {
            get
            {
                return _selectedCategoriaSalida;
            }
            set
            {
                // Assigning the same instance again raises no notification.
                if (value != _selectedCategoriaSalida)
                {
                    _selectedCategoriaSalida = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The logo is kept as bytes under the LogoTaller key. The getter decodes them into a
        /// BitmapSource, and the setter encodes the bitmap with ToByteArray and writes the bytes
        /// back.
        /// </summary>
        public BitmapSource LogoTaller
        {
            get
            {
                try
                {
                    // A missing logo gives null, so the Image shows nothing.
                    return Settings.ReadBlob("LogoTaller").ToBitmapSource();
                }
                catch (NullReferenceException)
                {
                    return null;
                }
                
            }
            set
            {
                Settings.Write("LogoTaller", value.ToByteArray());
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The footer texts and each printer/format pair below share one pattern: the getter reads
        /// the key and the setter writes it, then notifies.
        /// </summary>
        public string TextoPieNota
        {
            get => Settings.ReadString("TextoPieNota");
            set
            {
                Settings.Write("TextoPieNota", value);
                NotifyPropertyChanged();
            }
        }

        public string TextoPieTicketVenta
        {
            get => Settings.ReadString("TextoPieTicketVenta");
            set
            {
                Settings.Write("TextoPieTicketVenta", value);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// A printer value of "None" marks that document type as disabled. ReadImpresionSettings
        /// unchecks the matching box for it, and the Unchecked handlers write it.
        /// </summary>
        public string PrinterNotasBitacora
        {
            get => Settings.ReadString("PrinterNotasBitacora");
            set
            {
                Settings.Write("PrinterNotasBitacora", value);
                NotifyPropertyChanged();
            }
        }

        public string FormatoNotasBitacora
        {
            get => Settings.ReadString("FormatoNotasBitacora");
            set
            {
                Settings.Write("FormatoNotasBitacora", value);
                NotifyPropertyChanged();
            }
        }

        public string PrinterEtiquetasBitacora
        {
            get => Settings.ReadString("PrinterEtiquetasBitacora");
            set
            {
                Settings.Write("PrinterEtiquetasBitacora", value);
                NotifyPropertyChanged();
            }
        }

        public string FormatoEtiquetasBitacora
        {
            get => Settings.ReadString("FormatoEtiquetasBitacora");
            set
            {
                Settings.Write("FormatoEtiquetasBitacora", value);
                NotifyPropertyChanged();
            }
        }

        public string PrinterTicketsVenta
        {
            get => Settings.ReadString("PrinterTicketsVenta");
            set
            {
                Settings.Write("PrinterTicketsVenta", value);
                NotifyPropertyChanged();
            }
        }

        public string FormatoTicketsVenta
        {
            get => Settings.ReadString("FormatoTicketsVenta");
            set
            {
                Settings.Write("FormatoTicketsVenta", value);
                NotifyPropertyChanged();
            }
        }

        public string PrinterBarcode
        {
            get => Settings.ReadString("PrinterBarcode");
            set
            {
                Settings.Write("PrinterBarcode", value);
                NotifyPropertyChanged();
            }
        }

        public string FormatoBarcode
        {
            get => Settings.ReadString("FormatoBarcode");
            set
            {
                Settings.Write("FormatoBarcode", value);
                NotifyPropertyChanged();
            }
        }

        public string PrinterCupones
        {
            get => Settings.ReadString("PrinterCupones");
            set
            {
                Settings.Write("PrinterCupones", value);
                NotifyPropertyChanged();
            }
        }

        public string FormatoCupones
        {
            get => Settings.ReadString("FormatoCupones");
            set
            {
                Settings.Write("FormatoCupones", value);
                NotifyPropertyChanged();
            }
        }

        public string MailTo
        {
            get => Settings.ReadString("MailReportsTo").Replace(",", Environment.NewLine);
            set
            {
                Settings.Write("MailReportsTo", value.Replace(Environment.NewLine, ","));
                NotifyPropertyChanged();
            }
        }

        public bool? AutoReporte
        {
            // ReadBoolean yields a bool?, and this property passes a null straight to the binding
            // instead of defaulting it.
            get => Settings.ReadBoolean("AutoReportes");
            set
            {
                Settings.Write("AutoReportes", value);
                NotifyPropertyChanged();
            }
        }

        public DateTime? HoraEnvioReportes
        {
            get
            {
                // The value is stored as 24-hour "HH:mm" text. For example, "08:30" parses to
                // today's date at 08:30, and the setter writes "08:30" back. An empty or
                // whitespace value gives null.
                var strHora = Settings.ReadString("HoraEnvioReportes");
                if (!strHora.NullOrWhitespace())
                {
                    // ParseExact throws FormatException when the stored text does not match
                    // "HH:mm", such as "8:30 AM".
                    return DateTime.ParseExact(strHora, "HH:mm", CultureInfo.CurrentCulture);
                }
                return null;
            }
            set
            {
                // A null time is written as null through the ?. operator.
                Settings.Write("HoraEnvioReportes", value?.ToString("HH:mm"));
                NotifyPropertyChanged();
            }
        }

        public bool? BitacoraEmailNotifications
        {
            get => Settings.ReadBoolean("BitacoraEmailNotifications");
            set
            {
                Settings.Write("BitacoraEmailNotifications", value);
                NotifyPropertyChanged();
            }
        }

        public int BitacoraEmailNotificationDelay
        {
            // int.Parse throws when the key is missing or does not hold a whole number, so the
            // stored text must be digits such as "15".
            get => int.Parse(Settings.ReadString("BitacoraEmailNotificationDelay"));
            set
            {
                Settings.Write("BitacoraEmailNotificationDelay", value.ToString());
                NotifyPropertyChanged();
            }
        }

        public string BitacoraEmailNotificationMessage
        {
            get => Settings.ReadString("BitacoraEmailNotificationMessage");
            set
            {
                // Surrounding whitespace is trimmed before storing; calling Trim on a null value
                // throws.
                Settings.Write("BitacoraEmailNotificationMessage", value.Trim());
                NotifyPropertyChanged();
            }
        }

        public bool? BitacoraWhatsappNotifications
        {
            get => Settings.ReadBoolean("BitacoraWhatsappNotifications");
            set
            {
                Settings.Write("BitacoraWhatsappNotifications", value);
                NotifyPropertyChanged();
            }
        }

        public bool? RestringirEdicionFoliosEntregadosBitacora
        {
            get => Settings.ReadBoolean("RestringirEdicionFoliosEntregadosBitacora");
            set
            {
                Settings.Write("RestringirEdicionFoliosEntregadosBitacora", value);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// A stored value of -1 means "no limit", and any value of 0 or more means the limit is on.
        /// </summary>
        public bool IsMaxDaysHistorialCorteCajaEnabled
        {
            get => MaxDaysHistorialCorteCaja >= 0;
            set
            {
                // Enabling keeps an existing limit or starts at 7 when it was -1: -1 becomes 7,
                // while 30 stays 30. Disabling always stores -1.
                MaxDaysHistorialCorteCaja = value
                    ? MaxDaysHistorialCorteCaja == -1 ? 7 : MaxDaysHistorialCorteCaja
                    : -1;
                NotifyPropertyChanged();
            }
        }

        public int MaxDaysHistorialCorteCaja
        {
            // Like the other int settings, this needs a numeric stored value, since int.Parse
            // throws otherwise.
            get => int.Parse(Settings.ReadString("MaxDaysHistorialCorteCaja"));
            set
            {
                Settings.Write("MaxDaysHistorialCorteCaja", value.ToString());
                NotifyPropertyChanged();
                // The switch state is derived from this number, so its binding is refreshed
                // together with it.
                NotifyPropertyChanged(nameof(IsMaxDaysHistorialCorteCajaEnabled));
            }
        }

        public int MaxDaysExistenciasCheckExpiration
        {
            // int.Parse throws on a missing or non-numeric stored value.
            get => int.Parse(Settings.ReadString("MaxDaysExistenciasCheckExpiration"));
            set
            {
                Settings.Write("MaxDaysExistenciasCheckExpiration", value.ToString());
                NotifyPropertyChanged();
            }
        }

        public bool DisableSalidasSinCategoria
        {
            // A missing flag reads as false through ?? false, unlike the bool? properties above,
            // which pass null through.
            get => Settings.ReadBoolean("DisableSalidasSinCategoria") ?? false;
            set
            {
                Settings.Write("DisableSalidasSinCategoria", value);
                NotifyPropertyChanged();
            }
        }

        public bool LockCorteCaja
        {
            get => Settings.ReadBoolean("LockCorteCaja") ?? false;
            set
            {
                Settings.Write("LockCorteCaja", value);
                NotifyPropertyChanged();
            }
        }

        public bool DisableContextMenuAddStock
        {
            get => Settings.ReadBoolean("DisableContextMenuAddStock") ?? false;
            set
            {
                Settings.Write("DisableContextMenuAddStock", value);
                NotifyPropertyChanged();
            }
        }

        public bool IsReabastecimientoRutaComprobanteRequired
        {
            get => Settings.ReadBoolean("IsReabastecimientoRutaComprobanteRequired") ?? false;
            set
            {
                Settings.Write("IsReabastecimientoRutaComprobanteRequired", value);
                NotifyPropertyChanged();
            }
        }

        public bool IsComprobanteEgresoUrlRequired
        {
            // The property name and the storage key differ; the key
            // "IsComprobanteIngresoEgresoRequired" is what is read and written.
            get => Settings.ReadBoolean("IsComprobanteIngresoEgresoRequired") ?? false;
            set
            {
                Settings.Write("IsComprobanteIngresoEgresoRequired", value);
                NotifyPropertyChanged();
            }
        }

        public Cupon Cupon1
        {
            // Each coupon property maps to a fixed slot (0, 1, 2) of the list stored under
            // CuponesDisponibles. A list with fewer entries throws ArgumentOutOfRangeException on
            // access.
            get => Settings.ReadAs<List<Cupon>>("CuponesDisponibles")[0];
            set
            {
                Settings.ReadAs<List<Cupon>>("CuponesDisponibles")[0] = value;
                NotifyPropertyChanged();
            }
        }
        public Cupon Cupon2
        {
            get => Settings.ReadAs<List<Cupon>>("CuponesDisponibles")[1];
            set
            {
                Settings.ReadAs<List<Cupon>>("CuponesDisponibles")[1] = value;
                NotifyPropertyChanged();
            }
        }
        public Cupon Cupon3
        {
            get => Settings.ReadAs<List<Cupon>>("CuponesDisponibles")[2];
            set
            {
                Settings.ReadAs<List<Cupon>>("CuponesDisponibles")[2] = value;
                NotifyPropertyChanged();
            }
        }

        public string CuponesModoImpresion
        {
            get => Settings.ReadString("CuponesModoImpresion");
            set
            {
                Settings.Write("CuponesModoImpresion", value);
                NotifyPropertyChanged();
            }
        }

        public string CuponPreferenciaImpresionEntregarDispositivo
        {
            get => Settings.ReadString("CuponPreferenciaImpresionEntregarDispositivo");
            set
            {
                Settings.Write("CuponPreferenciaImpresionEntregarDispositivo", value);
                NotifyPropertyChanged();
            }
        }

        public string CuponPreferenciaImpresionCorteCajaVenta
        {
            get => Settings.ReadString("CuponPreferenciaImpresionCorteCajaVenta");
            set
            {
                Settings.Write("CuponPreferenciaImpresionCorteCajaVenta", value);
                NotifyPropertyChanged();
            }
        }

        public string CuponPreferenciaImpresionCorteCajaEntradaLibre
        {
            get => Settings.ReadString("CuponPreferenciaImpresionCorteCajaEntradaLibre");
            set
            {
                Settings.Write("CuponPreferenciaImpresionCorteCajaEntradaLibre", value);
                NotifyPropertyChanged();
            }
        }
        
        /// <summary>
        /// Row selected in the users grid. The status and edit handlers change this object in
        /// place, and the grid shows the change after its view is refreshed.
        /// </summary>
        private Usuario _usuarioSeleccionado;
        public Usuario UsuarioSeleccionado
        {
            get => _usuarioSeleccionado;
            set
            {
                if (_usuarioSeleccionado != value)
                {
                    _usuarioSeleccionado = value;
                    NotifyPropertyChanged();
                }
            }
        }
        
        /// <summary>
        /// Selected technician. The technician handlers edit it in place, as with
        /// UsuarioSeleccionado.
        /// </summary>
        private Tecnico _tecnicoSeleccionado;

        public Tecnico TecnicoSeleccionado
        {
            get => _tecnicoSeleccionado;
            set
            {
                if (_tecnicoSeleccionado != value)
                {
                    _tecnicoSeleccionado = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When called without an argument, the compiler supplies the calling member's name, so a
        /// setter's bare call refreshes that property. Pass a name to refresh another property, as
        /// MaxDaysHistorialCorteCaja does.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string LicenseType => App.Current.TallerInfo.NombreLicencia;
        public DateTime LicenseExpireDate => App.Current.TallerInfo.FechaExpiracion;
        public string DeviceId => App.Current.DeviceId;
        public long TallerId => App.Current.TallerInfo.Id;

        /// <summary>
        /// These lists are owned by MainWindow and its child views and are shared with them. Items
        /// added here appear there too, and each property is null while MainWindow is null.
        /// </summary>
        public ObservableCollection<Usuario> UsuariosCollection => this.MainWindow?.UsuariosCollection;
        public ObservableCollection<Tecnico> TecnicosCollection => this.MainWindow?.Bitacora.ViewModel.TecnicosCollection;
        public ObservableCollection<CategoriaSalida> CategoriasSalidaCollection => this.MainWindow?.CorteCaja.CategoriasSalidaCollection;

        public bool IsCuponesEnabled
        {
            get
            {
                // Coupons depend only on the license being paid; IsCuponesSettingsEnabled also
                // requires an admin user.
                return App.Current.IsLicenciaPaga;
            }
        }

        public bool IsCuponesSettingsEnabled
        {
            get
            {
                return App.Current.IsLicenciaPaga && IsCurrentUserAdmin;
            }
        }

        /// <summary>
        /// The members from here to OnKeyDown are the IMainMenuItem contract. This page has no back
        /// navigation and ignores key presses.
        /// </summary>
        public bool CanGoBack { get; set; }
        public string DisplayName => "Configuración";
        public string Glyph => "\uE713";
        public Task GoBack()
        {
            // Callers must check CanGoBack first, because this page throws on any attempt to go
            // back.
            throw new NotSupportedException();
        }

        public Task OnKeyDown(Key key) => Task.CompletedTask;

        public Task PrepareAsync()
        {
            // cada instancia de Configuracion se encarga de leer los campos almacenados en la BD y 
            // mostrarlos en cada uno de los controles modificables de la UI

            // The shared lists are read through MainWindow, which the host assigns after the
            // constructor has set the DataContext, so their bindings are refreshed here.
            NotifyPropertyChanged(nameof(UsuariosCollection));
            NotifyPropertyChanged(nameof(TecnicosCollection));
            NotifyPropertyChanged(nameof(CategoriasSalidaCollection));

            // The colour and printing sections load for every user. The sections below are read
            // only for admins, whose tabs use them.
            LoadColoresSettings();
            ReadImpresionSettings();

            if (IsCurrentUserAdmin)
            {
                ReadDatosGeneralesSettings();
                ReadCorteCajaSettings();
                ReadBitacoraSettings();
                ReadInventarioSettings();
                ReadReportesSettings();
            }
            
            // The changelog is rebuilt on each run, so a cancel also reloads it.
            ReadChangelog();
            
            // Subscription comes after ReadImpresionSettings has set the checkboxes. Otherwise
            // that first load would run the Unchecked handlers and write "None" over stored
            // printers whose box starts unchecked. The cancel handler runs PrepareAsync again, so
            // the handlers are attached only the first time.
            if (!_eventsSubscribed)
            {
                SuscribeToEvents();
                _eventsSubscribed = true;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Set after the first SuscribeToEvents call so that later runs of PrepareAsync do not
        /// attach the checkbox handlers again, which would stack them.
        /// </summary>
        private bool _eventsSubscribed;

        /// <summary>
        /// Pairs each print-type checkbox with its printer and format settings. Unchecking writes
        /// "None" to both keys. Checking assigns each property to its current value, which writes
        /// it again and refreshes the bound selectors.
        /// </summary>
        private void SuscribeToEvents()
        {

            // Actualizar los ajustes de acuerdo al estado del checkbox
            TabImpresion.CheckBoxNotasBitacora.Checked += (sender, e) => {
                // SetPropertyValue runs the real setter, so the Write and the PropertyChanged
                // notification both happen here.
                SetPropertyValue(() => this.PrinterNotasBitacora, PrinterNotasBitacora);
                SetPropertyValue(() => this.FormatoNotasBitacora, FormatoNotasBitacora);
            };
            TabImpresion.CheckBoxNotasBitacora.Unchecked += (sender, e) => {
                // "None" is the same value that ReadImpresionSettings checks to decide whether
                // this box starts checked.
                SetPropertyValue(() => this.PrinterNotasBitacora, "None");
                SetPropertyValue(() => this.FormatoNotasBitacora, "None");
            };

            TabImpresion.CheckBoxEtiquetasBitacora.Checked += (sender, e) => {
                SetPropertyValue(() => this.PrinterEtiquetasBitacora, PrinterEtiquetasBitacora);
                SetPropertyValue(() => this.FormatoEtiquetasBitacora, FormatoEtiquetasBitacora);
            };
            TabImpresion.CheckBoxEtiquetasBitacora.Unchecked += (sender, e) => {
                SetPropertyValue(() => this.PrinterEtiquetasBitacora, "None");
                SetPropertyValue(() => this.FormatoEtiquetasBitacora, "None");
            };

            TabImpresion.CheckBoxTicketVenta.Checked += (sender, e) => {
                SetPropertyValue(() => this.PrinterTicketsVenta, PrinterTicketsVenta);
                SetPropertyValue(() => this.FormatoTicketsVenta, FormatoTicketsVenta);
            };
            TabImpresion.CheckBoxTicketVenta.Unchecked += (sender, e) => {
                SetPropertyValue(() => this.PrinterTicketsVenta, "None");
                SetPropertyValue(() => this.FormatoTicketsVenta, "None");
            };

            TabImpresion.CheckBoxBarcode.Checked += (sender, e) => {
                SetPropertyValue(() => this.PrinterBarcode, PrinterBarcode);
                SetPropertyValue(() => this.FormatoBarcode, FormatoBarcode);
            };

            TabImpresion.CheckBoxBarcode.Unchecked += (sender, e) => {
                SetPropertyValue(() => this.PrinterBarcode, "None");
                SetPropertyValue(() => this.FormatoBarcode, "None");
            };



            TabImpresion.CheckBoxCupones.Checked += (sender, e) => {
                SetPropertyValue(() => this.PrinterCupones, PrinterCupones);
                SetPropertyValue(() => this.FormatoCupones, FormatoCupones);
            };
            TabImpresion.CheckBoxCupones.Unchecked += (sender, e) => {
                SetPropertyValue(() => this.PrinterCupones, "None");
                SetPropertyValue(() => this.FormatoCupones, "None");
            };
        }

        /// <summary>
        /// Sets a string property named by a lambda such as () =&gt; this.PrinterBarcode, which
        /// lets the handlers refer to properties without string names.
        /// </summary>
        private void SetPropertyValue(Expression<Func<string>> property, string value)
        {
            // The lambda body must be a member access. Any other body makes the cast throw
            // InvalidCastException, and a field rather than a property gives null and leads to the
            // ArgumentException.
            var propertyInfo = ((MemberExpression)property.Body).Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("The lambda expression 'property' should point to a valid Property");
            }
            // The value is set on this instance through reflection, so the property's own setter
            // runs with its Write and notification.
            propertyInfo.SetValue(this, value); 
        }

        /// <summary>
        /// Each self-assignment runs the setter: the value is written back in its normalised form,
        /// and PropertyChanged updates the bound controls.
        /// </summary>
        private void ReadReportesSettings()
        {
            this.MailTo = this.MailTo;
            this.AutoReporte = this.AutoReporte;
            this.HoraEnvioReportes = this.HoraEnvioReportes;
        }

        private void ReadChangelog()
        {
            // A null changelog shows the placeholder text "Vacío." instead.
            var html = App.Current.HtmlChangelog ?? "Vacío.";

            // The fragment is wrapped in a minimal page that declares UTF-8, so accented Spanish
            // text renders correctly, and applies one font to the whole body.
            html =
                "\r\n" +
                "<head>\r\n" +
                "    <meta charset=\"UTF-8\">\r\n" +
                "</head>\r\n" +
                "<body>\r\n" +
                "    <font face=\"Segoe UI\">\r\n" +
                "        " + html + "\r\n" +
                "    </font>\r\n" +
                "</body>";

            HtmlRenderer.NavigateToString(html);
        }

        /// <summary>
        /// The list is filled only once per instance, because PrepareAsync runs again on cancel and
        /// would otherwise add the printers twice.
        /// </summary>
        private void LoadInstalledPrinters()
        {
            if (InstalledPrintersCollection.Count > 0)
            {
                return;
            }
            // The first entry is a fixed label for the Windows default printer, placed before the
            // names reported by PrinterSettings.InstalledPrinters.
            InstalledPrintersCollection.Add("Predeterminada de Windows");
            foreach (String printer in PrinterSettings.InstalledPrinters)
            {
                InstalledPrintersCollection.Add(printer);
            }
        }

        private void LoadColoresSettings()
        {
            LoadAccentColor();
            LoadThemeRadioButton();
            LoadPanelColorRadioButton();
        }

        private void ReadCorteCajaSettings()
        {
            // The count is assigned before the switch flag. The flag's setter then sees the loaded
            // count and keeps it, so a stored 30 stays 30 and a stored -1 stays -1.
            this.MaxDaysHistorialCorteCaja = this.MaxDaysHistorialCorteCaja;
            this.IsMaxDaysHistorialCorteCajaEnabled = this.IsMaxDaysHistorialCorteCajaEnabled;
            this.DisableSalidasSinCategoria = this.DisableSalidasSinCategoria;
            this.LockCorteCaja = this.LockCorteCaja;

            // The stored text must exactly match one of the three labels. Any other value, or
            // none, leaves all three buttons unchecked.
            var preferencia = Settings.ReadString("PreferenciaAperturaDeCaja");
            rbAperturaDeCajaAutomatico.IsChecked = preferencia == "Automático";
            rbAperturaDeCajaPreguntar.IsChecked = preferencia == "Preguntar";
            rbAperturaDeCajaManual.IsChecked = preferencia == "Manual";
        }
        
        private void ReadBitacoraSettings()
        {
            this.BitacoraEmailNotifications = this.BitacoraEmailNotifications;
            this.BitacoraEmailNotificationDelay = this.BitacoraEmailNotificationDelay;
            this.BitacoraEmailNotificationMessage = this.BitacoraEmailNotificationMessage;
            this.BitacoraWhatsappNotifications = this.BitacoraWhatsappNotifications;
            this.RestringirEdicionFoliosEntregadosBitacora = this.RestringirEdicionFoliosEntregadosBitacora;

            // These three strings must match the radio button contents that
            // RadioButtonNotaEntregadoModo_Checked writes, or the saved choice will not show
            // again.
            var preferencia = Settings.ReadString("BitacoraModoNotaEntregado");
            rbNotasEntregadoSiempre.IsChecked = preferencia == "Siempre";
            rbNotasEntregadoPreguntar.IsChecked = preferencia == "Preguntar";
            rbNotasEntregadoNunca.IsChecked = preferencia == "Nunca";
        }

        private void ReadInventarioSettings()
        {
            this.MaxDaysExistenciasCheckExpiration = this.MaxDaysExistenciasCheckExpiration;
            this.DisableContextMenuAddStock = this.DisableContextMenuAddStock;
            this.IsReabastecimientoRutaComprobanteRequired = this.IsReabastecimientoRutaComprobanteRequired;
        }

        /// <summary>
        /// The logo is passed through its getter and setter so that a stored logo that cannot be
        /// decoded is caught here and reported.
        /// </summary>
        private void ReadDatosGeneralesSettings()
        {
            try
            {
                this.LogoTaller = this.LogoTaller;
            }
            catch (FileFormatException)
            {
                // After the message the logo is cleared, so the image shows nothing until a new
                // file is uploaded.
                MessageBox.Show("Ocurrió un error al descargar la imagen del taller. Intenta subir el archivo nuevamente.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                this.LogoTaller = null;
            }
        }

        private void ReadImpresionSettings()
        {
            LoadInstalledPrinters();

            // Box states are set before any handler is attached on the first run, so the Unchecked
            // handlers cannot overwrite the printer values read here.
            TabImpresion.CheckBoxNotasBitacora.IsChecked = PrinterNotasBitacora != "None";
            TabImpresion.CheckBoxEtiquetasBitacora.IsChecked = PrinterEtiquetasBitacora != "None";
            TabImpresion.CheckBoxTicketVenta.IsChecked = PrinterTicketsVenta != "None";
            TabImpresion.CheckBoxBarcode.IsChecked = PrinterBarcode != "None";
            TabImpresion.CheckBoxCupones.IsChecked = PrinterCupones != "None";

            // The self-assignments below rewrite each stored value and refresh its binding,
            // including the combo boxes that list InstalledPrintersCollection.
            this.PrinterNotasBitacora = PrinterNotasBitacora;
            this.PrinterEtiquetasBitacora = PrinterEtiquetasBitacora;
            this.PrinterTicketsVenta = PrinterTicketsVenta;
            this.PrinterBarcode = PrinterBarcode;
            this.PrinterCupones = PrinterCupones;

            this.FormatoNotasBitacora = FormatoNotasBitacora;
            this.FormatoEtiquetasBitacora = FormatoEtiquetasBitacora;
            this.FormatoTicketsVenta = FormatoTicketsVenta;
            this.FormatoBarcode = FormatoBarcode;
            this.FormatoCupones = FormatoCupones;

            this.TextoPieNota = TextoPieNota;
            this.TextoPieTicketVenta = TextoPieTicketVenta;

            // Reading each coupon also throws if the stored list has fewer than three entries.
            this.Cupon1 = Cupon1;
            this.Cupon2 = Cupon2;
            this.Cupon3 = Cupon3;

            this.CuponesModoImpresion = CuponesModoImpresion;

            this.CuponPreferenciaImpresionCorteCajaEntradaLibre = CuponPreferenciaImpresionCorteCajaEntradaLibre;
            this.CuponPreferenciaImpresionCorteCajaVenta = CuponPreferenciaImpresionCorteCajaVenta;
            this.CuponPreferenciaImpresionEntregarDispositivo = CuponPreferenciaImpresionEntregarDispositivo;
        }

        private void LoadAccentColor()
        {
            // Assigning the stored colour to itself runs the setter, which applies it to
            // ThemeManager and, when needed, to the window panel.
            this.HexAccentColor = HexAccentColor;
        }

        private void LoadThemeRadioButton()
        {
            // The system panel colour option is available only on Windows 8 or later.
            rbUseSystemColor.IsEnabled = Internal.OSVersionHelper.IsWindows8OrGreater;
            var theme = UserSettings.ReadString("ThemeColor");
            // Only "Light" and "Dark" check a button; any other stored value leaves both theme
            // buttons as they were.
            switch (theme)
            {
                case "Light":
                    rbClaro.IsChecked = true;
                    break;
                case "Dark":
                    rbOscuro.IsChecked = true;
                    break;
            }
        }

        private void LoadPanelColorRadioButton()
        {
            string panelColor = UserSettings.ReadString("WindowColor");
            // Three forms are recognised: the %SYSTEM% and %ACCENT% markers and a hex colour
            // beginning with "#", such as "#FF202020". Only the hex form also sets the colour
            // picker.
            switch (panelColor)
            {
                case "%SYSTEM%":
                    rbUseSystemColor.IsChecked = true;
                    break;
                case "%ACCENT%":
                    rbUseAccentColor.IsChecked = true;
                    break;
                default:
                    if (panelColor.StartsWith("#"))
                    {
                        rbUseCustomColor.IsChecked = true;
                        colorCanvas.SelectedColor = (Color?)ColorConverter.ConvertFromString(panelColor);
                    }
                    break;
            }
        }

        public void ShowTabReportes()
        {
            // Navigation is started but not awaited, so the reports tab is selected and the mail
            // box is focused right after the page is requested.
            _ = MainWindow.Navigate(this);
            _tabControlConfig.SelectedItem = tabReportes;
            _textBoxMailToEmails.Focus();
        }

        // Handlers

        private void rbClaro_Checked(object sender, RoutedEventArgs e)
        {
            // Each theme choice is written to the user's settings and applied to the whole
            // application at once.
            UserSettings.Write("ThemeColor", "Light");
            ThemeManager.Current.ApplicationTheme = ApplicationTheme.Light;
        }

        private void rbOscuro_Checked(object sender, RoutedEventArgs e)
        {
            UserSettings.Write("ThemeColor", "Dark");
            ThemeManager.Current.ApplicationTheme = ApplicationTheme.Dark;
        }

        private void rbUseSystemColor_Checked(object sender, RoutedEventArgs e)
        {
            // Each panel choice stores its marker and then asks MainWindow to repaint from the
            // stored value, so the write has to come first.
            UserSettings.Write("WindowColor", "%SYSTEM%");
            MainWindow?.SetWindowColor();
        }

        private void rbUseAccentColor_Checked(object sender, RoutedEventArgs e)
        {
            UserSettings.Write("WindowColor", "%ACCENT%");
            MainWindow?.SetWindowColor();
        }

        private void rbUseCustomColor_Checked(object sender, RoutedEventArgs e)
        {
            // With no hex value in the picker, nothing is written and the previously stored panel
            // colour stays.
            if (!string.IsNullOrEmpty(colorCanvas.HexadecimalString))
            {
                var customColor = colorCanvas.HexadecimalString;
                UserSettings.Write("WindowColor", customColor);

                MainWindow?.SetWindowColor();
            }
        }

        private void colorCanvas_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            // Every colour change made in the picker is written and applied immediately, without
            // waiting for the save button.
            var customColor = colorCanvas.HexadecimalString;
            UserSettings.Write("WindowColor", customColor);

            MainWindow?.SetWindowColor();
        }


        public async Task<Usuario> RegistrarNuevoUsuario(Usuario user)
        {
          // The user returned by the API, not the one that was passed in, is added to the shared
          // list, so the grid shows the server's copy.
          var createdUser = await App.PriveNiaApi.Authentication.Register(user);
          UsuariosCollection.Add(createdUser);
          return createdUser;
        }

        public async Task UpdateUsuario(Usuario user)
        {
            // Only the remote record is updated; the local object already holds the edits made by
            // the caller.
            await App.PriveNiaApi.Usuarios.Update(user);
        }

        public async Task UpdateTecnico(Tecnico tecnico)
        {
            await App.PriveNiaApi.Tecnicos.Update(tecnico);
        }

        public async Task<Tecnico> RegistrarNuevoTecnico(Tecnico tecnico)
        {
            // The instance returned by the insert replaces the argument and is the one added to
            // the shared list and returned to the caller.
            tecnico = await App.PriveNiaApi.Tecnicos.Insert(tecnico);
            AddTecnicoToCollection(tecnico);
            return tecnico;
        }

        private void AddTecnicoToCollection(Tecnico tecnico)
        {
            TecnicosCollection.Add(tecnico);
        }

        private async void UsuarioBaja_Click(object sender, RoutedEventArgs e)
        {
            if (UsuarioSeleccionado == null) return;

            // The status is set on the shared object first so that the update sends it.
            // RefreshViewSource then re-evaluates the grid view to show the new status.
            UsuarioSeleccionado.Estatus = Estatus.Baja;
            await Internal.Misc.DoWithBusyWindow(this, async () => {
                await UpdateUsuario(UsuarioSeleccionado);
            });
            DataGridUsuarios.RefreshViewSource();
        }

        private async void UsuarioAlta_Click(object sender, RoutedEventArgs e)
        {
            if (UsuarioSeleccionado == null) return;

            // Mirror of UsuarioBaja_Click with the opposite status.
            UsuarioSeleccionado.Estatus = Estatus.Alta;
            await Internal.Misc.DoWithBusyWindow(this, async () => {
                await UpdateUsuario(UsuarioSeleccionado);
            });
            DataGridUsuarios.RefreshViewSource();
        }

        private async void TecnicoBaja_Click(object sender, RoutedEventArgs e)
        {
            if (TecnicoSeleccionado == null) return;

            // Same flow as the user status handlers, applied to the selected technician.
            TecnicoSeleccionado.Estatus = Estatus.Baja;
            await Internal.Misc.DoWithBusyWindow(this, async () => {
                await UpdateTecnico(TecnicoSeleccionado);
            });
            DataGridTecnicos.RefreshViewSource();
        }

        private async void TecnicoAlta_Click(object sender, RoutedEventArgs e)
        {
            if (TecnicoSeleccionado == null) return;

            TecnicoSeleccionado.Estatus = Estatus.Alta;
            await Internal.Misc.DoWithBusyWindow(this, async () => {
                await UpdateTecnico(TecnicoSeleccionado);
            });
            DataGridTecnicos.RefreshViewSource();
        }

        private async void ButtonElegirLogo_Click(object sender, RoutedEventArgs e)
        {
            // Only JPEG files are offered, and a single file can be chosen.
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "Imagen (*.jpg;*.jpeg)|*.jpg;*.jpeg",
                Multiselect = false
            };
            var result = dialog.ShowDialog();
            try
            {
                if (result == true)
                {
                    // The file is decoded before anything is uploaded. A file that cannot be
                    // decoded throws NotSupportedException, which the catch below turns into a
                    // message.
                    var bitmapLogo = (BitmapSource)new ImageSourceConverter().ConvertFrom(new Uri(dialog.FileName));
                    var rawDataBitmap = bitmapLogo.ToByteArray();

                    // The bytes are uploaded first. The local setting and the preview change only
                    // after the upload completes without an exception.
                    await Internal.Misc.DoWithBusyWindow(this, async () => {
                        await App.PriveNiaApi.Talleres.UploadLogo(rawDataBitmap);
                    });

                    // Mostrar logo
                    this.LogoTaller = bitmapLogo;

                    MainWindow.Notifier.ShowInformation("Logo subido correctamente al servidor.");
                }
            }
            catch (NotSupportedException)
            {
                MessageBox.Show("El archivo seleccionado no es un tipo de imagen válido.", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Focusing the selected tab moves focus out of the current text box, so pending text
        /// bindings push their values into the settings before validation runs and before they are
        /// saved.
        /// </summary>
        private async void AppBarButtonSave_Click(object sender, RoutedEventArgs e)
        {
            (_tabControlConfig.SelectedItem as TabItem)?.Focus();
            var diag = new MessageDialog();

            // The email box's binding validation must pass; when it fails, the user is taken back
            // to the reports tab and nothing is saved.
            if (Validation.GetHasError(_textBoxMailToEmails))
            {
                await diag.ShowError("Error", "Una o más direcciones email ingresadas no tienen el formato correcto. Por favor, compruébalas.");
                tabReportes.IsSelected = true;
                _textBoxMailToEmails.Focus();
                return;
            }

            // A report time is required on every save, even when automatic reports are off.
            if (TimePickerReportes.SelectedDateTime == null)
            {
                await diag.ShowError("Error", "Ingresa una hora válida para enviar los reportes.");
                tabReportes.IsSelected = true;
                TimePickerReportes.Focus();
                return;
            }

            // The user settings are saved first, then the business settings, both under one busy
            // indicator.
            await Internal.Misc.DoWithBusyWindow(this, async () => {
                // Guardar variables para cada uno de los campos
                await UserSettings.Save();
                await Settings.Save();
            });

            // The main window picks up the logo only after a successful save.
            MainWindow.ImageLogoTaller = this.LogoTaller;
            MainWindow.Notifier.ShowSuccess("Todos los cambios guardados correctamente.");
        }

        private async void AppBarButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reload runs on both stores before PrepareAsync, so the page is filled with the
            // stored values and not with the unsaved edits.
            Settings.Reload();
            UserSettings.Reload();
            await Internal.Misc.DoWithBusyWindow(this, async () => {
                await PrepareAsync();
            });
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link is opened outside the app, and marking the event handled stops the hosting
            // control from navigating itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private async void Modificar_Usuario_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new UserDialog();
            // The dialog edits UsuarioSeleccionado in place. EndEdit commits those edits after a
            // successful update, and CancelEdit rolls them back when the username is taken.
            var result = await dialog.ShowEditAsync(UsuarioSeleccionado);
            if (result == ContentDialogResult.Primary)
            {
                try
                {
                    await Internal.Misc.DoWithBusyWindow(this, async () => { 
                        await UpdateUsuario(this.UsuarioSeleccionado);
                    });
                    MainWindow.Notifier.ShowSuccess("Cambios guardados correctamente");
                    UsuarioSeleccionado.EndEdit();
                }
                catch (ApiException ex)
                {
                    // Only a duplicate username is handled here. Any other API error is rethrown
                    // out of this async void handler.
                    if (ex.Message == "DuplicatedUsername")
                    {
                        UsuarioSeleccionado.CancelEdit();
                        MainWindow.Notifier.ShowError("No se guardaron los cambios porque el nombre de usuario ya existe");
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        private void RadioButtonNotaEntregadoModo_Checked(object sender, RoutedEventArgs e)
        {
            // The radio button's Content is stored as it is, so the button texts in XAML must
            // match the strings that ReadBitacoraSettings compares against.
            Settings.Write("BitacoraModoNotaEntregado", ((RadioButton)sender).Content.ToString());
        }

        private void RadioButtonModoAperturaDeCaja_Checked(object sender, RoutedEventArgs e)
        {
            // As with the note mode, the Content text is stored, and ReadCorteCajaSettings expects
            // "Automático", "Preguntar" or "Manual".
            Settings.Write("PreferenciaAperturaDeCaja", ((RadioButton)sender).Content.ToString());
        }

        private async void FlyoutButtonNewUser_Click(object sender, RoutedEventArgs e)
        {
            // Crear usuario
            ((Flyout)AppBarButtonNewEmployee.Flyout).Hide();
            var dialog = new UserDialog();
            // The flyout is closed before the dialog opens. Nothing is registered unless the
            // primary button is chosen.
            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            {
                // Registrar un nuevo usuario
                try
                {
                    var user = dialog.Usuario;
                    await Internal.Misc.DoWithBusyWindow(this, async () => {
                        await RegistrarNuevoUsuario(user);
                    });

                    MainWindow.Notifier.ShowSuccess("Usuario registrado correctamente");
                }
                catch (ApiException ex)
                {
                    // The duplicate username case is shown as a notification; other API errors are
                    // rethrown.
                    if (ex.Message == "DuplicatedUsername")
                        MainWindow.Notifier.ShowError("No se pudo registrar el usuario porque el nombre de usuario ya existe");
                    else
                        throw;
                }
            }
        }

        private async void FlyoutButtonNewTecnico_Click(object sender, RoutedEventArgs e)
        {
            // Crear técnico
            ((Flyout)AppBarButtonNewEmployee.Flyout).Hide();
            var dialog = new TecnicoDialog();
            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            {
                // Registrar un nuevo técnico
                    var tecnico = dialog.Tecnico;
                    // This registration has no catch, so any API error escapes the handler and the
                    // success message is not shown.
                    await Internal.Misc.DoWithBusyWindow(this, async () => {
                        tecnico = await RegistrarNuevoTecnico(tecnico);
                    });

                    MainWindow.Notifier.ShowSuccess("Técnico registrado correctamente");
                
            }
        }

        private void TecnicosCVS_Filter(object sender, FilterEventArgs e)
        {
            // The filter keeps every technician except the SinAsignar placeholder, which stays in
            // the shared collection for other views.
            var tecnico = (Tecnico)e.Item;

            //Para ocultar al técnico 'Sin Asignar'
            e.Accepted = tecnico != Tecnico.SinAsignar;
        }

        private async void MenuItemEditarTecnico_Click(object sender, RoutedEventArgs e)
        {
            // Editing starts only with a selected technician. Any API error rolls back the dialog
            // edits and opens the feedback window.
            if (TecnicoSeleccionado == null) return;

            var dialog = new TecnicoDialog();
            var result = await dialog.ShowEditAsync(TecnicoSeleccionado);
            if (result == ContentDialogResult.Primary)
            {
                try
                {
                    await Internal.Misc.DoWithBusyWindow(this, async () => {
                        await UpdateTecnico(this.TecnicoSeleccionado);
                    });
                    MainWindow.Notifier.ShowSuccess("Cambios guardados correctamente");
                    TecnicoSeleccionado.EndEdit();
                }
                catch (ApiException ex)
                {
                    TecnicoSeleccionado.CancelEdit();
                    FeedbackWindow.MostrarError(MainWindow, ex);
                }
            }
        }

        private void SwitchMaxDaysHistorialCorteCaja_Toggled(object sender, RoutedEventArgs e)
        {
            // Turning the switch off stores -1, meaning no limit; turning it on keeps the number
            // currently stored.
            this.MaxDaysHistorialCorteCaja = this.SwitchMaxDaysHistorialCorteCaja.IsOn
                ? this.MaxDaysHistorialCorteCaja
                : -1;
        }

        private void AppBarButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Each tab has its own help video, and the first selected tab in this chain decides
            // which one opens. A tab not listed here opens nothing.
            if (TabItemColores.IsSelected)
            {
                Process.Start("https://youtu.be/9yPGvt9sUuo");
            }
            else if (TabItemDatosGenerales.IsSelected)
            {
                Process.Start("https://youtu.be/KGq_Wo8Ut6k");
            }
            else if (TabItemCorteCaja.IsSelected)
            {
                Process.Start("https://youtu.be/kTjVhUU5vA8");
            }
            else if (TabItemBitacora.IsSelected)
            {
                Process.Start("https://youtu.be/u4u00xVTuGY");
            }
            else if (TabItemUsuarios.IsSelected)
            {
                Process.Start("https://youtu.be/EiKHTISJxGE");
            }
            else if (TabItemImpresion.IsSelected)
            {
                Process.Start("https://youtu.be/t0bnWZJlNL0");
            }
        }
        
        private void AppBarButtonHelp2_Click(object sender, RoutedEventArgs e)
        {
            // The second and third help buttons act only while the printing tab is selected.
            if (TabItemImpresion.IsSelected)
            {
                Process.Start("https://youtu.be/2Bf02O6szyw");
            }
        }

        private void AppBarButtonHelp3_Click(object sender, RoutedEventArgs e)
        {
            if (TabItemImpresion.IsSelected)
            {
                Process.Start("https://youtu.be/89CbLQoMElY");
            }
        }

        private void CategoriasSalidaCVS_Filter(object sender, FilterEventArgs e)
        {
            // Removed categories are kept with Estatus Baja and hidden by this filter, which is
            // how ButtonQuitarCategoriaSalida_Click removes an item from the list.
            var categoria = (CategoriaSalida)e.Item;

            //Si es IsCustom=0 estos son las categorias default que se quieren ocultar, y si es estatus=0 tampoco se quieren mostrar
            e.Accepted = categoria.IsCustom && categoria.Estatus != Estatus.Baja;
        }

        private async void ButtonAgregarCategoriaSalida_Click(object sender, RoutedEventArgs e)
        {
            var nombreCategoria = await MyInputDialog.ShowInputDialog(
                "Escribe un nombre/descripción para esta categoría.", "Nueva categoría", null
                );
            // Cancelling the dialog or entering blank text does nothing.
            if (!nombreCategoria.NullOrWhitespace())
            {
                await Internal.Misc.DoWithBusyWindow(this, async () => {
                    await RegistrarCategoriaSalida(nombreCategoria);
                });
                // After the insert, the categories are fetched again through the cash-register
                // view that owns the collection.
                await MainWindow.CorteCaja.GetCategoriasSalida();
            }
        }

        private async void MenuItemEditarCategoria_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedCategoriaSalida == null)
            {
                var x = new MessageDialog();
                await x.ShowError("Error", "Primero selecciona la categoría que quieres editar.");
            }
            else
            {
                var nombreCategoria = await MyInputDialog.ShowInputDialog(
                "Cambia el nombre/descripción para esta categoría.",
                "Editar categoría", SelectedCategoriaSalida.Descripcion
                );
                if (!nombreCategoria.NullOrWhitespace())
                {
                    // The description is changed locally before the update is sent. Refreshing the
                    // view then re-runs the filter and shows the new text.
                    SelectedCategoriaSalida.Descripcion = nombreCategoria;
                    await Internal.Misc.DoWithBusyWindow(this, async () => {
                        await App.PriveNiaApi.CategoriasSalida.Update(SelectedCategoriaSalida);
                    });
                    ((CollectionViewSource)Resources["CategoriasSalidaCVS"]).View.Refresh();
                }
            }
        }

        private async Task RegistrarCategoriaSalida(string nombre)
        {
            // Only the description is set locally; the API returns the stored item, and that item
            // is added to the shared list.
            var item = new CategoriaSalida()
            {
                Descripcion = nombre
            };
            item = await App.PriveNiaApi.CategoriasSalida.Insert(item);
            CategoriasSalidaCollection.Add(item);
        }

        private async void ButtonQuitarCategoriaSalida_Click(object sender, RoutedEventArgs e)
        {
            var message = new MessageDialog();
            if (this.SelectedCategoriaSalida == null)
            {
                await message.ShowError("Error", "Primero selecciona la categoría que quieres quitar.");
            }
            else
            {
                var result = await message.ShowQuestion("Confirmación", "¿Seguro que quieres quitar esta categoría?", "Sí, quitar", "No");
                if (result == ContentDialogResult.Primary)
                {
                    // Removal is a status change sent as an update, not a delete. The view refresh
                    // then hides the item through CategoriasSalidaCVS_Filter.
                    this.SelectedCategoriaSalida.Estatus = Estatus.Baja;
                    await Internal.Misc.DoWithBusyWindow(this, async () => {
                        await App.PriveNiaApi.CategoriasSalida.Update(SelectedCategoriaSalida);
                    });
                    ((CollectionViewSource)Resources["CategoriasSalidaCVS"]).View.Refresh();
                }
            }
        }

        private void ButtonQuieroModificarDatosNegocio_Click(object sender, RoutedEventArgs e)
        {
            // Opens the online edit page for this business by its TallerId.
            Process.Start(MivoRioOnlineEditarDatosLink);
        }
    }
}
