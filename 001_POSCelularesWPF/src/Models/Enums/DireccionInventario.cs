/*
 * Inventory direction, Entrante or Saliente, with Entrante as the default value.
 */
namespace POSCelulares_WPF.Models.Enums
{
    public enum DireccionInventario
    {
        Entrante,
        Saliente
    }
}
