/*
 * Holds one accent color given as a hex string, parsed once into a Color and a brush; ToString
 * returns the name for list display.
 */
using System.Windows.Media;

namespace POSCelulares_WPF.CustomControls
{
    public class AccentColor
    {
        public AccentColor(string hexColor, string name)
        {
            HexColor = hexColor;
            // ColorConverter throws on a string it cannot parse, so a bad hex value fails
            // construction.
            Color = (Color)ColorConverter.ConvertFromString(hexColor);
            Name = name;
            Brush = new SolidColorBrush(Color);
        }

        public string HexColor { get; set; }
        public Color Color { get; }
        public string Name { get; }
        public SolidColorBrush Brush { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
