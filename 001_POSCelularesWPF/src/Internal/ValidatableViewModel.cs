/*
 * Declares an abstract base for view models that adds nothing to ValidatableBase beyond a
 * protected constructor.
 */
using CSharpFunctionalExtensions;
using FluentValidation;
using FluentValidation.Results;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace POSCelulares_WPF.Internal
{
    public abstract class ValidatableViewModel : ValidatableBase
    {
        protected ValidatableViewModel()
        {
            
        }
    }
}
