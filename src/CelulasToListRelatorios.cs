/*
 * Holds one entry for a list of reports, with no logic in it, so each property keeps whatever the
 * caller last assigned and starts at the C# default.
 */
using System;
using Xamarin.Forms;

namespace Koi
{
    public class CelulasToListRelatorios
    {
        public string _id { get; set; }
        public string name { get; set; }
        public string nrRelatorio { get; set; }
        public string nm_Rede { get; set; }
        public string nm_Congregacao { get; set; }
        public DateTime dt_cad { get; set; }
        public string uri_img_logo { get; set; }
        /// <summary>
        /// This holds a Xamarin.Forms ImageSource next to the string uri_img_logo, and the class
        /// does not build one from the other, so each must be set on its own.
        /// </summary>
        public ImageSource parsedLogo { get; set; }
        public bool sts_Relatorio { get; set; }
        public string statusRelatorioUri { get; set; }
        public string statusRelatorioDs { get; set; }

    }
}
