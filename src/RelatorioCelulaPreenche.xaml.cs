/*
 * Shows a searchable, pull-to-refresh list of cells with their report status, and tapping a row
 * opens the report form for that cell. The list comes from a POST of the stored base and token to
 * the server. OnAppearing first reads the token, base and logout flag from
 * Application.Current.Properties, then carregaCelulas fetches only while isCarregado is false.
 * Returning to the page therefore keeps the loaded list unless a logout flag, the refresh gesture
 * or the "Sair" option clears it. Search filters the in-memory _celulas without a new request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Koi.Views.Celula;
using Koi.Models.Util;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi
{
public partial class RelatorioCelulaPreenche : ContentPage
{
    /// <summary>
    /// One client per page instance, reused for every load request.
    /// </summary>
    HttpClient _cliente = new HttpClient();
    /// <summary>
    /// Each load builds a new collection instead of clearing this one, so ItemsSource is reassigned
    /// after every load.
    /// </summary>
    public ObservableCollection<CelulasToListRelatorios> _celulas = new ObservableCollection<CelulasToListRelatorios>();
    private string URL = Models.configPath.UrlServidor + "/relatorio/relatoriosPendentesApp";
    string token, baseUsed;
    /// <summary>
    /// isCarregado is true only after a load has finished without an exception; clearing it makes
    /// the next carregaCelulas call fetch again.
    /// </summary>
    bool isLogout, isCarregado;
    CelulasToListRelatorios celulaSelected;


    public RelatorioCelulaPreenche()
    {
        InitializeComponent();
    }

	async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
	{

        // The tapped row is kept in celulaSelected and its _id goes to the form; IsBusy is cleared
        // whether navigation succeeds or the alert is shown.
        celulaSelected = (CelulasToListRelatorios)e.Item;
        this.IsBusy = true;
        try
        {
            await Navigation.PushAsync(new RelatorioToPreencher(-1, idCelula: celulaSelected._id));
        }
        catch (Exception ex) {
            await DisplayAlert("Falha em abrir o relatório", "Por favor verifique sua conexão e tente novamente", "Ok");
        }
        this.IsBusy = false;
	}

    private IEnumerable<CelulasToListRelatorios> getAllCelulas(string seachText = null)
    {
        // Null or blank text returns the full list; otherwise this is a case-sensitive prefix
        // match, and since the caller upper-cases the text, "ABC" matches a name "ABCD" but not
        // "abcd".
        if (!string.IsNullOrWhiteSpace(seachText))
        {
            return _celulas.Where(c => c.name.StartsWith(seachText));
        }
        return _celulas;
    }

    protected async override void OnAppearing()
    {
        try
        {
            // carregaVariaveis must run first because carregaCelulas depends on isLogout, token
            // and baseUsed; a missing property key throws and lands in the catch below.
            carregaVariaveis();
            await carregaCelulas();
        }
        catch (Exception e) {
            IsBusy = false;
            await DisplayAlert("Falha em carregar os relatórios", "Verifique sua conexão.", "Ok");
            // After a failed load the page removes itself, unless it is the only page on the
            // stack.
            if (Navigation.NavigationStack.Count > 1)
                Navigation.RemovePage(this);
        }
    }

    async void OnDoSomethingLong()
    {
        // The IsBusy guard makes a call while busy do nothing, and finally clears the flag even if
        // the work throws.
        if (!this.IsBusy)
        {
            try
            {
                this.IsBusy = true;
                await Task.Run(() =>
                {
                    Navigation.PushAsync(new RelatorioToPreencher(-1, idCelula: celulaSelected._id));
                });
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }

    void carregaVariaveis() {
        // Any stored value other than the exact string "true" counts as not logged out.
        isLogout = Application.Current.Properties["isLogoutR"].ToString().Equals("true");
        token = Application.Current.Properties["token"].ToString();
        baseUsed = Application.Current.Properties["baseUsed"].ToString();
    }

    async Task carregaCelulas()
    {
        // "alteracao" is cleared and saved on every call, whether or not a fetch follows.
        Application.Current.Properties["alteracao"] = "";
        await Application.Current.SavePropertiesAsync();

        // The logout flag is consumed once: it forces a reload now and is saved back as "false",
        // so later appearances keep the loaded list.
        if (isLogout) {
            isCarregado = false;
            Application.Current.Properties["isLogoutR"] = "false";
            await Application.Current.SavePropertiesAsync();
        }
        if (!isCarregado) {
            IsBusy = true;
            var json = JsonConvert.SerializeObject(new reqBasaToken() { baseUsed = baseUsed, token = token });

            var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, URL);
            httpRequestMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");
			var response = await _cliente.SendAsync(httpRequestMessage);

            var result = await response.Content.ReadAsStringAsync();

            // The reply must be an object with a "response" array; bad JSON or a missing key
            // throws to the caller, leaving isCarregado false so a later attempt retries.
            var jArray = JObject.Parse(result)["response"].Children();
            _celulas = new ObservableCollection<CelulasToListRelatorios>();
                foreach (JToken celulaJson in jArray)
                {
                    var celula = celulaJson.ToObject<CelulasToListRelatorios>();
                    if (!string.IsNullOrEmpty(celula.uri_img_logo))
                    {
                        // Remote logos are loaded with caching disabled; cells without a logo URL
                        // show the bundled default image.
                        var uriLogo = new UriImageSource { Uri = new Uri(celula.uri_img_logo) };
                        uriLogo.CachingEnabled = false;
                        celula.parsedLogo = uriLogo;
                    }
                    else
                    {
                        celula.parsedLogo = "defaultImgMinhaCelula.png";
                    }
                    if (celula.sts_Relatorio)
                    {
                        celula.statusRelatorioDs = "Relatório Entregue";
                        celula.statusRelatorioUri = "relatorioEnviadoIcon.png";
                    }
                    else {
                        celula.statusRelatorioDs = "Relatório não Entregue";
                        celula.statusRelatorioUri = "relatorioNaoEnviadoIcon.png";
                    }

                    _celulas.Add(celula);
                }
            // This replaces any filtered source, so the full list shows even if the search bar
            // still has text.
            ListCelulas.ItemsSource = _celulas;
            IsBusy = false;
            isCarregado = true;
        }
        return;
    }

    async void PerfilClicked(object sender, EventArgs e)
    {
        var action = await DisplayActionSheet("Menu", "Cancelar", null, "Perfil", "Sair");
        switch (action)
        {
            case "Perfil":
                await Navigation.PushModalAsync(new Koi.Views.Perfil.PerfilPage());
                break;
            case "Sair":
                // The login page, opened with true, saves "isLogoutR" as "true" and pops itself
                // after a successful re-login.
                await Navigation.PushModalAsync(new login(true));


                // Permanece aqui nesta página porque pode ser necessário recarregar as células.
                isCarregado = false;
                break;

        }
    }

    void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        ListCelulas.ItemsSource = getAllCelulas(e.NewTextValue.ToUpper());
    }

    async void ListCelulas_Refreshing(object sender, EventArgs e)
    {
        // Clearing the flag forces a fetch, and EndRefresh runs after success or failure so the
        // spinner always stops.
        isCarregado = false;
        try
        {
            await carregaCelulas();
        }
        catch (Exception) {
            IsBusy = false;
            await DisplayAlert("Falha em carregar os relatórios", "Verifique sua conexão.", "Ok");
        }
        ListCelulas.EndRefresh();
    }
}
}
