/*
 * Four WPF validation rules check bound text input: a non-negative integer, one or more email
 * addresses separated by commas or newlines, a non-negative decimal that may be wrapped in spaces
 * or dollar signs, and a non-blank string. Each rule returns a ValidationResult whose error text
 * is in Spanish. The numeric and email rules report a bad value by throwing FormatException inside
 * a try block, and the catch turns it into a failed result.
 */
using POSCelulares_WPF.Internal;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace POSCelulares_WPF.Validators
{
    public class IntegerValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null or non-string value never reaches the try block, so it is accepted by the
            // final return.
            string strValue = value as string;

            if (strValue != null)
            {
                try
                {
                    // Blank or whitespace-only text is accepted, so an empty field passes and only
                    // non-blank text has to parse.
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        // TryParse uses the current culture, not cultureInfo: "-3" parses but
                        // fails the < 0 test, "12.5" does not parse, and both cases end in the
                        // catch.
                        if (!int.TryParse(strValue, out int intValue) || intValue < 0)
                        {
                            throw new FormatException();
                        }
                    }

                }
                catch
                {
                    return new ValidationResult(false, "Ingresa un número entero positivo.");
                }
            }

            return new ValidationResult(true, null);
        }
    }

    public class EmailValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string stringValue = value as string;

            if (stringValue != null)
            {
                try
                {
                    stringValue = stringValue.Replace(Environment.NewLine, ",");

                    // Empty entries from ",," or a trailing comma are dropped, so a string of
                    // commas yields no entries and is valid; entries are not trimmed before being
                    // checked.
                    var emails = stringValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var email in emails)
                    {
                        if (!Misc.IsValidEmail(email))
                        {
                            throw new FormatException();
                        }
                    }

                    return new ValidationResult(true, null);
                }
                catch
                {
                    return new ValidationResult(false, "La dirección email no es válida.");
                }
            }
            else
            {
                // Unlike the other rules, a null or non-string value fails here, and no message is
                // given.
                return new ValidationResult(false, null);
            }
        }
    }

    public class DecimalValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string strValue = value as string;

            if (strValue != null)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        // Only leading and trailing spaces and '$' are removed, so "$ 10.50 "
                        // becomes "10.50"; a '$' in the middle remains and makes parsing fail.
                        strValue = strValue.Trim(new[] { ' ', '$' });

                        if (!decimal.TryParse(strValue, out decimal decimalValue) || decimalValue < 0)
                        {
                            throw new FormatException();
                        }
                    }

                }
                catch
                {
                    return new ValidationResult(false, "Ingresa una cantidad positiva.");
                }
            }

            return new ValidationResult(true, null);
        }
    }

    public class CustomStringValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Only values whose exact runtime type is string are checked; any other type passes
            // unchanged.
            if (value.GetType() == typeof(string)) 
            {
                if (string.IsNullOrWhiteSpace(Convert.ToString(value)))
                {
                    return new ValidationResult(false, "Este campo no puede estar vacío.");
                }
            }

            return new ValidationResult(true, null);
        }
    }
}
