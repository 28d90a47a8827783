using System.Text.RegularExpressions;

namespace omnimud
{
    public static class CFunctions
    {
        /// <summary>
        /// Quita las líneas en blanco del principio y del final, con el salto de línea de la última
        /// línea con texto. Los espacios de las líneas con texto se mantienen.
        /// </summary>
        public static string TrimBlankLines(string text)
        {
            return Regex.Replace(Regex.Replace(text, "^\\s*[\\r\\n]", ""), "[\\r\\n]\\s*$", "");
        }
    }
}
