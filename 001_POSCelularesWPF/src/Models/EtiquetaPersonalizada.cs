/*
 * Plain record of a custom label: who made it, when, its folio and its content.
 */
using System;

namespace POSCelulares_WPF.Models
{
    public class EtiquetaPersonalizada
    {
        public int Id { get; set; }

        public DateTime Fecha { get; set; }

        public Usuario Usuario { get; set; }

        public int Folio { get; set; }

        public ContenidoEtiqueta Contenido { get; set; }
    }
}
