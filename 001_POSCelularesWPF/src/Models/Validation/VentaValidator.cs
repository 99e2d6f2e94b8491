using FluentValidation;

namespace POSCelulares_WPF.Models.Validation
{
    /// <summary>
    /// Runs before the sale has a description or a payment, so the Entrada rules on those do not
    /// apply here.
    /// </summary>
    public class VentaValidator : FluentValidator<Venta>
    {
        public static VentaValidator Instance = new VentaValidator();

        public VentaValidator()
        {
            RuleFor(x => x.ItemsCollection)
                .NotEmpty().WithMessage("Agrega al menos un artículo a la venta.");
            RuleFor(x => x.Descuento)
                .LessThanOrEqualTo(x => x.Subtotal).WithMessage("El descuento no puede ser mayor al subtotal.");
        }
    }
}
