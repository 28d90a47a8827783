using System;

namespace omnimud
{
    /// <summary>
    /// Clase que implementa la información de un texto recibido
    /// del mud para poder utilizarlo en la interfaz de usuario
    /// </summary>
    public class CMessage
    {
        private DateTime _time;
        private string _message;
        //posiciones de memoria donde está insertado el texto de este mensaje
        private int _char_start;
        /// <summary>
        /// Both indexes are inclusive: GetMessageFromCharIndex matches when CharStart &lt;= index
        /// &lt;= CharEnd. For example, a 5-character message starting at 100 has CharEnd 104.
        /// </summary>
        private int _char_end;

        /// <summary>
        /// Obtiene o establece la hora a la que llegó el mensaje
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }
        /// <summary>
        /// Obtiene o establece el mensaje recibido del mud
        /// </summary>
        public String Message
        {
            get { return _message;  }
            set { _message = value;  }
        }
        /// <summary>
        /// Obtiene o establece el índice al primer caracter de este mensaje recibido en la ventana del MUD
        /// </summary>
        public int CharStart
        {
            get { return _char_start; }
            set { _char_start = value; }
        }
        /// <summary>
        /// Obtiene o establece el índice al último caracter de este mensaje recibido en la ventana del MUD
        /// </summary>
        public int CharEnd
        {
            get { return _char_end; }
            set { _char_end = value; }
        }
        /// <summary>
        /// Inicializa la instancia del mensaje con los valores especificados
        /// </summary>
        /// <param name="time">Hora del mensaje</param>
        /// <param name="message">Mensaje del MUD</param>
        /// <param name="ch_start">Primer caracter del mensaje en el texto del mud</param>
        /// <param name="ch_end">Último caracter del mensaje en el texto del mud</param>
        public CMessage(DateTime time, String message, int ch_start, int ch_end)
        {
            _time = time;
            _message = message;
            _char_start = ch_start;
            _char_end = ch_end;
        }

        /// <summary>
        /// This constructor leaves Message null, Time at DateTime.MinValue and both indexes at 0.
        /// </summary>
        public CMessage()
        {
        }
    }
}
