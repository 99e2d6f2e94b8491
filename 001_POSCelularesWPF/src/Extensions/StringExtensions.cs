/*
 * Upper-cases only the first character using the current culture, and returns an empty string for
 * null or empty input instead of throwing.
 */
namespace POSCelulares_WPF.Extensions
{
    public static class StringExtensions
    {
        public static string ToUpperFirstCharacter(this string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            char[] temp = source.ToCharArray();
            temp[0] = char.ToUpper(temp[0]);
            return new string(temp);
        }
    }
}
