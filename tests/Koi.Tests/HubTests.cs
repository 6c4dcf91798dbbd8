/*
 * Drives the cell hub screen through a simulated phone and checks what each account and cell shows
 * and how its buttons behave. NoHub logs in, optionally edits the fake backend's data, then opens
 * a cell by index. Assertions then read either the rendered screen text or the backend database.
 * Each test disposes its phone through using, so no state carries between tests.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Koi.Models.Entidades;
using Xamarin.Forms;
using Xunit;

namespace Koi.Tests
{
    public class HubTests
    {
        /// <summary>
        /// The antes hook runs after login but before NaCelula, so any change it makes to backend
        /// data is already in place when the hub for that cell is built.
        /// </summary>
        static Celular NoHub(string user, string senha, int celula, Action<Celular> antes = null)
        {
            var celular = new Celular().Entra(user, senha);
            antes?.Invoke(celular);
            return celular.NaCelula(celula);
        }

        [Fact]
        public void HubMostraACelulaMensagensGraficoEPresencaPorReuniao()
        {
            using var celular = NoHub("lider", "senha4", 0);
            // Every fragment must appear somewhere in the screen text. The presence row for the
            // member carries one icon per meeting, in the same order as the chart's four dates.
            foreach (var texto in new[] { "img capa: capaDef.png", "img Logo: logoDef.png", "CELULA BETEL", "Quartas às 20h na casa do Carlos", "PEDRO LIDER", "CARLOS ANFITRIAO", "PAULA COLIDER",
                "- 0: msgClosed.png | PAULA COLIDER | Nossa reunião de... | Nova Mensagem\n- 1: msgOpened.png | PAULA COLIDER | Lembrem do culto\n", "chart Presença na Célula: 18/11=2 25/11=2 2/12=3 9/12=2", "{pickerOpitions: Célula}\n- 0: JOAO MEMBRO | iconeskoiappSIM.png | iconeskoiappSIM.png | iconeskoiappSIM.png | iconeskoiappNAO.png\n" })
                Assert.Contains(texto, celular.Tela);
            // The leader account gets no send-message button; compare
            // EnviarMensagemSoParaQuemNaoELider, where the co-leader does.
            Assert.DoesNotContain("(ENVIAR MENSAGEM)", celular.Tela);
            // Picking option index 2 switches the presence list from Célula to Treinamento, and
            // the rows then show that kind's icons.
            var tela = celular.Faz("pick pickerOpitions 2", "show");
            Assert.Null(celular.Phone.OnScreen<ListView>("ListCelulas"));
            Assert.Contains("{pickerOpitions: Treinamento}\n- 0: JOAO MEMBRO | iconeskoiappNAO.png | iconeskoiappSIM.png | iconeskoiappSIM.png | iconeskoiappSIM.png\n- 1: LUCAS MEMBRO | ", tela);
        }

        [Fact]
        public void EnviarMensagemSoParaQuemNaoELider()
        {
            using var celular = NoHub("colider", "senha5", 0);
            Assert.Contains("(ENVIAR MENSAGEM)", celular.Tela);
        }

        [Fact]
        public void SemanasQueFaltamSaoPreenchidasAPartirDaPrimeiraData()
        {
            // Cell index 1 has a single dated meeting, so the chart shows it first with 1 present.
            // It then adds three padded points at today plus 7, 14 and 21 days, each with 0.
            using var celular = NoHub("lider", "senha4", 1);
            var hoje = DateTime.Today;
            Assert.Contains($"chart Presença na Célula: 12/12=1 {hoje.AddDays(7):d/M}=0 {hoje.AddDays(14):d/M}=0 {hoje.AddDays(21):d/M}=0", celular.Tela);
            // The one member's frequency has an entry per chart date. Only the recorded meeting
            // has an icon; the padded dates carry an empty string.
            var tiago = celular.Linhas<ModelMembroGrafico>("ListCelulas").Single();
            Assert.Equal(new[] { "iconeskoiappSIM.png", "", "", "" }, tiago.frequencia.Select(f => f.celula.presencaImgUri));
        }

        [Fact]
        public void SemRelatorioEntregueAsDatasPartemDeHoje()
        {
            // With relatorioEntrege set false on the sixth report before the hub loads, the chart
            // no longer starts at the recorded date. All four points are today plus 0, 7, 14 and
            // 21 days, each with 0.
            using var celular = NoHub("lider", "senha4", 1, c => c.Backend.Db["relatorios"][5]["relatorioEntrege"] = false);
            var hoje = DateTime.Today;
            Assert.Contains($"chart Presença na Célula: {hoje:d/M}=0 {hoje.AddDays(7):d/M}=0 {hoje.AddDays(14):d/M}=0 {hoje.AddDays(21):d/M}=0", celular.Tela);
        }

        [Fact]
        public void PreviaCortaMensagensDeMaisDeVinteLetras()
        {
            using var celular = NoHub("lider", "senha4", 1, c =>
            {
                // Two messages of 20 and 21 characters are appended to cell index 1 with the same
                // date.
                foreach (var conteudo in new[] { "12345678901234567890", "123456789012345678901" })
                    c.Backend.Db["celulas"][1]["messagens"].AsArray().Add(new JsonObject { ["_id"] = conteudo, ["_isNew"] = false, ["escritoPor"] = "ANA", ["dt_cad"] = "2026-12-01T00:00:00", ["conteudo"] = conteudo });
            });
            // The message appended second is listed first. Its 21 characters are cut to the first
            // 16 plus "...", while the 20-character text is kept whole.
            Assert.Equal(new[] { "- 0: msgOpened.png | ANA | 1234567890123456...", "- 1: msgOpened.png | ANA | 12345678901234567890" }, Celular.LinhasDaTela(celular.Tela).Take(2));
        }

        [Fact]
        public void PalavraDaCelulaAbreOEnderecoDoServidor()
        {
            using var celular = NoHub("lider", "senha4", 0);
            // The first tap only raises the alert; the OPEN of the cell's document address comes
            // when Ok is answered.
            Assert.Contains("ALERT Palavra da célula | A palavra da célula será baixada para seu celular | Ok", celular.Faz("tap PALAVRA DA CÉLULA"));
            Assert.Contains("OPEN https://storage.example/palavras/bom-pastor.pdf", celular.Faz("Ok"));
        }

        [Fact]
        public void SemPalavraDizPorQue()
        {
            using var celular = NoHub("lider", "senha4", 1);
            // Cell index 1 has no word, so the same tap gives the failure alert instead.
            Assert.Contains("ALERT Falha ao baixar a palavra! | Esta célula ainda não recebeu a palavra | Ok", celular.Faz("tap PALAVRA DA CÉLULA"));
        }

        [Fact]
        public void ExcluirMensagemDoHub()
        {
            using var celular = NoHub("lider", "senha4", 0);
            // Deleting row 0 through its context menu removes that message from the backend.
            Assert.Contains("ALERT Atenção! | Mensagem excluída com sucesso. | Ok", celular.Faz("menu MessageList 0 Excluir"));
            // After Ok the list is rebuilt, and the remaining message moves up to row 0.
            Assert.Equal(new[] { "- 0: msgOpened.png | PAULA COLIDER | Lembrem do culto" }, Celular.LinhasDaTela(celular.Faz("Ok", "show")).Take(1));
            Assert.Equal(new[] { "m1" }, celular.Backend.Db["celulas"][0]["messagens"].AsArray().Select(m => (string)m["_id"]));
        }

        [Fact]
        public void SetimoToqueMostraOsCreditos()
        {
            using var celular = NoHub("lider", "senha4", 0);
            // Six taps on Name raise no alert; the seventh shows the credits, so the count that
            // triggers them is seven.
            Assert.DoesNotContain("ALERT", celular.Faz(Enumerable.Repeat("tap Name", 6).ToArray()));
            Assert.Contains("ALERT 1200 SN | Agradecemos primeiramente a Deus", celular.Faz("tap Name"));
        }
    }
}
