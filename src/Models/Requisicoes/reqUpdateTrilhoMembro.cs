/*
 * Pairs _id_Membro with _id_Degrau; the alteracao bool defaults to false if never set, so callers
 * must set it explicitly.
 */
namespace Koi.Models.Requisicoes
{
    class reqUpdateTrilhoMembro
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id_Membro { get; set; }
        public string _id_Degrau { get; set; }
        public bool alteracao { get; set; }
    }
}
