using System;
using System.Windows.Forms;
using System.Xml;

namespace omnimud
{
    /// <summary>
    /// Maps one key to the direction text used for it.
    /// </summary>
    public class CMovement
    {
        Keys _numeric_key;
        String _direction;

        public Keys NumberKey
        {
            get { return _numeric_key; }
            set { _numeric_key = value; }

        }

        public String Direction
        {
            get { return _direction;  }
            set { _direction = value;  }
        }

        public CMovement(Keys k, String dir)
        {
            _numeric_key = k;
            _direction = dir;
        }
        /// <summary>
        /// Escribe a un XML este movimiento, que debe encuadrarse en el marco del XML
        /// de la clase de movimientos. Es responsabilidad de la clase desde la que se llama
        /// ajustar el ámbito del nodo XML en el que se escribe la información de movimientos
        /// </summary>
        /// <param name="wrt">XmlTextWriter a usar para escribir la información</param>
        public void WriteXml(XmlTextWriter wrt)
        {
            wrt.WriteStartElement("movement");
            // The key is stored as its integer Keys value, and CreateFromXml casts it back. For
            // example, Keys.NumPad8 is written as "104".
            wrt.WriteAttributeString("number", ((int)this.NumberKey).ToString());
            wrt.WriteAttributeString("direction", this.Direction);
            wrt.WriteEndElement();
        }
        /// <summary>
        /// Obtiene una instancia de la clase de Movimientos leyendo su información de un objeto nodo XML
        /// </summary>
        /// <param name="nodo">El nodo XML desde el que obtener los movimientos. El
        /// nombre del nodo debe ser "movement", y debe tener únicamente 2 atributos:
        /// "number" y "direction"</param>
        /// <returns>La instancia del movimiento especificado</returns>
        public static CMovement CreateFromXml(XmlNode nodo)
        {
            // Exactly two attributes are required, so an extra attribute rejects the node. With
            // two attributes but a missing "number" or "direction", the indexer returns null and
            // .Value throws. A non-numeric number throws FormatException.
            if ((nodo.Name != "movement") || (nodo.Attributes.Count != 2))
                throw new XmlInvalidMovementException("Error en el nodo movement para obtener el movimiento");
            else
                return new CMovement((Keys)Convert.ToInt32(nodo.Attributes["number"].Value), nodo.Attributes["direction"].Value);

        }
        /// <summary>
        /// Only the plain NumPad0 to NumPad9 values match. A key combined with modifier bits such
        /// as Shift has a different value and returns false.
        /// </summary>
        public static bool IsNumericPad(Keys k)
        {
            Keys[] keypad = {   Keys.NumPad0, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4, 
                                Keys.NumPad5, Keys.NumPad6, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9,
                            };
            if (Array.IndexOf(keypad, k) != -1)
                return true;
            else
                return false;
        }
    }
}
