using POSCelulares_WPF.Internal;
using System.Collections.Generic;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Modelo para controlar el contenido de una etiqueta en otra página.
    /// </summary>
    public class ContenidoEtiqueta
    {
        #region Campos
        private double _precio;
        #endregion

        /// <summary>
        /// Obtiene o establece el título de la etiqueta.
        /// </summary>
        public string Titulo { get; set; } = string.Empty;

        /// <summary>
        /// Obtiene o establece una lista de cadenas que representan el contenido
        /// del lado izquierdo de la etiqueta.
        /// </summary>
        public List<string> RenglonesIzquierda { get; set; } = new List<string>();

        /// <summary>
        /// Obtiene o establece una lista de cadenas que representan el contenido
        /// del lado derecho de la etiqueta.
        /// </summary>
        public List<string> RenglonesDerecha { get; set; } = new List<string>();

        /// <summary>
        /// Obtiene o establece el precio del producto de la etiqueta.
        /// </summary>
        public double Precio
        {
            get { return _precio; }
            // NaN becomes 0 so the label never prints "NaN". Infinite values are stored as given.
            set { _precio = double.IsNaN(value) ? 0d : value; }
        }

        /// <summary>
        /// Obtiene el texto a partir del texto de la izquierda y de la derecha.
        /// </summary>
        /// <param name="textoIzquierda">El texto de la izquierda.</param>
        /// <param name="textoDerecha">El texto de la derecha.</param>
        /// <returns>La cadena combianda como parámetro para impresión de etiqueta.</returns>
        public static string GetRenglonCompleto(string textoIzquierda, string textoDerecha)
        {
            // The row is built when either side has text, so ("Marca", null) gives "Marca: ". Only
            // when both sides are blank does it return an empty string.
            if (!textoIzquierda.NullOrWhitespace() || !textoDerecha.NullOrWhitespace())
                return $"{textoIzquierda}: {textoDerecha}";
            else return string.Empty;
        }
    }
}
