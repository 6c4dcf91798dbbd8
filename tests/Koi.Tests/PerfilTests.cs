/*
 * Tests the birthday tab and the profile page: editing name, email and username, changing the
 * password, and uploading a profile photo. NoPerfil logs in as the leader and reaches the profile
 * through the tab icon and its Perfil option. Assertions compare app properties with the backend
 * users record u4.
 */
using System;
using System.Net.Http;
using Xunit;

namespace Koi.Tests
{
    public class PerfilTests
    {
        /// <summary>
        /// Returns a logged-in phone already on the profile page; the calling test owns it and
        /// disposes it.
        /// </summary>
        static Celular NoPerfil()
        {
            var celular = new Celular().Entra("lider", "senha4");
            celular.Faz("tap perfilPage.png", "Perfil");
            return celular;
        }

        [Fact]
        public void AniversariantesDeHojeEDoMesComOMesNoTitulo()
        {
            using var celular = new Celular().Entra("lider", "senha4");
            // The month name is picked by index Month - 1, so month 1 gives Janeiro and month 12
            // gives Dezembro.
            var mes = new[] { "Janeiro", "Fevereiro", "Março", "Abril", "Maio", "Junho", "Julho", "Agosto", "Setembro", "Outubro", "Novembro", "Dezembro" }[DateTime.Today.Month - 1];
            // Tab 2 is the birthday page: the title names the current month, and one member is
            // listed under today.
            var tela = celular.Faz("tab 2");
            Assert.Contains($"== Aniversariantes \"Mês de {mes}\"\nANIVERSARIANTES DE HOJE\n- 0: defaultPerfil.png | JOAO MEMBRO | IGREJA CENTRAL | 11 90000-0001\n(VER ANIVERSARIANTES DO MÊS)", tela);
            tela = celular.Faz("tap VER ANIVERSARIANTES DO MÊS", "show");
            Assert.Contains("ANIVERSARIANTES DO MÊS\n", tela);
            // The monthly list shows today's member with today's day number and a second member of
            // the month, and leaves out a third member.
            Assert.Contains($"defaultPerfil.png | JOAO MEMBRO | Dia | {DateTime.Today.Day} | IGREJA CENTRAL | 11 90000-0001", tela);
            Assert.Contains("defaultPerfil.png | LUCAS MEMBRO | Dia |", tela);
            Assert.DoesNotContain("MARCOS", tela);
            // The order of the monthly list isn't fixed, so the row to open is chosen by checking
            // whether the first member is at index 0, else index 1.
            Assert.Contains($"== ViewAniersariante \"Dia {DateTime.Today.Day}\"\nimg ImgPerfil: defaultPerfil.png\nJOAO MEMBRO\nCongregação:\nIGREJA CENTRAL\nRede:\nREDE JOVEM\nCélula:\nCELULA BETEL\nTelefone:\n11 90000-0001",
                celular.Faz(tela.Contains("- 0: defaultPerfil.png | JOAO") ? "item niverMes 0" : "item niverMes 1"));
        }

        [Fact]
        public void NomeEditadoFicaNoServidorENoApp()
        {
            using var celular = NoPerfil();
            // The page shows name, email and username, each with its edit button.
            Assert.Contains("PEDRO LIDER\n(bntEditName)\nUse seu nome de usuário ou seu Email para fazer login no Koi\nEmail:\nlider@mail.example\n(bntEditEmail)\nNome de usuário:\nlider\n", celular.Tela);
            Assert.Contains("== AlteraData \"Edite o texto\"\n[FieldToEdit: PEDRO LIDER]", celular.Faz("tap bntEditName"));
            celular.Faz("type FieldToEdit PEDRO SANTOS");
            Assert.Contains("ALERT Mensagem | Alteração realizada com sucesso | Ok", celular.Faz("tap SALVAR"));
            // After Ok the profile page shows the new name; the image address ends with the user
            // id.
            Assert.Contains("== PerfilPage \"\"\nimg ImgPerfil: https://storage.example/profilebase/igrejaApp/u4\n(bntEditFoto)\nPEDRO SANTOS\n", celular.Faz("Ok"));
            Assert.Equal("PEDRO SANTOS", (string)celular.Item("users", "u4")["name"]);
            // A name edit also updates the nameMembro property.
            Assert.Equal("PEDRO SANTOS", celular.Propriedade("nameMembro"));
        }

        /// <summary>
        /// Email and username edits each update their own app property and backend field. The
        /// backend field for username is named user, and nameMembro stays as it was.
        /// </summary>
        [Theory]
        [InlineData("bntEditEmail", "pedro@mail.example", "email", "email")]
        [InlineData("bntEditUserName", "pedro", "username", "user")]
        public void CadaTipoAtualizaSuaChaveNoApp(string botao, string valor, string chave, string campo)
        {
            using var celular = NoPerfil();
            celular.Faz("tap " + botao, "type FieldToEdit " + valor, "tap SALVAR", "Ok");
            Assert.Equal(valor, celular.Propriedade(chave));
            Assert.Equal(valor, (string)celular.Item("users", "u4")[campo]);
            Assert.Equal("PEDRO LIDER", celular.Propriedade("nameMembro"));
        }

        [Fact]
        public void SenhaNovaDigitadaDuasVezesETrocadaNoServidor()
        {
            using var celular = NoPerfil();
            Assert.Contains("== AlterSenha", celular.Faz("tap ALTERAR SENHA"));
            // The new password is typed twice, and the current one is sent for the server to
            // check.
            celular.Faz("type senhaAtual senha4", "type novaSenha nova1", "type RepetNovaSenha nova1");
            Assert.Contains("ALERT Mensagem | Alteração realizada com sucesso | Ok", celular.Faz("tap SALVAR"));
            Assert.Equal("nova1", (string)celular.Item("users", "u4")["password"]);
        }

        [Fact]
        public void SemConexaoSenhaNaoTrocadaAvisa()
        {
            using var celular = NoPerfil();
            celular.Faz("tap ALTERAR SENHA", "type senhaAtual senha4", "type novaSenha nova1", "type RepetNovaSenha nova1");
            celular.SemConexao();
            Assert.Contains("ALERT Falha em alterar a foto | Tente novamente mais tarde | Ok", celular.Faz("tap SALVAR"));
        }

        [Fact]
        public void SenhasDiferentesNaoSaoEnviadas()
        {
            using var celular = NoPerfil();
            celular.Faz("tap ALTERAR SENHA", "type senhaAtual senha4", "type novaSenha nova1", "type RepetNovaSenha nova2");
            // The mismatch is caught before sending, so the backend password stays senha4.
            Assert.Contains("ALERT Erro | senhas informadas não são iguais | Ok", celular.Faz("tap SALVAR"));
            Assert.Equal("senha4", (string)celular.Item("users", "u4")["password"]);
        }

        [Fact]
        public void SenhaAtualErradaERecusadaPeloServidor()
        {
            using var celular = NoPerfil();
            celular.Faz("tap ALTERAR SENHA", "type senhaAtual errada", "type novaSenha nova1", "type RepetNovaSenha nova1");
            // Here both entries match, so the request is sent and the server refuses the wrong
            // current password.
            Assert.Contains("ALERT Atenção | Erro: Senha atual incorreta. Tente novamente mais tarde | Ok", celular.Faz("tap SALVAR"));
            Assert.Equal("senha4", (string)celular.Item("users", "u4")["password"]);
        }

        [Fact]
        public void FotoDoPerfilVaiAoServidor()
        {
            using var celular = NoPerfil();
            celular.Foto(new byte[] { 9, 8, 7 });
            Assert.Contains("== alterarImagePerfil", celular.Faz("tap bntEditFoto"));
            celular.Faz("tap edit24px");
            // The image comes from the bytes set with Foto; the address stored in imgPerfil must
            // serve exactly those three bytes.
            Assert.Contains("ALERT Mensagem | Alteração relaizada com sucesso | Ok", celular.Faz("Escolher na galeria"));
            Assert.Contains("== PerfilPage", celular.Faz("Ok"));
            Assert.Equal(new byte[] { 9, 8, 7 }, new HttpClient().GetByteArrayAsync((string)celular.Item("users", "u4")["imgPerfil"]).Result);
        }
    }
}
