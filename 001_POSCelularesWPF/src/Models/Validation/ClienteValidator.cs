/*
 * Sets the rules for a Cliente: a name is required, a phone is required and must fit a loose
 * numeric pattern, and an email is checked only when one is given.
 */
using FluentValidation;

namespace POSCelulares_WPF.Models.Validation
{
    public class ClienteValidator : FluentValidator<Cliente>
    {
        public static ClienteValidator Instance = new ClienteValidator();
        public ClienteValidator()
        {
            RuleFor(x => x.Nombre)
                .NotEmpty()
                .WithMessage("El nombre no puede estar vacío.");
            // The pattern allows leading plus signs, one optional parenthesised group of one to
            // four digits, then digits, spaces, dashes, dots or slashes.
            RuleFor(x => x.Telefono)
                .NotEmpty().WithMessage("El teléfono no puede estar vacío.")
                .Matches(@"^[+]*[(]{0,1}[0-9]{1,4}[)]{0,1}[-\s\./0-9]*$").WithMessage("Ingresa un número de teléfono válido.");
            RuleFor(x => x.Email)
                .EmailAddress()
                .Unless(x => string.IsNullOrEmpty(x.Email)).WithMessage("Ingresa una dirección email válida.");
        }
    }
}
