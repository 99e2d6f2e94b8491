/*
 * Converts Visibility to bool, so both Hidden and Collapsed give false.
 */
using System.Windows;

namespace POSCelulares_WPF.Extensions
{
    public static class VisibilityExtensions
    {
        public static bool ToBoolean(this Visibility visibility)
        {
            return visibility == Visibility.Visible;
        }
    }
}
