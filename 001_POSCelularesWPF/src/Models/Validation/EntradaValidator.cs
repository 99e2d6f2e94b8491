/*
 * Sets the rules for an Entrada: a description is required, the subtotal cannot be negative, the
 * discount must lie between zero and the subtotal, the payment must cover the total, and the
 * payment mode must be a defined enum value.
 */
using FluentValidation;

namespace POSCelulares_WPF.Models.Validation
{
    public class EntradaValidator : FluentValidator<Entrada>
    {
        public static EntradaValidator Instance = new EntradaValidator();
        public EntradaValidator()
        {
            RuleFor(x => x.Descripcion)
                .NotEmpty().WithMessage("La descripción no puede estar vacía.");
            RuleFor(x => x.Subtotal)
                .GreaterThanOrEqualTo(0.00m).WithMessage("La cantidad tiene que ser mayor a 0.");
            RuleFor(x => x.Descuento)
                .GreaterThanOrEqualTo(0.0m)
                .LessThanOrEqualTo(x => x.Subtotal);
            // Overpaying passes, so paying 100 on a total of 80 is valid, while paying 70 on that
            // total fails.
            RuleFor(x => x.Pagado)
                .GreaterThanOrEqualTo(x => x.Total);
            RuleFor(x => x.ModoPago)
                .IsInEnum();
        }
    }
}
