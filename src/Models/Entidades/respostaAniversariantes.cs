/*
 * Wraps an Aniversariante list under responseDia; the Mes variant uses responseMes instead.
 */
using System.Collections.Generic;

namespace Koi.Models.Entidades
{
    class respostaAniversariantes
    {
        public List<Aniversariante> responseDia { get; set; }
    }
}
