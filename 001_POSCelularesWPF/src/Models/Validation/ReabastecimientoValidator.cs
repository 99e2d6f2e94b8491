/*
 * Rules for a Reabastecimiento: it must list at least one article in Detalles, and when the
 * restock is flagged as needing a receipt, RutaComprobante must be filled.
 */
using FluentValidation;

namespace POSCelulares_WPF.Models.Validation
{
    public class ReabastecimientoValidator : FluentValidator<Reabastecimiento>
    {
        public static ReabastecimientoValidator Instance = new ReabastecimientoValidator();

        public ReabastecimientoValidator()
        {
            // NotEmpty fails on a null list as well as an empty one.
            RuleFor(x => x.Detalles)
                .NotEmpty().WithMessage("Agrega al menos un artículo al reabastecimiento.");
            // The receipt is asked for only when the shop's setting requires it.
            RuleFor(x => x.RutaComprobante)
                .NotEmpty().When(x => x.IsComprobanteRequired).WithMessage("Es obligatorio indicar el comprobante del reabastecimiento.");
        }
    }
}
