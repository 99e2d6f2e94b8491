/*
 * String constants for the Activo and Baja statuses; callers embed these values at compile time.
 */
namespace POSCelulares_WPF.Models
{
    public static class Constants
    {
        public const string EstatusActivo = "Activo";

        public const string EstatusBaja = "Baja";
    }
}
