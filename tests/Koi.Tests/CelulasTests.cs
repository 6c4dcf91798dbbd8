/*
 * Checks the pages a cell leader reaches after login: the list of their cells with search and
 * pull-to-refresh, the per-cell tabs, and the profile menu with logout. Tests change the backend's
 * Db in place between steps to show that lists are fetched again on refresh or on a new login.
 * SemConexao stops the server mid-test to check that failed loads raise alerts while the current
 * page stays open.
 */
using System.Linq;
using Xunit;

namespace Koi.Tests
{
    public class CelulasTests
    {
        [Fact]
        public void AbasTemCadaUmaSuaNavegacao()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            celular.Faz("item ListCelulas 0");
            // Each tab switch prints the page now on top, so every tab keeps its own page.
            Assert.Contains("== RelatorioCelulaPreenche \"Relatórios\"", celular.Faz("tab 1"));
            Assert.Contains("== Aniversariantes", celular.Faz("tab 2"));
            Assert.Contains("== HubCelula2", celular.Faz("tab 0"));
        }

        [Fact]
        public void MinhasCelulasBuscaAtualizaEAbreOHub()
        {
            using var celular = new Celular().Entra("colider", "senha5");
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL | PEDRO LIDER", celular.Tela);
            Assert.DoesNotContain("CELULA SIAO", celular.Tela);
            // Making this user co-leader of the second seeded cell directly in Db shows that
            // refresh reads the backend again rather than a cached list.
            celular.Backend.Db["celulas"][1]["_id_Colider"] = "u5";
            Assert.Contains("- 1: defaultImgMinhaCelula.png | CELULA SIAO | PEDRO LIDER", celular.Faz("refresh ListCelulas", "show"));
            // The uppercase query leaves no rows, while the lowercase "celula s" still removes
            // BETEL, so the filter as tested matches lowercase text.
            Assert.Empty(Celular.LinhasDaTela(celular.Faz("type Busque por uma célula SIAO", "show")));
            Assert.DoesNotContain("CELULA BETEL", celular.Faz("type Busque por uma célula celula s", "show"));
            // After that filter, row 0 is SIAO, which is why the hub that opens shows CELULA SIAO.
            Assert.Contains("== HubCelula2", celular.Faz("item ListCelulas 0"));
            Assert.Contains("CELULA SIAO", celular.Tela);
        }

        [Fact]
        public void SemConexaoAsListasAvisamEAsAbasFicam()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            celular.SemConexao();
            Assert.Contains("ALERT Falha em abrir as células | Por favor verifique sua conexão com a internet e tente novamente | Ok", celular.Faz("refresh ListCelulas"));
            // After the alert is dismissed, the rows loaded before the outage are still shown.
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL", celular.Faz("Ok", "show"));
            Assert.Contains("ALERT Falha em carregar os relatórios | Verifique sua conexão. | Ok", celular.Faz("tab 1"));
            // On the reports tab, refreshing the list named ListCelulas reloads reports and raises
            // their alert again.
            Assert.Contains("ALERT Falha em carregar os relatórios | Verifique sua conexão. | Ok", celular.Faz("Ok", "refresh ListCelulas"));
            Assert.Contains("== RelatorioCelulaPreenche", celular.Faz("Ok", "show"));
        }

        [Fact]
        public void MenuAbreOPerfilESairPedeNovoLoginERecarregaAsListas()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            celular.Faz("tap perfilPage.png");
            Assert.Contains("== PerfilPage", celular.Faz("Perfil"));
            // Opens pages on both tabs before reopening the menu, so the menu is also checked
            // after tab navigation.
            celular.Faz("tap Voltar", "item ListCelulas 0", "tab 1", "item ListCelulas 0", "tab 0");
            Assert.Contains("SHEET Menu | Perfil, Sair, Cancelar", celular.Faz("tap perfilPage.png"));
            Assert.Contains("== login", celular.Faz("Sair"));
            // The cell is renamed while logged out, so the new name can only appear if the next
            // login fetches both lists again.
            celular.Backend.Db["celulas"][0]["name"] = "CELULA BETEL NOVA";
            celular.Faz("type entryLoginName lider", "type entrySenhaName senha4");
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL NOVA | PEDRO LIDER", celular.Faz("tap ENTRAR"));
            Assert.Contains("- 0: defaultImgMinhaCelula.png | CELULA BETEL NOVA | Relatório nº | 5", celular.Faz("tab 1"));
        }
    }
}
