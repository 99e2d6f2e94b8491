using System;
using MivoRio.Persistence.Common.Enums.dbo;

namespace MivoRio.POSCelulares.Common.DTO;

public interface IClienteTallerDTO
{
    long Id { get; set; }
    int? IdCliente { get; set; }
    string Nombre { get; set; }
    string Telefono { get; set; }
    string NombreTaller { get; set; }
    string DireccionTaller { get; set; }
    bool? TieneCredito { get; set; }
    string Email { get; set; }
    /// <summary>
    /// Nullable bool: null is a third state, distinct from false.
    /// </summary>
    bool? TieneBeneficios { get; set; }
    /// <summary>
    /// Este campo se usa para los beneficios aplicados regularmente a Entradas
    /// que provienen de Bitácora (Notas) y no de la aplicación de Córner (Carrito).
    /// </summary>
    double? PorcentajeBeneficioBitacora { get; set; }
    /// <summary>
    /// Este campo se usa para los beneficios aplicados, a nivel Entrada y/o DetalleEntrada,
    /// que provienen de la aplicación de Córner (Carrito).
    /// </summary>
    double? PorcentajeBeneficioCarrito { get; set; }
    /// <summary>
    /// Money amounts use decimal, while the benefit percentages above use double.
    /// </summary>
    decimal? SaldoDisponible { get; set; }
    bool? EliminarSaldo { get; set; }
    DateTimeOffset FechaAlta { get; set; }
    /// <summary>
    /// Both benefit dates may be null, independently of TieneBeneficios.
    /// </summary>
    DateTimeOffset? FechaAdquisicionBeneficios { get; set; }
    DateTimeOffset? FechaExpiracionBeneficios { get; set; }
    Estatus? Estatus { get; set; }
}
