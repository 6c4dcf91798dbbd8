/*
 * A Xamarin.Forms modal page lets the signed-in member change their password. The constructor
 * loads the token, base and member id from application properties. The save button checks that the
 * two new-password fields match, posts the current and new password to the server's
 * /user/alterData endpoint, shows the result and closes the page.
 */
using System;

using Newtonsoft.Json.Linq;
using Koi.Models.Requisicoes;
using Koi.Models.Util;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Perfil
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlterSenha : ContentPage
    {
        private string token;
        private string baseUsed;
        private string _id_Membro;
        public AlterSenha()
        {
            InitializeComponent();
            initVariaveis();
        }
        private bool checkSenhas()
        {
			// The comparison is exact and case-sensitive; a null novaSenha.Text throws here, and
			// Button_Clicked's catch shows its failure alert.
			if (novaSenha.Text.Equals(RepetNovaSenha.Text))
			{
				return true;
			}
			return false;

        }
        /// <summary>
        /// Indexing Properties with a key that is not present throws, so construction fails unless
        /// all three keys were stored earlier.
        /// </summary>
        private void initVariaveis()
        {
            token = Xamarin.Forms.Application.Current.Properties["token"].ToString();
            baseUsed = Xamarin.Forms.Application.Current.Properties["baseUsed"].ToString();
            _id_Membro = Xamarin.Forms.Application.Current.Properties["_id_Membro"].ToString();
        }



        private async System.Threading.Tasks.Task alterData()
        {
            try
            {
                // old carries the current password and alteredData the new one.
                reqAlteraSenha req = new reqAlteraSenha { 
                    baseUsed = baseUsed, 
                    tipo = 4,
                    old = senhaAtual.Text,
                    alteredData = novaSenha.Text,
                    token = token,
                    _id = _id_Membro
                };
                RequisitionManager reqManager = new RequisitionManager(Models.configPath.UrlServidor + "/user/alterData", req);
                JObject ret = await reqManager.postReq();
					bool success = ret["success"].ToObject<bool>();
					// message is read whether or not success is true, so a reply without it throws
					// and reaches Button_Clicked's catch.
					String err = ret["message"].ToString();
					if (success)
					{
						await DisplayAlert("Mensagem", "Alteração realizada com sucesso", "Ok");
					await Navigation.PopModalAsync();
					}
					else {
						// After either alert the modal page is closed.
						await DisplayAlert("Atenção", "Erro: " + err + "Tente novamente mais tarde", "Ok");
						await Navigation.PopModalAsync();
					}

            }
            catch (Exception e)
            {
                throw e;
            }

        }




        void Button_ClickedVoltar(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            try{
                if (checkSenhas())
                    await alterData();
                else
                    DisplayAlert("Erro", "senhas informadas não são iguais", "Ok");
            }catch (Exception exe){
                await DisplayAlert("Falha em alterar a foto", "Tente novamente mais tarde", "Ok"); 
            }
        }
    }
}
