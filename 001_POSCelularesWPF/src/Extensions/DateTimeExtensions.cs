/*
 * Offers date helpers for Spanish relative-day wording, a long date without the weekday name, and
 * a check for days before today.
 */
using System;

namespace POSCelulares_WPF.Extensions
{
    public static class DateTimeExtensions
    {
        public static string DaysDifferenceString(this DateTime dt1, DateTime dt2)
        {
            // Compares calendar dates only, so dt1 three days before dt2 gives 3 and "hace 3
            // días", while -4 gives "dentro de 4 días".
            var difference = (dt2.Date - dt1.Date).Days;
            if (difference == 0)
                return "hoy";
            else if (difference == 1)
                return "ayer";
            else if (difference == 2)
                return "antier";
            else if (difference >= 3)
                return $"hace {difference} días";
            else if (difference == -1)
                return "mañana";
            return $"dentro de {-difference} días";
        }

        public static string ToFullDateString(this DateTime dateTime)
        {
            // Removes the weekday name, then trims the commas and spaces left at the start.
            return dateTime.ToLongDateString().Replace(System.Globalization.DateTimeFormatInfo.CurrentInfo.GetDayName(dateTime.DayOfWeek), "").TrimStart(", ".ToCharArray());
        }

        public static bool IsPastDate(this DateTime dateTime)
        {
            return DateTime.Today > dateTime.Date;
        }
    }
}
