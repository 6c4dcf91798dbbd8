/*
 * Uses _id_Cel, not the _id_Celula of other message requests, with sender name, sender _id and
 * conteudo.
 */
namespace Koi.Models.Requisicoes
{
    class reqEnviaMessage
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id_Cel { get; set; }
        public string enviadaPor { get; set; }
        public string _id_enviadaPor { get; set; }
        public string conteudo { get; set; }
    }
}
