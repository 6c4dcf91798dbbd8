/*
 * Tests sending, reading, deleting and searching cell messages. Each test checks both the alerts
 * on screen and the messagens array of cell 0 in the backend. Lists show the newest message first,
 * so backend index 1 appears as row 0 and backend index 0 as row 1.
 */
using System.Linq;
using Xunit;

namespace Koi.Tests
{
    public class MensagensTests
    {
        [Fact]
        public void MensagemEnviadaChegaACelulaEAPaginaFecha()
        {
            using var celular = new Celular().Entra("colider", "senha5").NaCelula(0);
            Assert.Contains("== EnviaMessage", celular.Faz("tap ENVIAR MENSAGEM"));
            celular.Faz("type conteudo Culto especial sábado");
            Assert.Contains("ALERT Atenção! | Mensagem enviada com sucesso. | Ok", celular.Faz("tap ENVIAR"));
            Assert.Contains("== HubCelula2", celular.Faz("Ok"));
            // The sent message is appended at the end of the array with the sender's name and id,
            // and with _isNew set to true.
            var enviada = celular.Backend.Db["celulas"][0]["messagens"].AsArray().Last();
            Assert.Equal(("Culto especial sábado", "PAULA COLIDER", "u5", true),
                ((string)enviada["conteudo"], (string)enviada["escritoPor"], (string)enviada["_idEscritoPor"], (bool)enviada["_isNew"]));
        }

        [Fact]
        public void SemConexaoMensagemNaoEnviadaAvisa()
        {
            using var celular = new Celular().Entra("colider", "senha5").NaCelula(0);
            celular.Faz("tap ENVIAR MENSAGEM", "type conteudo Oi");
            // The connection is cut after the text is typed, so only the send itself fails.
            celular.SemConexao();
            Assert.Contains("ALERT Erro | Mensagem não enviada, Houve um problema tente novamente mais tarde. | Ok", celular.Faz("tap ENVIAR"));
        }

        [Fact]
        public void ExclusaoQueFalhaAvisaEAMensagemFica()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            celular.Faz("tap VER TODAS AS MENSAGENS");
            // This removes the message shown as row 1 after the list was loaded. Deleting row 1
            // then fails on the server, and the row stays on screen.
            celular.Backend.Db["celulas"][0]["messagens"].AsArray().RemoveAt(0);
            Assert.Contains("ALERT Falha | Erro ao excluir a mensagem porfavor tente mais tarde. | Ok", celular.Faz("menu MessageList 1 Excluir"));
            Assert.Contains("- 1: msgOpened.png | PAULA COLIDER | Lembrem do culto", celular.Faz("Ok", "show"));
            celular.SemConexao();
            // Offline, deleting row 0 from the hub list fails the same way, and that message keeps
            // its unread icon.
            Assert.Contains("ALERT Falha | Erro ao excluir a mensagem porfavor tente mais tarde. | Ok", celular.Faz("back", "menu MessageList 0 Excluir"));
            Assert.Contains("- 0: msgClosed.png | PAULA COLIDER", celular.Faz("Ok", "show"));
        }

        [Fact]
        public void LiderLeAMensagemEElaDeixaDeSerNova()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            var tela = celular.Faz("item MessageList 0");
            Assert.Contains("== ViewMessage", tela);
            // Row 0 opens the newest message, which is backend index 1.
            Assert.Contains("PAULA COLIDER\nNossa reunião desta semana será na casa da Rute\nEnviada em:\n", tela);
            Assert.Contains(new System.DateTime(2026, 12, 10, 8, 30, 0).ToString(), tela);
            // Reading as leader clears that message's _isNew flag in the backend.
            Assert.False((bool)celular.Backend.Db["celulas"][0]["messagens"][1]["_isNew"]);
        }

        [Fact]
        public void QuemNaoELiderLeSemMarcarComoLida()
        {
            using var celular = new Celular().Entra("colider", "senha5").NaCelula(0);
            Assert.Contains("== ViewMessage", celular.Faz("item MessageList 0"));
            // The co-leader reads the same message, and its flag stays true.
            Assert.True((bool)celular.Backend.Db["celulas"][0]["messagens"][1]["_isNew"]);
        }

        [Fact]
        public void TodasAsMensagensContaBuscaExcluiEAbre()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            var tela = celular.Faz("tap VER TODAS AS MENSAGENS");
            // Two messages in total, one of them still unread.
            Assert.Contains("Total de Mensagens:\n2\nNão lidas:\n1\n", tela);
            // A word from the middle of the sender's name finds nothing, while its first word in
            // lowercase finds the message.
            Assert.DoesNotContain("- 0:", celular.Faz("type Busque por remetente COLIDER", "show"));
            Assert.Contains("- 1: msgOpened.png | PAULA COLIDER | Lembrem do culto", celular.Faz("type Busque por remetente paula", "show"));
            // Clearing the search brings both rows back before row 1 is deleted. Only m2 then
            // remains in the backend.
            celular.Faz("type Busque por remetente ");
            Assert.Contains("ALERT Atenção | Mensagem excluida com sucesso | Ok", celular.Faz("menu MessageList 1 Excluir"));
            Assert.Equal(new[] { "m2" }, celular.Backend.Db["celulas"][0]["messagens"].AsArray().Select(m => (string)m["_id"]));
            Assert.Contains("== ViewMessage", celular.Faz("Ok", "item MessageList 0"));
        }
    }
}
