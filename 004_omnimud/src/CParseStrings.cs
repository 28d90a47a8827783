using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Utilidad para formatear una cadena de texto según un patrón de solución
    /// </summary>
    public static class CParseStrings
    {
        /// <summary>
        /// Lista de patrones detectados y listos de sustitución
        /// </summary>
        static List<string> list_incognitas = new List<string>();
        /// <summary>
        /// Lista de incógnitas detectadas y resueltas
        /// </summary>
        static List<string> list_resueltas = new List<string>();
        /// <summary>
        /// Números de grupos detectados en la Regex original que se comparará
        /// </summary>
        static int num_grupo = 0;

        /// <summary>
        /// Devuelve la cadena original de m sin modificarla y la agrega a la lista de incógnitas resueltas
        /// </summary>
        /// <param name="m">Objeto que contiene los datos obtenidos por una expresión regular</param>
        /// <returns>Cadena de Match m sin modificar</returns>
        static string AgregaResolucion(Match m)
        {
            foreach (Group gr in m.Groups)
            {
                if (gr.Success) MessageBox.Show(gr.Value); 
            }
            list_resueltas.Add(m.Value);
            return m.Value;
        }

        /// <summary>
        /// Método utilizado para sustituir la cadena de m por su representación en forma de patrón.
        /// </summary>
        /// <param name="m">Objeto que contiene los datos obtenidos por una expresión regular</param>
        /// <returns>Patrón de la cadena de m</returns>
        static string ProcessStringForPatterns(Match m)
        {
            string ret;
            string val = m.Value;
            if(Regex.IsMatch(val, "%\\d{1,2}s"))//Es un patrón: %Ns
            {
                // For example, "%12s" becomes (?<grupoN>.{12}), which is exactly twelve characters
                // of any kind.
                ret = "(?<grupo" + num_grupo.ToString() + ">.{" + val.Substring(1, val.Length-2) + "})";
                list_incognitas.Add(m.Value);
                num_grupo++;
                return ret;
            }
            else if (Regex.IsMatch(val, "%\\d{1,2}w"))//Es un patrón: %Nw
            {
                // For example, "%3w" captures three words as one group. A word is a run without
                // dot, comma or whitespace, and separators between the words are included.
                int tmp = Int32.Parse(val.Substring(1, val.Length - 2));
                if(tmp==1) ret = "((?<grupo" + num_grupo.ToString() + ">[^\\.,\\s\\r\\n]+?)(\\.|\\s|,|(\\r\\n)|\\r|\\n|$)){" + tmp.ToString() + "}";
                else
                {
                    ret = "((?<grupo" + num_grupo.ToString() + ">";
                    for(int index=1; index<tmp; index++)
                    {
                        ret+="[^\\.,\\s\\r\\n]+?(\\.|\\s|,|(\\r\\n)|\\r|\\n|$)+";
                    }
                    ret += "[^\\.,\\s\\r\\n]+?)(\\.|\\s|,|(\\r\\n)|\\r|\\n|$))";
                }
                list_incognitas.Add(m.Value);
                num_grupo++;
                return ret;
            }
            switch (val)
            {
                case "%w":
                    ret = "((?<grupo" + num_grupo.ToString() + ">[^\\.,\\s\\r\\n]+?)(\\.|\\s|,|(\\r\\n)|\\r|\\n|$)){1}";
                    break;
                case "%s":
                    ret = "(?<grupo" + num_grupo.ToString() + ">.+?)";
                    break;
                case "%d":
                    ret = "(?<grupo" + num_grupo.ToString() + ">\\d+?)";
                    break;
                default:
                    ret = val;
                    break;
            }
            // A width on %d, such as "%5d", falls to the default branch. It stays literal text and
            // creates no group.
            if (ret != val)
            {
                list_incognitas.Add(m.Value);
                num_grupo++;
            }
            return ret;
        }

        /// <summary>
        /// Elimina dependiendo de donde se encuentre el % en la cadena de m
        /// </summary>
        /// <param name="m">Cadena que contiene a i-ésimo carater %</param>
        /// <returns>Cadena sin los caracteres que denotan el formato: %<i-ésimo>{d|w|s}?</returns>
        static string RemoveSomeCharsInWordMatchs(Match m)
        {
            string[] chars_rem = { " ", ".", "," };
            string rem;
            string ret = m.Value;
            // With two separators the first is removed, so "a%w, " becomes "a%w ". With one
            // separator it is removed, so "a%w." becomes "a%w".
            rem = ret.Substring(ret.Length-2, 1);
            if (Array.IndexOf(chars_rem, rem) > -1)//elimina el siguiente caracter
            {
                ret = ret.Substring(0, ret.Length - 2) + ret.Substring(ret.Length-1, 1);
            }
            else if (Array.IndexOf(chars_rem, ret.Substring(ret.Length - 1, 1))>-1)//elimina el caracter precedente "%"
            {
                ret = ret.Substring(0, ret.Length - 1);
            }
            return ret;
        }

        /// <summary>
        /// Función equivalente a sscanf de C, con algunas limitaciones pero potenciada con expresiones regulares.
        /// </summary>
        /// <param name="text">El texto encontrado</param>
        /// <param name="format">Formato de búsqueda del texto</param>
        /// <param name="rets">Las incógnitas resueltas</param>
        /// <returns>Número de incógnitas resueltas. Cero si no se encontró nada.</returns>
        public static int sscanf(string text, string format, List<string> rets)
        {
            // The static state is reset on every call. The counter must restart at zero because
            // results are read back as grupo0, grupo1 and so on, in placeholder order.
            list_incognitas.Clear();
            list_resueltas.Clear();
            num_grupo = 0;
            // A literal "%%" is hidden behind a marker so neither replacement below treats it as a
            // placeholder. It is restored as a single "%" afterwards.
            format = format.Replace("%%", "@@rplporc@@");
            

            // This runs before escaping. It drops one space, dot or comma next to a %w, because
            // the word pattern already consumes the separator that follows the word.
            format = Regex.Replace(format, "[^%]?\\%\\d*w([\\.,\\ ]{1,2})", new MatchEvaluator(RemoveSomeCharsInWordMatchs));//transforma %[N]w(.|,|\ )? en \w+{N}
            // Escaping makes every other character literal. Regex.Escape leaves "%" alone, so the
            // placeholders still match here.
            format = Regex.Replace(Regex.Escape(format), "\\%(\\d{0,2})(s|d|w)", new MatchEvaluator(ProcessStringForPatterns), RegexOptions.Singleline);//transforma %N[sdw] cadena de búsqueda REGEX
            format = format.Replace("@@rplporc@@", "%");
            
            // A format without placeholders returns 0 and never looks at the text.
            if (list_incognitas.Count == 0) return 0;

            // Escaping turned a leading "^" or trailing "$" into literals, so they are restored
            // here to anchor the match again.
            if (format.StartsWith("\\^")) format = "^" + format.Substring(2);
            if (format.EndsWith("\\$")) format = format.Substring(0, format.Length - 2) + "$";
            MatchCollection mc;
            // Formateo del buffer de texto de searchtext
            text = CFunctions.TrimBlankLines(text);
            text = text.Trim();
            text = CFunctions.TrimBlankLines(text);
            text = text.Trim();
            // Newlines become spaces, so a multi-line buffer is matched as a single line.
            text = text.Replace("\r\n", " ").Replace("\n", " ");
            try
            {
                // Only the first match is used. A generated pattern that fails to compile returns
                // -1 instead of throwing.
                mc = Regex.Matches(text, format, RegexOptions.Singleline);
                if (mc.Count == 0) return 0;
            }
            catch (Exception) { return -1; }

            for (int i = 0; i < list_incognitas.Count; i++)
            {
                Group gr = mc[0].Groups["grupo" + i.ToString()];
                if (gr == null) return 0;
                switch (list_incognitas[i].Substring(list_incognitas[i].Length - 1))
                {
                    case "s":
                    case "w"://%w es %1s
                        rets.Add(gr.Value);
                        break;
                    case "d":
                        rets.Add(gr.Value);
                        break;
                }
            }
            return rets.Count;
        }
    }
}
