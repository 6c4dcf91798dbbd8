/*
 * Like reqEnviaImageToServer but keyed by _id and without isLogo.
 */
namespace Koi.Models.Requisicoes
{
    class reqEnviasImageUser
    {
        public string _id { get; set; }

        public string baseUsed { get; set; }
        public string image64 { get; set; }
        public string token { get; set; }
    }
}
