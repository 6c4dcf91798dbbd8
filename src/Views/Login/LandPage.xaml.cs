using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Koi.Views.Login;
using Koi.Models;
using Koi.Models.Requisicoes;
using Koi.Models.Util;

namespace Koi.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandPage : ContentPage
    {
        public LandPage()
        {
            InitializeComponent();
        }

        private async Task checkNeedUpdateAsync()
        {
            try
            {
                string version = Xamarin.Forms.Application.Current.Properties["version"].ToString();
                string uri = Models.configPath.UrlServidor + "/verifyVersion";
                //verifica no servidor se versão que o cliente possui é igual ou menor que o configurado no servidor
                reqVerificaAtualizacoes requisicaoVersao = new reqVerificaAtualizacoes() { version = version};
                RequisitionManager requisicao = new RequisitionManager(uri, requisicaoVersao);
                JObject parsedReturn = await requisicao.postReq();
                if (parsedReturn["needUpdate"].ToObject<bool>())
                {
                    bool updateConfirmed = await DisplayAlert("Atenção", "Seu aplicativo está desatualizado deseja atualizar?", "Sim", "Não");
                    if (updateConfirmed)
                    {
                        Device.OpenUri(new Uri(parsedReturn["uriAtualiza"] + ""));
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected async override void OnAppearing()
        {
            await changePageAsync();
        }

        //chamada que muda das pagina, login, home
        public async Task changePageAsync()
        {
            await Task.Delay(800);

            //se a chave token existe e não está vazia, verifica atualização e abre a home; em caso de falha na conexão, avisa e tenta novamente; caso não tenha a chave, troca a pagina para login
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("token") && !Xamarin.Forms.Application.Current.Properties["token"].Equals(""))
            {
                try
                {
                    await checkNeedUpdateAsync();
                    await Navigation.PushAsync(new TabbedPageHome());
                }
                catch (Exception e)
                {
                    await DisplayAlert("Falha na conexão com a internet", "Verifique sua conexão e tente novamente mais tarde.", "Tentar novamente");
                    await changePageAsync();
                }
            }
            else
            {
                try
                {
                    checkNeedUpdateAsync();
                    await Navigation.PushAsync(new login(false));
                }
                catch (Exception e)
                {
                    await Navigation.PushAsync(new login(false));
                }
            }
        }
    }
}
