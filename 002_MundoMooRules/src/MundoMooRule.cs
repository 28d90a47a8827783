/*
 * Passes a message through unchanged only when it fully matches one of a fixed list of
 * regular-expression formats, and returns null for anything else, including null or empty input.
 */
using System.Text.RegularExpressions;

namespace MundoMooRules
{
    public class MundoMooRule : OmnimudCommonRules.IRule
    {
        public string Name
        {
            get { return "Mundo-MOO"; }
        }

        public string ProcessMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
                return null;

            for (int i = 0; i < MessageFormats.Length; i++)
            {
                if (MessageFormats[i].IsMatch(message))
                    return message;
            }

            return null;
        }

        /// <summary>
        /// Each pattern is anchored at both ends, so the whole message must fit. \S+ allows a
        /// single word without spaces, while .+ allows any non-empty text.
        /// </summary>
        private static readonly Regex[] MessageFormats = new Regex[]
        {
            new Regex(@"^\[Mundo-MOO: .+ se ha conectado\]$"),
            new Regex(@"^\[Mundo-MOO: .+ se ha desconectado\]$"),
            new Regex(@"^Dices: .+$"),
            new Regex(@"^\S+ dice: .+$"),
            new Regex(@"^\[CHAT\] \S+: .+$"),
            new Regex(@"^\[CHAT: \S+ .+\]$"),
            new Regex(@"^.+ te transmite, .+$"),
            new Regex(@"^Transmites a \S+, .+$"),
            new Regex(@"^Susurras a \S+: .+\.$"),
            new Regex(@"^\S+ te susurra: .+\.$"),
            new Regex(@"^\[INFO: .+\]$"),
            new Regex(@"^\[EVENTO: .+\]$")
        };
    }
}
