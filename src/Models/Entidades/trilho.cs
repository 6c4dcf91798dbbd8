/*
 * Item of MembroDB.trilhos: _id, two ints degrau and grupo, a feito flag and descricao text.
 */
namespace Koi.Models.Entidades
{
    public class trilho
    {
        public string _id { get; set; }
        public int degrau { get; set; }
        public bool feito { get; set; }
        public string descricao { get; set; }
        public int grupo { get; set; }
    }
}
