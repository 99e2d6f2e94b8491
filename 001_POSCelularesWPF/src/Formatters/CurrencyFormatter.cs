/*
 * Formats and parses NumberBox values as currency in the current culture, rounding parsed amounts
 * to cents.
 */
using System;
using System.Globalization;

namespace POSCelulares_WPF.Formatters
{
    public class CurrencyFormatter : ModernWpf.Controls.INumberBoxNumberFormatter
    {
        public string FormatDouble(double value)
        {
            return string.Format("{0:C}", value);
        }

        public double? ParseDouble(string text)
        {
            // Empty text reads as zero, while text that fails to parse returns null.
            if (string.IsNullOrEmpty(text))
                return 0;

            double? parsedValue = null;
            double value;
            if (double.TryParse(text, NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out value))
            {
                parsedValue = Round(value);
            }

            return parsedValue;
        }

        double Round(double value)
        {
            // Scales to cents before rounding, so 0.125 becomes 0.13 instead of the banker's 0.12.
            return Math.Round(value * 100.0, MidpointRounding.AwayFromZero) / 100.0;
        }
    }
}
