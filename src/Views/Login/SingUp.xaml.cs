/*
 * Runs an account sign-up form. The button handler first checks that all six entries are filled
 * in. cadastraUser then requires email and password to match their confirmations and posts the new
 * user to the server. On success it saves the returned id, user name, base and token in the
 * application properties and opens ListaIgrejas. Any exception from the request or response is
 * reported by the handler as one generic alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Koi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Koi.Views.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SingUp : ContentPage
	{
		/// <summary>
		/// Sent with the sign-up request, then replaced by the token the server returns, so the
		/// saved session holds the returned one.
		/// </summary>
		private String token = "YOUR_API_TOKEN";
		private String baseUsed = "igrejaApp";
		public SingUp ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Validation runs first, so cadastraUser only receives non-empty text.
		/// </summary>
		async void CriarNovaConta(Object sender, EventArgs e){
			
			if (checkCampos()) {
				try{
					await cadastraUser ();
				}catch(Exception mensagemErro){

					await DisplayAlert("Erro", "Não foi possível criar a conta tente novamente mais tarde.", "Ok");
				}

			}

				
		} 

		public void voltar(Object sender, EventArgs e){
		
			Navigation.RemovePage (this);
		}

		/// <summary>
		/// Stops at the first empty field in this fixed order, so only one alert appears; the
		/// password confirmation is checked before the password itself.
		/// </summary>
		public bool checkCampos(){
		
			if (string.IsNullOrEmpty(name.Text)) {
				DisplayAlert ("Atenção", "Preencha o campo nome", "Ok");
				return  false;
			}else if(string.IsNullOrEmpty(user.Text)){
				DisplayAlert ("Atenção", "Preencha o campo nome de usuário", "Ok");
				return  false;
			}else if(string.IsNullOrEmpty(email.Text)){
				DisplayAlert ("Atenção", "Preencha o campo email", "Ok");
				return  false;
			}else if(string.IsNullOrEmpty(confirmEmail.Text)){
				DisplayAlert ("Atenção", "Preencha o campo confirmação de email", "Ok");
				return  false;
			}else if(string.IsNullOrEmpty(confirmPassword.Text)){
				DisplayAlert ("Atenção", "Preencha o campo confirmação de senha", "Ok");
				return  false;
			}else if(string.IsNullOrEmpty(password.Text)){
				DisplayAlert ("Atenção", "Preencha o campo senha", "Ok");
				return  false;
			}
			return true;
		
		}

		public async System.Threading.Tasks.Task cadastraUser(){
		
			var nameGet = name.Text;
			var userGet = user.Text;
			var emailGet = email.Text;
			var confirmEmailGet = confirmEmail.Text;
			var confirmPasswordGet = confirmPassword.Text;
			var passwordGet = password.Text;

			// Both pairs must match exactly, case included; when both differ, only the email
			// mismatch is reported.
			if (emailGet.Equals (confirmEmailGet) && confirmPasswordGet.Equals(passwordGet)) {
				
				Models.Requisicoes.reqCadUser novoUsuario = new Models.Requisicoes.reqCadUser {
					baseUsed = baseUsed,
					name = nameGet,
					user = userGet,
					token = token,
					email = emailGet,
					password = confirmPasswordGet
				};

				Models.Util.RequisitionManager reqmanager = new Models.Util.RequisitionManager (Models.configPath.UrlServidor + "/user/createUserApp", novoUsuario);

				JObject json = await reqmanager.postReq ();
				bool success = json ["success"].ToObject<bool> ();


				// These keys are read before success is tested, so a response without any of them
				// throws and ends in the caller's generic alert.
				var _id_Membro = json ["userId"].ToString ();
				var userName = json ["userName"].ToString ();
				var userBase = json ["userBase"].ToString ();
				token = json ["token"].ToString (); 

				if (success) {

					await DisplayAlert ("Sucesso", "Membro adicionado com sucesso", "Ok");  

					Application.Current.Properties ["_id_Membro"] = _id_Membro;
					Application.Current.Properties ["username"] = userName;
					Application.Current.Properties ["baseUsed"] = userBase;
					Application.Current.Properties ["token"] = token;

					// Persists the properties so the stored session survives an app restart.
					await Application.Current.SavePropertiesAsync ();

					await Navigation.PushAsync (new ListaIgrejas ());
				} else {

					await DisplayAlert ("Erro", "Não pode ser criado tente novamente mais tarde", "Ok");
				}

			}else{
				if(!emailGet.Equals(confirmEmailGet)){
					await DisplayAlert ("Erro", "Os emails informados não são iguais", "Ok");
				}else{
					await DisplayAlert ("Erro", "senhas informadas não são iguais", "Ok");
				}
			}
		
		}
	}
}
