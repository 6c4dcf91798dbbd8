/*
 * Message record with author id and name, creation time and conteudo; imageIsNew is a string, not
 * a bool like _isNew, and nothing here derives previewMessage from conteudo.
 */
using System;

namespace Koi.Models.Entidades
{
    public class Message
    {
        public string _id { get; set; }
        public bool _isNew { get; set; }
        public string _idEscritoPor { get; set; }
        public string escritoPor { get; set; }
        public DateTime dt_cad { get; set; }
        public string conteudo { get; set; }

        //MODULO MOBILE
        public string imageIsNew { get; set; }
        public string previewMessage { get; set; }
    }
}
