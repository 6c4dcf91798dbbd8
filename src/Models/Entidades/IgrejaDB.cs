/*
 * Five-string record holding name, nm_Lider and uri_img_logo beside _id and baseUsed.
 */
namespace Koi.Models.Entidades
{
    class IgrejaDB
    {
        public string _id { get; set; }
        public string name { get; set; }
        public string baseUsed { get; set; }
        public string nm_Lider { get; set; }
        public string uri_img_logo { get; set; }
    }
}
