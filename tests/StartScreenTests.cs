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
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

        static object Get(object o, string field) { return o.GetType().GetField(field, Priv).GetValue(o); }
        static void Call(object o, string method) { o.GetType().GetMethod(method, Priv).Invoke(o, new object[] { o, EventArgs.Empty }); }
        static T Ctl<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }

        // Runs with personal info stored, so FrmPrincipal's Load asks nothing, and puts back what was there.
        static void WithPersonalInfo(Action test)
        {
            CPersonalInfo old = CRegistro.GetPersonalInfo();
            CRegistro.SetPersonalInfo(new CPersonalInfo("Prueba", "prueba@example.es", Guid.NewGuid().ToString()));
            try { test(); }
            finally
            {
                if (old != null) CRegistro.SetPersonalInfo(old);
                else using (RegistryKey k = Registry.CurrentUser.OpenSubKey(CRegistro.REGPATH + "PersonalInfo", true))
                    foreach (string v in new[] { "name", "email", "guid" }) k.DeleteValue(v, false);
            }
        }

        static string NewMud(string rule)
        {
            string name = "m" + Guid.NewGuid().ToString("N");
            Assert.True(CRegistro.AddMud(name, "127.0.0.1", 4000, "", "", rule, ""));
            return CRegistro.GetMudId(name);
        }

        [Fact]
        public void LoadBuildsTheMenusWithoutAsking()
        {
            WithPersonalInfo(() =>
            {
                using (FrmPrincipal frm = new FrmPrincipal())
                {
                    frm.Show();
                    Assert.Equal(new[] { "&Archivo", "&Herramientas", "Ay&uda" }, frm.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
                }
            });
        }

        [Fact]
        public void PersonalInfoIsSavedWithAGuidKeptAcrossEdits()
        {
            WithPersonalInfo(() =>
            {
                string guid = CRegistro.GetPersonalInfo().Guid;
                FrmPersonalInfo frm = new FrmPersonalInfo();
                Ctl<TextBox>(frm, "TxtNombre").Text = "Ana";
                Ctl<TextBox>(frm, "TxtEmail").Text = "ana@example.es";
                Call(frm, "BtnAceptar_Click");
                CPersonalInfo info = CRegistro.GetPersonalInfo();
                Assert.Equal(new[] { "Ana", "ana@example.es", guid }, new[] { info.Name, info.Email, info.Guid });
            });
        }

        [Fact]
        public void AddMudKeepsTheMundoMooRule()
        {
            Assert.Contains("Mundo-MOO", CProcessRules.GetProcessRules().Select(r => r.Name));
            string name = "m" + Guid.NewGuid().ToString("N");
            using (FrmAddEditMud frm = new FrmAddEditMud())
            {
                frm.Show();
                frm.TxtNombre.Text = " " + name + " ";
                frm.TxtHost.Text = "127.0.0.1";
                frm.TxtPuerto.Text = "4000";
                Ctl<ComboBox>(frm, "CmbRules").SelectedItem = "Mundo-MOO";
                Call(frm, "BtnAceptar_Click");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            CMud mud = CRegistro.GetMud(CRegistro.GetMudId(name));
            try { Assert.Equal(new object[] { "127.0.0.1", 4000, "Mundo-MOO" }, new object[] { mud.Host, mud.Port, mud.ProcessRule }); }
            finally { CRegistro.DeleteMud(mud.ID); }
        }

        [Fact]
        public void AddCharacterThenMarkItDefault()
        {
            string mud = NewMud("");
            try
            {
                Assert.True(CRegistro.AddCharacter("ana", "", mud));
                CRegistro.SetDefaultCharacter(mud, CRegistro.GetCharacterId("ana", mud));
                FrmCharacters list = new FrmCharacters();
                list.Show();
                Call(list, "BtnAgregar_Click");
                Form add = list.OwnedForms.Single(f => f is FrmAddEditCharacter);
                Ctl<TextBox>(add, "TxtNombre").Text = "Pepe";
                Ctl<TextBox>(add, "TxtPassword").Text = "Secreto";
                Ctl<ComboBox>(add, "CmbMuds").SelectedItem = CRegistro.GetMudName(mud);
                Call(add, "BtnAceptar_Click");

                string id = CRegistro.GetCharacterId("pepe", mud);
                Assert.Equal("Secreto", CRegistro.GetCharacter(id).Password);
                Assert.NotEqual("Secreto", CRegistro.GetSetting("characters\\" + id, "password"));
                TreeView tree = (TreeView)Get(list, "ListCharacters");
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => (string)n.Tag == id);
                Call(list, "BtnPredeterminado_Click");
                Assert.Equal(id, CRegistro.GetDefaultCharacter(mud));
                list.Close();
            }
            finally { CRegistro.DeleteMud(mud); }
        }

        [Fact]
        public void ConnectMenuListsTheDefaultCharacters()
        {
            string mud = NewMud("");
            try
            {
                Assert.True(CRegistro.AddCharacter("pepe", "", mud));
                string id = CRegistro.GetCharacterId("pepe", mud);
                CRegistro.SetDefaultCharacter(mud, id);
                WithPersonalInfo(() =>
                {
                    using (FrmPrincipal frm = new FrmPrincipal())
                    {
                        frm.Show();
                        Call(frm, "FrmPrincipal_Activated");
                        MenuItem item = ((ContextMenu)Get(frm, "MnuBtnConectar")).MenuItems.Cast<MenuItem>().Single(m => (string)m.Tag == id);
                        Assert.Equal("pepe (" + CRegistro.GetMudName(mud) + ")", item.Text);
                    }
                });
            }
            finally { CRegistro.DeleteMud(mud); }
        }
    }
}
