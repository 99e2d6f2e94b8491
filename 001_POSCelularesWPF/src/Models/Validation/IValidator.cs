/*
 * Validates one named property or all properties; contravariant T lets a base-type validator serve
 * derived types.
 */
namespace POSCelulares_WPF.Models.Validation
{
    public interface IValidator<in T>
    {
        void ValidateProperty(T instance, string propertyName);

        void ValidateAllProperties(T instance);
    }
}
