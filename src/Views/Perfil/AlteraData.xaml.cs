/*
 * Modal page that edits one profile value and sends it to the server. The constructor shows the
 * current text in the entry and reads the session values. The save button posts the new text
 * together with tipo. On success, the matching local property is updated and saved, then the modal
 * closes. A failed reply also closes the page, while an exception keeps it open.
 */
using Koi.Models.Requisicoes;
using Koi.Models.Util;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Perfil
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlteraData : ContentPage
    {
		/// <summary>
		/// The text to edit
		/// </summary>
		string TextToEdit;
		string token;
		string baseUsed;
		int tipo;
		string _id_Membro;
		public AlteraData(string TextToEdit, int tipo)
        {
            InitializeComponent();
            this.TextToEdit = TextToEdit;
            FieldToEdit.Text = TextToEdit;

			this.tipo = tipo;
			initVariaveis();
        }

		/// <summary>
		/// Reads session values stored earlier in Application properties. A missing key makes the
		/// indexer throw, so all three must exist before this page is constructed.
		/// </summary>
		private void initVariaveis() {
			token = Application.Current.Properties["token"].ToString();
			baseUsed = Application.Current.Properties["baseUsed"].ToString();
			_id_Membro = Application.Current.Properties["_id_Membro"].ToString();
		}

		/// <summary>
		/// Mirrors the accepted value locally: 1 is the member name, 2 the email and 3 the
		/// username. Any other type changes nothing here, but the properties are still saved.
		/// </summary>
		private async void alterIntoApp(int type) {
			switch (type)
			{
				case 1:
					Application.Current.Properties["nameMembro"] = FieldToEdit.Text;
					break;
				case 2:
					Application.Current.Properties["email"] = FieldToEdit.Text;
					break;
				case 3:
					Application.Current.Properties["username"] = FieldToEdit.Text;
					break;
				default:
					break;
			}
			await App.Current.SavePropertiesAsync();
		}

        private void Button_ClickedVoltar(object sender, EventArgs e)
        {
			Navigation.PopModalAsync();
        }

		private async void alterData()
		{
			reqAlteraPerfilData reqAlterData = new reqAlteraPerfilData{
				baseUsed = this.baseUsed,
				tipo = this.tipo,
				alteredData = FieldToEdit.Text,
				token = this.token,
				_id = this._id_Membro,
			};

			// Network failures or errors while reading the reply show a connection alert and leave
			// the page open for another try.
			try
			{
				RequisitionManager requisitionManager = new RequisitionManager(Models.configPath.UrlServidor + "/user/alterData", reqAlterData);
				var jObjResult = await requisitionManager.postReq();

				bool success = jObjResult["success"].ToObject<bool>();
				string message = jObjResult["message"].ToString();

				if (success)
				{
					await DisplayAlert("Mensagem", "Alteração realizada com sucesso", "Ok");

					alterIntoApp(tipo);

					await Navigation.PopModalAsync();
					return;
				}
				else
				{
					await DisplayAlert("Atenção", "Erro: "+message+"Tente novamente mais tarde", "Ok");
					await Navigation.PopModalAsync();
				}
			}
			catch (Exception)
			{
				await DisplayAlert("Falha em realizar alteração", "Verifique sua conexão e tente novamente mais tarde", "Ok");
			}
		}

		private void Button_Clicked(object sender, EventArgs e)
        {
			alterData();
        }
    }
}
