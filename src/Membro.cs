/*
 * Plain data holder with no logic: an id and name, then four events that each have an attendance
 * flag, a paired text field and a separate URI string.
 */
using Newtonsoft.Json;
namespace Koi
{
	public class Membro
	{
		public string _id { get; set;}

		public string name { get; set;}

		/// <summary>
		/// Each event's bool is followed by its just-prefixed string; keep the pairs together when
		/// adding an event.
		/// </summary>
		public bool celulaPresenca { get; set;}

		public string justCelula { get; set;}

		public bool disciPresenca { get; set;}

		public string justDisci { get; set;}

		public bool tadelPresenca { get; set;}

		public string justTadel { get; set;}

		public bool celebracaoPresenca { get; set;}

		public string justCelebracao { get; set;}

		/// <summary>
		/// The four URI properties follow the same event order as the flags above.
		/// </summary>
		public string uriPresCelula { get; set; }

		public string uriPresDiscipulado { get; set; }

		public string uriPresTadel { get; set; }

		public string uriPresCelebracao { get; set; }
	}
}
