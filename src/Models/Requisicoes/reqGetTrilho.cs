/*
 * Same baseUsed, token and _id_Celula shape as reqGetPalavraCelula.
 */
namespace Koi.Models.Requisicoes
{
    class reqGetTrilho
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id_Celula { get; set; }
    }
}
