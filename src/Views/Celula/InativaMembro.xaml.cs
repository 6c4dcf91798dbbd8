using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Koi.Models.Requisicoes;
using Koi.Models.Util;
using Newtonsoft.Json.Linq;

namespace Koi.Views.Celula
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InativaMembro : ContentPage
    {
        String nameMembro;
        String idMembro;
        String token;
        String baseUsed;
		public InativaMembro (String membroName, String idMembro)
		{
			InitializeComponent ();
            this.nameMembro = membroName;
            this.idMembro = idMembro;
            inicializaVariaveis();
            inicializaComponentes();
		}

        public void inicializaVariaveis() {
            //Recupera o token e a base usada
            token = Xamarin.Forms.Application.Current.Properties["token"].ToString();
            baseUsed = Xamarin.Forms.Application.Current.Properties["baseUsed"].ToString();
        }

        public void inicializaComponentes() {
            if (nameMembro == null || idMembro == null)
            {
                DisplayAlert("Erro", "Não foi possível remover o membro", "Ok");
                Navigation.RemovePage(this);
                return;
            }
            title.Text = nameMembro;
        }

        public async void inativarMembro() {

           //Captura o motivo do editor
            var motivo = motivoInativa.Text;
            //Cria o objeto para a requisição
            reqInativaMembro requisitionObj = new reqInativaMembro()
            {
                baseUsed = baseUsed,
                token = token,
                _id = this.idMembro,
                motivoInativa = motivo
            };
            //Cria o objeto da requisicao
            RequisitionManager requisition = new RequisitionManager(Models.configPath.UrlServidor + "/membro/inativaMembro", requisitionObj);
            //Manda a requisicao e guarda o JSON num objeto
            JObject requisitionAnswerObj = await requisition.postReq();
            //Verifica se a requisicao foi bem sucedida e retorna o valor
            if (requisitionAnswerObj["success"].ToObject<Boolean>() == true)
            {
                await DisplayAlert("Atenção", "MembroInativado com sucesso", "Ok");
            }
        }

        async void inativarMembroClick(object sender, EventArgs e) {
            //Se o usário confirmar, chama a funcao para enviar uma peticao para que o membro seja inativado
            var resp = await DisplayAlert("Atenção","Você realmente quer inativar esse membro?","Sim","Não");
            if(resp){
                inativarMembro();
            }
        }

        async void ClickInativaMembro(object sender, EventArgs e) {

        }
	}
}
