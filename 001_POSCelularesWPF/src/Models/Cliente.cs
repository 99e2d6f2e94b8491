using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models.Validation;
using System;
using System.ComponentModel;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Representa la estructura y el contenido de un registro del catálogo de clientes.
    /// </summary>
    public class Cliente : ValidatableBase, IEditableObject
    {
        #region Variables privadas
        private readonly ClienteValidator _validator;
        private bool _inEdit;
        private Cliente _backupCopy;
        private int _id;
        private string _nombre;
        private string _telefono;
        private string _email;
        private string _nombreTaller;
        private string _direccionTaller;
        private DateTime _fechaAlta;
        private Estatus _estatus;
        private bool _tieneCredito;
        private bool _tieneBeneficios;
        private double _porcentajeBeneficioBitacora;
        private double _porcentajeBeneficioCarrito;
        private decimal _saldoDisponible;
        private bool _eliminarSaldo;
        private DateTime? _fechaAdquisicionBeneficios;
        private DateTime? _fechaExpiracionBeneficios;
        #endregion

        /// <summary>
        /// Inicializa una nueva instancia de la clase
        /// </summary>
        public Cliente(bool useValidator = false)
        {
            // Every client uses the one shared validator instance.
            _validator = ClienteValidator.Instance;

            // New clients start as active, and validation stays off unless it is requested here or
            // an edit begins.
            _estatus = Estatus.Activo;
            IsValidatorActive = useValidator;
        }

        public long GlobalId { get; set; }

        /// <summary>
        /// Obtiene o establece el identificador único del cliente.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// Obtiene o establece el nombre del cliente.
        /// </summary>
        public string Nombre
        {
            get { return _nombre; }
            // The text fields are trimmed but keep their case, unlike the Articulo fields, which
            // are upper-cased.
            set { SetProperty(ref _nombre, value?.Trim()); }
        }

        /// <summary>
        /// Obtiene o establece el número de teléfono del cliente.
        /// </summary>
        public string Telefono
        {
            get { return _telefono; }
            set { SetProperty(ref _telefono, value?.Trim()); }
        }

        /// <summary>
        /// Obtiene o establece el email del cliente.
        /// </summary>
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value?.Trim()); }
        }

        /// <summary>
        /// Obtiene o establece el nombre del taller del cliente.
        /// </summary>
        public string NombreTaller
        {
            get { return _nombreTaller; }
            set { SetProperty(ref _nombreTaller, value?.Trim()); }
        }

        /// <summary>
        /// Obtiene o establece la dirección del taller del cliente.
        /// </summary>
        public string DireccionTaller
        {
            get { return _direccionTaller; }
            set { SetProperty(ref _direccionTaller, value?.Trim()); }
        }

        /// <summary>
        /// Obtiene o establece la fecha en la que se creó el registro.
        /// </summary>
        public DateTime FechaAlta
        {
            get { return _fechaAlta; }
            set { SetProperty(ref _fechaAlta, value); }
        }

        /// <summary>
        /// Obtiene o establece el estatus del registro.
        /// </summary>
        public Estatus Estatus
        {
            get { return _estatus; }
            set { SetProperty(ref _estatus, value); }
        }

        /// <summary>
        /// Obtiene o establece un valor booleano que determina si el cliente tiene o no
        /// crédito.
        /// </summary>
        public bool TieneCredito
        {
            get { return _tieneCredito; }
            set
            {
                // SinCredito is raised on every assignment, even when the value did not change.
                SetProperty(ref _tieneCredito, value);
                RaisePropertyChanged(nameof(SinCredito));
            }
        }

        /// <summary>
        /// Obtiene o establece un valor booleano que determina si el cliente tiene acceso a
        /// beneficios en productos adquiridos.
        /// </summary>
        public bool TieneBeneficios
        {
            get { return _tieneBeneficios; }
            set
            {
                // SinBeneficios is raised on every assignment, even when the value did not change.
                SetProperty(ref _tieneBeneficios, value);
                RaisePropertyChanged(nameof(SinBeneficios));
            }
        }

        /// <summary>
        /// Obtiene o establece el porcentaje de beneficios que obtiene el cliente tomando
        /// en cuenta el precio de compra y el precio de referencia de un artículo del
        /// catálogo de la bitácora.
        /// </summary>
        public double PorcentajeBeneficioBitacora
        {
            get { return _porcentajeBeneficioBitacora; }
            set { SetProperty(ref _porcentajeBeneficioBitacora, value); }
        }

        /// <summary>
        /// Obtiene o establece el porcentaje de beneficios que obtiene el cliente tomando
        /// en cuenta el precio de compra y el precio de venta de un artículo del catálogo
        /// del carrito de compra.
        /// </summary>
        public double PorcentajeBeneficioCarrito
        {
            get { return _porcentajeBeneficioCarrito; }
            set { SetProperty(ref _porcentajeBeneficioCarrito, value); }
        }

        /// <summary>
        /// Obtiene o establece la cantidad de saldo disponible del cliente.
        /// </summary>
        public decimal SaldoDisponible
        {
            get { return _saldoDisponible; }
            set { SetProperty(ref _saldoDisponible, value); }
        }

        /// <summary>
        /// Obtiene o establece un valor que indica si el saldo debe de ser eliminado del
        /// registro del cliente concreto.
        /// </summary>
        public bool EliminarSaldo
        {
            get { return _eliminarSaldo; }
            set { SetProperty(ref _eliminarSaldo, value); }
        }

        /// <summary>
        /// Obtiene o establece que indica desde que momento el cliente cuenta con
        /// aplicabilidad de beneficios en sus compras.
        /// No es del todo obligatorio su establecimiento. Se usa en la regla de negocio
        /// de reportes y admin_costs.
        /// </summary>
        public DateTime? FechaAdquisicionBeneficios
        {
            get { return _fechaAdquisicionBeneficios; }
            set { SetProperty(ref _fechaAdquisicionBeneficios, value); }
        }

        /// <summary>
        /// Obtiene o establece la fecha de expiración del periodo de beneficios que aplica
        /// para el cliente.
        /// No es del todo obligatorio su establecimiento. Se usa en la regla de negocio
        /// de reportes y admin_costs.
        /// </summary>
        public DateTime? FechaExpiracionBeneficios
        {
            get { return _fechaExpiracionBeneficios; }
            set
            {
                // Only the expiry date affects IsBeneficiosExpirados; TieneBeneficiosActivos gets
                // no change notification here.
                if (SetProperty(ref _fechaExpiracionBeneficios, value))
                    RaisePropertyChanged(nameof(IsBeneficiosExpirados));
            }
        }

        /// <summary>
        /// Obtiene un valor booleano que determina si el cliente no tiene crédito.
        /// </summary>
        public bool SinCredito => !TieneCredito;

        /// <summary>
        /// Obtiene un valor booleano que determina si el cliente no tiene beneficios.
        /// </summary>
        public bool SinBeneficios => !TieneBeneficios;

        /// <summary>
        /// Obtiene un valor booleano que determina si los beneficios que tiene el cliente
        /// han expirado.
        /// </summary>
        public bool IsBeneficiosExpirados => GetFechaExpiracionBeneficios().IsPastDate();

        /// <summary>
        /// Obtiene un valor booleano que determina si el cliente cuenta con beneficios
        /// activos.
        /// </summary>
        public bool TieneBeneficiosActivos => TieneBeneficios && !IsBeneficiosExpirados;

        /// <summary>
        /// Obtiene un valor booleano que determina si el cliente está activo.
        /// </summary>
        public bool IsActive => Estatus == Estatus.Activo;

        /// <summary>
        /// Obtiene el nombre detallado, combinando el nombre del taller con el nombre
        /// del cliente cuando se encuentra registro de nombre de taller.
        /// </summary>
        public string NombreDetallado
        {
            get
            {
                // Example: NombreTaller "CELL FIX" and Nombre "Ana" give "CELL FIX (Ana)". With a
                // blank taller name, only Nombre is returned.
                if (!NombreTaller.NullOrWhitespace())
                    return $"{NombreTaller} ({Nombre})";
                else return Nombre;
            }
        }

        /// <summary>
        /// A missing expiry date is treated as never expiring, so IsBeneficiosExpirados is false
        /// while the date is null.
        /// </summary>
        private DateTime GetFechaExpiracionBeneficios() =>
            FechaExpiracionBeneficios ?? DateTime.MaxValue;

        public override bool Equals(object obj)
        {
            Cliente objR = obj as Cliente;
            // Clients with an Id of 0 or less are never equal to anything, not even to the same
            // instance. Only saved clients compare by Id.
            return objR is { Id: > 0 } && objR.Id == Id;
        }

        /// <summary>
        /// The hash uses only Id, which agrees with Equals.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();

        public override void ValidateAllProperties() =>
            _validator.ValidateAllProperties(this);

        /// <inheritdoc/>
        public override void ValidateProperty(string propertyName)
        {
            if (!propertyName.NullOrWhitespace())
                _validator.ValidateProperty(this, propertyName);
        }

        #region IEditableObject implementation
        /// <summary>
        /// Repeated calls keep the first backup. The clone is shallow, and validation stays on
        /// until the edit ends.
        /// </summary>
        public void BeginEdit()
        {
            if (!_inEdit)
            {
                _inEdit = true;
                _backupCopy = this.MemberwiseClone() as Cliente;
                IsValidatorActive = true;
            }
        }

        public void EndEdit()
        {
            if (_inEdit)
            {
                _inEdit = false;
                _backupCopy = null;
                // This turns validation off even if the client was built with useValidator set to
                // true.
                IsValidatorActive = false;
            }
        }

        public void CancelEdit()
        {
            if (_inEdit)
            {
                // The properties are restored before EndEdit, because EndEdit discards the backup.
                Misc.RestorePropertiesFromBackupObject(this, _backupCopy);
                EndEdit();
            }
        }
        #endregion
    }
}
