/*
 * Holds a name, a logo image URI, a report-delivered flag and report status strings as settable
 * properties.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace Koi{
	public class Celula{

		public string name { get; set; }
		public string uriImgLogo { get; set; }
	    public bool relatorioEntrgue { get; set; }

		public string statusRelatorio { get; set; }

		public string statusRelatorioUri { get; set; }

		public Celula(){}
	}
}
