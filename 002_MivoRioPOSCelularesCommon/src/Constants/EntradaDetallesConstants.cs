/*
 * Fixed tag strings for entry detail lines; casing differs between them ("venta" against "LIBRE"),
 * so compare each exactly as written here.
 */
namespace MivoRio.POSCelulares.Common.Constants;

// ReSharper disable once InconsistentNaming
public static class EntradaDetallesConstants
{
    public const string TagVenta = "venta";
    public const string TagLibre = "LIBRE";
    public const string TagAnticipo = "anticipo";
    public const string TagAperturaCaja = "Apertura de caja";
    public const string TagAbono = "ABONO";
}
