using System.Text.RegularExpressions;

namespace omnimud
{
    public static class CColours
    {
        /// <summary>
        /// Quita las secuencias ANSI de color (ESC[..m) del texto.
        /// </summary>
        public static string RemoveColourStrings(string text)
        {
            return Regex.Replace(text, "\x1B\\[[0-9;]*m", "");
        }
    }
}
