/*
 * Carries only a version string, without baseUsed or token.
 */
namespace Koi.Models.Requisicoes
{
    class reqVerificaAtualizacoes
    {
        public string version { get; set; }
    }
}
