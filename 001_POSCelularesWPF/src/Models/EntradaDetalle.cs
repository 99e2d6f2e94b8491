using POSCelulares_WPF.Internal;
using System.Collections.Generic;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// One line of an Entrada. Setting an Articulo, FolioBitacora or Cliente also copies its key
    /// into the matching id property.
    /// </summary>
    public class EntradaDetalle
    {
        /// <summary>
        /// Aqui van todas las entradas tipo "APERTURA DE CAJA".
        /// Es necesario guardar un detalle para no tener entradas
        /// huerfanas.
        /// </summary>
        public static List<EntradaDetalle> AperturaCaja = new List<EntradaDetalle> { new EntradaDetalle { Tag = "Apertura de caja" } };
        /// <summary>
        /// Aqui van todas las entradas tipo "LIBRE"
        /// Es necesario guardar un detalle para no tener entradas
        /// huerfanas.
        /// </summary>
        public static List<EntradaDetalle> Libre = new List<EntradaDetalle> { new EntradaDetalle { Tag = "LIBRE" } };

        public long Id { get; set; }
        private Articulo _articulo;
        public string BarcodeArticulo { get; private set; }
        private FolioBitacora _folioBitacora;
        public int? FolioFolioBitacora { get; private set; }
        public int? CantArticulo { get; set; }
        public decimal? PrecioUni { get; set; }
        public string Tag { get; set; }
        public string Nota { get; set; }
        private Cliente _cliente;
        public int? ClienteId { get; private set; }
        public string Descripcion { get; set; }
        public decimal Beneficio { get; set; }
        public decimal CostoUni { get; set; }

        public Articulo Articulo
        {
            get => _articulo;
            set
            {
                _articulo = value;
                // Clearing the article also clears the barcode. Entrada uses the barcode to tell
                // sales apart, so the two must stay in step.
                BarcodeArticulo = _articulo?.Barcode;
            }
        }

        public FolioBitacora FolioBitacora
        {
            get => _folioBitacora;
            set
            {
                _folioBitacora = value;
                FolioFolioBitacora = _folioBitacora?.Folio;
            }
        }

        public Cliente Cliente
        {
            get => _cliente;
            set
            {
                _cliente = value;
                // Stores the local Id, unlike Entrada, which stores GlobalId.
                ClienteId = _cliente?.Id;
            }
        }
    }
}
