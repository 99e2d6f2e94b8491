/*
 * Pairs one entry header with one of its detail lines for listing. BeneficioColor picks one of two
 * application brush resources by the sign of the detail's profit. Detalle must be set before
 * either computed property is read.
 */
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
    public class EntradaDetalleCabecera
    {
        public Entrada Cabecera { get; set; }
        public EntradaDetalle Detalle { get; set; }
        /// <summary>
        /// Descripcion mas detallada
        /// </summary>
        public string Descripcion { get; set; }
        public bool IsBeneficioPositivo => Detalle.Beneficio > 0.0m;

        public string BeneficioColor => IsBeneficioPositivo ? App.Current.FindResource("SystemAccentColorLight2Brush").ToString() : App.Current.FindResource("SystemAccentColorDark2Brush").ToString();
    }

}
