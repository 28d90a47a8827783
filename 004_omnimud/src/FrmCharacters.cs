/*
 * Shows the registry's muds as top-level tree nodes, each with its characters as child nodes, and
 * runs add, edit, remove, set-default, connect, export and import on them. A node's Tag holds
 * either a mud ID or a character ID. Most handlers treat a node with no parent, or one with
 * children, as a mud rather than a character. Button and context-menu states are set by
 * CheckButtonsState and then adjusted by AfterSelect. DefaultCharacters caches the default
 * character IDs so AfterSelect can test them without a registry read. Child forms get this form as
 * Owner while it hides, and closing this form shows its own Owner again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace omnimud
{
    public partial class FrmCharacters : Form
    {
        public FrmCharacters()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Convenience overload that bases the button state on whatever node the tree currently has
        /// selected.
        /// </summary>
        private void CheckButtonsState()
        {
            CheckButtonsState(ListCharacters.SelectedNode);
        }

        private void CheckButtonsState(TreeNode node)
        {
            // empezamos por no permitir hacer nada
            BtnAgregar.Enabled = BtnQuitar.Enabled = BtnEditar.Enabled =
                    BtnExportar.Enabled = BtnPredeterminado.Enabled =
                    BtnConectar.Enabled = ListMenuAgregar.Enabled = 
                    ListMenuEditar.Enabled = ListMenuQuitar.Enabled =
                    ListMenuExportar.Enabled = false;
            

            // With no mud IDs every action stays disabled, including Add, since a character cannot
            // exist without a mud.
            if (CRegistro.GetMudsIds() == null)
            {
                // si no tenemos muds, no podemos hacer nada
                return;
            }

            BtnAgregar.Enabled = ListMenuAgregar.Enabled = true;

            // The only test here is the child count, so a childless node at any level gets the
            // character actions enabled.
            if ((node == null) || (node.GetNodeCount(false) > 0))
            {
                // no hay nodo, o estamos viendo el dato de un mud, marcamos lo minimo
                BtnEditar.Enabled = BtnQuitar.Enabled = BtnConectar.Enabled = BtnExportar.Enabled
                    = BtnPredeterminado.Enabled = ListMenuEditar.Enabled = ListMenuQuitar.Enabled
                    = ListMenuExportar.Enabled = false;
            }
            else
            {
                // hay un personaje seleccionado, marcamos lo que nos
                // deja hacer con estas condiciones
                BtnEditar.Enabled = BtnQuitar.Enabled = BtnConectar.Enabled = BtnExportar.Enabled
                    = BtnPredeterminado.Enabled = ListMenuEditar.Enabled = ListMenuQuitar.Enabled
                    = ListMenuExportar.Enabled = true;
            }
        }
           
        public void RefillCharacterList()
        {
           RefillCharacterList(null);
        }

        /// <summary>
        /// Callers pass a character ID to reselect it after an edit or add; null or empty falls
        /// back to the first top-level node.
        /// </summary>
        public void RefillCharacterList(string IDSelected)
        {
            // con esto vuelvo a llenar la lista de muds y personajes
            // en los registros, usale si hubo un cambio en algun lado
            // que ocupe tener actualizados estos valores
            // el parametro selectID es opcional, si se llena,
            // busca un personaje con ese identificador para
            // sealarlo como seleccionado
            // si IDSelected es nulo, se seala el primer nodo para que
            // no se quede el treeview sin seleccionar, hecho que podria
            // eventualmente causar null references en otras funciones
            // que no se les olvide checar que no sean nulos
            string[] ids = CRegistro.GetMudsIds();
            CCharacterCollection cc;
            CMud mud;

            TreeNode selected = null;
            TreeNode nmud = null;
            TreeNode ncha = null;

            ListCharacters.Nodes.Clear();

            // Reloaded on every refill so the cache matches the registry before AfterSelect reads
            // it.
            DefaultCharacters = CRegistro.GetDefaultCharacters();

            // Runs while the tree is empty and nothing is selected, so only Add can end up
            // enabled; selecting a node at the end fires AfterSelect, which enables the rest.
            CheckButtonsState();            

            if (ids == null)
                return;

            for (int i = 0; i < ids.Length; i++)
            {
                mud = CRegistro.GetMud(ids[i]);
                cc = CRegistro.GetCharacters(ids[i]);

                // Capitalises only the first letter, e.g. "aardwolf" becomes "Aardwolf"; an empty
                // Name would make Substring throw.
                nmud = new TreeNode(mud.Name.Substring(0, 1).ToUpper()+mud.Name.Substring(1));
                nmud.Tag = mud.ID;

                // A mud without characters is still listed, as a childless top-level node.
                if ((cc == null) || (cc.Count == 0))
                    ListCharacters.Nodes.Add(nmud);
                else
                {
                    foreach (CCharacter ch in cc)
                    {
                        ncha = new TreeNode(ch.Name);
                        // The default is matched by character name here, while the cache and
                        // BtnPredeterminado_Click work with IDs.
                        if (mud.DefaultCharacter == ch.Name)
                            ncha.Text += " (predeterminado)";
                        ncha.Tag = ch.ID;
                        nmud.Nodes.Add(ncha);
                        // If several characters carried the same ID, the last one visited would be
                        // selected.
                        if ((!String.IsNullOrEmpty(IDSelected)) && (ch.ID == IDSelected))
                            selected = ncha;
                    }
                    ListCharacters.Nodes.Add(nmud);
                }
            }
            
            // Sorts every level by node text; the selected reference stays valid because nodes are
            // only reordered.
            ListCharacters.Sort();

            // Assumes GetMudsIds returns null rather than an empty array when there are no muds;
            // an empty array would leave the tree empty and this index would throw.
            if (selected == null)
                selected = ListCharacters.Nodes[0]; // lo seleccionamos por omision en la lista

            // Setting SelectedNode raises AfterSelect, which sets the per-node button states.
            ListCharacters.SelectedNode = selected; // seleccionamos el encontrado                       
        }

        private void BtnCerrar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FrmCharacters_Load(object sender, EventArgs e)
        {
            DefaultCharacters = CRegistro.GetDefaultCharacters();

            // menu contextual
            ContextMenu ccm = new ContextMenu();
            // The menu items must exist before RefillCharacterList, because CheckButtonsState sets
            // their Enabled flags and would hit null references otherwise.
            ListMenuAgregar = new MenuItem("&Agregar nuevo personaje");
            ListMenuEditar = new MenuItem("&Editar");
            ListMenuQuitar = new MenuItem("&Quitar");
            ListMenuExportar = new MenuItem("E&xportar...");
            ListMenuAgregar.Click += new EventHandler(ListMenuAgregar_Click);
            ListMenuEditar.Click += new EventHandler(ListMenuEditar_Click);
            // Binds the Del key to the remove item, so the selected character can be removed from
            // the keyboard.
            ListMenuQuitar.Shortcut = Shortcut.Del;
            ListMenuQuitar.Click += new EventHandler(ListMenuQuitar_Click);
            // Export has no wrapper method and calls the button handler directly.
            ListMenuExportar.Click += new EventHandler(BtnExportar_Click);
            ccm.MenuItems.Add(ListMenuAgregar);
            ccm.MenuItems.Add(ListMenuEditar);
            ccm.MenuItems.Add(ListMenuQuitar);
            ccm.MenuItems.Add(ListMenuExportar);
            ListCharacters.ContextMenu = ccm;

            RefillCharacterList();
            
            // Recomputes the button states from the selection that RefillCharacterList has just
            // made.
            CheckButtonsState();            
        }

        private void ListMenuEditar_Click(object sender, EventArgs e)
        {
            BtnEditar_Click(sender, e);
        }

        private void ListMenuAgregar_Click(object sender, EventArgs e)
        {
            BtnAgregar_Click(sender, e);
        }

        private void ListMenuQuitar_Click(object sender, EventArgs e)
        {
            BtnQuitar_Click(sender, e);
        }

        private void BtnAgregar_Click(object sender, EventArgs e)
        {
            if (CRegistro.GetMudsIds() == null)
                return;            

            FrmAddEditCharacter f = new FrmAddEditCharacter();
            
            f.Owner = this;

            // The list is hidden rather than closed, so it stays alive as the Owner of the new
            // form.
            Hide();

            f.Show();
        }

        private void BtnEditar_Click(object sender, EventArgs e)
        {
            TreeNode node = ListCharacters.SelectedNode;
            // A node without a parent is a mud, and there is no character to edit.
            if ((node == null) || (node.Parent == null))
                return;

            FrmAddEditCharacter f = new FrmAddEditCharacter(CRegistro.GetCharacter(node.Tag.ToString()));

            f.Owner = this;

            f.Show();

            Hide();
        }

        private void BtnQuitar_Click(object sender, EventArgs e)
        {
            string s;
            TreeNode node = ListCharacters.SelectedNode;
            if ((node == null) || (node.Parent == null))
                return;

            CCharacter ch = CRegistro.GetCharacter(node.Tag.ToString());

            TreeNode mud = node.Parent;
            // The character's Mud field is the mud ID, used here only to name the mud in the
            // prompt.
            CMud cmud = CRegistro.GetMud(ch.Mud);
            DialogResult dr = MessageBox.Show("¿Confirmas que deseas eliminar el personaje "
                + node.Text + " del mud " + cmud.Name + " de la lista de personajes?",
                "Pregunta", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (dr == DialogResult.Yes)
            {
                // On failure the tree is left unchanged, so the list still matches the registry.
                if (!CRegistro.DeleteCharacter(ch.ID))
                {
                    s = "Error al borrar el personaje de la lista.\n";
                    MessageBox.Show(s, "¡error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Keeps the same position and clamps it to the end; e.g. removing index 2 of 3
                // leaves 2 nodes, 3 > 2, so index 1 is selected. If the mud is left with no
                // characters, its node stays in the tree and the selection is not moved.
                int index = node.Index;
                node.Remove();
                if (mud.Nodes.Count > 0)
                {
                    if ((index+1) > mud.Nodes.Count)
                        index = mud.Nodes.Count - 1;
                    ListCharacters.SelectedNode = mud.Nodes[index];
                }                
            }

            // Runs whether or not the user confirmed, so the buttons always reflect the current
            // selection.
            CheckButtonsState();
        }

        private void ListCharacters_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A childless mud node also reaches the IndexOf test, where its Tag is a mud ID.
            if ((e.Node.GetNodeCount(false) > 0) || (Array.IndexOf<string>(DefaultCharacters, e.Node.Tag.ToString()) > -1))
                BtnPredeterminado.Enabled = false;
            else
                BtnPredeterminado.Enabled = true;


            // Only connect, edit, remove and export are changed here; Add and the export menu item
            // keep whatever CheckButtonsState last gave them.
            if (e.Node.GetNodeCount(false) > 0)
            {
                BtnConectar.Enabled = BtnEditar.Enabled = BtnQuitar.Enabled =
                    BtnExportar.Enabled = ListMenuEditar.Enabled =
                    ListMenuQuitar.Enabled = false;
            }
            else
            {
                BtnConectar.Enabled = BtnEditar.Enabled = BtnQuitar.Enabled =
                    BtnExportar.Enabled = ListMenuEditar.Enabled =
                    ListMenuQuitar.Enabled = true;
            }
        }

        private void BtnPredeterminado_Click(object sender, EventArgs e)
        {
            TreeNode n = ListCharacters.SelectedNode;
            if ((n == null) || (n.Parent == null))
                return;
            TreeNode m = n.Parent;
            // The ID of the mud's current default character, if one is set.
            string artaux = CRegistro.GetDefaultCharacter(m.Tag.ToString());
            if (artaux == n.Tag.ToString())
                return;
            // Removes the " (predeterminado)" suffix from the previous default by resetting its
            // text to the stored name.
            if (!String.IsNullOrEmpty(artaux))
                foreach (TreeNode nodo in m.Nodes)
                    if (artaux == nodo.Tag.ToString())
                    {
                        nodo.Text = CRegistro.GetCharacter(nodo.Tag.ToString()).Name;
                        break;
                    }
            // Updates the cached list of default IDs in place so AfterSelect sees the change
            // without reading the registry again. If this mud already had a default, its ID is
            // swapped for the new one; otherwise, or when its ID is not cached, the new one is added.
            int pos;
            if ((DefaultCharacters.Length != 0) && (!String.IsNullOrEmpty(artaux)) && ((pos = Array.IndexOf<string>(DefaultCharacters, artaux)) != -1))
                DefaultCharacters[pos] = n.Tag.ToString();
            else
            {
                Array.Resize(ref DefaultCharacters, DefaultCharacters.Length + 1);
                DefaultCharacters[DefaultCharacters.Length - 1] = n.Tag.ToString();
            }
            // Saved to the registry only after the tree and cache have been updated; the suffix
            // below marks the new default.
            CRegistro.SetDefaultCharacter(m.Tag.ToString(), n.Tag.ToString());
            n.Text += " (predeterminado)";
            BtnPredeterminado.Enabled = false;
        }

        private void BtnConectar_Click(object sender, EventArgs e)
        {
            TreeNode node = ListCharacters.SelectedNode;
            // Only a node with no children can be connected, since it is treated as a character.
            if ((node == null) || (node.GetNodeCount(false) > 0))
                return;

            CCharacter ch = CRegistro.GetCharacter(node.Tag.ToString());
            if (ch == null)
                return;

            CMud cm = CRegistro.GetMud(ch.Mud);
            if (cm == null)
                return;
            
            FrmCliente f = new FrmCliente(cm, ch);
            f.Owner = this;                
            // The client form is shown before Connect is called, and the list is hidden only after
            // that.
            f.Show();
            f.Connect();
            Hide();            
        }

        private void ListCharacters_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Passes this form as the sender; the connect handler ignores both arguments.
            BtnConectar_Click(this, new EventArgs());
        }

        private void BtnExportar_Click(object sender, EventArgs e)
        {
            string file;

            // ver que si tengamos el personaje seleccionado, si
            // no, no continuamos
            TreeNode node = ListCharacters.SelectedNode;
            if ((node == null) || (node.GetNodeCount(false) > 0))
                return;

            // ver que se encuentre el nodo
            CCharacter ch = CRegistro.GetCharacter(node.Tag.ToString());
            if (ch == null)
                return;

            // obtener el archivo a usar
            if (CXmlOperations.ExportDialog("Exportar personaje", out file) == DialogResult.Cancel)
                return;

            // usar la funcion de exportar para grabar el archivo
            try
            {
                // Any exception while writing is shown to the user and not rethrown, so the list
                // stays open.
                ch.WriteToXmlFile(file, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al exportar el personaje " + ch.Name + ": "
                    + ex.Message + ".", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }            
        }

        private void BtnImportar_Click(object sender, EventArgs e)
        {
            string file;

            // obtener el archivo a usar
            if (CXmlOperations.ImportDialog("Importar personaje", out file) == DialogResult.Cancel)
                return;

            // comprobar que exista el archivo
            if (!File.Exists(file))
                return;

            // usar la funcion de importar para obtener el personaje
            try
            {
                CCharacter.AddCharacterFromXmlFile(file);
                // The refill passes no ID, so the first node ends up selected, not the imported
                // character.
                RefillCharacterList();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al importar el personaje: "
                    + ex.Message + ".", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } 
        }

        private void FrmCharacters_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Shows the Owner again, since the Owner was hidden when this list was opened.
            if (Owner != null)
                Owner.Show();
            if (!(this.IsDisposed || this.Disposing))
                Dispose(true); // true? de nuevo la mala implementacin de ShowDialog...
            // Forces a collection right after disposing so the form's resources are reclaimed at
            // once.
            GC.Collect();
        }
    }
}
