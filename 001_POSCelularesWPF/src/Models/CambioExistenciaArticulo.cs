using POSCelulares_WPF.Models.Enums;
using System;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Clase de control usada para desplegar la bitácora de cambios en un artículo concreto.
    /// </summary>
    public class CambioExistenciaArticulo
    {
        /// <summary>
        /// Obtiene o establece la fecha y hora del cambio en el inventario.
        /// </summary>
        public DateTime FechaHora { get; set; }

        /// <summary>
        /// Obtiene o establece el código de barras del artículo.
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// Obtiene o establece la descripción del artículo.
        /// </summary>
        public string Descripcion { get; set; }

        /// <summary>
        /// Obtiene o establece el usuario que realizó el cambio.
        /// </summary>
        public string Usuario { get; set; }

        /// <summary>
        /// Obtiene o establece la cantidad involucrada en el cambio.
        /// </summary>
        public int Cantidad { get; set; }

        /// <summary>
        /// Obtiene o establece el precio por unidad del artículo involucrado en el movimiento.
        /// Si el movimiento no contiene ganancias, el precio unitario será 0.
        /// </summary>
        public decimal PrecioUni { get; set; }

        /// <summary>
        /// Obtiene o establece el precio total del supuesto movimiento,
        /// es decir, la multiplicación del precio unitario por la cantidad de articulos involucrados.
        /// Si el movimiento no incluye ganancias, el precio total sera de 0.
        /// </summary>
        public decimal TotalVenta { get; set; }

        /// <summary>
        /// Obtiene o establece la cantidad de existencias restantes del artículo dentro del inventario.
        /// </summary>
        public int? ArticuloExistenciasRestantes { get; set; }

        /// <summary>
        /// Obtiene o establece el sentido del movimiento.
        /// </summary>
        public DireccionInventario Direccion { get; set; }

        /// <summary>
        /// A movement counts as a restock when it is incoming, carries no price or total, and has a
        /// quantity that is not negative.
        /// </summary>
        public bool EsReabastecimiento => Direccion == DireccionInventario.Entrante
                                          && PrecioUni == 0m
                                          && TotalVenta == 0m
                                          && Cantidad >= 0;
        //Si se cumplen estas condiciones, pinta el Fondo de color en el DataGrid


        public string Color =>
            ArticuloExistenciasRestantes == 0
                ? "Red"
                : EsReabastecimiento
                    ? "LightGreen"
                    : Direccion == DireccionInventario.Saliente && Cantidad < 0
                        ? "Tomato"
                        : App.Current.HexBackgroundColor;
    }
}
