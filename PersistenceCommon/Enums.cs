/*
 * Holds two enums whose members all carry explicit int values, so reordering or inserting members
 * changes no existing number.
 */
namespace MivoRio.Persistence.Common.Enums.dbo
{
    /// <summary>
    /// Status of a record (Activo, Eliminado, Alta, Baja, Inactivo) or of a repair order. The repair-order
    /// workflow is the one of MivoRio.POSCelulares.Common.Extensions.EstatusExtensions.
    /// </summary>
    public enum Estatus
    {
        /// <summary>
        /// Values run from 0 here to 35 at ProgramadoParaRevision with no gap or repeat; a new
        /// status needs 36 or higher to stay unique.
        /// </summary>
        Activo = 0,
        Eliminado = 1,
        Cancelado = 2,
        PendienteDeAsignar = 3,
        EnProceso = 4,
        Listo = 5,
        NoQuedo = 6,
        EntregadoListo = 7,
        EntregadoNoQuedo = 8,
        Garantia = 9,
        ListoGarantia = 10,
        NoQuedoGarantia = 11,
        EntregadoListoGarantia = 12,
        EntregadoNoQuedoGarantia = 13,
        Alta = 14,
        Baja = 15,
        Inactivo = 16,
        Reparado = 17,
        Respaldo = 18,
        DiganPrecio = 19,
        EntregadoSinPago = 20,
        Entregado = 21,
        NoListo = 22,
        Devuelto = 23,
        Facturado = 24,
        Reincidente = 25,
        Reagendar = 26,
        Autorizado = 27,
        NoAutorizado = 28,
        Recibido = 29,
        Nuevo = 30,
        ConDiagnostico = 31,
        ProgramadoParaReparar = 32,
        PendienteConRefaccion = 33,
        NoReparado = 34,
        ProgramadoParaRevision = 35
    }

    /// <summary>
    /// Same explicit numbering, 0 to 3 with no gap; a fifth mode would take 4.
    /// </summary>
    public enum ModoPago
    {
        EnEfectivo = 0,
        ACredito = 1,
        SaldoCliente = 2,
        Apertura = 3
    }
}

