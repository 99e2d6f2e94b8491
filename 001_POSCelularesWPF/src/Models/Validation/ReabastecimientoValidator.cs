using System.Linq;
using FluentValidation;

namespace POSCelulares_WPF.Models.Validation
{
    public class ReabastecimientoValidator : FluentValidator<Reabastecimiento>
    {
        public static ReabastecimientoValidator Instance = new ReabastecimientoValidator();

        public ReabastecimientoValidator()
        {
            RuleFor(x => x.Detalles)
                .NotEmpty().WithMessage("Agrega al menos un artículo al reabastecimiento.")
                // The basket's quantity box starts at 1; a restock only adds stock.
                .Must(detalles => detalles.All(d => d.AddingQty > 0)).WithMessage("La cantidad a agregar de cada artículo tiene que ser mayor a 0.");
            // The receipt is asked for only when the shop's setting requires it.
            RuleFor(x => x.RutaComprobante)
                .NotEmpty().When(x => x.IsComprobanteRequired).WithMessage("Es obligatorio indicar el comprobante del reabastecimiento.");
        }
    }
}
