/*
 * Pairs a name and an id with a list of frequencia records.
 */
using System.Collections.Generic;

namespace Koi
{
    public class ModelMembroGrafico
    {
        
		public string name { get; set; }
		public string _id { get; set; }
		public List<frequencia> frequencia { get; set; }
    }
}
