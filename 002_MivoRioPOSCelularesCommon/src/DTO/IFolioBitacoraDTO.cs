/*
 * Declares the full settable record keyed by an int Folio. It holds device fields, customer
 * contact strings, prices, a block of nullable bool flags, staff ids, three receipt URLs, an
 * Estatus and a ConcurrencyStamp. Folio, ComprobanteEgresoUrl and ComprobanteFirmadoUrl have the
 * same names and types as in the two one-field URL interfaces, so one class can implement all
 * three with shared properties.
 */
using System;
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface IFolioBitacoraDTO
    {
        int Folio { get; set; }

        DateTimeOffset FechaHora { get; set; }

        string Tipo { get; set; }

        string Marca { get; set; }

        string Modelo { get; set; }

        string Servicio { get; set; }

        string Color { get; set; }

        string IMEI { get; set; }

        string SN { get; set; }

        long? TecnicoId { get; set; }

        /// <summary>
        /// Precio and Anticipo are nullable decimals, so a missing amount stays distinct from 0.
        /// </summary>
        decimal? Precio { get; set; }

        decimal? Anticipo { get; set; }

        string NombreCliente { get; set; }

        string TelCliente { get; set; }

        string TelCliente2 { get; set; }

        /// <summary>
        /// Each flag from here to RequiereRefaccion is a nullable bool, so an unset flag (null)
        /// stays distinct from false.
        /// </summary>
        bool? Enciende { get; set; }

        bool? Bateria { get; set; }

        bool? Tapa { get; set; }

        bool? Mojado { get; set; }

        bool? Chip { get; set; }

        bool? Cargador { get; set; }

        bool? Arranca { get; set; }

        bool? EquipoAbierto { get; set; }

        bool? MemoriaSD { get; set; }

        bool? Respaldar { get; set; }

        bool? Golpes { get; set; }

        bool? PantallaDanada { get; set; }

        bool? RequiereRefaccion { get; set; }

        string Contrasena { get; set; }

        string Observaciones { get; set; }

        string NotasInternas { get; set; }

        /// <summary>
        /// RecibidoPorId and EntregadoPorId are string ids, unlike the long? TecnicoId above.
        /// </summary>
        string RecibidoPorId { get; set; }

        string EntregadoPorId { get; set; }

        /// <summary>
        /// FechaEntregado is nullable, while FechaHora above must always hold a value.
        /// </summary>
        DateTimeOffset? FechaEntregado { get; set; }

        int? IdCliente { get; set; }

        string EmailClienteTaller { get; set; }

        long? TallerId { get; set; }

        /// <summary>
        /// This Estatus can be null, unlike the non-nullable Estatus in IUsuarioDTO and
        /// IReabastecimientoDTO.
        /// </summary>
        Estatus? Estatus { get; set; }

        /// <summary>
        /// Unlike the nullable Anticipo, PagoAnticipo cannot be null, so an unassigned value reads
        /// as 0m.
        /// </summary>
        decimal PagoAnticipo { get; set; }

        string ResponseMessage { get; set; }

        string ComprobanteIngresoUrl { get; set; }

        string ComprobanteEgresoUrl { get; set; }

        /// <summary>
        /// ConcurrencyStamp is a non-nullable Guid, so an unassigned stamp is Guid.Empty rather
        /// than null.
        /// </summary>
        Guid ConcurrencyStamp { get; set; }

        string ComprobanteFirmadoUrl { get; set; }

        string AltId { get; set; }
    }
}
