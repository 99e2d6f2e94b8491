using FluentValidation;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models.Validation;
using System;
using System.ComponentModel;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Representa la estructura y el contenido de un registro del catálogo de artículos.
    /// </summary>
    public class Articulo : ValidatableBase, IEditableObject
    {
        /// <summary>
        /// NormalizeBarcode pads or cuts barcodes to exactly this many characters, so changing it
        /// changes which codes CompareBarcode treats as the same.
        /// </summary>
        public const int BarcodeLength = 14;
        private readonly ArticuloValidator _validator;

        #region Variables privadas
        private string _barcode;
        private string _nombre;
        private string _marca;
        private string _modelo;
        private string _color;
        private decimal _precio;
        private decimal _precioCompra;
        private int _existencias;
        private int _existenciasMin;
        private string _imageUrl;
        private DateTime? _lastExistenciasCheck;
        private Usuario _lastExistenciasCheckedBy;
        private string _tipo;
        private string _proveedor;
        private string _ubicacion;
        private Estatus _estatus;
        private int _cantidad;
        private string _nota;
        #endregion

        #region Variables para IEditableObject
        private bool _inEdit;
        private Articulo _backupCopy;
        #endregion

        /// <summary>
        /// Inicializa una nueva instancia de la clase
        /// </summary>
        public Articulo(bool useValidator = false)
        {
            // Every article uses the one shared validator instance instead of creating its own.
            _validator = ArticuloValidator.Instance;

            // A new article starts with a quantity of 1, so when it is added to the cart its
            // Importe equals its Precio.
            _cantidad = 1;
            _estatus = Estatus.Activo;
            // Validation stays off unless the caller asks for it here or an edit is started with
            // BeginEdit.
            IsValidatorActive = useValidator;
        }

        /// <summary>
        /// Indica si el artículo está dentro del carrito de compras.
        /// </summary>
        public bool IsShoppingCartItem { get; set; }

        /// <summary>
        /// Obtiene o establece el identificador único del artículo.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Obtiene o establece el código de barras del artículo.
        /// </summary>
        public string Barcode
        {
            get { return _barcode; }
            // The barcode is stored in upper case, so the ordinal comparisons in Equals and
            // CompareBarcode ignore the letter case of the input. A null value stays null.
            set { SetProperty(ref _barcode, value?.ToUpper()); }
        }

        /// <summary>
        /// Obtiene o establece el nombre/descripción del artículo.
        /// </summary>
        public string Nombre
        {
            get { return _nombre; }
            set
            {
                // NombreCompleto is computed from Nombre, so bindings are told about it only when
                // the name really changed.
                if (SetProperty(ref _nombre, value?.Trim().ToUpper()))
                    RaisePropertyChanged(nameof(NombreCompleto));
            }
        }

        /// <summary>
        /// Obtiene o establece la marca del artículo.
        /// </summary>
        public string Marca
        {
            get { return _marca; }
            set
            {
                if (SetProperty(ref _marca, value?.Trim().ToUpper()))
                {
                    // ModeloCompleto is stored, not computed. It must be rebuilt before
                    // NombreCompleto is raised, or listeners would read the old model text.
                    SetModeloCompleto();
                    RaisePropertyChanged(nameof(NombreCompleto));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el modelo del artículo.
        /// </summary>
        public string Modelo
        {
            get { return _modelo; }
            set
            {
                if (SetProperty(ref _modelo, value?.Trim().ToUpper()))
                {
                    SetModeloCompleto();
                    RaisePropertyChanged(nameof(NombreCompleto));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el color del artículo.
        /// </summary>
        public string Color
        {
            get { return _color; }
            set
            {
                if (SetProperty(ref _color, value?.Trim().ToUpper()))
                {
                    SetModeloCompleto();
                    RaisePropertyChanged(nameof(NombreCompleto));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el precio de venta del artículo.
        /// </summary>
        public decimal Precio
        {
            get { return _precio; }
            set
            {
                if (SetProperty(ref _precio, value))
                {
                    // Both UtilidadBruta and Importe read Precio, so both are raised with it.
                    RaisePropertyChanged(nameof(UtilidadBruta));
                    RaisePropertyChanged(nameof(Importe));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el precio de compra del artículo.
        /// </summary>
        public decimal PrecioCompra
        {
            get { return _precioCompra; }
            set
            {
                if (SetProperty(ref _precioCompra, value))
                    RaisePropertyChanged(nameof(UtilidadBruta));
            }
        }

        /// <summary>
        /// Obtiene o establece las existencias actuales del artículo.
        /// </summary>
        public int Existencias
        {
            get { return _existencias; }
            set
            {
                if (SetProperty(ref _existencias, value))
                {
                    // HayExistencias and ExistenciasDebajoMin are computed from the stock count
                    // and are refreshed with it.
                    RaisePropertyChanged(nameof(HayExistencias));
                    RaisePropertyChanged(nameof(ExistenciasDebajoMin));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el número mínimo de existencias que debe de existir en el
        /// inventario.
        /// </summary>
        public int ExistenciasMin
        {
            get { return _existenciasMin; }
            set
            {
                if (SetProperty(ref _existenciasMin, value))
                    RaisePropertyChanged(nameof(ExistenciasDebajoMin));
            }
        }

        /// <summary>
        /// Obtiene o establece la url de la imagen del artículo.
        /// </summary>
        public string ImageUrl
        {
            get { return _imageUrl; }
            set { SetProperty(ref _imageUrl, value); }
        }

        /// <summary>
        /// Obtiene o establece la fecha y hora de la última comparación de existencias
        /// entre el inventario y el sistema.
        /// </summary>
        public DateTime? LastExistenciasCheck
        {
            get { return _lastExistenciasCheck; }
            set
            {
                // The check message and the expiry flag both depend on the date, so they are
                // raised together.
                if (SetProperty(ref _lastExistenciasCheck, value))
                {
                    RaisePropertyChanged(nameof(LastExistenciasCheckMessage));
                    RaisePropertyChanged(nameof(IsLastExistenciasCheckExpired));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el Id del último usuario que verificó el número de existencias.
        /// </summary>
        public string LastExistenciasCheckedById { get; set; }

        /// <summary>
        /// Obtiene o establece el último usuario que verificó el número de existencias.
        /// </summary>
        public Usuario LastExistenciasCheckedBy
        {
            get { return _lastExistenciasCheckedBy; }
            set
            {
                // The callback keeps LastExistenciasCheckedById in step with the user object. A
                // null user gives a null Id, and the message then falls back to the "not verified"
                // text.
                if (SetProperty(ref _lastExistenciasCheckedBy, value, () =>
                         LastExistenciasCheckedById = _lastExistenciasCheckedBy?.Id))
                {
                    RaisePropertyChanged(nameof(LastExistenciasCheckMessage));
                    RaisePropertyChanged(nameof(IsLastExistenciasCheckExpired));
                }
            }
        }

        /// <summary>
        /// Obtiene o establece el tipo (o departamento) al que pertenece el artículo.
        /// </summary>
        public string Tipo
        {
            get { return _tipo; }
            set { SetProperty(ref _tipo, value); }
        }

        /// <summary>
        /// Obtiene o establece el estatus del artículo.
        /// </summary>
        public Estatus Estatus
        {
            get { return _estatus; }
            set
            {
                // Status changes skip validation.
                SetPropertyWithoutValidation(ref _estatus, value);
            }
        }

        /// <summary>
        /// Obtiene o establece la cantidad que se desea agregar al carrito de compras.
        /// </summary>
        public int Cantidad
        {
            get { return _cantidad; }
            set
            {
                // Values outside 1..Existencias are dropped without notice, and Cantidad keeps its
                // previous value. For example, with Existencias = 3, setting 5 leaves Cantidad
                // unchanged. With no stock, no value is accepted.
                if (value > 0 && value <= Existencias && SetProperty(ref _cantidad, value))
                    RaisePropertyChanged(nameof(Importe));
            }
        }

        /// <summary>
        /// Obtiene o establece una nota/comentario del artículo.
        /// </summary>
        public string Nota
        {
            get { return _nota; }
            // The note is free text and is never validated.
            set { SetPropertyWithoutValidation(ref _nota, value); }
        }

        /// <summary>
        /// Obtiene o establece el proveedor del artículo.
        /// </summary>
        public string Proveedor
        {
            get { return _proveedor; }
            set { SetProperty(ref _proveedor, value); }
        }

        /// <summary>
        /// Obtiene o establece la ubicación del artículo dentro del almacén.
        /// </summary>
        public string Ubicacion
        {
            get { return _ubicacion; }
            set { SetProperty(ref _ubicacion, value); }
        }

        /// <summary>
        /// Obtiene la utilidad bruta que representa el artículo.
        /// </summary>
        public double UtilidadBruta
        {
            get
            {
                // This guard avoids dividing by zero. The margin is measured against the purchase
                // price: Precio 150 and PrecioCompra 100 give (150-100)/100 = 0.5.
                if (PrecioCompra.Equals(0m))
                    return 0d;
                else return Convert.ToDouble((Precio - PrecioCompra) / PrecioCompra);
            }
        }

        /// <summary>
        /// Obtiene o establece el identificador único que representa la última actualización
        /// del registro en la base de datos.
        /// </summary>
        public Guid ConcurrencyStamp { get; set; }

        /// <summary>
        /// Obtiene el importe para la cantidad de artículos correspondiente.
        /// </summary>
        public decimal Importe => Cantidad * Precio;

        /// <summary>
        /// Obtiene un valor booleano que determina si el artículo está en existencia.
        /// </summary>
        public bool HayExistencias => Existencias > 0;

        /// <summary>
        /// Determina si las existencias del artículo están por debajo del mínimo
        /// requerido.
        /// </summary>
        public bool ExistenciasDebajoMin => !HayExistencias || Existencias < ExistenciasMin;

        /// <summary>
        /// Obtiene el nombre completo del artículo.
        /// </summary>
        public string NombreCompleto => $"{Nombre} {ModeloCompleto}";

        /// <summary>
        /// Obtiene el nombre combinado con el código de barras del artículo.
        /// </summary>
        public string NombreCompletoConBarcode => $"{NombreCompleto} [{Barcode}]";

        /// <summary>
        /// Determina si el vencimiento de la última verificación de inventario ha
        /// expirado.
        /// </summary>
        public bool IsLastExistenciasCheckExpired =>
            this.CheckLastExistenciasCheckExpiration();

        /// <summary>
        /// Obtiene el mensaje correspondiente a la última verificación de inventario.
        /// </summary>
        public string LastExistenciasCheckMessage
        {
            get
            {
                // The message needs both a date and the loaded user object; with either one
                // missing, the fallback text is shown.
                if (LastExistenciasCheck.HasValue && LastExistenciasCheckedBy != null)
                {
                    return
                        $"Última vez verificado {LastExistenciasCheck.Value.DaysDifferenceString(DateTime.Today)} por {LastExistenciasCheckedBy.Nombre} ({LastExistenciasCheck.Value:g})";
                }
                else return $"No se han verificado las existencias";
            }
        }

        /// <summary>
        /// Obtiene el modelo completo del artículo.
        /// </summary>
        public string ModeloCompleto { get; private set; }

        /// <summary>
        /// Comienza la edición del objeto.
        /// </summary>
        public void BeginEdit()
        {
            // Repeated calls are ignored, so the backup keeps the state from the first BeginEdit.
            // MemberwiseClone is shallow, so reference fields such as LastExistenciasCheckedBy are
            // shared with the backup. Validation is switched on for the whole edit.
            if (!_inEdit)
            {
                _inEdit = true;
                _backupCopy = this.MemberwiseClone() as Articulo;
                IsValidatorActive = true;
            }
        }

        /// <summary>
        /// Se finaliza la edición del objeto.
        /// </summary>
        public void EndEdit()
        {
            // This turns validation off even if the article was built with useValidator set to
            // true.
            if (_inEdit)
            {
                _inEdit = false;
                _backupCopy = null;
                IsValidatorActive = false;
            }
        }

        /// <summary>
        /// Cancela la edición del objeto.
        /// </summary>
        public void CancelEdit()
        {
            if (_inEdit)
            {
                // The properties are restored first, because EndEdit clears the backup copy.
                Misc.RestorePropertiesFromBackupObject(this, _backupCopy);
                EndEdit();
            }
        }

        public override string ToString() => "[ID: " + Barcode + "] " + NombreCompleto;

        public override bool Equals(object obj)
        {
            bool res = false;

            if (obj is Articulo objR)
            {
                // Two articles are equal when they are the same object, or the Id matches and is
                // not the unsaved 0, or the barcode matches exactly, or name, brand, model and
                // color all match ignoring case. A null field on the other object makes that part
                // of the test false.
                res = ReferenceEquals(objR, this) || (Id != 0 && objR.Id == Id) ||
                      (objR.Barcode?.Equals(Barcode, StringComparison.Ordinal) ??
                       false) ||
                      ((objR.Nombre?.Equals(Nombre, StringComparison.CurrentCultureIgnoreCase) ??
                        false) &&
                       (objR.Marca?.Equals(Marca, StringComparison.CurrentCultureIgnoreCase) ??
                        false) &&
                       (objR.Modelo?.Equals(Modelo, StringComparison.CurrentCultureIgnoreCase) ??
                        false) &&
                       (objR.Color?.Equals(Color, StringComparison.CurrentCultureIgnoreCase) ??
                        false));
            }

            return res;
        }

        /// <summary>
        /// Equals can match on the Id, the barcode or the name fields, so no field is shared by
        /// every pair of equal articles; all articles therefore get the same hash.
        /// </summary>
        public override int GetHashCode() => 0;

        public override void ValidateAllProperties() =>
            _validator.ValidateAllProperties(this);

        /// <inheritdoc/>
        public override void ValidateProperty(string propertyName)
        {
            // An empty or blank property name is ignored, and no validation runs for it.
            if (!propertyName.NullOrWhitespace())
                _validator.ValidateProperty(this, propertyName);
        }

        private void SetModeloCompleto()
        {
            // Example: Marca "SAMSUNG", Modelo "A10", Color "NEGRO" gives "SAMSUNG A10 (NEGRO)".
            // With Color "GENÉRICO" or blank it gives "SAMSUNG A10". Trim removes the leading
            // space when Marca is empty.
            ModeloCompleto =
                $"{Marca} {Modelo}{(EmptyOrGenericColor(Color) ? "" : $" ({Color})")}".Trim();

            RaisePropertyChanged(nameof(ModeloCompleto));
        }

        /// <summary>
        /// Determina si dos cadenas de texto representan el mismo código de barras.
        /// </summary>
        /// <param name="barcode1">El primer texto comparado.</param>
        /// <param name="barcode2">El segundo texto comparado.</param>
        public static bool CompareBarcode(string barcode1, string barcode2)
        {
            // Null is treated as empty, so null and "" compare as the same barcode.
            barcode1 ??= string.Empty;
            barcode2 ??= string.Empty;

            bool res = barcode1.Equals(barcode2, StringComparison.Ordinal);

            // The cheap exact match is tried first. Otherwise both sides are trimmed, padded on
            // the left with zeros to BarcodeLength, cut to that length and upper-cased. For
            // example, "123" matches "00000000000123". Codes longer than 14 characters are
            // compared only on their first 14 characters.
            if (!res)
            {
                barcode1 = NormalizeBarcode(barcode1);
                barcode2 = NormalizeBarcode(barcode2);

                res = barcode1.Equals(barcode2, StringComparison.Ordinal);
            }

            return res;
        }

        /// <summary>
        /// Normaliza una cadena de texto hacia el parámetro del tamaño del código
        /// de barras de un artículo concreto.
        /// </summary>
        /// <param name="barcode">La cadena de texto.</param>
        public static string NormalizeBarcode(string barcode) =>
            barcode.Trim().PadLeft(BarcodeLength, '0').Substring(0, BarcodeLength).ToUpper();

        /// <summary>
        /// Indica si el parámetro es considerado como un color genérico, o bien, está en
        /// <see langword="null"/>.
        /// </summary>
        /// <param name="color">El color a comparar.</param>
        public static bool EmptyOrGenericColor(string color) =>
            color.NullOrWhitespace() ||
            color.Equals("GENÉRICO", StringComparison.OrdinalIgnoreCase);
    }
}
