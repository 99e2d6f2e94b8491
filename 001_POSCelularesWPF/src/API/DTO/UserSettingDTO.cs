/*
 * Plain settable implementation of IUserSettingDTO with two string properties, Clave and Valor.
 */
using MivoRio.POSCelulares.Common.DTO;

namespace POSCelulares_WPF.API.DTO
{
    public class UserSettingDTO : IUserSettingDTO
    {
        public string Clave { get; set; }
        public string Valor { get; set; }
    }
}
