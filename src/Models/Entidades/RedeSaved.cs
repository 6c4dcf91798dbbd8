/*
 * Same leader fields as CongregaSaved, plus an _id_Congregacao and nm_Congregacao pair referring
 * to a parent record.
 */
namespace Koi.Models.Entidades
{
    class RedeSaved
    {
        public string _id { get; set; }

        public string name { get; set; }

        public string nm_Lider { get; set; }

        public string _id_Lider { get; set; }

        public string _id_Congregacao { get; set; }

        public string nm_Congregacao { get; set; }
    }
}
