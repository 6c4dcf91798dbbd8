/*
 * Exercises member screens reached from cell 0's hub as the leader: the detail with per-date
 * presence, a track list written back to the server, failures once the connection is cut,
 * inactivation with a reason, new-member sign-up, and cover or logo image changes. Foto sets the
 * bytes the photo step yields, and SemConexao makes later server calls fail.
 */
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xunit;

namespace Koi.Tests
{
    public class MembrosTests
    {
        [Fact]
        public void DetalheMostraPresencaPorDataEOTrilhoQueMudaNoServidor()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            var tela = celular.Faz("item ListCelulas 0");
            // The detail lists the four meeting dates and one icon per kind. A J suffix in the
            // image name marks a justified absence, and NJ marks an unjustified one.
            Assert.Contains("JOAO MEMBRO\n(18/11)\n(25/11)\n(2/12)\n(9/12)\nimg ImgCelula: relatorioCelulaJ.png\nCélula:\nimg ImgDiscipulado: relatorioDisciJ.png\nDiscipulado:\nimg ImgTadel: relatorioTadelNJ.png\nTreinamento:\nTrabalho\n", tela);
            Assert.DoesNotContain("Encontro com Deus", tela);
            // Tapping bnt4 switches to another date. There the cell icon is the unjustified one,
            // and the stored reason text is shown below it.
            Assert.Contains("img ImgCelula: relatorioCelulaNJ.png\nCélula:\nDoente\n", celular.Faz("tap bnt4", "show"));
            Assert.Contains("- 1: Batismo | Feito: False", celular.Faz("tap TRILHO", "show"));
            // Selecting track item 1 only asks for confirmation. Sim flips its Feito flag both on
            // screen and in the backend record mb1.
            Assert.Contains("ALERT Atenção? | Deseja alterar o trilho deste membro ? | Sim, Não", celular.Faz("item trilhoMembroList 1"));
            Assert.Contains("- 1: Batismo | Feito: True", celular.Faz("Sim", "show"));
            Assert.True((bool)celular.Item("membros", "mb1")["trilhos"][1]["feito"]);
        }

        [Fact]
        public void SemConexaoOsPedidosDosMembrosAvisamEOAppSegue()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            // Bytes are set before the connection is cut, so the photo step at the end has an
            // image to send and fails on the server rather than on an empty pick.
            celular.Foto(new byte[] { 1, 2 });
            celular.Faz("item ListCelulas 0", "tap TRILHO");
            // From here every server call fails. Each failure shows an alert, and after Ok the app
            // stays usable.
            celular.SemConexao();
            Assert.Contains("ALERT Falha ao alterar o trilho do membro | Verifique sua conexão e tente novamente mais tarde. | Ok", celular.Faz("item trilhoMembroList 1", "Sim"));
            Assert.Contains("ALERT Falha ao Carregar membro | Verifique sua conexão e tente novamente mais tarde. | Ok", celular.Faz("Ok", "back", "item ListCelulas 1"));
            // A failed member load returns to the cell hub after Ok.
            Assert.Contains("== HubCelula2", celular.Faz("Ok"));
            celular.Faz("tap ADICIONAR MEMBRO", "type name rute");
            // Submitting twice gives the same error both times, so a failed send leaves the form
            // ready to retry.
            Assert.Contains("ALERT Erro | Não foi possível cadastrar o membro tente novamente mais tarde | Ok", celular.Faz("tap CADASTRAR NOVO MEMBRO"));
            Assert.Contains("ALERT Erro | Não foi possível cadastrar o membro", celular.Faz("Ok", "tap CADASTRAR NOVO MEMBRO"));
            celular.Faz("Ok", "back", "tap capa", "tap edit24px");
            Assert.Contains("ALERT Atenção | Ocorreu uma falha por favor tente novamente mais tarde | ok", celular.Faz("Tirar uma foto"));
        }

        [Fact]
        public void InativarPerguntaEEnviaOMotivo()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            celular.Faz("item ListCelulas 1");
            // The first tap only reveals the reason field and names the member; the second tap
            // with a reason asks for confirmation.
            Assert.Contains("Você está inativando \nLUCAS MEMBRO", celular.Faz("tap INATIVAR MEMBRO"));
            celular.Faz("type motivoInativa Mudou de cidade");
            Assert.Contains("ALERT Atenção | Você realmente quer inativar esse membro? | Sim, Não", celular.Faz("tap INATIVAR MEMBRO"));
            // Before Sim the backend status of mb2 is still 1. After Sim it is 0 and motivoInativa
            // holds the typed reason.
            Assert.Equal(1, (int)celular.Item("membros", "mb2")["status"]);
            Assert.Contains("ALERT Atenção | MembroInativado com sucesso | Ok", celular.Faz("Sim"));
            Assert.Equal((0, "Mudou de cidade"), ((int)celular.Item("membros", "mb2")["status"], (string)celular.Item("membros", "mb2")["motivoInativa"]));
        }

        [Fact]
        public void NovoMembroPedeONomeEEntraNaCelula()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            Assert.Contains("== adicionaNovoMembro", celular.Faz("tap ADICIONAR MEMBRO"));
            // An empty name is refused before anything is sent.
            Assert.Contains("ALERT Atenção | Você não escreveu um nome para o membro. | Ok", celular.Faz("tap CADASTRAR NOVO MEMBRO"));
            // These steps set the birth date, sex option index 1 and the batizado flag.
            celular.Faz("Ok", "type name rute nova", "type telefone 11 95555-0000", "date data_Nasc 2000-12-25", "pick sexo 1", "tap batizado");
            Assert.Contains("ALERT Sucesso | Membro adicionado com sucesso | Ok", celular.Faz("tap CADASTRAR NOVO MEMBRO"));
            Assert.Contains("== HubCelula2", celular.Faz("Ok"));
            var rute = celular.Backend.Db["membros"].AsArray().Last();
            // The stored record has the name uppercased, the id of cell 0, "F" for sex option 1,
            // true for batizado, and the phone exactly as typed.
            Assert.Equal(("RUTE NOVA", "c1", "F", true, "11 95555-0000"), ((string)rute["name"], (string)rute["_id_Celula"], (string)rute["sexo"], (bool)rute["batizado"], (string)rute["telefone"]));
            // Only the prefix of the birth date is checked, since the stored value can carry more
            // after the date.
            Assert.StartsWith("2000-12-25", (string)rute["data_Nasc"]);
        }

        [Fact]
        public void FotoDaCapaVaiAoServidorEONovoEnderecoAparece()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            celular.Foto(new byte[] { 1, 2, 3, 4 });
            // The edit page opens showing the current cover image.
            Assert.Contains("== TelaImage \"Editar Foto\"\nimg foto: capaDef.png", celular.Faz("tap capa"));
            Assert.Contains("ALERT Atenção | Escolha: | Tirar uma foto, Escolher na galeria", celular.Faz("tap edit24px"));
            Assert.Contains("ALERT Mensagem | Foto alterada com sucesso | ok", celular.Faz("Tirar uma foto"));
            // The new cover address in the backend must match the image source now on screen and
            // must serve the same four bytes given to Foto.
            var uri = (string)celular.Item("celulas", "c1")["uri_img_capa"];
            Assert.Equal(uri, ((UriImageSource)celular.Phone.OnScreen<Image>("foto").Source).Uri.ToString());
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, new HttpClient().GetByteArrayAsync(uri).Result);
            Assert.Contains("== HubCelula2", celular.Faz("ok"));
        }

        [Fact]
        public void GaleriaCanceladaNaoEnviaNada()
        {
            using var celular = new Celular().Entra("lider", "senha4").NaCelula(0);
            celular.Faz("tap Logo", "tap edit24px");
            // No bytes were set with Foto, so the gallery pick yields nothing. No alert shows, and
            // uri_img_logo stays empty.
            Assert.DoesNotContain("ALERT", celular.Faz("Escolher na galeria"));
            Assert.Equal("", (string)celular.Item("celulas", "c1")["uri_img_logo"]);
        }
    }
}
