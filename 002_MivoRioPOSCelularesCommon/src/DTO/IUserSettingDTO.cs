/*
 * Has the same Clave/Valor string pair shape as ITallerSettingDTO, but is listed by
 * IUsuarioDTO.Settings.
 */
namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IUserSettingDTO
    {
        string Clave { get; set; }
        string Valor { get; set; }
    }
}
