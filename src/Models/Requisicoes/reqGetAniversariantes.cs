/*
 * Sends baseUsed and token with one DateTime, time, whose default is DateTime.MinValue.
 */
using System;

namespace Koi.Models.Requisicoes
{
    class reqGetAniversariantes
    {
        public string baseUsed { get; set; }

        public string token { get; set; }

        public DateTime time { get; set; }
    }
}
