using Xamarin.Forms;

namespace Koi
{
    /// <summary>
    /// classe usada para popular o Hub, contendo informações basicas sobre a celula que o usuario lidera
    /// </summary>
    public class CelulasSobLideranca
    {
        //nome do id da Cel
        public string _id { get; set; }
		//nome da cel
		public string name { get; set; }
		//nome do lider da celula
		public string nm_Lider { get; set; }
		//nome da congregacao da célula
		public string nm_Congregacao { get; set; }
		//nome da rede da celula
		public string nm_Rede { get; set; }
		//URI da imagem de perfil
		public string uri_img_perfil { get; set; }
		//URI da imagem de Capa da celula
		public string uri_img_capa { get; set; }

		public ImageSource parsedCapa  { get; set; }
		public ImageSource parsedPerfil { get; set; }


    }
}
