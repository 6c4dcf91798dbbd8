/*
 * Opens pages by constructing them through Abre instead of navigating to them, and checks each
 * page's title and content. It also checks that one page's button leads on to the filling page.
 * The last step builds the word page again after SemConexao, to get its failure alert.
 */
using Xunit;

namespace Koi.Tests
{
    public class PaginasAvulsasTests
    {
        [Fact]
        public void PaginasQueNadaAbreFuncionamQuandoConstruidas()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            Assert.Contains("== RelatorioHome \"Relatórios\"\n(PREENCHER RELATÓRIOS)", celular.Abre(() => new RelatorioHome()));
            Assert.Contains("== RelatorioCelulaPreenche", celular.Faz("tap PREENCHER RELATÓRIOS"));
            // The word page takes the cell id and lists its steps as rows on the resulting screen.
            Assert.Contains("Tema:\nO Bom Pastor\nPalavra enviada dia: \n", celular.Abre(() => new Views.Celula.facilitacaodapalavra("c1")));
            Assert.Contains("- 0: Leitura | João 10:11-18\n- 1: Reflexão | Quem é o nosso pastor?", celular.Tela);
            // The test chart has four points; only the last value is fixed at 3, while the dates
            // may vary.
            Assert.Matches(@"chart Presença na Célula: (\d+/\d+=\d+ ){3}\d+/\d+=3", celular.Abre(() => new Views.TesteGraficos()));
            Assert.Contains("== Home \"Home\"\nBem-vindo ao Koi", celular.Abre(() => new Home()));
            Assert.Contains("== KoiPage \"\"\nBem-vindo ao Koi", celular.Abre(() => new KoiPage()));
            Assert.Contains("== ContatoPage \"CRIE UMA CONTA\"\nJunte-se ao Koi", celular.Abre(() => new Views.Login.ContatoPage()));
            Assert.Contains("== HubCelula \"\"", celular.Abre(() => new HubCelula()));
            celular.SemConexao();
            Assert.Contains("ALERT Falha ao carregar a palavra! | Verifique sua conexão com a internet. | Ok", celular.Abre(() => new Views.Celula.facilitacaodapalavra("c1")));
        }
    }
}
