using System;
using System.Globalization;
using System.Windows.Data;

namespace POSCelulares_WPF.Converters
{
    /// <summary>
    /// Shows a date as short date and short time ("g"), the format of the Bitácora grid. A null
    /// culture uses the current one; a value that is not a date is returned as it is.
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
                return dateTime.ToString("g", culture ?? CultureInfo.CurrentCulture);

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
