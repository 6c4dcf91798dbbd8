/*
 * Ten string properties; even dia, mes and data are text, not numbers or DateTime, so comparing or
 * sorting them needs parsing by the caller.
 */
namespace Koi.Models.Entidades
{
    class Aniversariante
    {
        public string _id { get; set; }
        public string name { get; set; }
        public string nm_Congregacao { get; set; }
        public string uri_Img_perfil { get; set; }
        public string nm_Rede { get; set; }
        public string nm_Celula { get; set; }
        public string telefone { get; set; }
        public string dia { get; set; }
        public string mes { get; set; }
        public string data { get; set; }
    }
}
