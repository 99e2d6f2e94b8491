namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Representa la estructura y el contenido de un direccion de un cliente o 
    /// de un artículo para aparecer en la impresión de formatos.
    /// </summary>
    public class Direccion
    {
        /// <summary>
        /// Obtiene o establece la línea de la dirección (calle, número de local, colonia).
        /// </summary>
        public string LineaDireccion { get; set; }
        /// <summary>
        /// Obtiene el país y se inicializa por defecto a México.
        /// </summary>
        public string Pais { get; set; } = "México";
        /// <summary>
        /// Obtiene o establece el código postal del país.
        /// </summary>
        public string CodigoPostal { get; set; }
        /// <summary>
        /// Obtiene o establece la ciudad de su domicilio.
        /// </summary>
        public string Ciudad { get; set; }
        /// <summary>
        /// Obtiene o establece la entidad federativa en el que está el domicilio.
        /// </summary>
        public string EntidadFederativa { get; set; }

        /// <summary>
        /// Sobreescritura del método devuelve la línea de su dirección.
        /// </summary>
        /// <returns>Una cadena que contiene la línea de su dirección.</returns>
        public override string ToString()
        {
            // Pais is not part of this text. Null parts print as empty, so a missing city gives
            // "... CP 12345 , Jalisco".
            return LineaDireccion + " CP " + CodigoPostal + " " + Ciudad + ", " + EntidadFederativa;
        }
    }
}
