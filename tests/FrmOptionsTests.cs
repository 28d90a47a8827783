/*
 * Drives FrmOptions and FrmFindTextBox by setting their controls directly and invoking their
 * private Guardar and Buscar methods by reflection. The options test saves mud-level values
 * through the form and reads them back through CRegistro. It then checks that a character of that
 * mud inherits them, both in stored options and in a form opened for the character. The find test
 * follows the selection of a RichTextBox through successive searches in both directions and with
 * both case settings.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace omnimud.Tests
{
    public class FrmOptionsTests
    {
        /// <summary>
        /// Invokes a non-public, parameterless instance method and returns its boxed result.
        /// GetMethod returns null for an unknown name, and the call then throws.
        /// </summary>
        static object Call(object o, string method)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);
        }

        /// <summary>
        /// Finds a control by name at any depth within the form and casts the first match. With no
        /// match, the indexer throws.
        /// </summary>
        static T Ctl<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }

        [Fact]
        public void MudOptionsAreSavedAndTheCharacterInheritsThem()
        {
            string name = "PruebaOpciones" + System.Guid.NewGuid().ToString("N");
            Assert.True(CRegistro.AddMud(name, "127.0.0.1", 4000, "", "", "", ""));
            string id = CRegistro.GetMudId(name);
            try
            {
                Assert.True(CRegistro.AddCharacter("pepe", "", id));
                // Opening the form for a mud makes Guardar write mud-level options.
                FrmOptions frm = new FrmOptions(CRegistro.GetMud(id));
                Ctl<CheckBox>(frm, "ChkSonidos").Checked = false;
                // Index 3 of CmbLector is saved as NVDA, as the assertion after saving shows.
                Ctl<ComboBox>(frm, "CmbLector").SelectedIndex = 3;
                Ctl<ComboBox>(frm, "CmbLog").SelectedIndex = 2;
                Ctl<TextBox>(frm, "TxtDirectorioLog").Text = "logs";
                Ctl<ComboBox>(frm, "CmbCursorRecibidos").SelectedIndex = 2;
                Ctl<TextBox>(frm, "TxtUltimosComandos").Text = "7";
                Ctl<ComboBox>(frm, "CmbProxy").SelectedIndex = 2;
                Ctl<TextBox>(frm, "TxtProxyHost").Text = "127.0.0.1";
                Ctl<TextBox>(frm, "TxtProxyPuerto").Text = "8080";
                Ctl<CheckBox>(frm, "ChkConcatenar").Checked = true;
                Ctl<TextBox>(frm, "TxtConcatenar").Text = "+";
                Ctl<CheckBox>(frm, "ChkRepetir").Checked = true;
                Ctl<TextBox>(frm, "TxtRepetir").Text = "+";
                bool saved = false;
                // Guardar runs inside MudStandIn.WithModals, so any message box it opens is
                // handled instead of blocking the test.
                MudStandIn.WithModals(() => saved = (bool)Call(frm, "Guardar"));
                Assert.True(saved);

                COptions o = CRegistro.GetMudOption(id);
                Assert.False(o.EnableSounds);
                Assert.Equal(COptions.ScreenReaders.NVDA, o.ScreenReader);
                Assert.Equal(COptions.LogTypeEnum.PerGame, o.LogType);
                Assert.Equal(COptions.CursorPosition.KeepPosition, o.CursorPositionOnReceived);
                Assert.Equal(COptions.ProxyConfigType.Manual, o.ProxyType);
                Assert.Equal(8080, o.ProxyPort);
                Assert.True(o.UseCharacterConcat);

                CCharacter pepe = CRegistro.GetCharacter(CRegistro.GetCharacterId("pepe", id));
                COptions c = CRegistro.GetCharacterOptions(pepe.ID);
                // The character inherits the mud's log directory with its own name appended:
                // "logs" becomes "logs\pepe".
                Assert.Equal("logs\\pepe", c.LogDirectory);
                Assert.Equal(7, c.NumberOfLastCommands);
                Assert.Equal('+', c.CharacterConcat);
                // A form opened for the character shows the inherited values, not defaults.
                frm = new FrmOptions(pepe);
                Assert.False(Ctl<CheckBox>(frm, "ChkSonidos").Checked);
                Assert.Equal("127.0.0.1", Ctl<TextBox>(frm, "TxtProxyHost").Text);
            }
            finally
            {
                // Removes the mud, so a rerun starts from a clean store.
                CRegistro.DeleteMud(id);
            }
        }

        [Fact]
        public void FindSelectsTheMatchDownwardsAndUpwards()
        {
            RichTextBox txt = new RichTextBox();
            txt.Text = "Hola mundo, hola gente, HOLA";
            FrmFindTextBox frm = new FrmFindTextBox(txt);
            frm.TxtBuscar.Text = "hola";
            frm.ChkCaseSensitive.Checked = true;
            Assert.True((bool)Call(frm, "Buscar"));
            // With case sensitivity on, "Hola" at 0 does not match, and the first "hola" starts at
            // 12, 'h' being the thirteenth character.
            Assert.Equal(12, txt.SelectionStart);
            Assert.Equal(4, txt.SelectionLength);

            frm.ChkCaseSensitive.Checked = false;
            Assert.True((bool)Call(frm, "Buscar"));
            // The search continues past the current match; ignoring case, the next hit is "HOLA"
            // at 24.
            Assert.Equal(24, txt.SelectionStart);

            frm.RbArriba.Checked = true;
            Assert.True((bool)Call(frm, "Buscar"));
            // Searching upwards from 24 finds 12, then the capitalised "Hola" at 0. From there
            // nothing is left, so Buscar returns false.
            Assert.Equal(12, txt.SelectionStart);
            Assert.True((bool)Call(frm, "Buscar"));
            Assert.Equal(0, txt.SelectionStart);
            Assert.False((bool)Call(frm, "Buscar"));
        }
    }
}
