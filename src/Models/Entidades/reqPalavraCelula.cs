/*
 * Same three properties as reqGetPalavraCelula: baseUsed, token and _id_Celula.
 */
namespace Koi.Models.Entidades
{
    class reqPalavraCelula
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id_Celula { get; set; }
    }
}
