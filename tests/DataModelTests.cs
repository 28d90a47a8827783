/*
 * Exercises CRegistro's store for muds, characters, options, aliases, paths and movements, and
 * CMessageCollection's lookup by character index. It also covers the .oxf round trip: a filled mud
 * or character is written with WriteToXmlFile, deleted, then rebuilt by CMud.AddMudFromXmlFile or
 * CCharacter.AddCharacterFromXmlFile. NewMud and NewCharacter create records under GUID-based
 * names and return the ids every other call takes. FillCharacter and CheckImported form a pair
 * that writes and then verifies the same values. Every test deletes its mud with DeleteMud(id,
 * true) in a finally block, which also removes its characters.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace omnimud.Tests
{
    /// <summary>
    /// Muds, characters, options, aliases, paths and movements stored through CRegistro, and the
    /// .oxf export and import of muds and characters. Names are unique and everything is removed.
    /// </summary>
    public class DataModelTests
    {
        /// <summary>
        /// Short names for the two levels that AddMovement, GetMovement, ModifyMovement and
        /// RemoveMovement take, marking an id as a mud's or a character's.
        /// </summary>
        const CRegistro.MovementDeepLevel MUD = CRegistro.MovementDeepLevel.Mud, PJ = CRegistro.MovementDeepLevel.Character;

        static string NewMud(out string name)
        {
            // A "t" followed by a 32-digit GUID keeps the name unique across runs and tests.
            name = "t" + Guid.NewGuid().ToString("N");
            Assert.True(CRegistro.AddMud(name, "127.0.0.1", 4000, "save", "quit", "", ""));
            return CRegistro.GetMudId(name);
        }

        /// <summary>
        /// Adds a character to the given mud, asserts the add succeeded, and returns its id as
        /// GetCharacterId resolves it by name and mud.
        /// </summary>
        static string NewCharacter(string mud, string name, string password)
        {
            Assert.True(CRegistro.AddCharacter(name, password, mud));
            return CRegistro.GetCharacterId(name, mud);
        }

        [Fact]
        public void MudsAndCharactersAreAddedReadAndDeleted()
        {
            string mud = NewMud(out string name);
            try
            {
                Assert.Equal(4000, CRegistro.GetMud(mud).Port);
                // AddMud returns false for a name that is already taken, even with another port.
                Assert.False(CRegistro.AddMud(name, "127.0.0.1", 23, "", "", "", ""));
                string ana = NewCharacter(mud, "ana", ""), bea = NewCharacter(mud, "bea", "");
                // The same character name in the same mud is refused.
                Assert.False(CRegistro.AddCharacter("ana", "", mud));
                Assert.Equal(2, CRegistro.GetCharacters(mud).Count);
                Assert.True(CRegistro.SetDefaultCharacter(mud, ana));
                Assert.Equal(ana, CRegistro.GetDefaultCharacter(mud));
                Assert.True(CRegistro.DeleteCharacter(ana));
                Assert.Null(CRegistro.GetCharacter(ana));
                // Deleting an id that is already gone returns false rather than throwing.
                Assert.False(CRegistro.DeleteCharacter(ana));
                // Here the name-and-mud overload returns false for a character that does not
                // exist.
                Assert.False(CRegistro.DeleteCharacter("nadie", mud));
                // Once the default character ana is deleted, the only remaining character, bea, is
                // reported as the mud's default.
                Assert.Equal(bea, CRegistro.GetDefaultCharacter(mud));
                // DeleteMud with true removes the mud and its characters: both lookups below
                // return null.
                Assert.True(CRegistro.DeleteMud(mud, true));
                Assert.Null(CRegistro.GetMud(mud));
                Assert.Null(CRegistro.GetCharacter(bea));
            }
            finally { CRegistro.DeleteMud(mud, true); }
        }

        [Fact]
        public void PasswordIsStoredEncrypted()
        {
            string mud = NewMud(out _);
            try
            {
                string pj = NewCharacter(mud, "pj", "secreto");
                // Reads the raw stored value under the character's key "characters\" plus its id.
                string stored = CRegistro.GetSetting("characters\\" + pj, "password");
                Assert.NotEmpty(stored);
                Assert.DoesNotContain("secreto", stored);
                // The stored value differs from the plain text, yet GetCharacter hands the
                // original password back.
                Assert.Equal("secreto", CRegistro.GetCharacter(pj).Password);
            }
            finally { CRegistro.DeleteMud(mud, true); }
        }

        [Fact]
        public void OptionsAreSavedPerLevelAndInherited()
        {
            // Keeps the raw global Options value so that the finally block can write it back,
            // since SetGlobalOptions changes state shared by every mud.
            string mud = NewMud(out string name), saved = CRegistro.GetSetting("", "Options");
            try
            {
                string pj = NewCharacter(mud, "pj", "");
                Assert.True(CRegistro.SetGlobalOptions(new COptions { LogDirectory = "C:\\logs", NumberOfLastCommands = 5,
                    ProxyHost = "127.0.0.1", CharacterRepeat = '*', ScreenReader = COptions.ScreenReaders.NVDA }));
                COptions o = CRegistro.GetCharacterOptions(pj);
                // A character's log directory is the inherited directory followed by the mud name
                // and the character name, for example C:\logs plus name plus pj.
                Assert.Equal("C:\\logs\\" + name + "\\pj", o.LogDirectory);
                Assert.Equal(5, o.NumberOfLastCommands);
                Assert.Equal("127.0.0.1", o.ProxyHost);
                Assert.Equal('*', o.CharacterRepeat);
                Assert.Equal(COptions.ScreenReaders.NVDA, o.ScreenReader);
                // Options read for a character report the Character level, even when every value
                // came from the global level.
                Assert.Equal(COptions.OptionsLevels.Character, o.OptionLevel);
                Assert.True(CRegistro.SetMudOptions(new COptions { LogDirectory = "D:\\m", NumberOfLastCommands = 6 }, mud));
                // Mud options take precedence over global ones: the mud's D:\m replaces C:\logs,
                // and only \pj is appended.
                Assert.Equal("D:\\m\\pj", CRegistro.GetCharacterOptions(pj).LogDirectory);
                Assert.True(CRegistro.SetCharacterOptions(new COptions { LogDirectory = "E:\\c", NumberOfLastCommands = 7 }, pj));
                Assert.Equal(7, CRegistro.GetCharacterOptions(pj).NumberOfLastCommands);
                // Each level keeps its own value after character options are saved: 7 for the
                // character, 6 for the mud, 5 globally.
                Assert.Equal(6, CRegistro.GetMudOption(mud).NumberOfLastCommands);
                Assert.Equal(5, CRegistro.GetGlobalOptions().NumberOfLastCommands);
            }
            finally
            {
                // Writes back the raw value saved at the start, restoring the global options that
                // other tests read.
                CRegistro.SaveSetting("", "Options", saved);
                CRegistro.DeleteMud(mud, true);
            }
        }

        [Fact]
        public void AliasesRoundTripInCommandOrder()
        {
            string mud = NewMud(out _);
            try
            {
                string pj = NewCharacter(mud, "pj", "");
                Assert.Null(CRegistro.GetAlias(pj, "s"));
                // A mud with no paths yields null for the 'n' dictionary.
                Assert.Null(CRegistro.GetPathDictionary(mud, 'n'));
                Assert.True(CRegistro.AddAlias(new CAlias("s", "sur"), pj));
                Assert.True(CRegistro.AddAlias(new CAlias("n", "norte"), pj));
                // A second alias with an existing command is refused, and the first one's action
                // stays.
                Assert.False(CRegistro.AddAlias(new CAlias("n", "otro"), pj));
                CAliasCollection al = CRegistro.GetAliases(pj);
                // Although "s" was added first, GetAliases lists "n" ahead of it, sorted by
                // command.
                Assert.Equal("n", al[0].Command);
                Assert.Equal("sur", al[1].Action);
                Assert.True(CRegistro.ModifyAlias("n", "al norte", pj));
                Assert.Equal("al norte", CRegistro.GetAlias(pj, "n").Action);
                Assert.True(CRegistro.RemoveAlias("s", pj));
                Assert.Null(CRegistro.GetAlias(pj, "s"));
            }
            finally { CRegistro.DeleteMud(mud, true); }
        }

        [Fact]
        public void MessageIsFoundFromAnyWrapLine()
        {
            // Five messages start at 0, 5, 10, 15 and 20 and each ends two characters later, so
            // 3–4, 8–9 and so on lie between messages.
            CMessageCollection col = new CMessageCollection();
            foreach (int start in new[] { 0, 5, 10, 15, 20 })
                col.Add(new CMessage(DateTime.Now, "m" + start, start, start + 2));
            // Far above a small wrap line, and in the gap between two messages past the last line.
            Assert.Equal("m20", col.GetMessageFromCharIndex(21, 1).Message);
            CMessage gap = col[0];
            // The lookup runs on a background thread so that a call which never returns makes Join
            // fail after 5000 ms without blocking the run. gap starts non-null, so the Null check
            // proves the call returned null.
            System.Threading.Thread look = new System.Threading.Thread(() => gap = col.GetMessageFromCharIndex(4, 9)) { IsBackground = true };
            look.Start();
            Assert.True(look.Join(5000));
            Assert.Null(gap);
        }

        [Fact]
        public void AliasFileWithoutAliasesRootIsRefused()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Well-formed XML whose root element is not the one aliases use.
                File.WriteAllText(file, "<paths/>");
                Assert.Throws<XmlInvalidAliasException>(() => new CAliasCollection().ImportFromXml(file));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void PathsAndMovementsRoundTrip()
        {
            string mud = NewMud(out _);
            try
            {
                string pj = NewCharacter(mud, "pj", "");
                Assert.True(CRegistro.AddPath(new CPath("casa", "2ne"), pj));
                Assert.True(CRegistro.ModifyPath(pj, "casa", "hogar", "3s"));
                // After renaming, the path is found only under its new name.
                Assert.Null(CRegistro.GetPath(pj, "casa"));
                Assert.Equal("3s", CRegistro.GetPath(pj, "hogar").Path);
                Assert.True(CRegistro.RemovePath(pj, "hogar"));
                Assert.Null(CRegistro.GetPath(pj, "hogar"));
                Assert.True(CRegistro.AddMovement(new CMovement(Keys.NumPad8, "norte"), mud, MUD));
                Assert.True(CRegistro.AddMovement(new CMovement(Keys.NumPad2, "sur"), pj, PJ));
                // The mud-level NumPad8 movement is not returned when asking at the character
                // level, so each level is looked up on its own.
                Assert.Null(CRegistro.GetMovement(pj, PJ, Keys.NumPad8));
                Assert.True(CRegistro.ModifyMovement(pj, PJ, Keys.NumPad2, "s"));
                Assert.Equal("s", CRegistro.GetMovement(pj, PJ, Keys.NumPad2).Direction);
                Assert.True(CRegistro.RemoveMovement(mud, MUD, Keys.NumPad8));
                Assert.Null(CRegistro.GetMovement(mud, MUD, Keys.NumPad8));
            }
            finally { CRegistro.DeleteMud(mud, true); }
        }

        /// <summary>
        /// Stores one alias, trigger, path and movement for a character named pj with password
        /// "clave", plus character and mud options. CheckImported later expects exactly these
        /// values.
        /// </summary>
        static string FillCharacter(string mud)
        {
            string pj = NewCharacter(mud, "pj", "clave");
            Assert.True(CRegistro.AddAlias(new CAlias("n", "norte"), pj));
            Assert.True(CRegistro.AddTrigger(new CTrigger("t1", "hola", "saludar", null, CTrigger.TriggerAction.SendCommand, "g1"), pj));
            Assert.True(CRegistro.AddPath(new CPath("casa", "2ne"), pj));
            Assert.True(CRegistro.AddMovement(new CMovement(Keys.NumPad8, "norte"), pj, PJ));
            Assert.True(CRegistro.SetCharacterOptions(new COptions { LogDirectory = "logs", NumberOfLastCommands = 7 }, pj));
            Assert.True(CRegistro.SetMudOptions(new COptions { LogDirectory = "logs", CharacterConcat = '&' }, mud));
            return pj;
        }

        /// <summary>
        /// Finds the mud and the character again by name, because they are looked up only after
        /// import and the checks must not depend on the old ids.
        /// </summary>
        static void CheckImported(string name)
        {
            string mud = CRegistro.GetMudId(name), pj = CRegistro.GetCharacterId("pj", mud);
            Assert.Equal('&', CRegistro.GetMudOption(mud).CharacterConcat);
            Assert.Equal("clave", CRegistro.GetCharacter(pj).Password);
            Assert.Equal("norte", CRegistro.GetAlias(pj, "n").Action);
            Assert.Equal("saludar", CRegistro.GetTrigger("t1", pj).Action);
            Assert.Equal("2ne", CRegistro.GetPath(pj, "casa").Path);
            Assert.Equal("norte", CRegistro.GetMovement(pj, PJ, Keys.NumPad8).Direction);
            Assert.Equal(7, CRegistro.GetCharacterOptions(pj).NumberOfLastCommands);
        }

        [Fact]
        public void MudExportedWithCharactersImportsBack()
        {
            string mud = NewMud(out string name), file = Path.GetTempFileName();
            try
            {
                FillCharacter(mud);
                // Adds bea and makes her the default, so the export also has to carry which
                // character is the default.
                Assert.True(CRegistro.SetDefaultCharacter(mud, NewCharacter(mud, "bea", "")));
                CRegistro.GetMud(mud).WriteToXmlFile(file, true);
                // The mud and all its characters are deleted before import, so everything
                // CheckImported finds must come from the file.
                Assert.True(CRegistro.DeleteMud(mud, true));
                CMud.AddMudFromXmlFile(file);
                CheckImported(name);
                // The imported mud is read again by name, because the id captured earlier belonged
                // to the deleted mud.
                mud = CRegistro.GetMudId(name);
                Assert.Equal(CRegistro.GetCharacterId("bea", mud), CRegistro.GetDefaultCharacter(mud));
            }
            finally
            {
                // Resolves the id by name, so the imported mud is removed even when the assertions
                // fail.
                CRegistro.DeleteMud(CRegistro.GetMudId(name), true);
                File.Delete(file);
            }
        }

        [Fact]
        public void CharacterExportedWithItsMudImportsBack()
        {
            string mud = NewMud(out string name), file = Path.GetTempFileName();
            try
            {
                CRegistro.GetCharacter(FillCharacter(mud)).WriteToXmlFile(file, true);
                Assert.True(CRegistro.DeleteMud(mud, true));
                // Importing a character file alone brings back its mud as well: CheckImported
                // finds the mud by name and the '&' mud option.
                CCharacter.AddCharacterFromXmlFile(file);
                CheckImported(name);
            }
            finally
            {
                CRegistro.DeleteMud(CRegistro.GetMudId(name), true);
                File.Delete(file);
            }
        }
    }
}
