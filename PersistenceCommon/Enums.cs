namespace MivoRio.Persistence.Common.Enums.dbo
{
    /// <summary>
    /// Status of a record (Activo, Eliminado, Alta, Baja, Inactivo) or of a repair order. The repair-order
    /// workflow is the one of MivoRio.POSCelulares.Common.Extensions.EstatusExtensions.
    /// </summary>
    public enum Estatus
    {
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
        SinAsignar = 17,
        Pendiente = 18,
        Reparado = 19,
        Respaldo = 20,
        DiganPrecio = 21,
        EntregadoSinPago = 22,
        Entregado = 23,
        NoListo = 24,
        Devuelto = 25,
        Facturado = 26,
        Reincidente = 27,
        Reagendar = 28,
        Autorizado = 29,
        NoAutorizado = 30,
        Recibido = 31,
        Nuevo = 32,
        ConDiagnostico = 33,
        ProgramadoParaReparar = 34,
        PendienteConRefaccion = 35,
        NoReparado = 36,
        ProgramadoParaRevision = 37,
        EnRevision = 38,
        Asignado = 39,
        EnReparacion = 40,
        Terminado = 41,
        ConSolucion = 42,
        EsperandoRefaccion = 43,
        EsperandoRespuestaCliente = 44,
        ServicioEnGarantia = 45,
        ServicioEnGarantiaExterna = 46,
        SinSolucion = 47,
        ServicioEnaJena = 48
    }

    public enum ModoPago
    {
        EnEfectivo = 0,
        ACredito = 1,
        SaldoCliente = 2,
        Apertura = 3
    }
}

