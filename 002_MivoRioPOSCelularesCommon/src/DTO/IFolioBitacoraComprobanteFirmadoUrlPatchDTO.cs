/*
 * Pairs an int Folio with a ComprobanteFirmadoUrl string, and carries nothing else.
 */
namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IFolioBitacoraComprobanteFirmadoUrlPatchDTO
    {
        int Folio { get; set; }
        string ComprobanteFirmadoUrl { get; set; }
    }
}
