/*
 * Six strings: name, user, password and email beside baseUsed and token; password stays plain text
 * in memory.
 */
using Newtonsoft.Json;

namespace Koi.Models.Requisicoes
{
    class reqCadUser
    {
        public string baseUsed { get; set; }

        public string token { get; set; }

        public string name { get; set; }

        public string user { get; set; }

        public string password { get; set; }

        public string email { get; set; }
    }
}
