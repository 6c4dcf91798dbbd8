/*
 * A page that sends a text message to a cell group. The constructor loads the session token, base
 * and the member's id and name from the application's stored properties. The button handler posts
 * these, along with the typed text and the cell's id, to the server's message-send endpoint. On a
 * successful response the page confirms and removes itself from navigation, and any exception
 * raised along the way shows an error alert.
 */
using Koi.Models.Entidades;
using Koi.Models.Requisicoes;
using Koi.Models.Util;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Celula
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnviaMessage : ContentPage
	{
        Message message;
        string token;
        string baseUsed;
        CelulaDB celula;
        string _id_Membro = "";
        string NameMembro = "";

		public EnviaMessage (CelulaDB celula)
		{
            InitializeComponent ();
            this.celula = celula;
            inicializaVariaveis();
        }

        public void inicializaVariaveis()
        {
            // The properties indexer throws if a key is absent, so this page cannot be constructed
            // until all four keys are stored.
            token = Xamarin.Forms.Application.Current.Properties["token"].ToString();
            baseUsed = Xamarin.Forms.Application.Current.Properties["baseUsed"].ToString();
            _id_Membro = Xamarin.Forms.Application.Current.Properties["_id_Membro"].ToString();
            NameMembro = Xamarin.Forms.Application.Current.Properties["nameMembro"].ToString();
        }

        private async System.Threading.Tasks.Task enviaMessage()
        {
       

            
            reqEnviaMessage reqJsonMensagem = new reqEnviaMessage {
                baseUsed = baseUsed,
                conteudo = conteudo.Text,
                _id_Cel = celula._id,
                _id_enviadaPor = _id_Membro,
                enviadaPor = NameMembro,
                token = token
            };



            RequisitionManager requeri = new RequisitionManager(Models.configPath.UrlServidor + "/message/envia", reqJsonMensagem);
            JObject resultMobile = await requeri.postReq();

            // When success is false, no alert is shown and the page stays open.
            if (resultMobile["success"].ToObject<bool>() == true)
            {
                await DisplayAlert("Atenção!", "Mensagem enviada com sucesso.", "Ok");
                Navigation.RemovePage(this);
            }

            
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Failures in the request or in reading the response's "success" field surface
                // here as exceptions.
                await enviaMessage();
            }
            catch (Exception)
            {

                await DisplayAlert("Erro", "Mensagem não enviada, Houve um problema tente novamente mais tarde.", "Ok");
            }
            
        }
    }
}
