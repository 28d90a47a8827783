/*
 * Checks the Mundo-MOO message rule: ProcessMessage returns each recognised line unchanged and
 * null for anything else. One test feeds every accepted format; the other feeds near misses such
 * as a missing final period or a leading space, along with null and empty input. The assembly
 * attribute turns off parallel test execution for every class in the test assembly.
 */
using MundoMooRules;
using Xunit;

// Todas las pruebas comparten el registro de Mono, que CRegistro recorre entero: una a una.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace omnimud.Tests
{
    public class MundoMooRuleTests
    {
        [Fact]
        public void EachFormatIsAMessage()
        {
            string[] lines = new string[]
            {
                "[Mundo-MOO: Pepe se ha conectado]",
                "[Mundo-MOO: Pepe se ha desconectado]",
                "Dices: hola",
                "Pepe dice: hola",
                "[CHAT] Pepe: hola",
                "[CHAT: Pepe saluda]",
                "Pepe te transmite, hola",
                "Transmites a Pepe, hola",
                "Susurras a Pepe: hola.",
                "Pepe te susurra: hola.",
                "[INFO: reinicio en cinco minutos]",
                "[EVENTO: fiesta en la plaza]"
            };
            // A fresh rule per test; only its Name and ProcessMessage are used.
            MundoMooRule rule = new MundoMooRule();

            Assert.Equal("Mundo-MOO", rule.Name);
            foreach (string line in lines)
                Assert.Equal(line, rule.ProcessMessage(line));
        }

        [Fact]
        public void OtherLinesAreNotMessages()
        {
            MundoMooRule rule = new MundoMooRule();

            Assert.Null(rule.ProcessMessage(null));
            Assert.Null(rule.ProcessMessage(""));
            // The whisper formats need a closing period, so the same lines without one are
            // rejected.
            Assert.Null(rule.ProcessMessage("Susurras a Pepe: hola"));
            Assert.Null(rule.ProcessMessage("Pepe te susurra: hola"));
            // A speaker name of two words does not fit the "dice:" format.
            Assert.Null(rule.ProcessMessage("Pepe Luis dice: hola"));
            // A single leading space is enough to reject a bracketed notice.
            Assert.Null(rule.ProcessMessage(" [INFO: algo]"));
            Assert.Null(rule.ProcessMessage("Ves una puerta al norte."));
        }
    }
}
