/*
 * Maps a bool to WPF Visibility, with false giving Collapsed, which frees layout space, rather
 * than Hidden.
 */
using System.Windows;

namespace POSCelulares_WPF.Extensions
{
    public static class BoolExtensions
    {
        public static Visibility ToVisibility(this bool boolean)
        {
            if (boolean)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
    }
}
