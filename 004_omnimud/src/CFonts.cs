using System.Drawing;
using System.Globalization;

namespace omnimud
{
    /// <summary>
    /// Convierte fuentes a texto y de vuelta, independientemente de la cultura (p. ej.
    /// "Microsoft Sans Serif, 8.25pt, style=Bold").
    /// </summary>
    public static class CFonts
    {
        private static readonly FontConverter _converter = new FontConverter();

        public static Font ConvertFromString(string text)
        {
            return (Font)_converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
        }

        public static string ConvertToString(Font font)
        {
            return _converter.ConvertToString(null, CultureInfo.InvariantCulture, font);
        }
    }
}
