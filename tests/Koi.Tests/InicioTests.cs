/*
 * Checks app start-up in three cases. With no saved session, the landing page shows the empty
 * login form. With a saved session, a restart goes straight to the cell tabs. When the server
 * reports a newer version, an update prompt appears whose Sim opens the update address.
 */
using Xunit;

namespace Koi.Tests
{
    public class InicioTests
    {
        [Fact]
        public void SemSessaoSalvaOInicioMostraOLogin()
        {
            using var celular = new Celular().Liga();
            Assert.Contains("== LandPage", celular.Tela);
            Assert.Contains("== login", celular.Tela);
            Assert.Contains("[entryLoginName: ]", celular.Tela);
        }

        [Fact]
        public void ComSessaoSalvaOInicioAbreAsAbas()
        {
            // Entra stores the session, and Religa starts the app again from it, so the tabs
            // appear without passing through login.
            using var celular = new Celular().Entra("lider", "senha4");
            celular.Religa();
            Assert.DoesNotContain("== login", celular.Tela);
            Assert.Contains("== AllCelulas", celular.Tela);
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL | PEDRO LIDER", celular.Tela);
        }

        [Fact]
        public void AtualizacaoPendenteEOferecidaEAbreSeuEnderecoNoSim()
        {
            // The seed filter rewrites the version text in the backend data before start, so the
            // server reports a newer version than the app's.
            using var celular = new Celular(seed => seed.Replace("\"versaoAtual\": \"1.0.0\"", "\"versaoAtual\": \"1.1.0\"")).Liga();
            Assert.Contains("ALERT Atenção | Seu aplicativo está desatualizado deseja atualizar? | Sim, Não", celular.Tela);
            Assert.Contains("OPEN https://storage.example/koi/atualizacao", celular.Faz("Sim"));
        }
    }
}
