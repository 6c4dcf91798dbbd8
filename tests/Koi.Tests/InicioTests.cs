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
    }
}
