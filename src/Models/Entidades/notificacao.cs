/*
 * Item of MembroDB.notificacoes: tipo, mensagem, a DateTime and a _id_Ref string.
 */
using System;

namespace Koi.Models.Entidades
{
    public class notificacao
    {
        public string tipo { get; set; }
        public string mensagem { get; set; }
        public DateTime data { get; set; }
        public string _id_Ref { get; set; }
    }
}
