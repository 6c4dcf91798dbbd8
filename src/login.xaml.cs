/*
 * Logs the user in by POSTing name and password, storing the returned session values in
 * Application.Current.Properties, and then navigating. With isLogout true, both "isLogoutC" and
 * "isLogoutR" are saved as "true" so the pages reading them reload once, and the modal is popped
 * instead of routing by stage. Otherwise checkStagio chooses the next page from the integer
 * "stagio" in the reply.
 */
using System;
using System.Net.Http;
using System.Text;

using Koi;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi
{
public partial class login : ContentPage
{
    private string URL = Models.configPath.UrlServidor + "/authenticateApp";
    HttpClient _cliente = new HttpClient();
    /// <summary>
    /// True when the page is opened modally to switch account, as from the report list's "Sair"
    /// option.
    /// </summary>
    bool isLogout;

    public login(bool isLogout = false)
    {
        this.isLogout = isLogout;
        InitializeComponent();
        setUpImagesSouces();
        ativictIndicator.IsVisible = false;
    }

    async void Handle_Clicked(object sender, EventArgs e)
    {
        try
        {
            // log_in is async void and returns no task; errors after its first await are handled
            // by its own catch rather than this one.
            log_in();
        }
        catch (Exception ex) {
            await DisplayAlert("Erro", ex.ToString(), "Ok");
        }
    }

    public async void log_in()
    {
        try
        {

            ativictIndicator.IsVisible = true;
            this.ativictIndicator.IsRunning = true;
            string name_bd = "";
            string password_bd = "";


            // A null or empty field stops the attempt before any request, hiding the indicator and
            // showing an alert.
            if (entryLoginName.Text != null && !entryLoginName.Text.Equals(""))
            {
                name_bd = entryLoginName.Text;
            }
            else
            {
                ativictIndicator.IsVisible = false;
                this.ativictIndicator.IsRunning = false;
                await DisplayAlert("Atenção", "Informe um nome de usuário", "Ok");
                return;
            }
            if (entrySenhaName.Text != null && !entrySenhaName.Text.Equals(""))
            {
                password_bd = entrySenhaName.Text;
            }
            else
            {
                ativictIndicator.IsVisible = false;
                this.ativictIndicator.IsRunning = false;
                await DisplayAlert("Atenção", "Informe uma senha", "Ok");
                return;
            }


            var usuario = new Usuario() { name = name_bd, password = password_bd };

            var json = JsonConvert.SerializeObject(usuario);

			var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, URL);
			httpRequestMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");


			var response = await _cliente.SendAsync(httpRequestMessage);
            var result = await response.Content.ReadAsStringAsync();

            var retorno = JObject.Parse(result);


            // "success" must be present: a missing key makes this throw, which ends in the
            // connection alert, whereas "imgPerfil" and "email" fall back to "".
            var success = retorno["success"].ToObject<Boolean>();
            string imgPerfil;
            if (retorno["imgPerfil"] != null)
            {
                imgPerfil = retorno["imgPerfil"].ToString();
            }
            else {
                imgPerfil = "";
            }
            string email;
            if (retorno["email"] != null)
            {
                email = retorno["email"].ToString();
            }
            else {
                email = "";
            }

            this.ativictIndicator.IsRunning = false;
            ativictIndicator.IsVisible = false;
            if (success)
            {
                // These keys are read only on success; any of them missing, or a "stagio" that is
                // not an integer, throws into the catch.
                var token = retorno["token"].ToString();
				var baseUsed = retorno["base"].ToString();
				var _id_Membro = retorno["_id"].ToString();
				var nameMembro = retorno["name"].ToString();
				var username = retorno["user"].ToString();
                var stagio = int.Parse(retorno["stagio"].ToString());
				Application.Current.Properties["token"] = token;
                // Both flags are written as "false" first, so a normal login never forces the list
                // pages to reload.
                Application.Current.Properties["isLogoutC"] = "false";
                Application.Current.Properties["isLogoutR"] = "false";
                if (isLogout) {
                    Application.Current.Properties["isLogoutC"] = "true";
                    Application.Current.Properties["isLogoutR"] = "true";
                }
				Application.Current.Properties["baseUsed"] = baseUsed;
				Application.Current.Properties["_id_Membro"] = _id_Membro;
				Application.Current.Properties["nameMembro"] = nameMembro;
				Application.Current.Properties["username"] = username;
				Application.Current.Properties["imgPerfil"] = imgPerfil;
				Application.Current.Properties["email"] = email;
				// Properties are persisted before navigating so the next pages can read the
				// session values.
				await Application.Current.SavePropertiesAsync();

                if (!isLogout)
                {
                    checkStagio(stagio);
                }
                else {
                    // A re-login dismisses this modal and returns to the page that opened it.
                    await Navigation.PopModalAsync();
                }

            }
            else {
                await DisplayAlert("Falha no login", "Usuario ou Senha incorretos", "Ok");
            }

        }
        catch (Exception e)
        {
           ativictIndicator.IsVisible = false;
			this.ativictIndicator.IsRunning = false;
            await DisplayAlert("Falha no login", "Verifique sua conexão com a internet e tente novamente", "Ok");
        }
    }

    async void checkStagio(int stagio){
        // Stages 1 to 4 each push a page; any other value pushes nothing and the login page stays
        // shown.
        switch (stagio){
            case 1:
                await Navigation.PushAsync(new Koi.Views.Login.ListaIgrejas());
                break;
            case 2:
                await Navigation.PushAsync(new Koi.Views.Celula.CadastraIgreja());
                break;
            case 3:
                await Navigation.PushAsync(new Koi.Views.Login.CadastroCelula());
                break;
            case 4:
                await Navigation.PushAsync(new TabbedPageHome());
                break;
        }
    }

    async void CriarNovaConta(object sender, EventArgs e) {
        await Navigation.PushAsync(new Koi.Views.Login.SingUp());
    }

    public void setUpImagesSouces()
    {
        // Both logos are embedded resources named by assembly namespace, folder and file.
        logoLogin.Source = ImageSource.FromResource("Koi.Images.logoLogin.png");
        logoSenha.Source = ImageSource.FromResource("Koi.Images.logoSenha.png");
    }
}
}
