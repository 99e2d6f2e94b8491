/*
 * Formats prices as fixed-point text and parses either a plain amount or a percentage of the
 * bindable Subtotal, rounding both results to cents.
 */
using System;
using System.Windows;

namespace POSCelulares_WPF.Formatters
{
    public class PriceFormatter : DependencyObject, ModernWpf.Controls.INumberBoxNumberFormatter
    {
        /// <summary>
        /// Registering Subtotal as a dependency property lets it be data-bound, so percentage
        /// entries follow the current subtotal.
        /// </summary>
        public static readonly DependencyProperty SubtotalProperty =
            DependencyProperty.Register("Subtotal", typeof(double), typeof(PriceFormatter), new PropertyMetadata(0.0));

        public double Subtotal
        {
            get => (double)GetValue(SubtotalProperty);
            set => SetValue(SubtotalProperty, value);
        }

        public string FormatDouble(double value)
        {
            return value.ToString("F");
        }

        public double? ParseDouble(string text)
        {
            // Null text means zero, while empty or other text that fails to parse falls through to
            // null.
            if (text == null)
                return 0;

            double? parsedValue = null;
            double value;
            if (double.TryParse(text, out value))
            {
                parsedValue = Round(value);
            }
            else if(text.Trim().EndsWith("%"))
            {
                // Strips spaces and percent signs from both ends, so with Subtotal 200 the text
                // "15%" gives 0.15 × 200 = 30.
                if (double.TryParse(text.Trim(' ', '%'), out double percentage))
                {
                    percentage /= 100.0;
                    value = Subtotal * percentage;
                    parsedValue = Round(value);
                }
            }
            return parsedValue;
        }

        double Round(double value)
        {
            return Math.Round(value * 100.0, MidpointRounding.AwayFromZero) / 100.0;
        }
    }
}
