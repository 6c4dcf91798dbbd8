/*
 * Request shape with baseUsed and token, personal fields and _id_Celula; data_Nasc is a
 * non-nullable DateTime, so an unset value is DateTime.MinValue, and the bools default to false.
 */
using System;

namespace Koi.Models.Requisicoes
{
    class reqAdicionaMembro
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public string name { get; set; }
        public string telefone { get; set; }
        public  string email { get; set; }
        public DateTime data_Nasc { get; set; }
        public bool encontro { get; set; }
        public bool batizado { get; set; }
        public string _id_Celula { get; set; }

        public int estCivil { get; set; } //0 Solteiro 1 Casado 2 Divorciado 3 Viuvo
        public string sexo { get; set; } //M ou F
    }
}
