/*
 * Tests the reports tab: the pending list with status, search and refresh, and filling cell 0's
 * report. It checks that every absence needs a justification before sending, the status icon
 * legend, offer formatting, saving drafts, the back prompt, and visitors after a reload.
 * NoRelatorio logs in and opens the first report, and MarcaPresencas sets member presence row by
 * row. Assertions read the screen and the rel5 report in the backend.
 */
using System.Linq;
using Xunit;

namespace Koi.Tests
{
    public class RelatoriosTests
    {
        static Celular NoRelatorio()
        {
            var celular = new Celular().Entra("lider", "senha4");
            celular.Faz("tab 1", "item ListCelulas 0");
            return celular;
        }

        // Marks every member present at every meeting, but for one kind (1 to 4) of the first member.
        static void MarcaPresencas(Celular celular, string falta = null)
        {
            // Walks member rows 0 to 2. Each opens a member page where every tap marks one kind
            // present, and SALVAR MEMBRO then Ok returns to the report.
            for (int i = 0; i < 3; i++)
            {
                celular.Faz($"item ListMembrosCelula {i}");
                // The kind given as falta is skipped only for row 0; with falta null, every kind
                // is tapped for every row.
                foreach (var tipo in new[] { "foiCelula", "foiDisci", "foiTadel", "foiCelebracao" })
                    if (i > 0 || tipo != falta)
                        celular.Faz("tap " + tipo);
                celular.Faz("tap SALVAR MEMBRO", "Ok");
            }
        }

        [Fact]
        public void PendentesMostramOStatusBuscamAtualizamEAbremOFormulario()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            var tela = celular.Faz("tab 1");
            // The first cell's report 5 is pending, and the second cell's report 1 is delivered.
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL | Relatório nº | 5 | Relatório não Entregue | relatorioNaoEnviadoIcon.png\n- 1: defaultImgMinhaCelula.png | CELULA SIAO | Relatório nº | 1 | Relatório Entregue | relatorioEnviadoIcon.png", tela);
            // Searching a later word of the name finds nothing, while "celula s" keeps the second
            // cell and drops the first. Here only text matching the start of the name, in any
            // case, finds a row.
            Assert.Empty(Celular.LinhasDaTela(celular.Faz("type Busque por uma célula SIAO", "show")));
            Assert.DoesNotContain("BETEL", celular.Faz("type Busque por uma célula celula s", "show"));
            // The flag is changed straight in the backend. Clearing the search and refreshing the
            // list then shows report 5 as delivered.
            celular.Item("relatorios", "rel5")["relatorioEntrege"] = true;
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL | Relatório nº | 5 | Relatório Entregue | relatorioEnviadoIcon.png", celular.Faz("type Busque por uma célula ", "refresh ListCelulas", "show"));
            Assert.Contains("== RelatorioToPreencher", celular.Faz("item ListCelulas 0"));
        }

        [Fact]
        public void RelatorioPreenchidoEJustificadoEEntregue()
        {
            using var celular = NoRelatorio();
            // The form starts with houveCelula on, supervision off and the offer at 0,00.
            Assert.Contains("CELULA BETEL\nRelatório nº\n5\nCongregação:\nIGREJA CENTRAL\nRede:\nREDE JOVEM\nData:\n16/12/2026\nHouve célula?\nSim\n<houveCelula: on>\nFoi supervisionada?\nNão\n<foiSupervisionado: off>\nOferta R$\n[quantiaOferta: 0,00]", celular.Tela);
            Assert.Contains("Foi supervisionada?\nSim\n<foiSupervisionado: on>\n[supervisonadoPor: ]", celular.Faz("tap foiSupervisionado", "show"));
            celular.Faz("type supervisonadoPor ANA REDE", "type quantiaOferta 25");
            // The second add in a row makes no new row, so the later delete of row 1 removes the
            // second visitor and only the first is sent.
            celular.Faz("type NomeVisitante ana visita", "type TelefoneVisitante 1199", "tap ADICIONAR VISITANTE", "tap ADICIONAR VISITANTE");
            celular.Faz("type NomeVisitante bia", "tap ADICIONAR VISITANTE", "menu ListaVisitantes 1 Excluir");
            celular.Faz("item ListMembrosCelula 0");
            // Tapping member 0's discipleship image opens the justification modal, and the reason
            // saved there lets that absence pass.
            Assert.Contains("== JustificativaModal \"\"\nJustifique a falta de\nJOAO MEMBRO\n[justificativa: ]", celular.Faz("tap foiDisciImg"));
            celular.Faz("type justificativa Doente");
            Assert.Contains("== RelatorioToPreencher", celular.Faz("tap SALVAR JUSTIFICATIVA"));
            // Discipleship stays untapped for member 0, so it is an absence covered by the
            // justification.
            MarcaPresencas(celular, "foiDisci");
            // Picker option 1 chooses the second member as treasurer, stored as mb2.
            var tela = celular.Faz("pick tesoureiro 1", "show");
            Assert.Contains("<foiSupervisionado: on>\n[supervisonadoPor: ANA REDE]\nOferta R$\n[quantiaOferta: 25,00]\nTesoureiro\n{tesoureiro: LUCAS MEMBRO}", tela);
            Assert.Contains("- 0: ANA VISITA | 1199\n", tela);
            Assert.Contains("ALERT Envio de relatório | Relatório Enviado com sucesso | ok", celular.Faz("tap ENVIAR RELATÓRIO"));
            Assert.Contains("== RelatorioCelulaPreenche", celular.Faz("ok"));
            var rel = celular.Item("relatorios", "rel5");
            // An offer typed as 25 is stored as the text "25.00", and the visitor's name is stored
            // uppercased.
            Assert.Equal((true, true, "ANA REDE", "25.00", "mb2"), ((bool)rel["relatorioEntrege"], (bool)rel["supervisonada"], (string)rel["nm_supervisionadoPor"], (string)rel["oferta"], (string)rel["_id_Tesoureiro"]));
            Assert.Equal(new[] { "ANA VISITA" }, rel["visitantes"].AsArray().Select(v => (string)v["nm_Visitante"]));
            Assert.Equal((false, "Doente"), ((bool)rel["membros"][0]["discipulado"]["presenca"], (string)rel["membros"][0]["discipulado"]["motivo"]));
            Assert.True((bool)rel["membros"][0]["celebracao"]["presenca"]);
        }

        [Theory]
        [InlineData("foiCelula", "Ausência na Célula")]
        [InlineData("foiDisci", "Ausência no Discipulado")]
        [InlineData("foiTadel", "Ausência no Treinamento")]
        [InlineData("foiCelebracao", "Ausência na Celebração")]
        public void EnvioRecusaFaltaSemJustificativa(string falta, string alerta)
        {
            // Leaving any single kind unmarked for member 0 without a justification blocks
            // sending. The alert names the kind and the member, and the report stays undelivered.
            using var celular = NoRelatorio();
            MarcaPresencas(celular, falta);
            Assert.Contains($"ALERT Problemas ao enviar o relatório | {alerta} pelo membro JOAO MEMBRO não justificada.", celular.Faz("tap ENVIAR RELATÓRIO"));
            Assert.False((bool)celular.Item("relatorios", "rel5")["relatorioEntrege"]);
        }

        [Fact]
        public void LegendasDistinguemPresencaFaltaJustificadaENaoJustificada()
        {
            using var celular = NoRelatorio();
            // Member 0 gets a justified discipleship, cell tapped as present, and training and
            // celebration left unmarked, so the row shows the Presenca, J, NJ and NJ icons.
            var tela = celular.Faz("item ListMembrosCelula 0", "tap foiDisciImg", "type justificativa Viagem", "tap SALVAR JUSTIFICATIVA", "tap foiCelula", "tap SALVAR MEMBRO", "Ok", "show");
            Assert.Contains("- 0: JOAO MEMBRO | relatorioCelulaPresenca.png | relatorioDisciJ.png | relatorioTadelNJ.png | relatorioCelebracaoNJ.png\n", tela);
        }

        [Fact]
        public void OfertaSemCentavosGanhaVirgulaZeroZero()
        {
            using var celular = NoRelatorio();
            // A whole number gains ",00", while a value already holding a comma is kept as typed.
            Assert.Contains("[quantiaOferta: 25,00]", celular.Faz("type quantiaOferta 25", "show"));
            Assert.Contains("[quantiaOferta: 25,5]", celular.Faz("type quantiaOferta 25,5", "show"));
        }

        [Fact]
        public void SalvarGuardaORascunhoComOMotivoDeNaoHaverCelula()
        {
            using var celular = NoRelatorio();
            // Turning houveCelula off reveals the field for the reason.
            Assert.Contains("Houve célula?\nNão\n<houveCelula: off>\nPor que não houve célula?\n[justHouveCelula: ]", celular.Faz("tap houveCelula", "show"));
            celular.Faz("type justHouveCelula Feriado", "type quantiaOferta 10");
            // Saving keeps the report undelivered while storing no meeting, the reason, and the
            // offer as "10.00".
            Assert.Contains("ALERT Salvar relatório | Relatório salvo com sucesso | ok", celular.Faz("tap SALVAR E VOLTAR"));
            var rel = celular.Item("relatorios", "rel5");
            Assert.Equal((false, false, "Feriado", "10.00"), ((bool)rel["relatorioEntrege"], (bool)rel["ocorreuCelula"], (string)rel["motivoNaoOcorreuCelula"], (string)rel["oferta"]));
        }

        [Fact]
        public void VoltarPerguntaSeSalva()
        {
            using var celular = NoRelatorio();
            celular.Faz("type quantiaOferta 15");
            // Back with unsaved changes shows the prompt and stays on the form.
            var tela = celular.Faz("back");
            Assert.Contains("ALERT Atenção | Deseja salvar o relatório antes de voltar? | Sim, Não", tela);
            Assert.DoesNotContain("== RelatorioCelulaPreenche", tela);
            Assert.Contains("ALERT Salvar relatório | Relatório salvo com sucesso | ok", celular.Faz("Sim"));
            Assert.Equal("15.00", (string)celular.Item("relatorios", "rel5")["oferta"]);
            Assert.Contains("== RelatorioCelulaPreenche", celular.Faz("ok"));
            // Answering Não leaves without saving, so the 30 is dropped and the backend keeps
            // 15.00.
            celular.Faz("item ListCelulas 0", "type quantiaOferta 30", "back");
            Assert.Contains("== RelatorioCelulaPreenche", celular.Faz("Não"));
            Assert.Equal("15.00", (string)celular.Item("relatorios", "rel5")["oferta"]);
        }

        [Fact]
        public void VisitantesNaoSeRepetemQuandoORelatorioRecarrega()
        {
            // The seed filter puts one visitor into the stored report before start.
            using var celular = new Celular(seed => seed.Replace("\"oferta\": \"0\", \"membros\": [], \"visitantes\": []", "\"oferta\": \"0\", \"membros\": [], \"visitantes\": [{ \"nm_Visitante\": \"ANA\", \"tel_Visitante\": \"1199\" }]")).Entra("lider", "senha4");
            celular.Faz("tab 1", "item ListCelulas 0");
            // Going to the profile and back through Voltar makes the report load again; the stored
            // visitor must still appear in exactly one row.
            Assert.Contains("== RelatorioToPreencher", celular.Faz("tap perfilPage.png", "Perfil", "tap Voltar"));
            var tela = celular.Faz("show");
            Assert.Single(Celular.LinhasDaTela(tela), l => l.EndsWith("ANA | 1199"));
        }
    }
}
