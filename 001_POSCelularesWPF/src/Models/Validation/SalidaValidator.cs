/*
 * Rules for a Salida: the description must not be empty and the total must be above zero.
 */
using FluentValidation;

namespace POSCelulares_WPF.Models.Validation
{
    public class SalidaValidator : FluentValidator<Salida>
    {
        public static SalidaValidator Instance = new SalidaValidator();

        public SalidaValidator()
        {
            RuleFor(x => x.Descripcion)
                .NotEmpty().WithMessage("La descripción no puede estar vacía.");
            // A total of exactly 0.00 fails; 0.01 passes.
            RuleFor(x => x.Total)
                .GreaterThan(0.00m).WithMessage("La cantidad tiene que ser mayor a 0.");
        }
    }
}
