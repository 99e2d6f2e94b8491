/*
 * Keys and values for per-user appearance settings; the two window-color values are
 * percent-wrapped markers, set apart from literal color text.
 */
namespace MivoRio.POSCelulares.Common.Constants;

public static class UserSettingsConstants
{
    public const string KeyAccentColor = "AccentColor";
    public const string KeyThemeColor = "ThemeColor";
    public const string KeyWindowColor = "WindowColor";

    public const string ValueThemeColorLight = "Light";
    public const string ValueThemeColorDark = "Dark";
    public const string ValueWindowColorSystem = "%SYSTEM%";
    public const string ValueWindowColorAccent = "%ACCENT%";
}
