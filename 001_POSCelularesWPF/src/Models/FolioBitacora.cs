/*
 * Models a repair folio for a device that was taken in: status, assigned technician, device and
 * client data, checklist answers, prices and receipt links. Estatus and Tecnico are coupled
 * through their setters. Clearing the technician makes the folio unassigned, and assigning one to
 * an unassigned folio moves it to EnProceso. Both setters raise change notices for the derived
 * status, color and permission properties. BeginEdit keeps a shallow backup that CancelEdit writes
 * back through the setters. Equality and hashing use Folio alone.
 */
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models.Validation;
using System;
using System.ComponentModel;
using MivoRio.Persistence.Common.Enums.dbo;
using MivoRio.POSCelulares.Common.Extensions;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Represents a Folio from the database
    /// </summary>
    public class FolioBitacora : ValidatableBase, IEditableObject
    {
        /// <summary>
        /// A shared validator instance does the per-property and whole-object checks called at the
        /// end of the class.
        /// </summary>
        private readonly IValidator<FolioBitacora> _validator;

        /// <summary>
        /// A new folio starts as PendienteDeAsignar and with IsValidatorActive off. Its backing
        /// field is set directly, so no notifications or technician logic run during construction.
        /// </summary>
        public FolioBitacora()
        {
            _validator = FolioBitacoraValidator.Instance;
            _estatus = Estatus.PendienteDeAsignar;
            IsValidatorActive = false;
        }

        /// <summary>
        /// Returns a color name for the status. Any status that the delivered check covers gets
        /// DarkGray before the switch is reached, even if the switch has its own case for it.
        /// Statuses without a case fall back to the application's background color.
        /// </summary>
        public static string GetColorNameFromEstatus(Estatus estatus)
        {
            if (estatus.IsEstatusBitacoraEntregado())
                return "DarkGray";

            switch (estatus)
            {
                case Estatus.Listo:
                case Estatus.ListoGarantia:
                    return "MediumSeaGreen";
                case Estatus.Cancelado:
                    return "Tomato";
                case Estatus.PendienteDeAsignar:
                    return "Red";
                case Estatus.Respaldo:
                    return "Plum";
                case Estatus.DiganPrecio:
                    return "CornflowerBlue";
                case Estatus.EntregadoSinPago:
                    return "Orange";
                default:
                    return App.Current.HexBackgroundColor;
            }
        }

        #region Properties
        private int _folio;
        public int Folio
        {
            get => _folio;
            // Folio, FechaHora, Estatus and Tipo are stored through SetPropertyWithoutValidation.
            // Most other fields use SetProperty.
            set => SetPropertyWithoutValidation(ref _folio, value);
        }

        private DateTime _fechaHora;
        public DateTime FechaHora
        {
            get => _fechaHora;
            set => SetPropertyWithoutValidation(ref _fechaHora, value);
        }

        private Estatus _estatus;
        public Estatus Estatus
        {
            get => _estatus;
            set
            {
                // The notices below are raised even when the value did not change, because the
                // result of SetPropertyWithoutValidation is ignored.
                SetPropertyWithoutValidation(ref _estatus, value);
                // Setting the status to PendienteDeAsignar while a technician is assigned clears
                // the technician. The Tecnico setter then sets PendienteDeAsignar again. That
                // nested call stops, because TecnicoId now equals the unassigned id.
                if (TecnicoId != Tecnico.SinAsignar.Id && Estatus == Estatus.PendienteDeAsignar)
                    Tecnico = Tecnico.SinAsignar;
                RaisePropertyChanged(nameof(Estado));
                RaisePropertyChanged(nameof(IsPendiente));
                RaisePropertyChanged(nameof(ColorEstatus));
                RaisePropertyChanged(nameof(CanChangeEstado));
            }
        }

        /// <summary>
        /// Property with friendly string metadata dependency for displaying in UI
        /// </summary>
        public string Estado
        {
            // Reads and writes the status through its friendly text. Setting Estado goes through
            // the Estatus setter, so all of the technician logic applies.
            get => Estatus.ToFriendlyBitacoraString();
            set => Estatus = value.ConvertFromBitacoraFriendlyString();
        }

        private string _tipo;
        public string Tipo
        {
            // Text fields such as this one are upper-cased only when read. The backing field keeps
            // the text as typed, and null stays null.
            get => _tipo?.ToUpper();
            // Changing Tipo, Marca or Modelo passes a callback that raises DeviceName, because
            // DeviceName is built from them.
            set => SetPropertyWithoutValidation(ref _tipo, value, () => RaisePropertyChanged(nameof(DeviceName)));
        }

        private string _marca;
        public string Marca
        {
            get => _marca?.ToUpper();
            set => SetProperty(ref _marca, value, () => RaisePropertyChanged(nameof(DeviceName)));
        }

        private string _modelo;
        public string Modelo
        {
            get => _modelo?.ToUpper();
            set => SetProperty(ref _modelo, value, () => RaisePropertyChanged(nameof(DeviceName)));
        }

        private string _color;
        public string Color
        {
            get => _color?.ToUpper();
            set => SetProperty(ref _color, value);
        }

        private string _imei;
        public string IMEI
        {
            get => _imei;
            set => SetProperty(ref _imei, value);
        }

        private string _sn;
        public string SN
        {
            get => _sn;
            set => SetProperty(ref _sn, value);
        }

        private string _servicio;
        public string Servicio
        {
            get => _servicio?.ToUpper();
            set => SetProperty(ref _servicio, value);
        }

        /// <summary>
        /// Kept in step by the Tecnico setter. A null technician stores the unassigned technician's
        /// id, not zero.
        /// </summary>
        public long TecnicoId { get; set; }
        private Tecnico _tecnico;
        public Tecnico Tecnico
        {
            get => _tecnico;
            set
            {
                // Example: a PendienteDeAsignar folio gets a technician whose id is not the
                // unassigned id. TecnicoId takes that id and Estatus moves to EnProceso. Setting
                // the same technician again changes nothing, because SetProperty reports no
                // change.
                if (SetProperty(ref _tecnico, value))
                {
                    TecnicoId = _tecnico?.Id ?? Tecnico.SinAsignar.Id;
                    // Removing the technician makes the folio unassigned. Assigning one to an
                    // unassigned folio moves it to EnProceso. Any other status is left as it is.
                    if (TecnicoId == Tecnico.SinAsignar.Id)
                        Estatus = Estatus.PendienteDeAsignar;
                    else if (Estatus == Estatus.PendienteDeAsignar)
                        Estatus = Estatus.EnProceso; // Else if it was unassigned and it's not unassigned anymore -> set it to normal
                    // The Estatus setter already raised these notices when the status changed.
                    // They are raised again here so views also refresh when only the technician
                    // changed.
                    RaisePropertyChanged(nameof(Estatus));
                    RaisePropertyChanged(nameof(IsPendiente));
                    RaisePropertyChanged(nameof(ColorEstatus));
                    RaisePropertyChanged(nameof(CanChangeEstado));
                }
            }
        }

        private decimal _precio;
        public decimal Precio
        {
            get => _precio;
            set => SetProperty(ref _precio, value);
        }

        private decimal _anticipo;
        public decimal Anticipo
        {
            get => _anticipo;
            set => SetProperty(ref _anticipo, value);
        }

        private string _nomCliente;
        public string NombreCliente
        {
            get => _nomCliente?.ToUpper();
            set => SetProperty(ref _nomCliente, value);
        }

        private string _telCliente;
        public string TelCliente
        {
            get => _telCliente;
            set => SetProperty(ref _telCliente, value);
        }

        private string _telCliente2;
        public string TelCliente2
        {
            get => _telCliente2;
            set => SetProperty(ref _telCliente2, value);
        }

        private bool? _enciende;
        public bool? Enciende
        {
            get => _enciende;
            set => SetProperty(ref _enciende, value);
        }

        private bool? _tapa;
        public bool? Tapa
        {
            get => _tapa;
            set => SetProperty(ref _tapa, value);
        }

        private bool? _chip;
        public bool? Chip
        {
            get => _chip;
            set => SetProperty(ref _chip, value);
        }

        private bool? _bateria;
        public bool? Bateria
        {
            get => _bateria;
            set => SetProperty(ref _bateria, value);
        }

        private bool? _cargador;
        public bool? Cargador
        {
            get => _cargador;
            set => SetProperty(ref _cargador, value);
        }

        private bool? _arranca;
        public bool? Arranca
        {
            get => _arranca;
            set => SetProperty(ref _arranca, value);
        }

        private bool? _equipoAbierto;
        public bool? EquipoAbierto
        {
            get => _equipoAbierto;
            set => SetProperty(ref _equipoAbierto, value);
        }

        private bool? _memoriaSd;
        public bool? MemoriaSD
        {
            get => _memoriaSd;
            set => SetProperty(ref _memoriaSd, value);
        }

        private bool? _respaldar;
        public bool? Respaldar
        {
            get => _respaldar;
            set => SetProperty(ref _respaldar, value);
        }

        private bool? _mojado;
        public bool? Mojado
        {
            get => _mojado;
            set => SetProperty(ref _mojado, value);
        }

        private bool? _golpes;
        public bool? Golpes
        {
            get => _golpes;
            set => SetProperty(ref _golpes, value);
        }

        private bool? _pantallaDanada;
        public bool? PantallaDanada
        {
            get => _pantallaDanada;
            set => SetProperty(ref _pantallaDanada, value);
        }

        private bool? _requiereRefaccion;
        public bool? RequiereRefaccion
        {
            get => _requiereRefaccion;
            set => SetProperty(ref _requiereRefaccion, value);
        }

        private string _contra;
        public string Contrasena
        {
            get => _contra;
            set => SetProperty(ref _contra, value);
        }

        private string _observaciones;
        public string Observaciones
        {
            get => _observaciones;
            set => SetProperty(ref _observaciones, value);
        }

        private string _notasInternas;
        public string NotasInternas
        {
            get => _notasInternas;
            set => SetProperty(ref _notasInternas, value);
        }

        private string _emailCliente;
        public string EmailCliente
        {
            get => _emailCliente;
            set => SetProperty(ref _emailCliente, value);
        }

        private string _comprobanteIngresoUrl;
        public string ComprobanteIngresoUrl
        {
            get => _comprobanteIngresoUrl;
            set => SetProperty(ref _comprobanteIngresoUrl, value);
        }

        private string _comprobanteEgresoUrl;
        public string ComprobanteEgresoUrl
        {
            get => _comprobanteEgresoUrl;
            set => SetProperty(ref _comprobanteEgresoUrl, value);
        }

        private string _comprobanteFirmadoUrl;
        public string ComprobanteFirmadoUrl
        {
            get => _comprobanteFirmadoUrl;
            set => SetProperty(ref _comprobanteFirmadoUrl, value);
        }

        public string RecibidoPorId { get; set; }
        private Usuario _recibio;
        public Usuario Recibio
        {
            get => _recibio;
            // The callbacks on Recibio, Entrego and Cliente keep their stored ids in step. A null
            // object gives a null id.
            set => SetProperty(ref _recibio, value, () => RecibidoPorId = _recibio?.Id);
        }

        public string EntregadoPorId { get; set; }
        private Usuario _entrego;
        public Usuario Entrego
        {
            get => _entrego;
            set => SetProperty(ref _entrego, value, () => EntregadoPorId = _entrego?.Id);
        }

        private DateTime? _fechaEntregado;
        public DateTime? FechaEntregado
        {
            get => _fechaEntregado;
            set => SetProperty(ref _fechaEntregado, value);
        }

        public int? IdCliente { get; set; }
        private Cliente _cliente;
        public Cliente Cliente
        {
            get => _cliente;
            set => SetProperty(ref _cliente, value, () => IdCliente = _cliente?.Id);
        }

        /// <summary>
        /// ConcurrencyStamp and AltId are plain properties. CancelEdit does not list them, so edits
        /// to them survive a cancel.
        /// </summary>
        public Guid ConcurrencyStamp { get; set; }
        public string AltId { get; set; }
        #endregion

        public string ColorEstatus => GetColorNameFromEstatus(Estatus);
        /// <summary>
        /// DeviceName is null unless Tipo, Marca and Modelo are all set. ModeloCompleto alone needs
        /// only Marca and Modelo.
        /// </summary>
        public string DeviceName => Tipo != null && ModeloCompleto != null ? $"{Tipo} {ModeloCompleto}" : null;
        public string ModeloCompleto => Marca != null && Modelo != null ? $"{Marca} {Modelo}" : null;
        /// <summary>
        /// Null parts print as empty text. For example, Servicio CAMBIO with no brand or model
        /// gives "CAMBIO " with a trailing space.
        /// </summary>
        public string ServicioAndModeloCompleto => $"{Servicio} {ModeloCompleto}";
        /// <summary>
        /// Amount still owed. Example: Precio 850 with Anticipo 300 gives a Cobro of 550.
        /// </summary>
        public decimal Cobro => Precio - Anticipo;

        // We can assign technician if status is not delivered.
        public bool CanAsignarTecnico => !Estatus.IsEstatusBitacoraEntregado();
        // We can change status if device is NOT unassigned
        public bool CanChangeEstado => Tecnico != Tecnico.SinAsignar;
        /// <summary>
        /// Credit charging needs a deliverable folio, a client with credit, and a status other than
        /// Cancelado or EntregadoSinPago. A null client yields false.
        /// </summary>
        public bool CanCobrarCredito => IsEntregable && (Cliente?.TieneCredito ?? false) && Estatus != Estatus.Cancelado && Estatus != Estatus.EntregadoSinPago;
        /// <summary>
        /// Example: Cobro 550 against an available balance of 500 is refused. A null client fails
        /// on the benefits check before the balance is compared.
        /// </summary>
        public bool CanCobrarSaldoCliente => this.IsEntregable && (Cliente?.TieneBeneficiosActivos ?? false) &&
            ((Cliente?.SaldoDisponible ?? decimal.MinValue) >= this.Cobro);
        /// <summary>
        /// Deliverable means not pending and not already in a delivered status.
        /// </summary>
        public bool IsEntregable => !this.IsPendiente && !Estatus.IsEstatusBitacoraEntregado();
        /// <summary>
        /// A folio is pending when its status counts as pending or it has the unassigned
        /// technician.
        /// </summary>
        public bool IsPendiente => Estatus.IsEstatusBitacoraPendiente() || Tecnico == Tecnico.SinAsignar;

        #region IEditableObject Implementation
        /// <summary>
        /// Set it to false, so it can get Updated on Closing
        /// Can be also used to check if the folioBitacora has any Change(s).
        /// </summary>
        private bool _inEdit;

        /// <summary>
        /// A shallow copy taken when editing begins.
        /// Used to restore all the values it has when the operation was canceled!
        /// </summary>
        private FolioBitacora _backupCopy;
       
        /// <summary>
        /// True only when both the intake receipt link and the exit receipt link are non-blank. The
        /// signed link is not checked.
        /// </summary>
        public bool HasComprobantesIngresoEgreso => !Misc.NullOrWhitespace(ComprobanteIngresoUrl, false) && !Misc.NullOrWhitespace(ComprobanteEgresoUrl, false);

        /// <summary>
        /// Begins the editing mode, sets its _inEdit to true.
        /// </summary>
        public void BeginEdit()
        {
            // A second BeginEdit while editing keeps the first backup, so a cancel goes back to
            // where editing began.
            if (_inEdit)
                return;

            _inEdit = true;
            // MemberwiseClone copies fields, so Tecnico, Cliente and the users are shared with the
            // backup. Changes made inside those objects are not undone by a cancel.
            _backupCopy = MemberwiseClone() as FolioBitacora;
        }

        /// <summary>
        /// Ends the editing mode, sets its _inEdit to false.
        /// Basically it will be updated at next try to getting closed
        /// Also after it was closed
        /// </summary>
        public void EndEdit()
        {
            // EndEdit with no edit in progress does nothing. Otherwise it keeps the current values
            // and drops the backup.
            if (!_inEdit)
                return;
            _inEdit = false;
            _backupCopy = null;
        }

        /// <summary>
        /// Restores the current object from its backup copy
        /// and calls <see cref="EndEdit"/>
        /// </summary>
        public void CancelEdit()
        {
            // Values are written back through the property setters, so change notices fire and the
            // linked ids and statuses are recomputed.
            if (!_inEdit)
                return;

            // Restore the data
            Folio = _backupCopy.Folio;
            // Estatus is restored before Tecnico. The Tecnico setter can change Estatus again, for
            // example moving an unassigned status to EnProceso.
            Estatus = _backupCopy.Estatus;
            FechaHora = _backupCopy.FechaHora;
            Tipo = _backupCopy.Tipo;
            Marca = _backupCopy.Marca;
            Modelo = _backupCopy.Modelo;
            Color = _backupCopy.Color;
            IMEI = _backupCopy.IMEI;
            SN = _backupCopy.SN;
            Servicio = _backupCopy.Servicio;
            // Because Estatus has already been restored, this setter only runs its status logic
            // when the restored technician differs from the current one.
            Tecnico = _backupCopy.Tecnico;
            Precio = _backupCopy.Precio;
            Anticipo = _backupCopy.Anticipo;
            NombreCliente = _backupCopy.NombreCliente;
            TelCliente = _backupCopy.TelCliente;
            TelCliente2 = _backupCopy.TelCliente2;
            Enciende = _backupCopy.Enciende;
            Tapa = _backupCopy.Tapa;
            Chip = _backupCopy.Chip;
            Bateria = _backupCopy.Bateria;
            Cargador = _backupCopy.Cargador;
            Arranca = _backupCopy.Arranca;
            EquipoAbierto = _backupCopy.EquipoAbierto;
            MemoriaSD = _backupCopy.MemoriaSD;
            Respaldar = _backupCopy.Respaldar;
            Golpes = _backupCopy.Golpes;
            PantallaDanada = _backupCopy.PantallaDanada;
            RequiereRefaccion = _backupCopy.RequiereRefaccion;
            Mojado = _backupCopy.Mojado;
            Contrasena = _backupCopy.Contrasena;
            Observaciones = _backupCopy.Observaciones;
            NotasInternas = _backupCopy.NotasInternas;
            EmailCliente = _backupCopy.EmailCliente;
            ComprobanteIngresoUrl = _backupCopy.ComprobanteIngresoUrl;
            ComprobanteEgresoUrl = _backupCopy.ComprobanteEgresoUrl;
            ComprobanteFirmadoUrl = _backupCopy.ComprobanteFirmadoUrl;
            Recibio = _backupCopy.Recibio;
            Entrego = _backupCopy.Entrego;
            FechaEntregado = _backupCopy.FechaEntregado;
            // The stored id fields are not restored here; the Tecnico, Recibio, Entrego and
            // Cliente setters keep them in step with their objects.
            Cliente = _backupCopy.Cliente;

            // End editing
            EndEdit();

            // Check all properties for errors 
            ValidateAllProperties();
        }
        #endregion

        /// <summary>
        /// Identity is the folio number only. Two different objects with the same Folio, including
        /// two unsaved ones still at 0, compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Different type?
            if (!(obj is FolioBitacora other))
                return false;

            return other.Folio == this.Folio;
        }

        /// <summary>
        /// The hash uses the same single field as Equals, so the two stay consistent in sets and
        /// dictionaries.
        /// </summary>
        public override int GetHashCode() => this.Folio.GetHashCode();

        /// <summary>
        /// Example: Servicio CAMBIO with no model and Folio 12 gives "CAMBIO  (FOLIO: 12)", with
        /// two spaces.
        /// </summary>
        public override string ToString() => $"{ServicioAndModeloCompleto} (FOLIO: {Folio})";

        public override void ValidateAllProperties() => _validator.ValidateAllProperties(this);

        /// <summary>
        /// Blank property names are skipped and never reach the validator.
        /// </summary>
        public override void ValidateProperty(string propertyName)
        {
            if (!propertyName.NullOrWhitespace(false))
                _validator.ValidateProperty(this, propertyName);
        }
    }
}
