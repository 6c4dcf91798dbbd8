using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Koi.Tests
{
    public class CadastroTests
    {
        /// <summary>
        /// Starts the app and taps the login page's link, leaving the phone on the sign-up form
        /// with an empty backend request history.
        /// </summary>
        static Celular NoCadastro()
        {
            var celular = new Celular().Liga();
            celular.Faz("tap Criar nova conta");
            return celular;
        }

        [Fact]
        public void ContaCriadaSalvaASessaoEAbreAListaDeIgrejas()
        {
            using var celular = NoCadastro();
            // Fills all six fields with matching email and password pairs, so only the CRIAR step
            // decides the outcome.
            celular.Faz("type name Rute Nunes", "type user rute", "type email rute@mail.example", "type confirmEmail rute@mail.example",
                "type password segredo", "type confirmPassword segredo");
            Assert.Contains("ALERT Sucesso | Membro adicionado com sucesso | Ok", celular.Faz("tap CRIAR"));
            // Answering "Ok" dismisses the success alert, and only then does the app move to the
            // church list.
            Assert.Contains("== ListaIgrejas", celular.Faz("Ok"));
            // Single fails if the sign-up stored zero or several users named "rute", so it also
            // guards against a duplicate insert.
            var user = celular.Backend.Db["users"].AsArray().Single(u => (string)u["user"] == "rute");
            Assert.Equal("segredo", (string)user["password"]);
            // The session saved to the Properties file must carry the new user's backend _id, read
            // back through Propriedade.
            Assert.Equal((string)user["_id"], celular.Propriedade("_id_Membro"));
            Assert.Equal("rute", celular.Propriedade("username"));
        }

        [Theory]
        [InlineData("name", "Preencha o campo nome")]
        [InlineData("user", "Preencha o campo nome de usuário")]
        [InlineData("email", "Preencha o campo email")]
        [InlineData("confirmEmail", "Preencha o campo confirmação de email")]
        [InlineData("confirmPassword", "Preencha o campo confirmação de senha")]
        [InlineData("password", "Preencha o campo senha")]
        public void CadaCampoVazioDaSeuAlerta(string vazio, string alerta)
        {
            using var celular = NoCadastro();
            // Every field except the one under test gets the same text, so email and password
            // pairs always match. For vazio "user", the loop types name, email, confirmEmail,
            // password and confirmPassword, and only the missing user name can raise the alert.
            foreach (var campo in new[] { "name", "user", "email", "confirmEmail", "password", "confirmPassword" }.Where(c => c != vazio))
                celular.Faz($"type {campo} x@mail.example");
            Assert.Contains($"ALERT Atenção | {alerta} | Ok", celular.Faz("tap CRIAR"));
        }

        [Theory]
        [InlineData("a@mail.example", "b@mail.example", "senha", "senha", "Os emails informados não são iguais")]
        [InlineData("a@mail.example", "a@mail.example", "senha", "outra", "senhas informadas não são iguais")]
        public void EmailsOuSenhasDiferentesNaoCriamAConta(string email, string confirmEmail, string senha, string confirmSenha, string alerta)
        {
            using var celular = NoCadastro();
            celular.Faz("type name Rute", "type user rute", $"type email {email}", $"type confirmEmail {confirmEmail}",
                $"type password {senha}", $"type confirmPassword {confirmSenha}");
            Assert.Contains($"ALERT Erro | {alerta} | Ok", celular.Faz("tap CRIAR"));
            // The mismatch must stop the request before anything reaches the backend's users
            // collection.
            Assert.DoesNotContain(celular.Backend.Db["users"].AsArray(), u => (string)u["user"] == "rute");
        }

        [Fact]
        public void SemConexaoContaNaoCriadaAvisa()
        {
            using var celular = NoCadastro();
            celular.Faz("type name Rute", "type user rute", "type email r@mail.example", "type confirmEmail r@mail.example", "type password s", "type confirmPassword s");
            // The server is stopped after the form is filled, so only the create request fails.
            celular.SemConexao();
            Assert.Contains("ALERT Erro | Não foi possível criar a conta tente novamente mais tarde. | Ok", celular.Faz("tap CRIAR"));
        }

        [Fact]
        public void VoltarDeixaOCadastro()
        {
            using var celular = NoCadastro();
            Assert.Contains("== login", celular.Faz("tap VOLTAR"));
        }

        [Fact]
        public void ListaDeIgrejasMostraAsDaBaseComLogoPadraoEAbreOCadastroDeIgreja()
        {
            using var celular = new Celular().Entra("novo", "senha1");
            // The first seeded church has no logo and shows the default image, while the second
            // shows its stored URL.
            Assert.Contains("- 0: logoIgrejaDef.png | IGREJA CENTRAL | JOSE PASTOR\n- 1: https://storage.example/igrejas/paz.png | IGREJA DA PAZ | SAMUEL PASTOR", celular.Tela);
            Assert.Contains("== CadastraIgreja", celular.Faz("tap NÃO ENCONTREI MINHA IGREJA"));
        }

        [Fact]
        public void IgrejaERedeRegistradasAbremOCadastroDaCelula()
        {
            using var celular = new Celular().Entra("pastor", "senha2");
            // The pastor switch fills the pastor entry with the logged-in username.
            Assert.Contains("[entrypastor: pastor]", celular.Faz("tap imPastor", "show"));
            celular.Faz("type entryIgreja IGREJA NOVA", "type entryNomeRede REDE NOVA");
            Assert.Contains("[entryNomeLiderRede: pastor]", celular.Faz("tap isLiderRedeSwitch", "show"));
            Assert.Contains("ALERT Sucesso | Congregação cadastrada com sucesso. | Ok", celular.Faz("tap Proseguir"));
            Assert.Contains("== CadastroCelula", celular.Faz("Ok"));
            // The new records are taken as the last entries, since registration appends to the
            // seeded collections.
            var igreja = celular.Backend.Db["igrejas"].AsArray().Last();
            var rede = celular.Backend.Db["redes"].AsArray().Last();
            Assert.Equal(("IGREJA NOVA", "pastor", "u2"), ((string)igreja["name"], (string)igreja["nm_Lider"], (string)igreja["_id_Lider"]));
            // The network must point back to the church just created through _id_Congregacao.
            Assert.Equal(("REDE NOVA", "u2", (string)igreja["_id"]), ((string)rede["name"], (string)rede["_id_Lider"], (string)rede["_id_Congregacao"]));
            Assert.Equal((string)igreja["_id"], celular.Propriedade("_id_Congrega"));
            Assert.Equal((string)rede["_id"], celular.Propriedade("_id_Rede"));
        }

        [Fact]
        public void IgrejaSemRedesEscondeARedeENaoARegistra()
        {
            using var celular = new Celular().Entra("pastor", "senha2");
            celular.Faz("type entryIgreja IGREJA SEM REDE", "type entrypastor JOSE");
            // Turning off usaRedes removes the network name entry from the printed form.
            Assert.DoesNotContain("entryNomeRede", celular.Faz("tap usaRedes", "show"));
            celular.Faz("tap Proseguir", "Ok");
            // The redes collection still holds a single entry, so no network was added.
            Assert.Single(celular.Backend.Db["redes"].AsArray());
            Assert.Equal("IGREJA SEM REDE", (string)celular.Backend.Db["igrejas"].AsArray().Last()["name"]);
            Assert.Null(celular.Propriedade("_id_Rede"));
        }

        [Fact]
        public void VoltarDeixaOCadastroDeIgreja()
        {
            using var celular = new Celular().Entra("novo", "senha1");
            celular.Faz("tap NÃO ENCONTREI MINHA IGREJA");
            Assert.Contains("== ListaIgrejas", celular.Faz("tap VOLTAR"));
            celular.Faz("tap NÃO ENCONTREI MINHA IGREJA");
            celular.SemConexao();
            // With the server down, going back reloads the church list, and the failed load raises
            // this alert instead of crashing.
            Assert.Contains("ALERT Falha em carregar as igrejas | Verifique sua conexão com a internet. | Ok", celular.Faz("tap VOLTAR"));
        }

        [Fact]
        public void FormularioDaCelulaAbre()
        {
            using var celular = new Celular().Entra("rede", "senha3");
            // This seeded login goes straight to the cell registration page.
            Assert.Contains("== CadastroCelula", celular.Tela);
            Assert.Contains("CADASTRE SUA CELULA", celular.Tela);
            Assert.Contains("[Nome da Celula: ]", celular.Tela);
        }
    }
}
