/*
 * Base for bindable models that report validation errors to WPF bindings through
 * INotifyDataErrorInfo. Errors maps property names to messages. Subclasses fill it in
 * ValidateProperty and ValidateAllProperties, then call RaiseErrorsChanged. The SetProperty
 * overrides run ValidateProperty after a real change while IsValidatorActive is true, and the
 * SetPropertyWithoutValidation variants skip that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace POSCelulares_WPF.Internal;

public abstract class ValidatableBase: BindableBase, INotifyDataErrorInfo
{
    public Dictionary<string, List<string>> Errors { get; } = new();
    /// <summary>
    /// True whenever any key is present, even if its list is empty, so subclasses must remove keys
    /// to clear errors.
    /// </summary>
    public bool HasErrors => Errors.Count > 0;

    private bool _isValidatorActive = true;

    public bool IsValidatorActive
    {
        get => _isValidatorActive;
        // Set without validation so that toggling the flag never triggers validation of the flag
        // itself.
        set => SetPropertyWithoutValidation(ref _isValidatorActive, value);
    }

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    public void RaiseErrorsChanged(string? propertyName)
    {
        if (Misc.NullOrWhitespace(propertyName))
        {
            // With no property name, events go out only for keys currently in Errors, so a
            // property whose key was already removed gets none.
            foreach (var error in Errors.Keys)
            {
                OnErrorsChanged(new DataErrorsChangedEventArgs(error));
            }
        }
        else
        {
            OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
        }
        
        RaisePropertyChanged(nameof(HasErrors));
        RaisePropertyChanged(nameof(Errors));
    }
    protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
    {
        ErrorsChanged?.Invoke(this, e);
    }
    public IEnumerable GetErrors(string? propertyName)
    {
        if (Misc.NullOrWhitespace(propertyName))
            return Errors.SelectMany(x => x.Value);

        // An unknown property or an empty list returns null; a blank name returns every message
        // flattened.
        return Errors.ContainsKey(propertyName!) && Errors[propertyName!]?.Count > 0 ?
            Errors[propertyName!] : null!;
    }

    public abstract void ValidateAllProperties();

    public abstract void ValidateProperty(string propertyName);
    
    protected bool SetPropertyWithoutValidation<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
    {
        return base.SetProperty(ref storage, value, propertyName);
    }

    protected bool SetPropertyWithoutValidation<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string? propertyName = null)
    {
        return base.SetProperty(ref storage, value, onChanged, propertyName);
    }

    protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
    {
        var res = base.SetProperty(ref storage, value, propertyName);
        // Validation runs only when the base reported a change, so assigning an equal value does
        // not revalidate.
        if (res && IsValidatorActive)
            ValidateProperty(propertyName!);

        return res;
    }

    protected override bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string? propertyName = null)
    {
        var res = base.SetProperty(ref storage, value, onChanged, propertyName);
        if (res && IsValidatorActive)
            ValidateProperty(propertyName!);

        return res;
    }
}
