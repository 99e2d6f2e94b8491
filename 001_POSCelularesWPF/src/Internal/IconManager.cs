namespace POSCelulares_WPF.Internal
{
    public static class IconManager
    {
        /// <summary>
        /// Pack URI of an icon shipped as a resource under resources/icons, e.g. "coins" gives
        /// pack://application:,,,/resources/icons/coins.png, which an Image.Source binding loads.
        /// </summary>
        public static string GetIconPath(string name)
        {
            return $"pack://application:,,,/resources/icons/{name}.png";
        }
    }
}
