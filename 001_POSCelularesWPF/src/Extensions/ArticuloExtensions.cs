/*
 * Adds Articulo helpers: one passes the item and an ImageUrl selector to Misc.TryToStartProcess,
 * the other treats the stock check as expired when it never happened or when the calendar days
 * since it reach the whole-number MaxDaysExistenciasCheckExpiration setting.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;

namespace POSCelulares_WPF.Extensions
{
    public static class ArticuloExtensions
    {
        public static void OpenPhoto(this Articulo articulo)
        {
            Misc.TryToStartProcess(articulo, x => x.ImageUrl);
        }

        /// <summary>
        /// Devuelve si ha pasado mucho tiempo desde la última verificación de existencias o no
        /// </summary>
        public static bool CheckLastExistenciasCheckExpiration(this Articulo articulo)
        {
            if (articulo == null)
                throw new ArgumentNullException(nameof(articulo));

            if (!articulo.LastExistenciasCheck.HasValue)
                return true;

            DateTime startTime = articulo.LastExistenciasCheck.Value;
            DateTime endTime = DateTime.Now;
            // Subtracting the .Date parts counts calendar days, not elapsed hours, so a check at
            // 23:50 yesterday gives 1 at 00:10 today.
            TimeSpan difference = endTime.Date - startTime.Date;
            var daysDifference = difference.Days;
            var maxDaysThreshold = int.Parse(App.Current.TallerSettings.ReadString("MaxDaysExistenciasCheckExpiration"));
            return daysDifference >= maxDaysThreshold;
        }
    }
}
