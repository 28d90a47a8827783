/*
 * Keeps an ordered, typed list of CTrigger objects over CollectionBase, found by position or by
 * name through a linear scan. It writes the list as a "triggers" XML element, exports it to a
 * file, and builds a collection from such a node. Importing from a file asks the user about each
 * duplicate name. For code triggers it also asks about a missing or mismatched signature before
 * the trigger is added.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace omnimud
{
    public class CTriggerCollection : System.Collections.CollectionBase	
    {
        /// <summary>
        /// Obtiene o establece el elemento en el índice especificado
        /// </summary>
        public CTrigger this[int index]
        {
            get { return (CTrigger)List[index]; }
            set { List[index] = value; }
        }//fin propiedad this
        /// <summary>
        /// Returns the first trigger whose Name equals name, or null when none match. If names
        /// repeat, later ones are never returned. The indexer has no setter.
        /// </summary>
        public CTrigger this[string name]
        {
            get
            {
                CTrigger item = null;
                foreach (CTrigger it in List)
                {
                    if (it.Name == name)
                    {
                        item = it;
                        break;
                    }
                }
                return item;
            }
        }

        /// <summary>
        /// Does the same scan as the name indexer but returns the position, or -1 when no trigger
        /// has that name.
        /// </summary>
        public int GetIndex(string name)
        {
            int index = -1;
            for (int i = 0; i < List.Count; i++)
            {
                CTrigger it = (CTrigger)List[i];
                if (it.Name == name)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Agrega un objeto CTrigger a la colección.
        /// </summary>
        public int Add(CTrigger tr)
        {
            // List.Add returns the index at which the trigger was stored, which is the end of the
            // list.
            return List.Add(tr);
        }//fin método Add

        /// <summary>
        /// Elimina un objeto Trigger de la colección
        /// </summary>
        public void Remove(CTrigger untrigger)
        {
            List.Remove(untrigger);
        }//fin método Remove

        /// <summary>
        /// Does nothing when no trigger has the name. With duplicate names, only the first match is
        /// removed.
        /// </summary>
        public void Remove(string name)
        {
            CTrigger tmpTrigger = this[name];
            if (tmpTrigger == null) return;
            List.Remove(tmpTrigger);
        }

        public void WriteXml(XmlTextWriter wrt)
        {
            // Each trigger writes its own element inside the wrapper, in list order. An empty
            // collection yields an empty triggers element.
            wrt.WriteStartElement("triggers");
            for (int i = 0; i < Count; i++)
                this[i].WriteXml(wrt);

            wrt.WriteEndElement();
        }

        public void ExportToXml(String path)
        {
            CXmlOperations.WriteXmlFile(path, WriteXml);
        }
        public void ImportFromXml(String path, string CharacterID)
        {
            // Checking first means a missing file raises FileNotFoundException before
            // XmlDocument.Load is tried.
            if (!File.Exists(path))
                throw new FileNotFoundException("No se encontró el fichero OXF especificado para importar los paths.");
            XmlDocument doc = new XmlDocument();
            doc.Load(path);

            // The absolute path matches only when the document's root element is named triggers.
            XmlNode triggers = doc.SelectSingleNode("/triggers");
            if (triggers == null)
                throw new XmlInvalidOxfFileException("No se encontró el nodo raíz paths en el fichero XML especificado.");

            XmlNodeList nodos = triggers.ChildNodes;
            int count = 0;
            CTrigger item = null;
            // Every child node of the root, of whatever node type, is passed to
            // CreateTriggerFromXml.
            foreach (XmlNode nodo in nodos)
            {
                item = CTrigger.CreateTriggerFromXml(nodo, CharacterID);

                CTrigger itm = null;
                // The scan covers the current contents, including triggers added earlier in this
                // same import. So a name repeated inside the file also prompts.
                foreach (CTrigger it in List)
                {
                    if (it.Name == item.Name)
                    {
                        itm = it;
                        break;
                    }
                }
                // The existing trigger is removed only when the imported one is added; "No" here or
                // at the signature prompts keeps it and skips the imported one.
                if (itm != null)
                {
                    if (MessageBox.Show("Ya existe un trigger llamado " + itm.Name + ". ¿Deseas sobreescribirlo?", "Atención",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                        continue;
                }
                // Only Sharp and VBNet triggers get signature prompts. Other kinds are added once
                // any overwrite question is answered Yes.
                if (item.What == CTrigger.TriggerAction.Sharp || item.What == CTrigger.TriggerAction.VBNet)
                {
                   if (String.IsNullOrEmpty(item.Signature))
                   {
                       if (MessageBox.Show("El trigger " + item.Name + ", no tiene la firma de autenticación de trigger seguro." +
                       " Ejecuta triggers únicamente de fuentes de absoluta confianza. Los triggers no seguros pueden contener código malicioso," +
                       " y pueden ser potencialmente dañino para tu ordenador. ¿Estás seguro de que deseas incluir este trigger?", "¡Atención!",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                           continue;
                   }
                    else if (!CTrigger.VerifyTriggerCodeSignature(item.Action, item.Signature))
                    {
                        // Answering Yes keeps a trigger whose code fails verification, but its
                        // Signature is cleared. The stored copy therefore carries no signature at
                        // all.
                        if (MessageBox.Show("¡El trigger " + item.Name + ", tiene una firma de autentificación no válida!\n" +
                            "Existe una firma segura para este trigger, pero el código del mismo no coincide con la firma de autentificación." +
                            " Este trigger ha sido manipulado, y puede ocasionar graves daños a tu sistema si decides continuar y ejecutarlo." +
                            " Te recomendamos encarecídamente que no lo guardes. Cualquier problema que éste te pueda ocasionar si decides" +
                            " continuar, queda estríctamente bajo tu responsabilidad.\n¿Deseas guardar este trigger?", "¡Atención! ¡Trigger manipulado!",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                            continue;
                        else item.Signature = null;
                    }
                }
                if (itm != null)
                    Remove(itm);
                // A replacement is appended at the end, so an overwritten trigger moves from its
                // old position to the last one.
                Add(item);
                // Only triggers actually added are counted. Skipped ones are excluded, and the
                // summary is shown even when the count is zero.
                count++;
            }
            MessageBox.Show(count.ToString() + " triggers importados.", "Omnimud", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Builds a new collection from a "triggers" node with no duplicate checks and no prompts.
        /// Every child becomes a trigger, in document order.
        /// </summary>
        public static CTriggerCollection CreateFromXml(XmlNode nodo, string CharacterID)
        {
            // A null node is reported by an explicitly thrown NullReferenceException rather than
            // by a failed member access.
            if(nodo==null)
                throw new NullReferenceException("El nodo XML para obtener los triggers no puede ser un objeto nulo");
            if (nodo.Name != "triggers")
                throw new XmlInvalidTriggerException("El name del nodo triggers es incorrecto");
            CTriggerCollection triggers = new CTriggerCollection();
            CTrigger trigger;
            foreach (XmlNode nodo_t in nodo.ChildNodes)
            {
                trigger = CTrigger.CreateTriggerFromXml(nodo_t, CharacterID);
                triggers.Add(trigger);
            }
            return triggers;
        }
    }//fin clase CTriggerCollection
}//fin namespace
