using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Results;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Models.Validation
{
    public abstract class FluentValidator<T> : AbstractValidator<T>,
        IValidator<T> where T : ValidatableBase
    {
        public void ValidateAllProperties(T instance)
        {
            ValidationResult result = Validate(instance);

            RaiseErrors(instance, result);
        }

        public void ValidateProperty(T instance, string propertyName)
        {
            string[] propertyNames = {propertyName};
            // The member-name selector limits this run to the rules of the one named property.
            ValidationContext<T> context = 
                new ValidationContext<T>(instance, new FluentValidation.Internal.PropertyChain(), new FluentValidation.Internal.MemberNameValidatorSelector(propertyNames));

            ValidationResult result = base.Validate(context);

            RaiseErrors(instance, result, propertyName);
        }

        /// <summary>
        /// Only the errors of what was validated are replaced: every property on a full run, the
        /// one named property otherwise. The old keys are copied before removing so that
        /// properties whose errors just disappeared still get notified and their error display
        /// resets.
        /// </summary>
        private void RaiseErrors(T instance, ValidationResult result, string propertyName = null)
        {
            List<string> propertyNames = propertyName == null ? new List<string>(instance.Errors.Keys) : new List<string> { propertyName };

            propertyNames.ForEach(p => instance.Errors.Remove(p));

            if (!result.IsValid)
            {
                foreach (var member in result.Errors)
                {
                    if (instance.Errors.ContainsKey(member.PropertyName))
                    {
                        instance.Errors[member.PropertyName].Add(member.ErrorMessage);
                    }
                    else
                    {
                        instance.Errors[member.PropertyName] = new List<string> {member.ErrorMessage};
                    }
                }
            }
            // A null name signals a change in object-level errors. Bound views use it to re-read
            // their state.
            instance.RaiseErrorsChanged(null);
            // Only the properties listed above (those that had errors before on a full run, the
            // named one otherwise) get a per-property event here. Newly failing properties rely
            // on the null event above.
            propertyNames.ForEach(p => instance.RaiseErrorsChanged(p));
        }
    }
}
