/*
 * Names the string keys under which workshop settings are kept, and the string values those
 * settings may take. Keys and values are both plain text, so flags use "1" and "0" rather than
 * booleans. Each key's text, not the constant's name, is the identifier.
 */
namespace MivoRio.POSCelulares.Common.Constants;

public static class TallerSettingsConstants
{
    public const string KeyCuponesDisponibles = "CuponesDisponibles";
    public const string KeyCuponesModoImpresion = "CuponesModoImpresion";

    /// <summary>
    /// Split over two lines only for width; the key is the single joined string.
    /// </summary>
    public const string KeyCuponPreferenciaImpresionEntregarDispositivo =
        "CuponPreferenciaImpresionEntregarDispositivo";

    public const string KeyCuponPreferenciaImpresionCorteCajaVenta = "CuponPreferenciaImpresionCorteCajaVenta";
    public const string KeyCuponPreferenciaImpresionCorteCajaEntradaLibre = "CuponPreferenciaImpresionCorteCajaEntradaLibre";
    /// <summary>
    /// The constant name carries a Bitacora suffix that its text "TextoPieNota" lacks; renaming the
    /// string would change the key itself, not just its label.
    /// </summary>
    public const string KeyTextoPieNotaBitacora = "TextoPieNota";
    public const string KeyTextoPieTicketVenta = "TextoPieTicketVenta";
    public const string KeyLogoTaller = "LogoTaller";
    public const string KeyNombreTaller = "NombreTaller";
    public const string KeyDireccionTaller = "DireccionTaller";
    public const string KeyTelefonoTaller = "TelefonoTaller";
    public const string KeyTelefonoTallerSecundario = "TelefonoTallerSecundario";
    public const string KeyPrinterNotasBitacora = "PrinterNotasBitacora";
    public const string KeyPrinterEtiquetasBitacora = "PrinterEtiquetasBitacora";
    public const string KeyPrinterTicketsVenta = "PrinterTicketsVenta";
    public const string KeyPrinterBarcode = "PrinterBarcode";
    public const string KeyPrinterCupones = "PrinterCupones";
    public const string KeyFormatoNotasBitacora = "FormatoNotasBitacora";
    public const string KeyFormatoEtiquetasBitacora = "FormatoEtiquetasBitacora";
    public const string KeyFormatoTicketsVenta = "FormatoTicketsVenta";
    public const string KeyFormatoBarcode = "FormatoBarcode";
    public const string KeyFormatoCupones = "FormatoCupones";
    public const string KeyMailReportsTo = "MailReportsTo";
    public const string KeyAutoReportes = "AutoReportes";
    public const string KeyHoraEnvioReportes = "HoraEnvioReportes";
    public const string KeyBitacoraEmailNotifications = "BitacoraEmailNotifications";
    public const string KeyBitacoraEmailNotificationDelay = "BitacoraEmailNotificationDelay";
    public const string KeyBitacoraEmailNotificationMessage = "BitacoraEmailNotificationMessage";
    public const string KeyBitacoraWhatsappNotifications = "BitacoraWhatsappNotifications";
    public const string KeyBitacoraModoNotaEntregado = "BitacoraModoNotaEntregado";
    public const string KeyMaxDaysHistorialCorteCaja = "MaxDaysHistorialCorteCaja";
    public const string KeyMaxDaysExistenciasCheckExpiration = "MaxDaysExistenciasCheckExpiration";
    public const string KeyDisableSalidasSinCategoria = "DisableSalidasSinCategoria";
    public const string KeyDefaultIndexPrefijoTelefono = "DefaultIndexPrefijoTelefono";
    public const string KeyEtiquetaPersonalizadaJson = "EtiquetaPersonalizadaJson";
    public const string KeyGuardarEtiquetaPersonalizada = "GuardarEtiquetaPersonalizada";
    public const string KeyRestringirEdicionFoliosEntregadosBitacora = "RestringirEdicionFoliosEntregadosBitacora";
    public const string KeyPreferenciaAperturaDeCaja = "PreferenciaAperturaDeCaja";
    public const string KeyLockCorteCaja = "LockCorteCaja";
    public const string KeyDisableContextMenuAddStock = "DisableContextMenuAddStock";
    public const string KeyIsReabastecimientoRutaComprobanteRequired = "IsReabastecimientoRutaComprobanteRequired";
    public const string KeyIsComprobanteIngresoEgresoRequired = "IsComprobanteIngresoEgresoRequired";

    public const string ValueCuponesModoImpresionTodos = "Todos";
    public const string ValueCuponesModoImpresionAleatorio = "Aleatorio";
    /// <summary>
    /// ValuePreferenciaImpresionPreguntar and ValuePreferenciaPreguntar both hold "Preguntar", so a
    /// value alone can't tell which of the two constants produced it.
    /// </summary>
    public const string ValuePreferenciaImpresionSiempre = "Siempre";
    public const string ValuePreferenciaImpresionPreguntar = "Preguntar";
    public const string ValuePreferenciaImpresionNunca = "Nunca";
    /// <summary>
    /// A readable phrase with spaces, so equality checks must match its spacing and case exactly.
    /// </summary>
    public const string ValuePrinterWindowsDefault = "Predeterminada de Windows";
    /// <summary>
    /// Paper widths are text with the unit attached, e.g. "80mm", not numbers.
    /// </summary>
    public const string ValueFormato80mm = "80mm";
    public const string ValueFormato58mm = "58mm";
    public const string ValueFormato38mm = "38mm";
    /// <summary>
    /// Flags are the text "1" and "0"; any other text, including "true", equals neither constant.
    /// </summary>
    public const string ValueBooleanTrue = "1";
    public const string ValueBooleanFalse = "0";
    /// <summary>
    /// "Automático" carries an accent, so ordinal comparison against text typed without it fails.
    /// </summary>
    public const string ValuePreferenciaAutomatico = "Automático";
    public const string ValuePreferenciaPreguntar = "Preguntar";
    public const string ValuePreferenciaManual = "Manual";
}
