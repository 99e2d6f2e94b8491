/*
 * Shows stored fractions as percentages with two decimals and parses typed percentages back into
 * fractions.
 */
using System;

namespace POSCelulares_WPF.Formatters
{
    public class PercentageFormatter : ModernWpf.Controls.INumberBoxNumberFormatter
    {
        public string FormatDouble(double value)
        {
            // A stored 0.25 displays as "25.00", with no percent sign appended.
            return (value * 100.0).ToString("F2");
        }

        public double? ParseDouble(string text)
        {
            double? parsedValue = null;
            double value;
            if (double.TryParse(text, out value))
            {
                // Typing "12.5" stores 0.125; the result is not rounded, and a failed parse gives
                // null.
                parsedValue = value / 100.0;
            }
            return parsedValue;
        }

        double Round(double value)
        {
            return Math.Round(value * 100.0, MidpointRounding.AwayFromZero) / 100.0;
        }
    }
}
