/*
 * Same four properties as reqAtualizaStsMessage, differing only in the class name.
 */
namespace Koi.Models.Requisicoes
{
    class reqDeleteMessage
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id_Celula { get; set; }
        public string _id_Message { get; set; }
    }
}
