using POSCelulares_WPF.Internal;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace POSCelulares_WPF
{
    /// <summary>
    /// Extension forms of the Misc helpers. They live in the root namespace so that every file of
    /// the app sees them, whatever it imports; the plain static forms stay in Misc, because using
    /// static does not make extension methods callable bare.
    /// </summary>
    public static class MiscExtensions
    {
        private static readonly Random _random = new();

        public static bool NullOrWhitespace(this string value, bool trim = true)
            => Misc.NullOrWhitespace(value, trim);

        /// <summary>
        /// .NET Framework's string has no Contains with a StringComparison. A null source gives
        /// false.
        /// </summary>
        public static bool Contains(this string source, string value, StringComparison comparisonType)
            => Misc.Contains(source, value, comparisonType);

        public static bool IsWellFormedUrl(this string url)
            => Misc.IsWellFormedUrl(url);

        public static string ValuesToString(this Dictionary<string, List<string>> dictionary)
            => Misc.ValuesToString(dictionary);

        public static Task DoWithBusyWindow(this DependencyObject owner, Func<Task> action)
            => Misc.DoWithBusyWindow(owner, action);

        public static void PerformClick(this ButtonBase button, bool onlyIfEnabled = true, bool onlyIfVisible = true)
            => Misc.PerformClick(button, onlyIfEnabled, onlyIfVisible);

        public static BitmapSource ToBitmapSource(this byte[] data)
            => Misc.ToBitmapSource(data);

        /// <summary>
        /// The image encoded as PNG; no image gives null, as when no logo is stored.
        /// </summary>
        public static byte[] ToByteArray(this BitmapSource image)
        {
            if (image == null)
                return null;

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));

            using var stream = new MemoryStream();
            encoder.Save(stream);

            return stream.ToArray();
        }

        /// <summary>
        /// A GDI+ copy of the image, for drawing on printed pages.
        /// </summary>
        public static System.Drawing.Bitmap ToDrawingBitmap(this BitmapSource image)
        {
            using var stream = new MemoryStream(image.ToByteArray());
            // GDI+ needs the stream for the bitmap's whole life, so a copy is returned instead.
            using var bitmap = new System.Drawing.Bitmap(stream);

            return new System.Drawing.Bitmap(bitmap);
        }

        /// <summary>
        /// An empty sequence gives default (null for classes).
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            var list = source as IList<T> ?? source.ToList();

            return list.Count == 0 ? default : list[_random.Next(list.Count)];
        }

        /// <summary>
        /// "Sí" or "No" for printed checklists, and "-" when the answer was not given.
        /// </summary>
        public static string ToFriendlyString(this bool? value)
        {
            if (value == null)
                return "-";

            return value.Value ? "Sí" : "No";
        }
    }
}
