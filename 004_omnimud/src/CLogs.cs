using System;
using System.IO;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Clase que se encarga de encapsular la escritura de logs en un fichero
    /// del tipo que se especifiquen.
    /// </summary>
    public class CLogs
    {
        /// <summary>
        /// writer stays null until OpenLog succeeds, and CloseLog and WriteText dereference it.
        /// Call them only after a successful OpenLog.
        /// </summary>
        private StreamWriter writer;
        private bool _opened;
        private string _file;
        private COptions.LogTypeEnum _log_type;

        /// <summary>
        /// Obtiene o establece el archivo donde se va a guardar los logs
        /// </summary>
        public string File
        {
            get { return _file; }
            set { _file = value; }
        }
        /// <summary>
        /// Obtiene o establece si está abierto el stream al fichero de log.
        /// </summary>
        public bool Opened
        {
            get { return _opened; }
            // Setting Opened only changes the flag; it neither opens nor closes the stream.
            set { _opened = value; }
        }
        /// <summary>
        /// Obtiene o establece el tipo de log que se estará realizando, según
        /// la enumeración de tipos de log definida.
        /// </summary>
        public COptions.LogTypeEnum LogType
        {
            get { return _log_type; }
            set { _log_type = value; }
        }

        /// <summary>
        /// Abre un nuevo stream de escritura al fichero donde se escribirán los logs.
        /// Lanza una excepción si no se ha definido la propiedad File.
        /// </summary>
        public void OpenLog()
        {
            string dir;

            if (String.IsNullOrEmpty(_file))
                throw new Exception("No se ha definido el archivo en el que escribir el log. Ajusta antes la propiedad File de la clase.\n");
            // Reopening closes the current stream first, so the old handle is released and a new
            // File value takes effect.
            if (_opened)
                CloseLog();

            // File must contain a backslash, otherwise LastIndexOf returns -1 and Substring
            // throws. For example, "C:\logs\s.txt" gives "C:\logs".
            dir = _file.Substring(0, _file.LastIndexOf("\\"));
            if (!new DirectoryInfo(dir).Exists)
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception)
                {
                    MessageBox.Show("¡Error al crear el directorio para el log!", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // When the directory cannot be created, the log stays closed and no exception
                    // reaches the caller.
                    return;
                }
            }

            // Opening in append mode keeps the text of earlier sessions in the same file.
            writer = new StreamWriter(_file, true);
            _opened = true;
        }
        /// <summary>
        /// Cierra el stream que se está ocupando en escribir el log, guardándolo a disco duro.
        /// </summary>
        public void CloseLog()
        {
            writer.Flush();
            writer.Close();
            _opened = false;
        }
        /// <summary>
        /// Escribe el texto especificado al fichero de logs. Debe estar ya abierto el stream de escritura.
        /// </summary>
        /// <param name="text">Texto a escribir en el fichero</param>
        public void WriteText(string text)
        {
            if (writer.BaseStream.CanWrite)
            {
                writer.Write(text);
                // Flushing on every write keeps the file current if the process ends abruptly, at
                // the cost of one disk write per call.
                writer.Flush();
            }
        }
    }
}
