/*
 * Targets one _id and carries a motivoInativa string, matching the MembroDB field name.
 */
namespace Koi.Models.Requisicoes
{
    class reqInativaMembro
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id { get; set; }
        public string motivoInativa { get; set; }
    }
}
