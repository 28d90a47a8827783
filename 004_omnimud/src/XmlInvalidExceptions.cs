/*
 * Exception types, one for each kind of invalid XML content: movements, MUDs, paths, oxf files,
 * path dictionaries, triggers and aliases. Callers can catch each kind separately. Each type only
 * forwards a Spanish message to Exception. Some also have a parameterless constructor with a fixed
 * default message.
 */
using System;

namespace omnimud
{
    public sealed class XmlInvalidMovementException : Exception
    {
        public XmlInvalidMovementException() :
            base("El movimiento especificado en el fichero XML no es válido.") { }
        public XmlInvalidMovementException(String msg) : base(msg) { }
    }
    /// <summary>
    /// Has only the message constructor, so every throw must supply its own text.
    /// </summary>
    public sealed class XmlInvalidMudException : Exception
    {
        public XmlInvalidMudException(String msg) : base(msg) { }
    }
    public sealed class XmlInvalidPathException : Exception
    {
        public XmlInvalidPathException() :
            base("El path especificado en el fichero XML no es válido.") { }
        public XmlInvalidPathException(String msg) : base(msg) { }
    }
    public sealed class XmlInvalidOxfFileException : Exception
    {
        public XmlInvalidOxfFileException(String msg) : base(msg) { }
    }
    /// <summary>
    /// Has only the parameterless constructor, so the message is always the fixed one below.
    /// </summary>
    public sealed class XmlInvalidPathDictionaryException : Exception
    {
        public XmlInvalidPathDictionaryException() :
            base("El diccionario de direcciones especificado en el fichero XML no es válido.") { }
    }
    public sealed class XmlInvalidTriggerException : Exception
    {
        public XmlInvalidTriggerException() :
            base("El trigger especificado en el fichero XML no es válido.") { }
        public XmlInvalidTriggerException(String msg) : base(msg) { }
    }
    public sealed class XmlInvalidAliasException : Exception
    {
        public XmlInvalidAliasException(String msg) : base(msg) { }
    }
}
