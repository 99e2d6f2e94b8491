/*
 * Declares one Clave/Valor string pair. ITallerDTO.Settings holds a sequence of these, and nothing
 * here prevents a repeated Clave.
 */
namespace MivoRio.POSCelulares.Common.DTO
{
    public interface ITallerSettingDTO
    {
        string Clave { get; set; }
        string Valor { get; set; }
    }
}
