/*
 * Request data that carries the baseUsed, token and _id_Celula strings, with no logic of its own.
 */
namespace Koi
{
    public class reqGetRelatorioByCelula
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string _id_Celula { get; set; }
    }
}
