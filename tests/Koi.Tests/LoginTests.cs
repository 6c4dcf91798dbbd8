/*
 * Covers the login form. A correct pair stores the member id, name, username and a token as app
 * properties and opens the stage-4 tabs. Empty or wrong fields each raise their own alert. The
 * create-account link opens sign-up.
 */
using Xunit;

namespace Koi.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ParDiretoSalvaASessaoEAbreAsAbasDoEstagio4()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            Assert.Contains("== AllCelulas \"Minhas Células\"", celular.Tela);
            Assert.Equal("u4", celular.Propriedade("_id_Membro"));
            Assert.Equal("PEDRO LIDER", celular.Propriedade("nameMembro"));
            Assert.Equal("lider", celular.Propriedade("username"));
            Assert.False(string.IsNullOrEmpty(celular.Propriedade("token")));
        }

        [Fact]
        public void CamposVaziosEParErradoDaoSeusAlertas()
        {
            using var celular = new Celular().Liga();
            // Checks run one field at a time: an empty name is reported first, then an empty
            // password. Only with both filled does the server judge the pair.
            Assert.Contains("ALERT Atenção | Informe um nome de usuário | Ok", celular.Faz("tap ENTRAR"));
            celular.Faz("Ok", "type entryLoginName lider");
            Assert.Contains("ALERT Atenção | Informe uma senha | Ok", celular.Faz("tap ENTRAR"));
            celular.Faz("Ok", "type entrySenhaName errada");
            Assert.Contains("ALERT Falha no login | Usuario ou Senha incorretos | Ok", celular.Faz("tap ENTRAR"));
            // A rejected pair leaves no token property stored.
            Assert.Null(celular.Propriedade("token"));
        }

        [Fact]
        public void CriarNovaContaAbreOCadastro()
        {
            using var celular = new Celular().Liga();
            Assert.Contains("== SingUp \"CRIE UMA CONTA\"", celular.Faz("tap Criar nova conta"));
        }
    }
}
