/*
 * Sets the FluentValidation rules for a FolioBitacora, which run through the FluentValidator base
 * that stores failures in the object's Errors and raises ErrorsChanged. Five text fields are
 * required and capped at 80 characters. IMEI and SN are each required only when the other is
 * blank. Price and advance are checked against each other, and the three evidence URLs must be
 * well formed and must not use the blob scheme.
 */
using FluentValidation;
using POSCelulares_WPF.Internal;
using System.Text.RegularExpressions;

namespace POSCelulares_WPF.Models.Validation
{
    public class FolioBitacoraValidator : FluentValidator<FolioBitacora>
    {
        /// <summary>
        /// The rules are built once in the constructor, and this shared instance reuses them for
        /// every validation.
        /// </summary>
        public static FolioBitacoraValidator Instance = new FolioBitacoraValidator();

        public FolioBitacoraValidator()
        {
            RuleFor(x => x.Tipo)
                .NotEmpty().WithMessage("El tipo no puede estar vacío.")
                .MaximumLength(80);
            RuleFor(x => x.Marca)
                .NotEmpty().WithMessage("La marca no puede estar vacía.")
                .MaximumLength(80);
            RuleFor(x => x.Modelo)
                .NotEmpty().WithMessage("El modelo no puede estar vacío.")
                .MaximumLength(80);
            RuleFor(x => x.Servicio)
                .NotEmpty().WithMessage("El servicio no puede estar vacío.")
                .MaximumLength(80);
            RuleFor(x => x.Color)
                .NotEmpty().WithMessage("El color no puede estar vacío.")
                .MaximumLength(80);
            RuleFor(x => x.Tecnico)
                .NotNull().WithMessage("El Técnico asignado no puede estar vacío.");
            // ApplyConditionTo.CurrentValidator limits the SN condition to NotEmpty, so the digit
            // and length checks still run on any IMEI value. No cascade is set, so every failing
            // check adds its own message.
            RuleFor(x => x.IMEI)
                .NotEmpty().WithMessage("Debes ingresar el IMEI y/o el número de serie (SN).").When(x => string.IsNullOrWhiteSpace(x.SN), ApplyConditionTo.CurrentValidator)
                .Must(BeValidIMEI).WithMessage("El IMEI solo acepta caracteres numéricos.")
                .MaximumLength(15).WithMessage("El IMEI no puede tener más de 15 caracteres.");
            // When both fields are blank, each one shows the same message, so either field can
            // point the user to the missing identifier.
            RuleFor(x => x.SN).NotEmpty().WithMessage("Debes ingresar el IMEI y/o el número de serie (SN).").When(x => string.IsNullOrWhiteSpace(x.IMEI), ApplyConditionTo.CurrentValidator);
            // Accepts either digits only, including an empty value, or a plus sign, digits, a dash
            // and digits, such as "+1-5550100".
            RuleFor(x => x.TelCliente).Matches(@"^\+[0-9]+-[0-9]+$|^[0-9]*$").WithMessage("El teléfono ingresado no tiene el formato correcto.");
            // Only an empty string skips the check; with null, the ?. comparison is false, so the
            // email validator still runs.
            RuleFor(x => x.EmailCliente).EmailAddress().WithMessage("El email ingresado no tiene el formato correcto.").Unless(x => x.EmailCliente?.Length == 0);
            // Cascade Stop means an empty name reports only the empty-name message and never
            // reaches NotUseClientCode.
            RuleFor(x => x.NombreCliente)
                .Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("El nombre del cliente no puede estar vacío.")
                .Must(NotUseClientCode).WithMessage("El nombre del cliente no es válido. Para más información, consulta la ayuda.");
            // This rule and the next express the same relation, so a price of 100 with an advance
            // of 150 flags both fields, each with its own message.
            RuleFor(x => x.Precio).GreaterThanOrEqualTo(x => x.Anticipo).WithMessage("El precio no puede ser menor al anticipo.");
            RuleFor(x => x.Anticipo).LessThanOrEqualTo(x => x.Precio).WithMessage("El anticipo no puede ser mayor al precio.");

            RuleFor(x => x.ComprobanteIngresoUrl)
                .Must(BeWellFormedUrl).WithMessage("La ruta de la evidencia de entrada no tiene un formato correcto.")
                .Must(NotUseBlobSchema).WithMessage("No es posible usar URLs que comiencen con \"blob\" ya que son temporales");

            RuleFor(x => x.ComprobanteEgresoUrl)
                .Must(BeWellFormedUrl).WithMessage("La ruta de la evidencia de salida no tiene un formato correcto.")
                .Must(NotUseBlobSchema).WithMessage("No es posible usar URLs que comiencen con \"blob\" ya que son temporales");

            RuleFor(x => x.ComprobanteFirmadoUrl)
                .Must(BeWellFormedUrl).WithMessage("La ruta del comprobante firmado no tiene un formato correcto.")
                .Must(NotUseBlobSchema).WithMessage("No es posible usar URLs que comiencen con \"blob\" ya que son temporales");
        }

        private bool NotUseClientCode(string arg)
        {
            // Rejects a name made only of "@" followed by digits, such as "@123". Null passes here
            // because NotEmpty already handles it.
            return arg == null || !Regex.IsMatch(arg, "^@[\\d]+$");
        }
        
        private bool BeValidIMEI(string imei)
        {
            // Null, empty and whitespace-only values pass, but otherwise only digits are allowed,
            // so "12 34" fails.
            return string.IsNullOrEmpty(imei) || Regex.IsMatch(imei, "^(\\s*|\\d+)$");
        }

        private bool BeWellFormedUrl(string url)
        {
            // All three evidence URL rules depend on the Misc helper, so any change there affects
            // each of them.
            return Misc.IsWellFormedUrl(url);
        }

        private bool NotUseBlobSchema(string url)
        {
            // Leading whitespace is ignored and case does not matter, so " BLOB:x" is rejected,
            // while a blank URL passes.
            return string.IsNullOrEmpty(url) || !url.TrimStart().StartsWith("blob:", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
