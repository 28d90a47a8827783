namespace OmnimudCommonRules
{
    /// <summary>
    /// Regla de proceso de mensajes que el cliente carga de la carpeta ProcessRules.
    /// </summary>
    public interface IRule
    {
        string Name { get; }

        /// <summary>
        /// Devuelve el mensaje para la ventana de mensajes, o null si la línea no es un mensaje.
        /// </summary>
        string ProcessMessage(string message);
    }
}
