/*
 * Carries a technician record and exposes its non-nullable Estatus through the interface's
 * nullable Estatus property.
 */
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.API.DTO
{
    public class TecnicoDTO : MivoRio.POSCelulares.Common.DTO.ITecnicoDTO
    {
        public long Id { get; set; }
        public string Nombre { get; set; }
        public Estatus Estatus { get; set; }

        Estatus? MivoRio.POSCelulares.Common.DTO.ITecnicoDTO.Estatus => Estatus;
    }
}
