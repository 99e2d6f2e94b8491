/*
 * Models one cash-register entry: a header with payment mode, amounts, user and client, plus the
 * detail lines behind it. Subtotal and Descuento give Total, and Total with Pagado gives Cambio.
 * Their setters raise Total's change notice so bound views refresh. Payment-mode flags and the
 * kinds of detail lines decide the entry's icon, whether it counts in the cash cut and whether it
 * may be deleted. Validation goes to the shared EntradaValidator instance.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using MivoRio.Persistence.Common.Enums.dbo;
using MivoRio.POSCelulares.Common.Extensions;

namespace POSCelulares_WPF.Models
{
    public class Entrada : ValidatableBase, ICorteCajaItem
    {
        private readonly EntradaValidator _validator;
        /// <summary>
        /// New entries start as cash payments. FechaHora starts at a fixed constant instead of
        /// DateTime.MinValue, so a header that is never set shows that constant.
        /// </summary>
        public Entrada()
        {
            _validator = EntradaValidator.Instance;
            ModoPago = ModoPago.EnEfectivo;
            FechaHora = new DateTime(2000, 1, 1);
        }

        public long Id { get; set; }
        public List<EntradaDetalle> Detalles { get; set; } = new List<EntradaDetalle>();
        public ModoPago ModoPago { get; set; }

        /// <summary>
        /// Cabecera Fecha y Hora
        /// </summary>
        public DateTime FechaHora { get; set; }

        public bool IsPrivate { get; set; }

        private string _descripcion;
        public string Descripcion
        { 
            get => _descripcion;
            set => SetProperty(ref _descripcion, value);
        }

        private decimal _subtotal;
        public decimal Subtotal
        {
            get => _subtotal;
            set
            {
                // Negative values are ignored and the old amount stays. Total is re-announced only
                // when SetProperty reports a real change. Descuento follows the same rule.
                if (value >= 0 && SetProperty(ref _subtotal, value))
                    RaisePropertyChanged(nameof(Total));
            }
        }

        private decimal _descuento;
        public decimal Descuento
        {
            get => _descuento;
            set
            {
                if (value >= 0 && SetProperty(ref _descuento, value))
                    RaisePropertyChanged(nameof(Total));
            }
        }

        private decimal _pagado;
        public decimal Pagado
        {
            get => _pagado;
            set
            {
                // Negative payments are dropped the same way as for Subtotal.
                if (value >= 0)
                    SetProperty(ref _pagado, value);
            }
        }

        private decimal _beneficio;
        public decimal Beneficio
        {
            get => _beneficio;
            set => SetProperty(ref _beneficio, value); 
        }

        private string _nota;
        public string Nota
        {
            get => _nota;
            set => SetProperty(ref _nota, value);
        }

        private Usuario _usuario;
        public string UsuarioId { get; private set; }
        public Usuario Usuario
        {
            get => _usuario;
            set
            {
                // UsuarioId follows the assigned user and becomes null when the user is cleared.
                // Within this class only this setter changes it.
                if (SetProperty(ref _usuario, value))
                {
                    UsuarioId = _usuario?.Id;
                }
            }
        }

        private Cliente _cliente;
        public long? ClienteId { get; private set; }
        public Cliente Cliente
        {
            get => _cliente;
            set
            {
                // ClienteId is taken from the client's GlobalId, not from an Id property.
                if (SetProperty(ref _cliente, value))
                {
                    ClienteId = _cliente?.GlobalId;
                }
            }
        }


        public string IconSourcePath
        {
            get
            {
                // The checks run in order and the first match wins: an opening entry, then any
                // detail with an article barcode, then any with a folio, then any tagged ABONO.
                // Anything else gets an empty path.
                if (IsAperturaDeCaja)
                    return IconManager.GetIconPath("coins");
                if (Detalles.Any(x => x.BarcodeArticulo != null))
                    return IconManager.GetIconPath("checkout");
                if (Detalles.Any(x => x.FolioFolioBitacora != null))
                    return IconManager.GetIconPath("document-checked");
                if (Detalles.Any(x => x.Tag == "ABONO"))
                    return IconManager.GetIconPath("pago-credito");

                return string.Empty;
            }
        }
        /// <summary>
        /// Example: Subtotal 100 and Descuento 15 give a Total of 85. With Pagado 100, Cambio is
        /// 15.
        /// </summary>
        public decimal Total => Subtotal - Descuento;
        public decimal Cambio => Pagado - Total;

        public bool PagadoACredito => ModoPago == ModoPago.ACredito;
        public bool PagadoEnEfectivo => ModoPago == ModoPago.EnEfectivo;

        public bool PagadoConSaldoCliente => ModoPago == ModoPago.SaldoCliente;

        public bool IsAperturaDeCaja => ModoPago == ModoPago.Apertura;

        /// <summary>
        /// Only opening and cash entries count toward the cash cut. Credit and client-balance
        /// payments are left out.
        /// </summary>
        public bool IsContableEnCorte => IsAperturaDeCaja || PagadoEnEfectivo;

        // It is a sale if any detail has an article barcode or is tagged as "venta"
        public bool IsVenta => this.Detalles.Any(x => !Misc.NullOrWhitespace(x.BarcodeArticulo, false) || x.Tag == "venta");

        public bool HasNota => !this.Nota.NullOrWhitespace(false);

        public bool IsBeneficioPositivo => Beneficio > 0.0m;

        public String ModoPagoString
        {
            get
            {
                // Apertura is shown as cash. A ModoPago value with no case here throws, so a new
                // payment mode needs its own branch.
                switch (ModoPago)
                {
                    case ModoPago.EnEfectivo:
                    case ModoPago.Apertura:
                        return "Efectivo";
                    case ModoPago.ACredito:
                        return "Crédito";
                    case ModoPago.SaldoCliente:
                        return "Saldo del cliente";
                    default:
                        throw new InvalidOperationException($"{ModoPago} does not have a valid string conversion");
                }
            }
        }

        public bool CanDelete
        {
            // Opening entries can always be deleted. Other entries can be deleted only when every
            // detail is tagged LIBRE or has a non-empty article barcode. An entry with no details
            // passes, because TrueForAll returns true on an empty list.
            get => IsAperturaDeCaja ? true : Detalles.TrueForAll(x => x.Tag == "LIBRE" || !String.IsNullOrEmpty(x.BarcodeArticulo));
        }

        public override void ValidateAllProperties() => _validator.ValidateAllProperties(this);
        public override void ValidateProperty(string propertyName)
        {
            // Blank property names are skipped and never reach the validator.
            if (!propertyName.NullOrWhitespace(false))
                _validator.ValidateProperty(this, propertyName);
        }
    }
}
