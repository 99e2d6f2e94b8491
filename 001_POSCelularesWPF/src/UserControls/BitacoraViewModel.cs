/*
 * Drives the service log screen of a repair point of sale: it loads every folio from the remote
 * API into FolioBitacoraCollection, shows it through a filtered collection view, and runs the
 * create, edit, status change, delivery, delete, print, notification and report actions on it.
 * Filters are named predicates registered in a filter engine under keys such as Fecha,
 * QuickSearch, Servicio or Estatus. The date filter and the quick search replace each other, while
 * RefreshQuickFilters rebuilds the per-field filters together. Reference data must be ready first:
 * MainWindow supplies users and clients, and PrepareAsync loads technicians before folios. Server
 * calls run inside MainWindow.DoWhileBusyAsync, and local objects change only after a call
 * returns.
 */
using Ookii.Dialogs.Wpf;
using POSCelulares_WPF.API;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Models.Enums;
using POSCelulares_WPF.Printable;
using POSCelulares_WPF.Reports;
using POSCelulares_WPF.Reports.Pdf;
using POSCelulares_WPF.Services;
using POSCelulares_WPF.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ToastNotifications.Messages;
using PersistenceCommon = MivoRio.Persistence.Common;
using MivoRio.Persistence.Common.Enums.dbo;
using MivoRio.POSCelulares.Common.Extensions;
using MivoRio.POSCelulares.Common.Models;

namespace POSCelulares_WPF.UserControls
{
    /// <summary>
    /// Keeps two folios apart. NuevoFolioBitacora backs the new-entry form together with four raw
    /// phone fields. SelectedFolioBitacora is the grid row that the update, delivery, print and
    /// delete methods act on. Several of those methods copy the selection to a local first, so a
    /// selection change during an await does not redirect the rest of the operation.
    /// </summary>
    public class BitacoraViewModel : ViewModelBase
    {
        private readonly IDialogMessagesService _dialogMessageService;
        /// <summary>
        /// Filter engine that owns the collection view; every filter in this class is added or
        /// removed by key through it. It stays null when the parameterless constructor is used on
        /// its own.
        /// </summary>
        private readonly IFilterEngine<FolioBitacora> _filtros;

        /// <summary>
        /// Raw digits typed for the two phone fields, plus the country code chosen for each.
        /// NuevoFolioBitacora.TelCliente and TelCliente2 are rebuilt from each prefix and number
        /// pair whenever either one changes.
        /// </summary>
        private string _nuevoFolioBitacoraPrefijoTelCliente;

        private string _nuevoFolioBitacoraTelCliente;

        private string _nuevoFolioBitacoraPrefijoTelCliente2;
        private string _nuevoFolioBitacoraTelCliente2;

        /// <summary>
        /// Backing field of SelectedFolioBitacora; the setter keeps exactly one PropertyChanged
        /// subscription on whatever object is stored here.
        /// </summary>
        private FolioBitacora _verDataGridSelectedFolioBitacora;

        /// <summary>
        /// Quick search text; a blank value switches back to the date filter.
        /// </summary>
        private string _busquedaRapidaValue;
        /// <summary>
        /// Enabled flags and text values of the per-field filters. The values take effect only when
        /// RefreshQuickFilters is called, and each flag change also raises FiltrosEnabled.
        /// </summary>
        private bool _filtroServicioEnabled;
        private bool _filtroMarcaEnabled;
        private bool _filtroModeloEnabled;
        private bool _filtroColorEnabled;
        private bool _filtroTipoEnabled;
        private bool _filtroEstatusEnabled;
        private string _filtroServicioValue;
        private string _filtroMarcaValue;
        private string _filtroModeloValue;
        private string _filtroColorValue;
        private string _filtroTipoValue;

        /// <summary>
        /// Master list of all loaded folios. The filtered grid view is built over it, and the
        /// selection lists and the PDF report are derived from it directly, so they ignore the
        /// active filters.
        /// </summary>
        public RangeObservableCollection<FolioBitacora> FolioBitacoraCollection { get; set; } = new RangeObservableCollection<FolioBitacora>();

        /// <summary>
        /// Option lists for the entry form's combo boxes, rebuilt from FolioBitacoraCollection by
        /// ActualizarSeleccionables and the Filtrar methods.
        /// </summary>
        public ObservableCollection<string> SeleccionableTiposDispositivo { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> SeleccionableMarcas { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> SeleccionableModelos { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> SeleccionableServicios { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Technicians offered for assignment. LoadTecnicos puts Tecnico.SinAsignar first, and
        /// SetPropertiesForCollectionItem resolves each folio's TecnicoId against this list.
        /// </summary>
        public ObservableCollection<Tecnico> TecnicosCollection { get; set; } = new ObservableCollection<Tecnico>();

        /// <summary>
        /// Pending delayed email notifications. The 10 is only the initial capacity, not a limit.
        /// SendEmailNotification dequeues and disposes the head entry when it finishes.
        /// </summary>
        public Queue<TimedAction> NotificationQueue { get; set; } = new Queue<TimedAction>(10);

        /// <summary>
        /// Twelve statuses mapped to their display strings, used as the status filter's items; the
        /// keys are the values FiltroEstatusValues holds when the Estatus filter is built.
        /// </summary>
        public Dictionary<PersistenceCommon.Enums.dbo.Estatus, string> FiltroEstatusItems { get; } =
            new Dictionary<PersistenceCommon.Enums.dbo.Estatus, string>()
            {
                {PersistenceCommon.Enums.dbo.Estatus.PendienteDeAsignar, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.PendienteDeAsignar)},
                {PersistenceCommon.Enums.dbo.Estatus.EnProceso, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.EnProceso)},
                {PersistenceCommon.Enums.dbo.Estatus.Listo, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.Listo)},
                {PersistenceCommon.Enums.dbo.Estatus.NoQuedo, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.NoQuedo)},
                {PersistenceCommon.Enums.dbo.Estatus.EntregadoListo, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.EntregadoListo)},
                {PersistenceCommon.Enums.dbo.Estatus.EntregadoNoQuedo, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.EntregadoNoQuedo)},
                {PersistenceCommon.Enums.dbo.Estatus.Garantia, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.Garantia)},
                {PersistenceCommon.Enums.dbo.Estatus.ListoGarantia, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.ListoGarantia)},
                {PersistenceCommon.Enums.dbo.Estatus.NoQuedoGarantia, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.NoQuedoGarantia)},
                {PersistenceCommon.Enums.dbo.Estatus.EntregadoListoGarantia, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.EntregadoListoGarantia)},
                {PersistenceCommon.Enums.dbo.Estatus.EntregadoNoQuedoGarantia, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.EntregadoNoQuedoGarantia)},
                {PersistenceCommon.Enums.dbo.Estatus.Cancelado, EstatusExtensions.ToFriendlyBitacoraString(PersistenceCommon.Enums.dbo.Estatus.Cancelado)}
            };

        /// <summary>
        /// Draft behind the entry form. IsValidatorActive is set on every draft, including the
        /// replacements created by ClearNuevoFolioBitacora.
        /// </summary>
        private FolioBitacora _nuevoFolioBitacora = new FolioBitacora
        { IsValidatorActive = true };

        /// <summary>
        /// Both ends of the range start at today, so the first Fecha filter shows only folios
        /// created today. The comparison uses dates only, which makes the upper bound cover that
        /// whole day.
        /// </summary>
        private DateTime _verRangoFechaInferior = DateTime.Today;
        private DateTime _verRangoFechaSuperior = DateTime.Today;
        /// <summary>
        /// Statuses picked in the status filter. When the Estatus filter is enabled with an empty
        /// list, no folio passes.
        /// </summary>
        private List<PersistenceCommon.Enums.dbo.Estatus> _filtroEstatusValue = new List<PersistenceCommon.Enums.dbo.Estatus>();
        /// <summary>
        /// Starts true to match the Fecha filter that PrepareAsync adds; after that,
        /// OnPreviewFilterChange keeps it in step with the filter engine.
        /// </summary>
        private bool _filtroFechaEnabled = true;

        public BitacoraViewModel()
        {
            // Group 1 matches a plus sign, digits and a hyphen at the start of a stored phone, and
            // group 2 matches the rest. Replacing with $2 turns '+44-12345' into '12345'.
            // Singleline lets the dot in group 2 also match line breaks.
            const string pattern = @"^(\+[0-9]+-)(.*)";
            const RegexOptions options = RegexOptions.Singleline;
            PhonePrefixRegex = new Regex(pattern, options);
        }

        /// <summary>
        /// Dependency-injected constructor. It chains to the parameterless one for the regex, then
        /// points the collection view source at FolioBitacoraCollection and hands the resulting
        /// view to the filter engine. Every filter added later therefore applies to the grid bound
        /// to FolioBitacoraCvs.
        /// </summary>
        public BitacoraViewModel(
            CollectionViewSourceService<FolioBitacora> folioBitacoraCvs,
            IFilterEngine<FolioBitacora> filterEngine,
            IDialogMessagesService dialogMessagesService)
            : this()
        {
            _filtros = filterEngine;
            _dialogMessageService = dialogMessagesService;

            folioBitacoraCvs.SourceCollection = FolioBitacoraCollection;
            _filtros.CollectionView = folioBitacoraCvs.View;
        }

        public bool IsLicenciaPaga => App.Current.IsLicenciaPaga;

        public MainWindow MainWindow
        {
            get;
            set;
        }

        public string DisplayName => "Bitácora";

        public string Glyph => "\uF0E3";

        public FolioBitacora SelectedFolioBitacora
        {
            get => _verDataGridSelectedFolioBitacora;
            set
            {
                // Detach from the previous item before storing the new one, so edits on a row that
                // is no longer selected stop raising notifications here. Setting the same item
                // again detaches and reattaches it, leaving a single subscription.
                if (_verDataGridSelectedFolioBitacora != null)
                {
                    _verDataGridSelectedFolioBitacora.PropertyChanged -= SelectedFolioBitacoraPropertyChanged;
                }

                // The list of next statuses depends on the selected item's status, so it is
                // refreshed whenever the selection changes.
                if (SetProperty(ref _verDataGridSelectedFolioBitacora, value))
                {
                    RaisePropertyChanged(nameof(SelectedFolioBitacoraNextValidEstatuses));
                }

                if (_verDataGridSelectedFolioBitacora != null)
                {
                    _verDataGridSelectedFolioBitacora.PropertyChanged += SelectedFolioBitacoraPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Any property change on the selected folio re-raises SelectedFolioBitacora and its
        /// next-status list. Bindings that read through the selection, such as the status choices
        /// after an Estatus change, then update without a new selection.
        /// </summary>
        private void SelectedFolioBitacoraPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(SelectedFolioBitacora));
            RaisePropertyChanged(nameof(SelectedFolioBitacoraNextValidEstatuses));
        }

        public FolioBitacora NuevoFolioBitacora
        {
            get => _nuevoFolioBitacora;
            set
            {
                // Replacing the draft also refreshes NuevoFolioBitacoraCliente, which reads
                // through the draft.
                if (SetProperty(ref _nuevoFolioBitacora, value))
                {
                    RaisePropertyChanged(nameof(NuevoFolioBitacoraCliente));
                }
            }
        }

        public Cliente NuevoFolioBitacoraCliente
        {
            get => NuevoFolioBitacora.Cliente;
            // Choosing a client copies its detailed name, phone and email into the draft and
            // resets the second phone. The phone goes through NuevoFolioBitacoraTelCliente so it
            // is stored with the current prefix. Setting null clears all of these.
            set
            {
                NuevoFolioBitacora.Cliente = value;
                NuevoFolioBitacora.NombreCliente = NuevoFolioBitacora.Cliente?.NombreDetallado;
                NuevoFolioBitacoraTelCliente = NuevoFolioBitacora.Cliente?.Telefono;
                NuevoFolioBitacoraTelCliente2 = null;
                NuevoFolioBitacora.EmailCliente = NuevoFolioBitacora.Cliente?.Email;
            }
        }

        public string NuevoFolioBitacoraPrefijoTelCliente
        {
            get => _nuevoFolioBitacoraPrefijoTelCliente;
            set
            {
                // Each of the four phone setters stores its raw value and then rebuilds the
                // formatted number on the draft. Changing either the prefix or the digits keeps
                // TelCliente (primary) or TelCliente2 in sync.
                SetProperty(ref _nuevoFolioBitacoraPrefijoTelCliente, value);
                SetNuevoFolioBitacoraTelCliente(NuevoFolioBitacoraTelCliente, true);
            }
        }

        public string NuevoFolioBitacoraTelCliente
        {
            get => _nuevoFolioBitacoraTelCliente;
            set
            {
                SetProperty(ref _nuevoFolioBitacoraTelCliente, value);
                SetNuevoFolioBitacoraTelCliente(NuevoFolioBitacoraTelCliente, true);
            }
        }

        public string NuevoFolioBitacoraPrefijoTelCliente2
        {
            get => _nuevoFolioBitacoraPrefijoTelCliente2;
            set
            {
                SetProperty(ref _nuevoFolioBitacoraPrefijoTelCliente2, value);
                SetNuevoFolioBitacoraTelCliente(NuevoFolioBitacoraTelCliente2, false);
            }
        }

        public string NuevoFolioBitacoraTelCliente2
        {
            get => _nuevoFolioBitacoraTelCliente2;
            set
            {
                SetProperty(ref _nuevoFolioBitacoraTelCliente2, value);
                SetNuevoFolioBitacoraTelCliente(NuevoFolioBitacoraTelCliente2, false);
            }
        }

        /// <summary>
        /// Client of the selected folio for the edit form; an assignment is ignored when nothing is
        /// selected.
        /// </summary>
        public Cliente EditFolioBitacoraCliente
        {
            get => SelectedFolioBitacora?.Cliente;
            set
            {
                if (SelectedFolioBitacora != null)
                {
                    SelectedFolioBitacora.Cliente = value;
                }
            }
        }

        public DateTime VerRangoFechaInferior
        {
            get => _verRangoFechaInferior;
            // Changing either end of the date range registers the Fecha filter again, which also
            // drops any active quick search.
            set => SetProperty(ref _verRangoFechaInferior, value, () =>
            {
                AlternarFiltroFecha(true, true);
            });
        }

        public DateTime VerRangoFechaSuperior
        {
            get => _verRangoFechaSuperior;
            set => SetProperty(ref _verRangoFechaSuperior, value, () =>
            {
                AlternarFiltroFecha(true, true);
            });
        }

        public string BusquedaRapidaValue
        {
            get => _busquedaRapidaValue;
            // Clearing the search box ends the quick search and restores the date filter. A
            // non-blank value is applied only when PerformQuickSearch is called.
            set => SetProperty(ref _busquedaRapidaValue, value, () =>
            {
                if (Misc.NullOrWhitespace(BusquedaRapidaValue))
                {
                    AlternarFiltroBusquedaRapida(false, false);
                    AlternarFiltroFecha(true, true);
                }
            });
        }

        /// <summary>
        /// True when any per-field filter is switched on; the date filter and the quick search are
        /// not counted. Each Enabled setter raises it only when its own value changes.
        /// </summary>
        public bool FiltrosEnabled => FiltroServicioEnabled ||
            FiltroMarcaEnabled ||
            FiltroModeloEnabled ||
            FiltroColorEnabled ||
            FiltroTipoEnabled ||
            FiltroEstatusEnabled;

        public bool FiltroServicioEnabled
        {
            get => _filtroServicioEnabled;
            set
            {
                if (SetProperty(ref _filtroServicioEnabled, value))
                {
                    RaisePropertyChanged(nameof(FiltrosEnabled));
                }
            }
        }

        public bool FiltroMarcaEnabled
        {
            get => _filtroMarcaEnabled;
            set
            {
                if (SetProperty(ref _filtroMarcaEnabled, value))
                {
                    RaisePropertyChanged(nameof(FiltrosEnabled));
                }
            }
        }

        public bool FiltroModeloEnabled
        {
            get => _filtroModeloEnabled;
            set
            {
                if (SetProperty(ref _filtroModeloEnabled, value))
                {
                    RaisePropertyChanged(nameof(FiltrosEnabled));
                }
            }
        }

        public bool FiltroColorEnabled
        {
            get => _filtroColorEnabled;
            set
            {
                if (SetProperty(ref _filtroColorEnabled, value))
                {
                    RaisePropertyChanged(nameof(FiltrosEnabled));
                }
            }
        }

        public bool FiltroTipoEnabled
        {
            get => _filtroTipoEnabled;
            set
            {
                if (SetProperty(ref _filtroTipoEnabled, value))
                {
                    RaisePropertyChanged(nameof(FiltrosEnabled));
                }
            }
        }

        public bool FiltroEstatusEnabled
        {
            get => _filtroEstatusEnabled;
            set
            {
                if (SetProperty(ref _filtroEstatusEnabled, value))
                {
                    RaisePropertyChanged(nameof(FiltrosEnabled));
                }
            }
        }

        /// <summary>
        /// The value setters only store text; the filter engine is not touched until
        /// RefreshQuickFilters runs.
        /// </summary>
        public string FiltroServicioValue
        {
            get => _filtroServicioValue;
            set => SetProperty(ref _filtroServicioValue, value);
        }

        public string FiltroMarcaValue
        {
            get => _filtroMarcaValue;
            set => SetProperty(ref _filtroMarcaValue, value);
        }

        public string FiltroModeloValue
        {
            get => _filtroModeloValue;
            set => SetProperty(ref _filtroModeloValue, value);
        }

        public string FiltroColorValue
        {
            get => _filtroColorValue;
            set => SetProperty(ref _filtroColorValue, value);
        }

        public string FiltroTipoValue
        {
            get => _filtroTipoValue;
            set => SetProperty(ref _filtroTipoValue, value);
        }

        public List<PersistenceCommon.Enums.dbo.Estatus> FiltroEstatusValues
        {
            get => _filtroEstatusValue;
            set => SetProperty(ref _filtroEstatusValue, value);
        }

        public bool FiltroFechaEnabled
        {
            get => _filtroFechaEnabled;
            set => SetProperty(ref _filtroFechaEnabled, value);
        }

        /// <summary>
        /// The view produced by the collection view source and filtered by the engine; null if no
        /// engine was supplied.
        /// </summary>
        public System.ComponentModel.ICollectionView FolioBitacoraCvs => _filtros?.CollectionView;

        /// <summary>
        /// These read through MainWindow, so MainWindow must be set before they are used, including
        /// during loading by SetPropertiesForCollectionItem.
        /// </summary>
        public ObservableCollection<Usuario> Usuarios => MainWindow.UsuariosCollection;
        public ObservableCollection<Cliente> Clientes => MainWindow.Clientes.ViewModel.ClientesCollection;
        public IEnumerable<PrefijoTelefonico> PrefijosTelefonicos => PrefijoTelefonico.Prefijos;
        /// <summary>
        /// Index of the default phone prefix, stored as text in the workshop settings. int.Parse
        /// throws if the setting is missing or not a number, and the value must be a valid position
        /// in PrefijosTelefonicos for the ElementAt calls that use it.
        /// </summary>
        public int DefaultIndexPrefijo => int.Parse(App.Current.TallerSettings.ReadString("DefaultIndexPrefijoTelefono"));
        /// <summary>
        /// Statuses the selected folio may move to, excluding the delivered ones, as display
        /// strings. UpdateEstadoSelectedFolioBitacora turns the chosen string back into a status.
        /// The value is null when nothing is selected.
        /// </summary>
        public List<string> SelectedFolioBitacoraNextValidEstatuses => SelectedFolioBitacora?
            .Estatus.NextValidBitacoraEstatuses()
            .Where(x => !x.IsEstatusBitacoraEntregado())
            .Select(x => x.ToFriendlyBitacoraString())
            .ToList();

        /// <summary>
        /// Matches a stored phone of the form +prefix-number; see the parameterless constructor.
        /// </summary>
        public Regex PhonePrefixRegex { get; }

        /// <summary>
        /// The quick search and the date filter exclude each other. The date filter is removed
        /// before the search predicate is added, so the search covers every loaded folio regardless
        /// of date. Blank input does nothing.
        /// </summary>
        public void PerformQuickSearch()
        {
            if (!Misc.NullOrWhitespace(BusquedaRapidaValue))
            {
                AlternarFiltroFecha(false, false);
                AlternarFiltroBusquedaRapida(true, true);
            }
        }

        /// <summary>
        /// Fills the brand list with the distinct trimmed brands recorded for the given device
        /// type. Sorting happens before Distinct, and Distinct keeps the first spelling of each
        /// case-insensitive group, so 'Xa' and 'XA' collapse into whichever sorts first.
        /// </summary>
        public void FiltrarMarcas(string tipoDispositivo)
        {
            SeleccionableMarcas.Clear();

            if (FolioBitacoraCollection.Any())
            {
                foreach (var marca in FolioBitacoraCollection
                                        .Where(x => x.Tipo.Equals(tipoDispositivo,
                                            StringComparison.CurrentCultureIgnoreCase))
                                        .Select(x => x.Marca.Trim())
                                        .OrderBy(x => x)
                                        .Distinct(StringComparer.CurrentCultureIgnoreCase))
                {
                    SeleccionableMarcas.Add(marca);
                }
            }
        }

        /// <summary>
        /// Works like FiltrarMarcas but lists models, matching both brand and type without regard
        /// to case. Marca, Modelo and Tipo are read without null checks, so every loaded folio
        /// needs them set.
        /// </summary>
        public void FiltrarModelos(string marca, string tipoDispositivo)
        {
            SeleccionableModelos.Clear();

            if (FolioBitacoraCollection.Any())
            {
                foreach (var modelo in FolioBitacoraCollection
                                        .Where(x => x.Marca.Equals(marca,
                                                StringComparison.CurrentCultureIgnoreCase)
                                            && x.Tipo.Equals(tipoDispositivo,
                                                StringComparison.CurrentCultureIgnoreCase))
                                        .Select(x => x.Modelo.Trim())
                                        .OrderBy(x => x)
                                        .Distinct(StringComparer.CurrentCultureIgnoreCase))
                {
                    SeleccionableModelos.Add(modelo);
                }
            }
        }

        /// <summary>
        /// Orders services by how often they occur for the given type, most frequent first.
        /// Grouping uses the raw Servicio text, and trimming and the case-insensitive Distinct come
        /// afterwards. With 'Pantalla' five times, 'Bateria' twice and 'pantalla ' once, the result
        /// is Pantalla, Bateria: the single 'pantalla ' group comes last and is dropped as a
        /// duplicate.
        /// </summary>
        public void FiltrarServicios(string tipoDispositivo)
        {
            SeleccionableServicios.Clear();

            if (FolioBitacoraCollection.Any())
            {
                foreach (var servicio in FolioBitacoraCollection
                                        .Where(x => x.Tipo.Equals(tipoDispositivo, StringComparison.CurrentCultureIgnoreCase))
                                        .GroupBy(x => x.Servicio)
                                        .OrderByDescending(x => x.Count())
                                        .Select(x => x.Key.Trim())
                                        .Distinct(StringComparer.CurrentCultureIgnoreCase))
                {
                    SeleccionableServicios.Add(servicio);
                }
            }
        }

        /// <summary>
        /// Seeds the three fixed device types, then appends any other type found in the data
        /// without clearing them. The case-insensitive check in FillSeleccionableCollection keeps a
        /// stored 'celular' from adding a second entry.
        /// </summary>
        public void ActualizarSeleccionables()
        {
            SeleccionableTiposDispositivo.Clear();
            SeleccionableTiposDispositivo.Add("CELULAR");
            SeleccionableTiposDispositivo.Add("TABLET");
            SeleccionableTiposDispositivo.Add("LAPTOP");
            FillSeleccionableCollection(SeleccionableTiposDispositivo, x => x.Tipo, false);
        }

        /// <summary>
        /// Adds the distinct trimmed values of a folio property to a selection list. With overwrite
        /// false, existing entries stay, and only values not already present (ignoring case) are
        /// appended after them in sorted order. Items are sorted by their untrimmed value, so a
        /// leading space can move an entry ahead.
        /// </summary>
        public void FillSeleccionableCollection(
            ObservableCollection<string> seleccionableCollection,
            Func<FolioBitacora, string> property,
            bool overwrite = true)
        {
            if (overwrite)
            {
                seleccionableCollection.Clear();
            }

            if (FolioBitacoraCollection.Any())
            {
                var uniqueItems = FolioBitacoraCollection.Select(property)
                    .OrderBy(x => x)
                    .Select(x => x)
                    .Select(x => x.Trim())
                    .Distinct(StringComparer.CurrentCultureIgnoreCase);

                foreach (var item in uniqueItems)
                {
                    if (!seleccionableCollection.Any(x => x.Equals(item, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        seleccionableCollection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads everything from the API. The list is cleared, and each fetched folio gets its
        /// technician, users and client resolved before AddRange, so the view never shows
        /// half-linked items. The selection lists are rebuilt at the end. Ids with no match resolve
        /// to null.
        /// </summary>
        public async Task FillFolioBitacoraCollection()
        {
            await MainWindow.DoWhileBusyAsync(async () =>
            {
                FolioBitacoraCollection.Clear();

                IEnumerable<FolioBitacora> folios = await App.PriveNiaApi.Bitacora.GetAll();
                foreach (FolioBitacora folio in folios)
                {
                    SetPropertiesForCollectionItem(folio);
                }

                FolioBitacoraCollection.AddRange(folios);
                ActualizarSeleccionables();
            });
        }

        /// <summary>
        /// Links a folio to its in-memory technician, receiving user, delivering user and client by
        /// id. TecnicosCollection, Usuarios and Clientes must already be filled.
        /// </summary>
        private void SetPropertiesForCollectionItem(FolioBitacora f)
        {
            f.Tecnico = TecnicosCollection.FirstOrDefault(x => x.Id == f.TecnicoId);
            f.Recibio = Usuarios.FirstOrDefault(x => x.Id == f.RecibidoPorId);
            f.Entrego = Usuarios.FirstOrDefault(x => x.Id == f.EntregadoPorId);
            f.Cliente = Clientes.FirstOrDefault(x => x.Id == f.IdCliente);
        }

        /// <summary>
        /// The startup order matters. Technicians load before folios so their ids resolve, then the
        /// Fecha filter is applied and both prefixes get the default code. Only then is the preview
        /// handler attached, so this first Fecha registration does not pass through
        /// OnPreviewFilterChange; FiltroFechaEnabled already starts true for it.
        /// </summary>
        public async Task PrepareAsync()
        {
            LoadTecnicos();
            await FillFolioBitacoraCollection();

            AlternarFiltroFecha(true, true);
            NuevoFolioBitacoraPrefijoTelCliente = PrefijosTelefonicos.ElementAt(DefaultIndexPrefijo)
                .WhatsAppCode;

            NuevoFolioBitacoraPrefijoTelCliente2 = PrefijosTelefonicos.ElementAt(DefaultIndexPrefijo)
                .WhatsAppCode;

            _filtros.PreviewFilterChange += OnPreviewFilterChange;
        }

        /// <summary>
        /// Mirrors the Fecha key in the engine onto FiltroFechaEnabled: adding or updating it sets
        /// the flag, and removing it clears the flag. Other keys are ignored.
        /// </summary>
        private void OnPreviewFilterChange(
            object sender,
            FiltrosChangedEventArgs<FolioBitacora> e)
        {
            if (e.ActionPerformed == FilterEngineAction.AddOrUpdate)
            {
                if (e.Key == "Fecha")
                {
                    FiltroFechaEnabled = true;
                }
            }
            else if (e.ActionPerformed == FilterEngineAction.Remove)
            {
                if (e.Key == "Fecha")
                {
                    FiltroFechaEnabled = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the technician list with the unassigned placeholder first, followed by the
        /// workshop's technicians in their stored order.
        /// </summary>
        public void LoadTecnicos()
        {
            TecnicosCollection.Clear();
            TecnicosCollection.Add(Tecnico.SinAsignar);
            foreach (Tecnico tecnico in App.Current.TallerInfo
                .Tecnicos)
            {
                TecnicosCollection.Add(tecnico);
            }
        }

        /// <summary>
        /// Saves the entry form. The current user is recorded as receiver before validation runs.
        /// On errors a dialog lists them and the method returns false without calling the API.
        /// </summary>
        public async Task<bool> SaveNuevoFolioBitacora(short copiasNotaServicio, short copiasEtiqueta)
        {
            NuevoFolioBitacora.Recibio = Login.CurrentUser;

            NuevoFolioBitacora.ValidateAllProperties();
            if (NuevoFolioBitacora.HasErrors)
            {
                await _dialogMessageService
                     .ShowErrorDialog("Comprueba lo siguiente",
                        Misc.ValuesToString(NuevoFolioBitacora.Errors));

                return false;
            }

            // An advance of zero or less skips the dialog and sends a payment of 0. An Anticipo of
            // 200 opens the dialog with a total of 200 formatted as currency, and the amount
            // returned there is what RegistrarFolioBitacora sends. A null result means the dialog
            // was cancelled.
            decimal? pago = 0.00M;
            if (NuevoFolioBitacora.Anticipo > 0.00M)
            {
                pago = await _dialogMessageService.ShowPaymentDialog(
                        NuevoFolioBitacora.Anticipo,
                        $"Total a pagar: {NuevoFolioBitacora.Anticipo:C}");

                if (pago == null)
                {
                    return false;
                }
            }

            string message = null;

            // Inside the busy wrapper the folio is registered on the server. The service note and
            // label are built from the draft before ClearNuevoFolioBitacora replaces it, the
            // requested copies are printed (zero copies skips that document), and both printables
            // are disposed.
            await MainWindow.DoWhileBusyAsync(async () =>
            {
                message = await RegistrarFolioBitacora(NuevoFolioBitacora, pago.Value);

                var notaServicio = new NotaServicioBitacora(NuevoFolioBitacora);
                var etiqueta = new EtiquetaBitacora(NuevoFolioBitacora);
                if (copiasNotaServicio > 0)
                {
                    ImprimirNotaServicio(notaServicio, copiasNotaServicio);
                }
                if (copiasEtiqueta > 0)
                {
                    ImprimirEtiqueta(etiqueta, copiasEtiqueta);
                }

                // Clearing comes after the printables are built because it swaps
                // NuevoFolioBitacora for a new object.
                ClearNuevoFolioBitacora();

                notaServicio.Dispose();
                etiqueta.Dispose();
            });

            // Shows the message returned by the insert call.
            await _dialogMessageService.ShowSuccessDialog("Folio registrado", message);
            return true;
        }

        /// <summary>
        /// Resets the form with a new validating draft whose Folio is the previous value minus one,
        /// so 120 becomes 119. The prefix is set before the number, so for a moment the new draft
        /// gets the old digits with the default prefix. The null assignment that follows blanks it,
        /// and the number setters leave empty strings in both phones.
        /// </summary>
        public void ClearNuevoFolioBitacora()
        {
            int folio = NuevoFolioBitacora.Folio;

            NuevoFolioBitacora = new FolioBitacora
            {
                Folio = folio - 1,
                IsValidatorActive = true
            };

            NuevoFolioBitacoraPrefijoTelCliente = PrefijosTelefonicos.ElementAt(DefaultIndexPrefijo)
                .WhatsAppCode;

            NuevoFolioBitacoraTelCliente = null;

            NuevoFolioBitacoraPrefijoTelCliente2 = PrefijosTelefonicos.ElementAt(DefaultIndexPrefijo)
                .WhatsAppCode;

            NuevoFolioBitacoraTelCliente2 = null;
        }

        /// <summary>
        /// Inserts on the server and appends the folio the server returns to the master list; that
        /// may be a different instance from the argument. The server message is passed back for the
        /// success dialog.
        /// </summary>
        public async Task<string> RegistrarFolioBitacora(FolioBitacora folioBitacora, decimal pagoAnticipo)
        {
            string message;
            (folioBitacora, message) = await App.PriveNiaApi.Bitacora.Insert(folioBitacora, pagoAnticipo);

            AddFolioBitacoraToCollection(folioBitacora);

            return message;
        }

        public void AddFolioBitacoraToCollection(FolioBitacora folioBitacora)
        {
            FolioBitacoraCollection.Add(folioBitacora);
        }

        /// <summary>
        /// Formats a phone as '+prefix-number' using the primary or secondary prefix. Prefix '34'
        /// and '600111222' give '+34-600111222', which is the form PhonePrefixRegex strips during
        /// quick search. A blank number stores an empty string regardless of prefix.
        /// </summary>
        public void SetNuevoFolioBitacoraTelCliente(string telCliente, bool isPrimary)
        {
            string currentPrefijoTelCliente = isPrimary ? NuevoFolioBitacoraPrefijoTelCliente : NuevoFolioBitacoraPrefijoTelCliente2;
            string number = string.IsNullOrWhiteSpace(telCliente)
                ? string.Empty
                : $"+{currentPrefijoTelCliente}-{telCliente}";

            if (isPrimary)
            {
                NuevoFolioBitacora.TelCliente = number;
            }
            else
            {
                NuevoFolioBitacora.TelCliente2 = number;
            }
        }

        /// <summary>
        /// Records on the client's credit account the amount still owed, Precio minus Anticipo. A
        /// price of 800 with 200 already paid adds 600, described by service, full model and folio
        /// number.
        /// </summary>
        public async Task AgregarNuevaDeudaClienteCredito(FolioBitacora folio, Cliente cliente)
        {
            string detalle = $"{folio.Servicio} {folio.ModeloCompleto} (FOLIO: {folio.Folio})";
            await VerCreditoCliente.InsertarMovimiento(folio.Precio - folio.Anticipo, cliente.Id, detalle);
        }

        /// <summary>
        /// Each print helper first checks the printing configuration for its document type. When
        /// printing is disabled, a toast appears instead of the printout and no exception is
        /// raised.
        /// </summary>
        private void ImprimirNotaServicio(NotaServicioBitacora nota, short copies)
        {
            if (PrintablesHelper.IsPrintingEnabled(nota))
            {
                nota.Print(copies);
            }
            else
            {
                MainWindow.Notifier.ShowInformation("La impresión de notas de servicio está desactivada. Verifica la configuración de impresión.");
            }
        }

        private void ImprimirEtiqueta(EtiquetaBitacora etiqueta, short copies)
        {
            if (PrintablesHelper.IsPrintingEnabled(etiqueta))
            {
                etiqueta.Print(copies);
            }
            else
            {
                MainWindow.Notifier.ShowInformation("La impresión de etiquetas está desactivada. Verifica la configuración de impresión.");
            }
        }

        /// <summary>
        /// Delivery note printing follows the BitacoraModoNotaEntregado setting: 'Siempre' prints
        /// directly, 'Preguntar' prints only on an explicit yes, and any other value prints
        /// nothing.
        /// </summary>
        private async Task ImprimirNotaEntregado(NotaEntregadoBitacora nota, short copies)
        {
            if (!PrintablesHelper.IsPrintingEnabled(nota))
            {
                MainWindow.Notifier.ShowInformation("La impresión de notas de servicio está desactivada. Verifica la configuración de impresión.");
                return;
            }

            string modo = App.Current.TallerSettings.ReadString("BitacoraModoNotaEntregado");
            switch (modo)
            {
                case "Siempre":
                    nota.Print(copies);
                    break;

                case "Preguntar":
                    if (true == await _dialogMessageService.ShowQuestionDialog("Impresión", "¿Deseas imprimir nota de dispositivo entregado?"))
                    {
                        nota.Print(copies);
                    }
                    break;
            }
        }

        /// <summary>
        /// Enabling installs the Fecha predicate. It compares dates only, so both ends of the range
        /// are inclusive, and it reads the range properties each time it runs. It first removes an
        /// active quick search, because the two filters exclude each other.
        /// </summary>
        public void AlternarFiltroFecha(bool enabled, bool fromUI)
        {
            if (enabled)
            {
                if (_filtros.Contains("QuickSearch")) AlternarFiltroBusquedaRapida(false, false);
                _filtros.AddOrUpdate("Fecha", folioBitacora =>
                {
                    DateTime date = folioBitacora.FechaHora.Date;
                    return date >= VerRangoFechaInferior.Date && date <= VerRangoFechaSuperior.Date;
                }, fromUI);
            }
            else
            {
                _filtros.Remove("Fecha", fromUI);
            }
        }

        /// <summary>
        /// Disabling removes the QuickSearch key and clears the text; the text goes through its
        /// setter, whose blank-value branch restores the date filter. Enabling captures the trimmed
        /// text once, so the predicate keeps using the value from the moment of the search.
        /// </summary>
        public void AlternarFiltroBusquedaRapida(bool enabled, bool fromUI)
        {
            if (!enabled)
            {
                _filtros.Remove("QuickSearch", fromUI);
                BusquedaRapidaValue = string.Empty;
                return;
            }

            string search = BusquedaRapidaValue.Trim();
            _filtros.AddOrUpdate("QuickSearch", folioBitacora =>
            {
                // Comma-separated terms are combined with OR: '17,23' keeps folios matching either
                // term. Empty pieces, such as those from '17,,' are skipped.
                if (search.Contains(','))
                {
                    foreach (var q in search.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (IsAccepted(folioBitacora, q))
                        {
                            return true;
                        }
                    }
                    return false;
                }

                return IsAccepted(folioBitacora, search);
            }, fromUI);
        }

        private bool IsAccepted(FolioBitacora folioBitacora, string query)
        {
            query = query.Trim();
            int.TryParse(query, out int searchId);

            bool ok;

            if (query.StartsWith("@"))
            {
                // busqueda por id cliente
                ok = int.TryParse(query.Trim('@'), out int clientId) && folioBitacora.IdCliente == clientId;
            }
            else
            {
                // The replacement keeps only group 2, and at most one replacement is made. A phone
                // stored without the '+digits-' head is compared unchanged.
                const string replacement = "$2";
                string cleanTelCliente = PhonePrefixRegex.Replace(folioBitacora.TelCliente ?? string.Empty, replacement, 1);
                string cleanTelCliente2 = PhonePrefixRegex.Replace(folioBitacora.TelCliente2 ?? string.Empty, replacement, 1);
                ok = folioBitacora.Folio == searchId ||
                    Misc.Contains(folioBitacora.NombreCliente, query) ||
                    string.Equals(cleanTelCliente, query, StringComparison.Ordinal) ||
                    string.Equals(cleanTelCliente2, query, StringComparison.Ordinal);
            }

            return ok;
        }

        /// <summary>
        /// Rebuilds all six per-field filters from their flags and values: a disabled filter is
        /// removed and an enabled one is replaced. Estatus uses the list overload, and the others
        /// use the string overload.
        /// </summary>
        public void RefreshQuickFilters()
        {
            AlternarFiltroRapido("Servicio", p => p.Servicio, FiltroServicioValue, FiltroServicioEnabled);
            AlternarFiltroRapido("Marca", p => p.Marca, FiltroMarcaValue, FiltroMarcaEnabled);
            AlternarFiltroRapido("Modelo", p => p.Modelo, FiltroModeloValue, FiltroModeloEnabled);
            AlternarFiltroRapido("Color", p => p.Color, FiltroColorValue, FiltroColorEnabled);
            AlternarFiltroRapido("Tipo", p => p.Tipo, FiltroTipoValue, FiltroTipoEnabled);
            AlternarFiltroRapido("Estatus", p => p.Estatus, FiltroEstatusValues, FiltroEstatusEnabled);
        }

        /// <summary>
        /// Text filter: a folio passes when Misc.Contains accepts its property against the trimmed
        /// value, and a null value becomes an empty string. The value is captured when the filter
        /// is built.
        /// </summary>
        public void AlternarFiltroRapido(string key, Func<FolioBitacora, string> getProperty, string filterValue, bool filtroEnabled)
        {
            if (!filtroEnabled)
            {
                _filtros.Remove(key, true);
                return;
            }

            string filtro = filterValue?.Trim() ?? string.Empty;

            _filtros.AddOrUpdate(key, folioBitacora =>
            {
                return Misc.Contains(getProperty.Invoke(folioBitacora), filtro);
            }, true);
        }

        /// <summary>
        /// Exact-match overload using Equals on the property value. The property must not be null
        /// for any folio, since Equals is called on it.
        /// </summary>
        public void AlternarFiltroRapido<T>(string key, Func<FolioBitacora, T> getProperty, T filterValue, bool filtroEnabled)
        {
            if (!filtroEnabled)
            {
                _filtros.Remove(key, true);
                return;
            }

            _filtros.AddOrUpdate(key, folioBitacora =>
            {
                return getProperty.Invoke(folioBitacora).Equals(filterValue);
            }, true);
        }

        /// <summary>
        /// Membership overload: a folio passes when its value is among the given items. The
        /// collection is kept by reference, so later changes to the same list affect the filter the
        /// next time it is evaluated.
        /// </summary>
        public void AlternarFiltroRapido<T>(string key, Func<FolioBitacora, T> getProperty, IEnumerable<T> filterValueItems, bool filtroEnabled)
        {
            if (!filtroEnabled)
            {
                _filtros.Remove(key, true);
                return;
            }

            _filtros.AddOrUpdate(key, folioBitacora =>
            {
                T value = getProperty.Invoke(folioBitacora);
                return filterValueItems.Contains(value);
            }, true);
        }

        /// <summary>
        /// Changes the selected folio's status from its display string. The folio is captured
        /// first, so the later steps use it even if the selection changes. Its local Estatus is
        /// updated only after the server accepts the change.
        /// </summary>
        public async Task UpdateEstadoSelectedFolioBitacora(string estado)
        {
            FolioBitacora selectedFb = SelectedFolioBitacora;
            if (selectedFb is null)
            {
                return;
            }

            try
            {
                await MainWindow.DoWhileBusyAsync(async () =>
                {
                    var estatus = estado.ConvertFromBitacoraFriendlyString();
                    await App.PriveNiaApi.Bitacora.UpdateEstado(selectedFb, estatus);
                    selectedFb.Estatus = estatus;
                });

                // Missing notification settings count as off. The comment dialog appears only when
                // at least one channel is on and the folio qualifies for at least one channel,
                // which means a completed status plus a phone or an email.
                var sendEmail = App.Current.TallerSettings.ReadBoolean("BitacoraEmailNotifications") ?? false;
                var sendWhatsapp = App.Current.TallerSettings.ReadBoolean("BitacoraWhatsappNotifications") ?? false;

                if ((sendEmail || sendWhatsapp)
                    && (CanSendEmailNotification(selectedFb) || CanSendWhatsAppNotification(selectedFb)))
                {
                    bool? ok = _dialogMessageService.ShowInputDialog("Personalizar notificación",
                        "Describe brevemente por qué este folio se marcó como " + selectedFb.Estado,
                        out string comment,
                        cancelButtonText: "Omitir");

                    // A null comment or an explicit false skips the notifications. Otherwise each
                    // enabled channel is tried on its own: email is queued with a delay, WhatsApp
                    // opens at once, and both senders check their own requirements again.
                    if (comment != null && ok != false)
                    {
                        if (sendEmail)
                        {
                            SetEmailNotificationTimedAction(selectedFb, comment);
                        }

                        if (sendWhatsapp)
                        {
                            SetWhatsappNotificationTimedAction(selectedFb, comment);
                        }
                    }
                }
            }
            catch (ApiException apiEx) when (apiEx.Message == "B01")
            {
                // The server reports a lost synchronisation with the message B01, and the local
                // status is left unchanged. Other API errors propagate to the caller.
                await _dialogMessageService.ShowErrorDialog(
                    "No se pudo cambiar el estado",
                    "Se perdió la sincronización con el servidor. Recarga los datos e inténtalo de nuevo.");
                return;
            }
        }

        /// <summary>
        /// The delay in seconds is read from settings as text and parsed. The queued action runs
        /// SendEmailNotification with the same folio object, so it sees any status change made in
        /// the meantime.
        /// </summary>
        private void SetEmailNotificationTimedAction(FolioBitacora folio, string comment = null)
        {
            int seconds = int.Parse(App.Current.TallerSettings.ReadString("BitacoraEmailNotificationDelay"));
            NotificationQueue.Enqueue(new TimedAction(seconds, async () => await SendEmailNotification(folio, comment)));
        }

        /// <summary>
        /// WhatsApp has no delay: the chat opens immediately.
        /// </summary>
        private void SetWhatsappNotificationTimedAction(FolioBitacora folio, string comment = null)
        {
            SendWhatsAppNotification(folio, comment);
        }

        /// <summary>
        /// Requirements are checked again because this runs after a delay. An invalid address is
        /// turned into an ArgumentException so that it reaches the same error toast as a formatting
        /// failure; the toast appends the exception's HResult.
        /// </summary>
        private async Task SendEmailNotification(FolioBitacora fb, string comment = null)
        {
            if (!CanSendEmailNotification(fb))
            {
                return;
            }

            var correo = new Correo();

            try
            {
                if (!Misc.IsValidEmail(fb.EmailCliente))
                {
                    throw new ArgumentException();
                }

                string tallerName = App.Current.TallerInfo.Nombre;
                string bitacoraMessage = App.Current.TallerSettings.ReadString("BitacoraEmailNotificationMessage");

                correo.IsBodyHtml = true;
                correo.AddRecipient(fb.EmailCliente);
                correo.Subject = "Notificación - " + tallerName;
                // HTML body: the status heading is green for LISTO and red otherwise, the comment
                // follows in parentheses when it is not blank, and the settings message comes
                // after it. Dates use the current culture's long date and short time patterns.
                string customerEmailMessage = $@"<!DOCTYPE html
                PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
            <html xmlns=""http://www.w3.org/1999/xhtml"">

            <head>
                <meta http-equiv=""Content-Type"" content=""text/html; charset=UTF-8"" />
                <title>Notificación</title>
                <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"" />
            </head>

            <body style=""margin: 0; padding: 0;"">
                <table border=""0"" cellpadding=""0"" cellspacing=""0"" width=""100%"">
                    <tr>
                        <td style=""padding: 10px 0 30px 0;"">
                            <table align=""center"" border=""0"" cellpadding=""0"" cellspacing=""0"" width=""600""
                                style=""border: 1px solid #cccccc; border-collapse: collapse;"">
                                <tr>
                                    <td align=""center"" bgcolor=""#70bbd9""
                                        style=""padding: 40px 0 30px 0; color: #153643; font-size: 28px; font-weight: bold; font-family: Arial, sans-serif;"">
                                        {tallerName}
                                    </td>
                                </tr>
                                <tr>
                                    <td bgcolor=""#ffffff"" style=""padding: 40px 30px 40px 30px;"">
                                        <table border=""0"" cellpadding=""0"" cellspacing=""0"" width=""100%"">
                                            <tr>
                                                <td style=""color: #153643; font-family: Arial, sans-serif; font-size: 24px;"">
                                                    <b>Estimado {fb.NombreCliente}:</b>
                                                </td>
                                            </tr>
                                            <tr>
                                                <td style=""padding: 20px 0 30px 0; color: #153643; font-family: Arial, sans-serif; font-size: 16px; line-height: 20px;"">
                                                    Se le informa que ya puede pasar a recoger su {fb.Tipo} {fb.ModeloCompleto} ({fb.Servicio})
                                                    con FOLIO #{fb.Folio} que dejó el día {fb.FechaHora:D} a las {fb.FechaHora:t}
                                                    <br>
                                                    Fue marcado como:
                                                    <h3 style=""padding: 20px 0 30px 0; color: {(fb.Estado == "LISTO" ? "#0BAB06" : "#FF471F")}; font-family: Arial, sans-serif;"">
                                                        {fb.Estado}
                                                        <br>
                                                        {(!Misc.NullOrWhitespace(comment) ? $" ({comment})" : string.Empty)}
                                                    </h3>

                                                    {bitacoraMessage}
                                                    <br><br>

                                                    <i>Este es un mensaje automático. Por favor, no responda a este mensaje.</i>
                                                </td>
                                            </tr>
                                        </table>
                                    </td>
                                </tr>
                                <tr>
                                    <td bgcolor=""#ee4c50"" style=""padding: 30px 30px 30px 30px;"">
                                        <table border=""0"" cellpadding=""0"" cellspacing=""0"" width=""100%"">
                                            <tr>
                                                <td style=""color: #ffffff; font-family: Arial, sans-serif; font-size: 14px;""
                                                    width=""75%"">
                                                    Impulsado por PriveNia
                                                    <br>
                                                    <a href=""https://www.alrolia.com"" style=""color: #ffffff;"">
                                                        <font color=""#ffffff"">alrolia.com</font>
                                                    </a>
                                                </td>
                                                <td align=""right"" width=""25%"">
                                                    <table border=""0"" cellpadding=""0"" cellspacing=""0"">
                                                        <tr>
                                                            <td style=""font-size: 0; line-height: 0;"" width=""20"">&nbsp;</td>
                                                            <td
                                                                style=""font-family: Arial, sans-serif; font-size: 12px; font-weight: bold;"">
                                                                <a href=""https://www.facebook.com/PriveNia/"" style=""color: #ffffff;"">
                                                                    <img src=""https://en.facebookbrand.com/wp-content/uploads/2019/04/f_logo_RGB-Hex-Blue_512.png"" alt=""Facebook"" width=""38"" height=""38""
                                                                        style=""display: block;"" border=""0"" />
                                                                </a>
                                                            </td>
                                                        </tr>
                                                    </table>
                                                </td>
                                            </tr>
                                        </table>
                                    </td>
                                </tr>
                            </table>
                        </td>
                    </tr>
                </table>
            </body>

            </html>";

                await correo.EnviarAsync(customerEmailMessage);
                MainWindow.Notifier.ShowSuccess("Notificación email enviada al cliente correctamente.");
            }
            catch (ArgumentException exArg)
            {
                MainWindow.Notifier.ShowError("Error al enviar la notificación email." + exArg.HResult);
            }
            catch (FormatException exFormat)
            {
                MainWindow.Notifier.ShowError("Error al enviar la notificación email." + exFormat.HResult);
            }

            // Once the send finishes, whether it succeeded or failed, the oldest queued action is
            // removed and disposed.
            if (NotificationQueue.Count > 0)
            {
                NotificationQueue.Dequeue()?.Dispose();
            }
        }

        /// <summary>
        /// Builds a WhatsApp-formatted text with bold and italic markers, reusing the
        /// BitacoraEmailNotificationMessage setting, and opens a click-to-chat address through
        /// Process.Start. Only the primary phone is used.
        /// </summary>
        private void SendWhatsAppNotification(FolioBitacora fb, string comment = null)
        {
            if (!CanSendWhatsAppNotification(fb))
            {
                return;
            }

            string tallerName = App.Current.TallerInfo.Nombre;
            string customerWhatsappMessage = App.Current.TallerSettings.ReadString("BitacoraEmailNotificationMessage");
            string message =
                $@"Estimado cliente, nos comunicamos de *{tallerName}* para informarle que ya puede pasar a recoger su *{fb.Tipo} {fb.ModeloCompleto} ({fb.Servicio})* con folio *#{fb.Folio}* que dejó el día {fb.FechaHora:D} a las {fb.FechaHora:t}
Fue marcado como:

*{fb.Estado}*
{(!Misc.NullOrWhitespace(comment) ? $"*({comment})*" : string.Empty)}

{customerWhatsappMessage}

_Impulsado por alrolia.com_";

            // A number without a leading '+' gets the default prefix code. Everything except
            // digits is then dropped, so '+34-600 111 222' becomes '34600111222'.
            var telCliente = fb.TelCliente.Trim();
            if (!telCliente.StartsWith("+"))
            {
                // default prefix
                telCliente = PrefijosTelefonicos.ElementAt(DefaultIndexPrefijo).WhatsAppCode + telCliente;
            }
            telCliente = new string(telCliente.Where(x => char.IsDigit(x)).ToArray());

            // The message is percent-encoded so its line breaks and asterisks survive in the query
            // string.
            string encodedMessage = Uri.EscapeDataString(message);

            Process.Start("https://wa.me/" + telCliente + "/?text=" + encodedMessage);
        }

        /// <summary>
        /// Assigns a technician by name. The name must exist in TecnicosCollection, otherwise First
        /// throws. The local reference changes only after the server update succeeds.
        /// </summary>
        public async Task UpdateTecnicoSelectedFolioBitacora(string nombreTecnico)
        {
            if (SelectedFolioBitacora is null)
            {
                return;
            }

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                Tecnico nuevoTecnico = TecnicosCollection.First(x => x.Nombre == nombreTecnico);
                await App.PriveNiaApi.Bitacora.UpdateTecnico(SelectedFolioBitacora, nuevoTecnico);
                SelectedFolioBitacora.Tecnico = nuevoTecnico;
            });
        }

        /// <summary>
        /// Both evidence updates send the selected folio to the server inside the busy wrapper and
        /// change nothing locally.
        /// </summary>
        public async Task UpdateComprobanteEgresoUrlSelectedFolioBitacora()
        {
            if (SelectedFolioBitacora is null)
            {
                return;
            }

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                await App.PriveNiaApi.Bitacora.UpdateComprobanteEgresoUrl(SelectedFolioBitacora);
            });
        }

        public async Task UpdateComprobanteFirmadoUrlSelectedFolioBitacora()
        {
            if (SelectedFolioBitacora is null)
            {
                return;
            }

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                await App.PriveNiaApi.Bitacora.UpdateComprobanteFirmadoUrl(SelectedFolioBitacora);
            });
        }

        /// <summary>
        /// Cash delivery of the selected folio. It stops silently when nothing is selected or the
        /// folio is not deliverable. It stops with an error when the setting requires both entry
        /// and exit evidence and either one is missing.
        /// </summary>
        public async Task EntregarSelectedFolioBitacoraContado()
        {
            FolioBitacora selectedFb = SelectedFolioBitacora;
            if (selectedFb is null)
            {
                return;
            }
            if (!selectedFb.IsEntregable)
            {
                return;
            }

            bool isComprobantesRequired = App.Current.TallerSettings.ReadBoolean("IsComprobanteIngresoEgresoRequired") == true;
            if (isComprobantesRequired && !selectedFb.HasComprobantesIngresoEgreso)
            {
                await _dialogMessageService.ShowErrorDialog("Operación no permitida", "Agrega ambas evidencias (de entrada y de salida) para continuar.");
                return;
            }

            // A folio in EnProceso or a completed status (Listo or NoQuedo, with or without
            // garantía) with a price of zero needs confirmation. Any answer other than an explicit
            // false cancels the delivery.
            if ((selectedFb.Estatus == PersistenceCommon.Enums.dbo.Estatus.EnProceso || selectedFb.Estatus.IsEstatusBitacoraCompletado())
                && selectedFb.Precio == 0.00M)
            {
                bool? showAjusteRapido = await _dialogMessageService
                    .ShowWarningDialog("¡Atención!",
                        "¿Estás seguro de que quieres entregar este folio a $0?",
                        "No",
                        "Sí, seguro");

                if (showAjusteRapido != false)
                {
                    return;
                }
            }

            // Outstanding balance: a price of 500 with an advance of 150 leaves 350. No payment
            // dialog is shown, and 0 is sent, for a zero or negative balance, an EnProceso folio
            // or a folio that already has a delivery date.
            decimal total = selectedFb.Precio - selectedFb.Anticipo;

            decimal? cantidadPagada = 0.00M;
            if (!selectedFb.FechaEntregado.HasValue // prevent updating payment on subsequent entregar operation
                && selectedFb.Estatus != PersistenceCommon.Enums.dbo.Estatus.EnProceso
                && total > 0.00M)
            {
                cantidadPagada = await _dialogMessageService.ShowPaymentDialog(
                        total,
                        $"Total a pagar: {total:C}");

                if (cantidadPagada == null)
                {
                    return;
                }
            }

            string message = null;

            // cantidadPagada cannot be null here, because a cancelled payment dialog returns
            // earlier.
            await MainWindow.DoWhileBusyAsync(async () =>
            {
                message = await App.PriveNiaApi.Bitacora.Entregar(selectedFb, cantidadPagada.Value);

                // Una vez finalizada la operación de entregar, colocamos como usuario
                // que entregó al folio el usuario que inició sesión en el equipo.
                selectedFb.Entrego = Login.CurrentUser;
            });

            await FinalizarEntrega(selectedFb, message);
        }

        /// <summary>
        /// Common tail of the three delivery methods. It prints one copy of the delivery note,
        /// optionally prints a coupon, reloads the client list when the folio is linked to a
        /// client, and finally shows the server message if it is not blank. Printing happens before
        /// the message dialog.
        /// </summary>
        private async Task FinalizarEntrega(FolioBitacora selectedFb, string message)
        {
            await ImprimirNotaEntregado(new NotaEntregadoBitacora(selectedFb), 1);

            await ImprimirCupon();

            if (selectedFb.IdCliente != null)
            {
                await MainWindow.Clientes.ViewModel.LoadClientes();
            }
            if (!Misc.NullOrWhitespace(message))
            {
                await _dialogMessageService.ShowInformationDialog("Información", message);
            }
        }

        /// <summary>
        /// Reprints one copy of the service note for the selected folio; the using declaration
        /// disposes the printable when the block ends.
        /// </summary>
        public void ImprimirNotaSelectedFolioBitacora()
        {
            if (SelectedFolioBitacora != null)
            {
                using var notaServicio = new NotaServicioBitacora(SelectedFolioBitacora);
                ImprimirNotaServicio(notaServicio, 1);
            }
        }

        /// <summary>
        /// Prints one label copy, disposed the same way.
        /// </summary>
        public void ImprimirEtiquetaSelectedFolioBitacora()
        {
            if (SelectedFolioBitacora != null)
            {
                using var etiqueta = new EtiquetaBitacora(SelectedFolioBitacora);
                ImprimirEtiqueta(etiqueta, 1);
            }
        }

        /// <summary>
        /// Credit delivery runs only when CanCobrarCredito holds, and it asks for no payment
        /// amount.
        /// </summary>
        public async Task EntregarSelectedFolioBitacoraCredito()
        {
            FolioBitacora selectedFb = SelectedFolioBitacora;
            if (selectedFb is null)
            {
                return;
            }
            if (!selectedFb.CanCobrarCredito)
            {
                return;
            }

            string message = null;

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                message = await App.PriveNiaApi.Bitacora.EntregarCredito(selectedFb);

                // Una vez finalizada la operación de entregar, colocamos como usuario
                // que entregó al folio el usuario que inició sesión en el equipo.
                selectedFb.Entrego = Login.CurrentUser;
            });

            await FinalizarEntrega(selectedFb, message);
        }

        /// <summary>
        /// Coupons print only under a paid license and with coupon printing enabled, which is
        /// checked through a throwaway PrintableCupon. The
        /// CuponPreferenciaImpresionEntregarDispositivo setting then chooses between always
        /// printing and asking; any other value prints nothing.
        /// </summary>
        private async Task ImprimirCupon()
        {
            if (!IsLicenciaPaga)
            {
                return;
            }

            if (!PrintablesHelper.IsPrintingEnabled(new PrintableCupon()))
            {
                MainWindow.Notifier.ShowInformation("La impresión de cupones está desactivada. Verifica la configuración de impresión.");
                return;
            }

            string modo = App.Current.TallerSettings.ReadString("CuponPreferenciaImpresionEntregarDispositivo");
            switch (modo)
            {
                case "Siempre":
                    PrintableCupon.PrintCupon();
                    break;
                case "Preguntar":
                    if (true == await _dialogMessageService.ShowQuestionDialog("¿Deseas imprimir cupón?", string.Empty, "Sí, imprimir cupón", "No"))
                    {
                        PrintableCupon.PrintCupon();
                    }
                    break;
            }
        }

        /// <summary>
        /// Delivery charged to the client's balance; it runs only for deliverable folios and asks
        /// for no payment amount.
        /// </summary>
        public async Task EntregarSelectedFolioBitacoraSaldoCliente()
        {
            FolioBitacora selectedFb = SelectedFolioBitacora;
            if (selectedFb is null)
            {
                return;
            }

            if (selectedFb.IsEntregable)
            {
                string message = null;

                await MainWindow.DoWhileBusyAsync(async () =>
                {
                    message = await App.PriveNiaApi.Bitacora.EntregarSaldoCliente(selectedFb);

                    // Una vez finalizada la operación de entregar, colocamos como usuario
                    // que entregó al folio el usuario que inició sesión en el equipo.
                    selectedFb.Entrego = Login.CurrentUser;
                });

                await FinalizarEntrega(selectedFb, message);
            }
        }

        /// <summary>
        /// Editing is allowed unless the restriction setting is on and the folio has a delivery
        /// date, in which case the admin password dialog decides. With no selection, editing is
        /// refused.
        /// </summary>
        public async Task<bool> CanEditSelectedFolioBitacora()
        {
            FolioBitacora selectedFb = SelectedFolioBitacora;
            if (selectedFb == null)
            {
                return false;
            }

            bool restringirEdicion = App.Current.TallerSettings.ReadBoolean("RestringirEdicionFoliosEntregadosBitacora") == true;
            if (restringirEdicion && selectedFb.FechaEntregado.HasValue)
            {
                return await CheckAdminIsCurrentUser();
            }
            return true;
        }

        /// <summary>
        /// Asks for the admin password and passes the flag on to the dialog service. Without a
        /// selection it returns false without asking. A wrong password shows an access-denied
        /// toast.
        /// </summary>
        public async Task<bool> CheckAdminIsCurrentUser(bool ignoreAdminIsCurrentUser = false)
        {
            if (SelectedFolioBitacora == null)
            {
                return false;
            }

            bool accessGranted = await _dialogMessageService.ShowAdminPasswordVerificationDialog(ignoreAdminIsCurrentUser);
            if (accessGranted)
            {
                return true;
            }

            MainWindow.Notifier.ShowError("Acceso denegado: contraseña incorrecta.");
            return false;
        }

        /// <summary>
        /// Deletion needs the admin password and then an explicit yes on the warning; any other
        /// answer, including closing the dialog, cancels. The row leaves the master list only after
        /// the server deletes it, and the toast uses the captured folio.
        /// </summary>
        public async Task EliminarSelectedFolioBitacora()
        {
            FolioBitacora selectedFb = SelectedFolioBitacora;
            if (selectedFb == null)
            {
                return;
            }

            if (!await CheckAdminIsCurrentUser(ignoreAdminIsCurrentUser: true))
            {
                return;
            }

            bool? ok = await _dialogMessageService
                .ShowWarningDialog(
                    "Confirma que quieres eliminar este folio",
                    "Esta es una operación irreversible.",
                    "Sí, eliminar",
                    "Cancelar");

            if (ok != true)
            {
                return;
            }

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                await App.PriveNiaApi.Bitacora.Eliminar(selectedFb);
                FolioBitacoraCollection.Remove(selectedFb);
            });

            MainWindow.Notifier.ShowSuccess($"Folio #{selectedFb.Folio} eliminado correctamente");
        }

        /// <summary>
        /// Begin and cancel forward to the folio's own edit methods, so the edit form can be undone
        /// through the folio's CancelEdit.
        /// </summary>
        public void BeginEditSelectedFolioBitacora() => SelectedFolioBitacora?.BeginEdit();

        public void CancelEditSelectedFolioBitacora() => SelectedFolioBitacora?.CancelEdit();

        /// <summary>
        /// Saves edits to the selected folio. Validation runs before EndEdit, so on errors the
        /// folio stays in edit mode and the method returns false. After EndEdit the server update
        /// is sent. A 409 conflict, recognised by the message ending in '(409)', shows a dialog and
        /// still returns true, as does having nothing selected.
        /// </summary>
        public async Task<bool> UpdateSelectedFolioBitacora()
        {
            if (SelectedFolioBitacora is null)
            {
                return true;
            }

            SelectedFolioBitacora.ValidateAllProperties();
            if (SelectedFolioBitacora.HasErrors)
            {
                await _dialogMessageService
                     .ShowErrorDialog("Comprueba lo siguiente",
                        Misc.ValuesToString(SelectedFolioBitacora.Errors));

                return false;
            }

            SelectedFolioBitacora.EndEdit();
            try
            {
                await App.PriveNiaApi.Bitacora.Update(SelectedFolioBitacora);
            }
            catch (ApiException ex) when (ex.Message?.EndsWith("(409)") ?? false)
            {
                await _dialogMessageService.ShowErrorDialog(
                    "Conflicto al guardar",
                    "No se guardaron los cambios porque este folio fue editado desde otro dispositivo.");
            }

            return true;
        }

        /// <summary>
        /// Exports the report for the selected date range to a PDF file chosen by the user, then
        /// hands that file path to Process.Start.
        /// </summary>
        public async Task GuardarReporteIntervaloSeleccionado()
        {
            var path = await ReportHelper.ExportReportToPdfFile(GenerarReporteIntervaloSeleccionado());
            // The path is null when the user cancelled the save dialog.
            if (path != null)
            {
                Process.Start(path);
            }
        }

        /// <summary>
        /// Interactive send: results appear as dialogs, and a missing address also opens the
        /// reports tab of the configuration. Any other result shows nothing.
        /// </summary>
        public async Task EnviarReporteIntervaloSeleccionado()
        {
            MailResult sentResult = await EnviarReporteBitacoraPorEmail();
            switch (sentResult)
            {
                case MailResult.OK:
                    await _dialogMessageService.ShowSuccessDialog("Reporte enviado", "Si no ve el mensaje, por favor revise su bandeja de correo no deseado.");
                    break;
                case MailResult.EmptyAddress:
                    await _dialogMessageService.ShowErrorDialog("Error", "No hay ninguna dirección de correo electrónico configurada para recibir reportes.");
                    MainWindow.Configuracion.ShowTabReportes();
                    break;
                case MailResult.WrongAddress:
                    await _dialogMessageService.ShowErrorDialog("No se pudo enviar", "Comprueba que las direcciones email configuradas sean correctas.");
                    break;
            }
        }

        /// <summary>
        /// The report covers the master-list folios inside the selected date range. It uses the
        /// same inclusive date comparison as the Fecha filter but ignores the quick search and the
        /// per-field filters. The Where is deferred, so it runs when the report enumerates Folios.
        /// </summary>
        public ReportBitacoraPdf GenerarReporteIntervaloSeleccionado()
        {
            var report = new ReportBitacoraPdf()
            {
                ReportData =
                {
                    Folios =
                        FolioBitacoraCollection
                            .Where(x => x.FechaHora.Date >= VerRangoFechaInferior.Date && x.FechaHora.Date <= VerRangoFechaSuperior.Date),
                },
            };
            report.LoadReportData(VerRangoFechaInferior, VerRangoFechaSuperior);
            return report;
        }

        /// <summary>
        /// Unattended variant of the send, with the same outcomes reported as toasts instead of
        /// dialogs.
        /// </summary>
        public async Task EnviarReporteDiarioAuto()
        {
            MailResult sentResult = await EnviarReporteBitacoraPorEmail();
            switch (sentResult)
            {
                case MailResult.OK:
                    MainWindow.Notifier.ShowSuccess("Reporte de Bitácora enviado correctamente.");
                    break;
                case MailResult.EmptyAddress:
                    MainWindow.Notifier.ShowError("No hay ninguna dirección de correo electrónico configurada para recibir reportes.");
                    break;
                case MailResult.WrongAddress:
                    MainWindow.Notifier.ShowError("El mensaje no pudo ser enviado. Comprueba que las direcciones email configuradas sean correctas.");
                    break;
            }
        }

        /// <summary>
        /// Método para enviar el reporte de bitácora del intervalo seleccionado al correo electrónico configurado.
        /// </summary>
        /// <returns>Resultado de la operación de enviar el email.</returns>
        private async Task<MailResult> EnviarReporteBitacoraPorEmail()
        {
            // The report is generated on the calling thread before the await.
            // ConfigureAwait(false) only affects this method's own continuation, which does
            // nothing but return the result.
            string mailTo = App.Current.TallerSettings.ReadString("MailReportsTo");

            return await ReportHelper.SendReportToEmailAsync(GenerarReporteIntervaloSeleccionado(), mailTo).ConfigureAwait(false);
        }

        /// <summary>
        /// A folio can be notified once its status counts as completed and it has the matching
        /// contact: a primary phone for WhatsApp, or an email address for email.
        /// </summary>
        private static bool CanSendWhatsAppNotification(FolioBitacora fb) =>
            fb.Estatus.IsEstatusBitacoraCompletado()
            && !Misc.NullOrWhitespace(fb.TelCliente);

        private static bool CanSendEmailNotification(FolioBitacora fb) =>
                    fb.Estatus.IsEstatusBitacoraCompletado()
                    && !Misc.NullOrWhitespace(fb.EmailCliente);
    }
}
