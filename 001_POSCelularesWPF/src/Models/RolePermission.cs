using System;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// Screens a role may open; a role string such as "TallerAdmin:7" carries the flags as a
    /// number.
    /// </summary>
    [Flags]
    public enum RolePermission
    {
        None = 0,
        Ver_Ventana_Corte = 1,
        Ver_Ventana_Bitacora = 2,
        Ver_Ventana_Inventario = 4,
        Ver_Ventana_Pendientes = 8,
        Ver_Ventana_Clientes = 16,
        Ver_Ventana_Reportes = 32
    }
}
