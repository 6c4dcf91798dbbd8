/*
 * Four-string record pairing an _id and name with an nm_Lider and _id_Lider.
 */
namespace Koi.Models.Entidades
{
    class CongregaSaved
    {
        public string _id { get; set; }

        public string name { get; set; }

        public string nm_Lider { get; set; }

        public string _id_Lider { get; set; }
    }
}
