/*
 * One string, alteredData, travels with an int tipo selector and the target _id, plus baseUsed and
 * token.
 */
namespace Koi.Models.Requisicoes
{
    class reqAlteraPerfilData
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public int tipo { get; set; }//0  ->  Telefone | 1  ->  Email | 2  ->  Nome
        public string alteredData { get; set; }
        public string _id { get; set; }
    }
}
