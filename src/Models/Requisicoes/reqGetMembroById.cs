/*
 * Carries one _id string alongside the baseUsed and token pair.
 */
namespace Koi.Models.Requisicoes
{
    class reqGetMembroById
    {
        public string baseUsed { get; set; }

        public string token { get; set; }

        public string _id { get; set; }
    }
}
