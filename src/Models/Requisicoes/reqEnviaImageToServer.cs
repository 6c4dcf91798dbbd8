/*
 * Carries image64 as a string with _id_Celula, baseUsed and token; isLogo defaults to false when
 * unset.
 */
namespace Koi.Models.Requisicoes
{
    class reqEnviaImageToServer
    {
        public string _id_Celula  { get; set; }
        public string baseUsed { get; set; }
        public string image64 { get; set; }
        public string token { get; set; }
        public bool isLogo { get; set; }
    }
}
