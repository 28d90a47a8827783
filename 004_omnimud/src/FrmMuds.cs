/*
 * Lists the stored muds and lets the user add, edit, remove, connect to, import and export them.
 * Every change goes through CRegistro, and the ListView is then rebuilt from it by UpdateListMuds,
 * which also restores the selection and turns the item-dependent buttons on or off. Each row's Tag
 * holds the mud ID, and every handler uses it to look up the CMud again instead of reading the
 * visible columns. The list's context menu and the double-click reuse the button handlers. The
 * Exportar button shows a context menu built in FrmMuds_Load, whose items pick one mud or all
 * muds, with or without characters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace omnimud
{
    public partial class FrmMuds : Form
    {
        /// <summary>
        /// Set as the ListView's item sorter in the constructor, so each ListMuds.Sort() call,
        /// including the one inside UpdateListMuds, orders rows by whatever column state this
        /// sorter holds.
        /// </summary>
        ListViewColumnSorter LvCSorted;

        /// <summary>
        /// These control fields are declared here, but InitializeComponent creates and places the
        /// controls, so it must run before any of them is used.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label LblMuds;
        private ListView ListMuds;
        private Button BtnAgregar;
        private Button BtnEditar;
        private Button BtnQuitar;
        private Button BtnCerrar;
        private Button BtnConectar;
        private Button BtnExportar;
        private Button BtnImportar;

        public FrmMuds()
        {
            InitializeComponent();

            // Gives the list a right-click menu whose Ctrl+D and Del shortcuts forward to the same
            // handlers as the Editar and Quitar buttons.
            ContextMenu muds_context = new ContextMenu();
            MenuItem muds_ctx_editar = new MenuItem("&Editar");
            MenuItem muds_ctx_quitar = new MenuItem("&Quitar");
            

            muds_ctx_editar.Shortcut=Shortcut.CtrlD;
            muds_ctx_editar.Click+=new EventHandler(this.ListMenuEditar_Click);
            muds_ctx_quitar.Shortcut = Shortcut.Del;
            muds_ctx_quitar.Click += new EventHandler(this.ListMenuQuitar_Click);
            

            muds_context.MenuItems.Add(muds_ctx_editar);
            muds_context.MenuItems.Add(muds_ctx_quitar);

            ListMuds.ContextMenu = muds_context;

            LvCSorted = new ListViewColumnSorter();
            ListMuds.ListViewItemSorter = LvCSorted;
        }

        private void ListMenuQuitar_Click(object sender, EventArgs e)
        {
           this.BtnQuitar_Click(this, e);
        }
        private void ListMenuEditar_Click(object sender, EventArgs e)
        {
            this.BtnEditar_Click(this, e);
        }

        private void BtnCerrar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void UpdateListMuds()
        {
            UpdateListMuds(null);
        }

        /// <summary>
        /// Rebuilds every row from CRegistro, sorts, then selects the row whose Tag equals
        /// IdSelected. If that ID is null or no longer present, it selects the first row instead.
        /// For example, after editing the mud with ID "x", passing "x" keeps that mud selected even
        /// if its new name sorts it to another position.
        /// </summary>
        private void UpdateListMuds(string IdSelected)
        {
            string[] id_muds = CRegistro.GetMudsIds();

            // With no stored muds, only the buttons that need a selected mud are disabled.
            // Agregar, Importar and Cerrar stay usable.
            if (id_muds == null)
            {
                BtnEditar.Enabled = false;
                BtnQuitar.Enabled = false;
                BtnConectar.Enabled = false;
                BtnExportar.Enabled = false;
                return;
            }

            ListMuds.Items.Clear();
            ListViewItem item;
            for (int i = 0; i < id_muds.Length; i++)
            {
                CMud mud;
                string[] row = new string[3];
                mud = CRegistro.GetMud(id_muds[i]);
                row[0] = mud.Name;
                row[1] = mud.Host;
                row[2] = mud.Port.ToString();

                if (row != null)
                {
                    item = new ListViewItem(row);
                    // The ID stored in Tag is the key that the edit, remove, connect and export
                    // handlers pass back to CRegistro.
                    item.Tag = mud.ID;
                    ListMuds.Items.Add(item);
                }
            }
            // Sorting happens before the selection is restored, because Items[0] and the found
            // item must refer to the order the user will see.
            ListMuds.Sort();

            if (IdSelected == null)
            {
                ListMuds.Items[0].Focused = true;
                ListMuds.Items[0].Selected = true;
            }
            else
            {
                ListViewItem item_select =null;
                foreach (ListViewItem item_n in ListMuds.Items)
                {
                    if ((string)item_n.Tag == IdSelected)
                    {
                        item_select = item_n;
                        break;
                    }
                }

                if (item_select != null)
                {
                    item_select.Selected = true;
                    item_select.Focused = true;
                }
                else
                {
                    ListMuds.Items[0].Selected = ListMuds.Items[0].Focused = true;
                }
            }

            BtnEditar.Enabled = true;
            BtnQuitar.Enabled = true;
            BtnConectar.Enabled = true;
            BtnExportar.Enabled = true;

        }

        private void FrmMuds_Load(object sender, EventArgs e)
        {
            
            // Each column is auto-sized to its content and then set to a fixed width of 100, so
            // the fixed width is the one that stays.
            ColumnHeader mud_name = new ColumnHeader(), mud_host = new ColumnHeader(), mud_port = new ColumnHeader();

            mud_name.Text = "Nombre";
            mud_name.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            mud_name.Width = 100;

            mud_host.Text = "Dirección";
            mud_host.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            mud_host.Width = 100;

            mud_port.Text = "Puerto";
            mud_port.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            mud_port.Width = 100;

            ListMuds.Columns.Add(mud_name);
            ListMuds.Columns.Add(mud_host);
            ListMuds.Columns.Add(mud_port);

            // The export choices live in a context menu on BtnExportar rather than on the list,
            // and BtnExportar_Click pops it up on a left click.
            ContextMenu contextmud = new ContextMenu();

            MenuItem miMudUnico, miMudUnicoExporSolo, 
                        miTodosMudsexporCompl, miTodosMudsexporSolo ;

            MenuItem unico = new MenuItem("&Mud seleccionado"), 
                    todos = new MenuItem("&Todos los muds almacenados");

            miMudUnico = new MenuItem("Mud completo (incluyendo personajes)...");
            miMudUnicoExporSolo = new MenuItem("Mud &solo (sin personajes)...");
            miTodosMudsexporCompl = new MenuItem("Muds completos (incluyendo personajes)...");
            miTodosMudsexporSolo = new MenuItem("Muds &solos (sin personajes)...");

            miMudUnico.Click += new EventHandler(this.MnuBtnExportarMudCompleto_Click);
            miMudUnicoExporSolo.Click += new EventHandler(this.MnuBtnExportarMudSolo_Click);
            miTodosMudsexporCompl.Click += new EventHandler(this.MnuBtnExportarMudsCompletos_Click);
            miTodosMudsexporSolo.Click += new EventHandler(this.MnuBtnExportarMudsSolos_Click);

            unico.MenuItems.Add(miMudUnico);
            unico.MenuItems.Add(miMudUnicoExporSolo);
            todos.MenuItems.Add(miTodosMudsexporCompl);
            todos.MenuItems.Add(miTodosMudsexporSolo);

            contextmud.MenuItems.Add(unico);
            contextmud.MenuItems.Add(todos);

            BtnExportar.ContextMenu = contextmud;

            // The list is filled only after the columns exist, since each row supplies three
            // subitems.
            this.UpdateListMuds();
           
        }

        private void MnuBtnExportarMudsSolos_Click(object sender, EventArgs e)
        {
            string file;

            // ExportDialog returns the chosen path through the out parameter, and Cancel stops the
            // export before anything is written.
            if (CXmlOperations.ExportDialog("Exportar muds completos", out file) == DialogResult.Cancel)
                return;

            try
            {
                // The false argument is passed for the muds-only export, and the complete export
                // below passes true. Any failure while writing is shown in a message box rather
                // than thrown.
                CRegistro.GetMuds().WriteToXmlFile(file, false);
            }
            catch (Exception error)
            {
                MessageBox.Show("Error al exportar los muds: " + error.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MnuBtnExportarMudsCompletos_Click(object sender, EventArgs e)
        {
            string file;

            if (CXmlOperations.ExportDialog("Exportar muds completos", out file) == DialogResult.Cancel)
                return;

            try
            {
                CRegistro.GetMuds().WriteToXmlFile(file, true);
            }
            catch (Exception error)
            {
                MessageBox.Show("Error al exportar los muds: " + error.Message, "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Removes the selected mud after confirmation. Its characters go with it, and the row is
        /// removed from the list only if CRegistro.DeleteMud reports success.
        /// </summary>
        private void BtnQuitar_Click(object sender, EventArgs e)
        {
            if (ListMuds.Items.Count == 0 || ListMuds.SelectedItems.Count == 0)
                return;

            ListViewItem item=ListMuds.SelectedItems[0];

            if (MessageBox.Show("¿Estás seguro de que deseas eliminar " + item.Text+ "?\n¡Importante! Si borras este mud de la lista de muds existentes, cualquier personaje asociado al mismo será también eliminado.\n", "omnimud", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            if (!CRegistro.DeleteMud(item.Tag.ToString()))
            {
                MessageBox.Show("Error al borrar "+item.Text+".\n");
                return;
            }

            // The index is read before Remove, because a removed item no longer has a position in
            // the list.
            int index = item.Index;
            item.Remove();


            if (ListMuds.Items.Count == 0)
            {
                BtnQuitar.Enabled = false;
                BtnEditar.Enabled = false;
                BtnConectar.Enabled = false;
                BtnExportar.Enabled = false;
                return;
            }

            // This keeps the selection at the same position, or moves it to the new last row. For
            // example, removing index 2 of 3 rows leaves 2 rows, so 2 + 1 > 2 and the index
            // becomes 1.
            if (index + 1 > ListMuds.Items.Count) //Si estamos en un índice fuera del número de datos
                index = ListMuds.Items.Count-1;
            
            ListMuds.Items[index].Selected = ListMuds.Items[index].Focused = true;
        }

        private void BtnEditar_Click(object sender, EventArgs e)
        {
            if (ListMuds.SelectedItems.Count == 0)
                return;

            // The mud is read again from CRegistro by ID, and a null result ends the edit without
            // opening the dialog.
            CMud mud = CRegistro.GetMud(ListMuds.SelectedItems[0].Tag.ToString());

            if (mud == null)
                return;

            FrmAddEditMud frm = new FrmAddEditMud(mud);
            frm.Owner = this;

            if (frm.ShowDialog() == DialogResult.Cancel)
                return;

            // The list is rebuilt only when the dialog was not cancelled, and it keeps the edited
            // mud selected by its ID.
            this.UpdateListMuds(mud.ID);
            
        }

        private void BtnAgregar_Click(object sender, EventArgs e)
        {
            
            FrmAddEditMud frm = new FrmAddEditMud();
            // The selection is captured before the dialog opens, so the same mud is selected again
            // after the list is rebuilt. With no prior selection, the first row is selected.
            ListViewItem item =null;

            if (ListMuds.SelectedItems.Count > 0)
                item = ListMuds.SelectedItems[0];

            frm.Owner = this;


            if (frm.ShowDialog() == DialogResult.OK)
                this.UpdateListMuds(item!=null?(string)item.Tag:null);
        }

        private void BtnConectar_Click(object sender, EventArgs e)
        {
            if (ListMuds.SelectedItems.Count == 0)
                return;

            
            // The client form opens for the selected mud with this form as owner. This list is
            // hidden before Connect is called, and FrmMuds_FormClosed shows an owner the same way
            // when a form closes.
            FrmCliente frm = new FrmCliente(CRegistro.GetMud(ListMuds.SelectedItems[0].Tag.ToString()));
            frm.Owner = this;

            frm.Show();
            this.Hide();

            frm.Connect();
    
        }

        private void ListMuds_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on a row acts like the Conectar button, which returns without doing
            // anything if no row is selected.
            BtnConectar_Click(this, new EventArgs());
        }

        private void BtnImportar_Click(object sender, EventArgs e)
        {
            string file;

            if (CXmlOperations.ImportDialog("Importar muds", out file) == DialogResult.Cancel)
                return;

            // A path that does not exist ends the import silently, with no message.
            if (!File.Exists(file))
                return;

            try
            {
                XmlDocument temp = new XmlDocument();
                // With no XmlResolver, loading this document does not resolve external references
                // such as DTDs or external entities.
                temp.XmlResolver = null;
                temp.Load(file);

                // A root element named muds marks a collection file, and any other document is
                // imported as a single mud. Only the path is handed on, not the parsed document.
                if (temp.SelectSingleNode("/muds") == null)
                    CMud.AddMudFromXmlFile(file);
                else
                    CMudCollection.AddMudsFromXmlFile(file);
            }
            catch (XmlInvalidMudException error)
            {
                MessageBox.Show("El fichero de muds no es válido. Error: " + error.Message + ".", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            catch (Exception error)
            {
                MessageBox.Show("Error al importar el mud: " + error.Message + ".", "¡Error!",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            
            // The list is refreshed only when the import succeeded, since both catch blocks return
            // first.
            this.UpdateListMuds();
           
        }

        private void BtnExportar_Click(object sender, EventArgs e)
        {
            // The menu is shown at the button's location, expressed in this form's client
            // coordinates.
            BtnExportar.ContextMenu.Show(this,this.BtnExportar.Location);
        }

        /// <summary>
        /// Exports only the selected mud, including its characters, since it passes true to
        /// WriteToXmlFile. It ends early if nothing is selected, the mud is not found, or the
        /// dialog is cancelled.
        /// </summary>
        private void MnuBtnExportarMudCompleto_Click(object sender, EventArgs e)
        {
            if (ListMuds.SelectedItems.Count == 0)
                return;

            string file;
            CMud mud = CRegistro.GetMud(ListMuds.SelectedItems[0].Tag.ToString());

            if (mud == null)
                return;

            if (CXmlOperations.ExportDialog("Exportar mud completo", out file) == DialogResult.Cancel)
                return;

            try
            {
                mud.WriteToXmlFile(file, true);
            }
            catch (Exception error)
            {
                MessageBox.Show("Error al exportar el mud completo: " + error.Message + ".", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works the same as the complete export, but passes false, so the mud is written without
        /// its characters.
        /// </summary>
        private void MnuBtnExportarMudSolo_Click(object sender, EventArgs e)
        {
            if (ListMuds.SelectedItems.Count == 0)
                return;

            string file;
            CMud mud = CRegistro.GetMud(ListMuds.SelectedItems[0].Tag.ToString());

            if (mud == null)
                return;

            if (CXmlOperations.ExportDialog("Exportar mud simple", out file) == DialogResult.Cancel)
                return;

            try
            {
                mud.WriteToXmlFile(file, false);
            }
            catch (Exception error)
            {
                MessageBox.Show("Error al exportar el mud simple: " + error.Message + ".", "¡Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void FrmMuds_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Shows the owning form again, so closing this list brings back whatever form opened
            // it.
            if(Owner!=null)
                Owner.Show();

            if (!this.IsDisposed && !this.Disposing)
                this.Dispose(true);

            System.GC.Collect();
        }

        private void ListMuds_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The sorter first updates its own column state from the clicked column, and Sort then
            // reorders the rows with that state.
            this.LvCSorted.ColumnClick(e.Column);
            this.ListMuds.Sort();
        }
    }
    
}
