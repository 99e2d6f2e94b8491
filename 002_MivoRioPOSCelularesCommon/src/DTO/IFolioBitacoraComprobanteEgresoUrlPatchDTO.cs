/*
 * Pairs an int Folio with a ComprobanteEgresoUrl string, and carries nothing else.
 */
namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IFolioBitacoraComprobanteEgresoUrlPatchDTO
    {
        int Folio { get; set; }
        string ComprobanteEgresoUrl { get; set; }
    }
}
