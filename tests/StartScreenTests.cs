/*
 * Exercises the start screen: FrmPrincipal's menus, FrmPersonalInfo, FrmAddEditMud, FrmCharacters
 * with FrmAddEditCharacter, and the connect menu. Controls are filled in and private click
 * handlers are invoked by reflection. WithPersonalInfo writes personal info directly under the
 * registry key, runs a test, and puts back the values it found. Muds are created with GUID names
 * and deleted in finally blocks. The rule and personal-info state touched here is static or stored
 * for the whole user, which the assembly-wide setting against parallel runs keeps from clashing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace omnimud.Tests
{
    public class StartScreenTests
    {
        /// <summary>
        /// Private instance members, used both for fields and for event handlers.
        /// </summary>
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Reads a private field; GetField returns null for an unknown name, and GetValue then
        /// throws.
        /// </summary>
        static object Get(object o, string field) { return o.GetType().GetField(field, Priv).GetValue(o); }
        /// <summary>
        /// Invokes a private handler with the object itself as sender and EventArgs.Empty as
        /// arguments.
        /// </summary>
        static void Call(object o, string method) { o.GetType().GetMethod(method, Priv).Invoke(o, new object[] { o, EventArgs.Empty }); }
        static T Ctl<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }

        // Runs with the given personal info stored (none if null) and no don't-ask flag, then puts back what was there.
        static void WithPersonalInfo(CPersonalInfo info, Action test)
        {
            // The current info and don't-ask flag are read before anything is written, so the
            // finally block can restore them.
            CPersonalInfo old = CRegistro.GetPersonalInfo();
            string flag = CRegistro.GetSetting("PersonalInfo", "DontAskMeAgain");
            SetPersonalInfo(info, "");
            try { test(); }
            finally { SetPersonalInfo(old, flag); }
        }

        static void SetPersonalInfo(CPersonalInfo info, string flag)
        {
            // The four values are deleted straight from the registry key, with false so that
            // missing values raise no error. This leaves no info and no flag before the new ones
            // are written.
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(CRegistro.REGPATH + "PersonalInfo"))
                foreach (string v in new[] { "name", "email", "guid", "DontAskMeAgain" }) k.DeleteValue(v, false);
            // Null writes no info and an empty flag writes no flag, so the key stays empty for
            // that part.
            if (info != null) CRegistro.SetPersonalInfo(info);
            if (flag != "") CRegistro.SaveSetting("PersonalInfo", "DontAskMeAgain", flag);
        }

        /// <summary>
        /// One record shared by the tests that need stored info; its Guid is random per run.
        /// </summary>
        static readonly CPersonalInfo Stored = new CPersonalInfo("Prueba", "prueba@example.es", Guid.NewGuid().ToString());

        static string NewMud()
        {
            string name = "m" + Guid.NewGuid().ToString("N");
            Assert.True(CRegistro.AddMud(name, "127.0.0.1", 4000, "", "", "", ""));
            return CRegistro.GetMudId(name);
        }

        [Fact]
        public void LoadBuildsTheMenusWithoutAsking()
        {
            WithPersonalInfo(Stored, () =>
            {
                // Were the question asked, this closes the modal box so the test fails instead of hanging.
                bool asked = false;
                using (FrmPrincipal frm = new FrmPrincipal())
                {
                    // Shows the form inside WithModals; any modal box that appears sets asked and
                    // is closed.
                    MudStandIn.WithModals(frm.Show, m => { asked = true; m.Close(); });
                    Assert.False(asked);
                    // The main menu has exactly these three top-level items, in this order.
                    Assert.Equal(new[] { "&Archivo", "&Herramientas", "Ay&uda" }, frm.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
                }
            });
        }

        [Fact]
        public void PersonalInfoIsSavedWithAGuidKeptAcrossEdits()
        {
            WithPersonalInfo(null, () =>
            {
                // Fills in a new personal-info form, accepts it, and returns what was stored.
                Func<string, CPersonalInfo> save = name =>
                {
                    FrmPersonalInfo frm = new FrmPersonalInfo();
                    Ctl<TextBox>(frm, "TxtNombre").Text = name;
                    Ctl<TextBox>(frm, "TxtEmail").Text = "ana@example.es";
                    Call(frm, "BtnAceptar_Click");
                    return CRegistro.GetPersonalInfo();
                };
                CPersonalInfo first = save("Ana");
                // The first save, with no stored info, creates a GUID.
                Assert.True(Guid.TryParse(first.Guid, out _));
                CPersonalInfo info = save("Ana María");
                // The second save changes the name but keeps the email and the GUID from the
                // first.
                Assert.Equal(new[] { "Ana María", "ana@example.es", first.Guid }, new[] { info.Name, info.Email, info.Guid });
            });
        }

        [Fact]
        public void AddMudKeepsTheMundoMooRule()
        {
            // The loader scans <StartupPath>\ProcessRules, and under the test runner StartupPath is the
            // runner's own folder, so the plug-in's rule is handed to CProcessRules as it would load it.
            typeof(CProcessRules).GetField("_rules", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new System.Collections.Generic.List<OmnimudCommonRules.IRule> { new MundoMooRules.MundoMooRule() });
            string name = "m" + Guid.NewGuid().ToString("N");
            using (FrmAddEditMud frm = new FrmAddEditMud())
            {
                frm.Show();
                // The name is typed with surrounding spaces; GetMudId(name) finds it afterwards,
                // so the spaces are not part of the stored name.
                frm.TxtNombre.Text = " " + name + " ";
                frm.TxtHost.Text = "127.0.0.1";
                frm.TxtPuerto.Text = "4000";
                Ctl<ComboBox>(frm, "CmbRules").SelectedItem = "Mundo-MOO";
                Call(frm, "BtnAceptar_Click");
                // Accepting valid input sets DialogResult to OK.
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            CMud mud = CRegistro.GetMud(CRegistro.GetMudId(name));
            try { Assert.Equal(new object[] { "127.0.0.1", 4000, "Mundo-MOO" }, new object[] { mud.Host, mud.Port, mud.ProcessRule }); }
            finally { CRegistro.DeleteMud(mud.ID); }

            // Left on its first entry, "ninguna", the combo stores no rule, as editing does.
            using (FrmAddEditMud frm = new FrmAddEditMud())
            {
                frm.Show();
                frm.TxtNombre.Text = name;
                frm.TxtHost.Text = "127.0.0.1";
                frm.TxtPuerto.Text = "4000";
                // The second mud reuses the first name, which was deleted above, so the add is not
                // refused as a duplicate.
                Call(frm, "BtnAceptar_Click");
            }
            mud = CRegistro.GetMud(CRegistro.GetMudId(name));
            try { Assert.Equal("", mud.ProcessRule); }
            finally { CRegistro.DeleteMud(mud.ID); }
        }

        [Fact]
        public void AddCharacterThenMarkItDefault()
        {
            // Two muds: mud already has a default character, other has none.
            string mud = NewMud(), other = NewMud();
            try
            {
                Assert.True(CRegistro.AddCharacter("ana", "", mud));
                CRegistro.SetDefaultCharacter(mud, CRegistro.GetCharacterId("ana", mud));
                Assert.True(CRegistro.AddCharacter("bea", "", other));
                string bea = CRegistro.GetCharacterId("bea", other);
                FrmCharacters list = new FrmCharacters();
                list.Show();
                Call(list, "BtnAgregar_Click");
                // BtnAgregar opens the add form as a form owned by the list, which is how it is
                // found.
                Form add = list.OwnedForms.Single(f => f is FrmAddEditCharacter);
                Ctl<TextBox>(add, "TxtNombre").Text = "Pepe";
                Ctl<TextBox>(add, "TxtPassword").Text = "Secreto";
                Ctl<CheckBox>(add, "ChkRecordar").Checked = true;
                Ctl<ComboBox>(add, "CmbMuds").SelectedItem = CRegistro.GetMudName(mud);
                Call(add, "BtnAceptar_Click");

                // The character typed as "Pepe" is looked up as "pepe" and found.
                string id = CRegistro.GetCharacterId("pepe", mud);
                Assert.Equal("Secreto", CRegistro.GetCharacter(id).Password);
                // The password comes back in plain text but is stored in another form.
                Assert.NotEqual("Secreto", CRegistro.GetSetting("characters\\" + id, "password"));
                TreeView tree = (TreeView)Get(list, "ListCharacters");
                Action<string, string> mark = (pj, button) =>
                {
                    // Characters are second-level nodes in the tree, each tagged with its id, and
                    // Single requires exactly one match.
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => (string)n.Tag == pj);
                    Call(list, button);
                };
                // A mud with no default first, then one whose default changes.
                mark(bea, "BtnPredeterminado_Click");
                mark(id, "BtnPredeterminado_Click");
                // Each mud ends with the chosen character as its default: bea becomes the first
                // default of other, and Pepe replaces ana in mud.
                Assert.Equal(new[] { bea, id }, new[] { CRegistro.GetDefaultCharacter(other), CRegistro.GetDefaultCharacter(mud) });

                // Edited with Recordar unticked, the password is no longer kept.
                mark(id, "BtnEditar_Click");
                // Last takes the newest add/edit form, since the earlier add form may still be
                // owned by the list.
                Form edit = list.OwnedForms.Last(f => f is FrmAddEditCharacter);
                Ctl<CheckBox>(edit, "ChkRecordar").Checked = false;
                Call(edit, "BtnAceptar_Click");
                // With Recordar unticked, the stored password becomes empty.
                Assert.Equal("", CRegistro.GetSetting("characters\\" + id, "password"));
                list.Close();
            }
            finally
            {
                CRegistro.DeleteMud(mud);
                CRegistro.DeleteMud(other);
            }
        }

        [Fact]
        public void ConnectMenuListsTheDefaultCharacters()
        {
            string mud = NewMud();
            try
            {
                Assert.True(CRegistro.AddCharacter("pepe", "", mud));
                string id = CRegistro.GetCharacterId("pepe", mud);
                CRegistro.SetDefaultCharacter(mud, id);
                WithPersonalInfo(Stored, () =>
                {
                    using (FrmPrincipal frm = new FrmPrincipal())
                    {
                        frm.Show();
                        // The Activated handler builds the connect menu and the default-character
                        // menu, each item tagged with a character id.
                        Call(frm, "FrmPrincipal_Activated");
                        MenuItem item = ((ContextMenu)Get(frm, "MnuBtnConectar")).MenuItems.Cast<MenuItem>().Single(m => (string)m.Tag == id);
                        // An item's text is the character name followed by its mud name in
                        // parentheses.
                        Assert.Equal("pepe (" + CRegistro.GetMudName(mud) + ")", item.Text);
                        Assert.Contains(((MenuItem)Get(frm, "MnuHerramientasPredeterminado")).MenuItems.Cast<MenuItem>(), m => (string)m.Tag == id);

                        // The menus were built before the character was deleted: its entry opens nothing.
                        Assert.True(CRegistro.DeleteCharacter(id));
                        // The click handler gets the stale menu item after the character is gone
                        // and opens no owned form.
                        frm.GetType().GetMethod("MnuBtnConectarPJ_Click", Priv).Invoke(frm, new object[] { item, EventArgs.Empty });
                        Assert.Empty(frm.OwnedForms);
                    }
                });
            }
            finally { CRegistro.DeleteMud(mud); }
        }
    }
}
