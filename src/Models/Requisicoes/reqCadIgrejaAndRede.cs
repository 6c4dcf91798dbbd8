/*
 * Pairs igreja and rede fields, each with a name, leader name and isLider flag, plus _id_User and
 * isCadFull; no attributes rename properties, so Json.NET keys match these names.
 */
using Newtonsoft.Json;

namespace Koi.Models.Requisicoes
{
    class reqCadIgrejaAndRede
    {
        public string baseUsed { get; set; }

        public string token { get; set; }

        public string nameIgreja { get; set; }

        public string namePastorIgreja { get; set; }

        public bool isLiderIgreja { get; set; }

        public string _id_User { get; set; }

        public bool isCadFull { get; set; }

        public string nameRede { get; set; }

        public string nameLiderRede { get; set; }

        public bool isLiderRede { get; set; }
    }
}
