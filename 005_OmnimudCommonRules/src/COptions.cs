namespace OmnimudCommonRules
{
    /// <summary>
    /// Tipos comunes de las opciones del cliente. Sus valores se guardan como números.
    /// </summary>
    public class COptions
    {
        /// <summary>
        /// Tipo de log: ninguno, un fichero por día o un fichero por partida.
        /// </summary>
        public enum LogTypeEnum
        {
            Off,
            PerDay,
            PerGame
        }

        /// <summary>
        /// Dónde queda el cursor al recibir texto: según dónde estuviera, al final del texto
        /// o donde estaba.
        /// </summary>
        public enum CursorPosition
        {
            DependingOnCurrentPosition,
            EndOfText,
            KeepPosition
        }
    }
}
