using POSCelulares_WPF.Internal;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Representa la estructura y el contenido de la categoría de una o más salidas
    /// de inventario.
    /// </summary>
    public class CategoriaSalida : BindableBase
    {
        #region Variables privadas
        /// <summary>
        /// IsCustom is true only for a positive TallerId. A null TallerId compares as false, so
        /// categories without a taller count as defaults.
        /// </summary>
        private string _descripcion;
        #endregion

        /// <summary>
        /// Obtiene o establece el identificador único de la categoría de las salidas.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Obtiene o establece la descripción de la categoría al que se hará mención a las
        /// salidas.
        /// </summary>
        public string Descripcion
        {
            get { return _descripcion; }
            set { SetProperty(ref _descripcion, value); }
        }

        /// <summary>
        /// Obtiene o establece el Id del taller que el usuario decide si se hará
        /// una categoría para clasificar las salidas que involucren la reparación de
        /// dispositivos celulares.
        /// </summary>
        public int? TallerId { get; set; }

        /// <summary>
        /// Obtiene o establece el estatus del registro(activo/inactivo).
        /// </summary>
        public Estatus Estatus { get; set; }

        /// <summary>
        /// Obtiene un valor booleano que indica si la clasificación es un valor por
        /// defecto o una clasificación por el usuario para el taller.
        /// </summary>
        public bool IsCustom => TallerId > 0;

        /// <summary>
        /// This is the display text in lists and combo boxes. A null Descripcion gives a null
        /// string.
        /// </summary>
        public override string ToString() => Descripcion;

        #region Constructors
        /// <summary>
        /// Inicializa una nueva instancia de la clase
        /// </summary>
        public CategoriaSalida() { }
        #endregion
    }
}
