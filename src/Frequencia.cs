namespace Koi
{
	/// <summary>
	/// Modelo da presença em celulas
	/// </summary>
	public class celulaPresenca{
		public bool presenca { get; set; }
		public string motivo { get; set; }
		public string presencaImgUri { get; set; }
	}

	/// <summary>
	/// Modelo da presença em discipulado
	/// </summary>
	public class disciPresenca{
		public bool presenca { get; set; }
		public string motivo { get; set; }
		public string presencaImgUri { get; set; }
	}

	/// <summary>
	/// Modelo da presença em Tadel
	/// </summary>
	public class tadelPresenca{
		public bool presenca { get; set; }
		public string motivo { get; set; }
		public string presencaImgUri { get; set; }
	}

	/// <summary>
	/// Modelo da presença em celebracao
	/// </summary>
	public class celebracaoPresenca{
		public bool presenca { get; set; }
		public string motivo { get; set; }
		public string presencaImgUri { get; set; }
	}
	/// <summary>
	/// Document principal de frequencia, que contem todos os modelos de presenca
	/// </summary>
	public class frequencia{
		public celulaPresenca celula{ get; set; }
		public disciPresenca discipulado { get; set; }
		public tadelPresenca tadel { get; set; }
		public celebracaoPresenca celebracao { get; set; }
	}
}
