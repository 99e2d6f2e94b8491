/*
 * Declares a settable record with an int Id, logo bytes, and name, address, phone and email
 * strings, plus license and billing data. Read-only Settings and Collections attach Clave/Valor
 * pairs and the Tecnicos and Usuarios lists.
 */
using System;
using System.Collections.Generic;

namespace MivoRio.POSCelulares.Common.DTO
{
    public interface ITallerDTO
    {
        int Id { get; set; }
        byte[] Logo { get; set; }
        string Nombre { get; set; }

        string HorarioApertura { get; set; }

        string HorarioCierre { get; set; }

        string LineaDireccion { get; set; }

        string CodigoPostal { get; set; }

        string Ciudad { get; set; }

        string EntidadFederativa { get; set; }

        string Pais { get; set; }

        string Telefono { get; set; }

        string Telefono2 { get; set; }

        string Email { get; set; }

        string Email2 { get; set; }

        /// <summary>
        /// NivelLicencia, TipoLicencia and CicloFacturacion each exist both as a string and as a
        /// short id below, and nothing here keeps each pair in step.
        /// </summary>
        string NivelLicencia { get; set; }

        string TipoLicencia { get; set; }

        string CicloFacturacion { get; set; }

        short NivelLicenciaId { get; set; }

        short TipoLicenciaId { get; set; }

        short CicloFacturacionId { get; set; }

        bool EsMatriz { get; set; }

        /// <summary>
        /// FechaExpiracion is non-nullable, so it always holds a value.
        /// </summary>
        DateTimeOffset FechaExpiracion { get; set; }

        decimal Pago { get; set; }

        long ClienteId { get; set; }

        IEnumerable<ITallerSettingDTO> Settings { get; }

        ITallerCollectionsDTO Collections { get; }
    }
}
