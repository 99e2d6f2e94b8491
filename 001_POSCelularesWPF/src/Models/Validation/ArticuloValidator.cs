/*
 * FluentValidation rules for articles: barcode characters and length, required text fields with
 * maximum lengths, non-negative numbers, image URL format, and a stock limit on quantity for cart
 * items. A single shared Instance serves callers.
 */
using System.Text.RegularExpressions;
using FluentValidation;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Models.Validation
{
	public class ArticuloValidator : FluentValidator<Articulo>
	{
		public static ArticuloValidator Instance = new ArticuloValidator();
		
		public ArticuloValidator()
		{
			// This overload of Must passes the whole article, so the barcode rule can depend on
			// the article's Id.
			RuleFor(x => x.Barcode).Must(HaveValidBarcode).WithMessage("El código de barras (ID) solo puede contener números y letras.")
				.MaximumLength(14).WithMessage("El código de barras (ID) no puede contener más de 14 caracteres.");
				
			RuleFor(x => x.Tipo).NotEmpty().WithMessage("El tipo no puede estar vacío.")
				.MaximumLength(60).WithMessage("El tipo de artículo es demasiado largo (máximo 60 caracteres).");
				
			RuleFor(x => x.Nombre).NotEmpty().WithMessage("El nombre no puede estar vacío.")
				.MaximumLength(100).WithMessage("El nombre es demasiado largo (máximo 100 caracteres).");
				
			RuleFor(x => x.Marca).NotEmpty().WithMessage("La marca no puede estar vacía.")
				.MaximumLength(100).WithMessage("La marca es demasiado larga (máximo 100 caracteres).");
				
			RuleFor(x => x.Modelo).NotEmpty().WithMessage("El modelo no puede estar vacío.")
				.MaximumLength(100).WithMessage("El modelo es demasiado largo (máximo 100 caracteres).");
				
			RuleFor(x => x.Color).NotEmpty().WithMessage("El color no puede estar vacío.")
			    .MaximumLength(50).WithMessage("El color es demasiado largo (máximo 50 caracteres).");
				
			RuleFor(x => x.Precio).GreaterThanOrEqualTo(0m).WithMessage("El precio no puede ser negativo.");
			
			RuleFor(x => x.Existencias).GreaterThanOrEqualTo(0).WithMessage("Las existencias no pueden ser negativas.");

			RuleFor(x => x.ExistenciasMin).GreaterThanOrEqualTo(0).WithMessage("La existencia mínima no puede ser negativa.");

			RuleFor(x => x.ImageUrl).Must(BeWellFormedUrl).WithMessage("La URL o ruta de la foto no tiene un formato correcto.");

			RuleFor(x => x.Cantidad).GreaterThanOrEqualTo(0).WithMessage("La cantidad no puede ser negativa.");

			// This rule applies only to shopping-cart items: with Existencias 3, a Cantidad of 4
			// fails and 3 passes.
			RuleFor(x => x.Cantidad).LessThanOrEqualTo(x => x.Existencias).When(x => x.IsShoppingCartItem).WithMessage("Se ha rebasado el límite de existencias.");
		}

		private bool HaveValidBarcode(Articulo articulo, string barcode)
		{
			// A new article (Id 0) may have an empty barcode, while a saved article needs at least
			// one character. Null is checked as empty, so it passes for new articles and fails for
			// saved ones.
			var regex = new Regex(articulo.Id == 0 ? "^[a-zA-Z0-9]*$" : "^[a-zA-Z0-9]+$");
			return regex.Match(barcode ?? string.Empty).Success;
		}

		private bool BeWellFormedUrl(string url)
		{
			return url.IsWellFormedUrl();
		}
	}
}
