/*
 * Kind of sale line; Unknown is explicitly zero, so an unset value reads as Unknown.
 */
namespace POSCelulares_WPF.Models
{
    public enum VentaItemKind
    {
        Unknown = 0,
        ArticuloInventario,
        FolioBitacora,
        Libre
    }
}
