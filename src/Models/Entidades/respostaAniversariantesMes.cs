/*
 * Same shape as respostaAniversariantes, with its list under responseMes instead of responseDia.
 */
using System.Collections.Generic;

namespace Koi.Models.Entidades
{
    class respostaAniversariantesMes
    {
        public List<Aniversariante> responseMes { get; set; }
    }
}
