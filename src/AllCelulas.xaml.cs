/*
 * Shows the cells fetched from the server in a searchable, pull-to-refresh list and opens a detail
 * page for a tapped cell. On appearing, the page reads the token, base and logout flag from
 * Application.Current.Properties, then carregaCelulas posts them as JSON and rebuilds _celulas
 * from the reply's "response" array, giving each item a remote or bundled profile image. The
 * isCarregado flag stops later appearances from fetching again; logout, tapping, refresh and
 * failures clear it so the next call reloads. IsLoading raises PropertyChanged for the page's
 * bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using Koi.Models.Util;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Koi
{
	public partial class AllCelulas : ContentPage, INotifyPropertyChanged
	{

		private string URL = Models.configPath.UrlServidor + "/celula/findCelulasSobLideranca";

		private HttpClient _cliente = new HttpClient();
		public ObservableCollection<CelulasSobLideranca> _celulas = new ObservableCollection<CelulasSobLideranca>();

		string token;
		string baseUsed;
		bool isLogout;
		bool isCarregado;
		CelulasSobLideranca celulaSelected;

		public AllCelulas()
		{
			InitializeComponent();
			this.IsLoading = false;
			BindingContext = this;
		}

		async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			try
			{
				celulaSelected = (CelulasSobLideranca)e.Item;
				IsLoading = true;
				// Cleared so that returning from the detail page makes OnAppearing fetch the list
				// again.
				isCarregado = false;
				await Navigation.PushAsync(new HubCelula2(celulaSelected._id));
				isCarregado = false;
			}
			catch (Exception) {
				IsLoading = false;
				await DisplayAlert("Falha em abrir a célula", "Por favor verifique sua conexão com a internet e tente novamente", "Ok");
			}
			IsLoading = false;

		}

		private bool isLoading;
		public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set
			{
				isLoading = value;
				this.RaisePropertyChanged("IsLoading");

			}
		}

		/// <summary>
		/// Because the class lists INotifyPropertyChanged again, this event, which hides
		/// BindableObject's own, is the one that interface subscribers such as bindings receive.
		/// </summary>
		public new event PropertyChangedEventHandler PropertyChanged;

		public void RaisePropertyChanged(string propName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}


		protected async override void OnAppearing()
		{
			try
			{
				carregaVariaveis();
				await carregaCelulas();
			}
			catch(Exception) {
				IsLoading = false;
				isCarregado = false;
				await DisplayAlert("Falha em abrir as células", "Por favor verifique sua conexão com a internet e tente novamente", "Ok");
			}
		}
		private IEnumerable<CelulasSobLideranca> getAllCelulas(string seachText = null)
		{
			
			if (string.IsNullOrWhiteSpace(seachText))
			{
				return _celulas;
			}

			// StartsWith compares case-sensitively, and SearchBar_TextChanged upper-cases the
			// text, so typing "ab" matches only names beginning with "AB".
			return _celulas.Where(c => c.name.StartsWith(seachText));
		}


		private void carregaVariaveis()
		{
			// A missing key throws here; OnAppearing's catch then shows the connection alert.
			isLogout = Application.Current.Properties["isLogoutC"].ToString().Equals("true");
			token = Application.Current.Properties["token"].ToString();
			baseUsed = Application.Current.Properties["baseUsed"].ToString();
		}

		private async System.Threading.Tasks.Task carregaCelulas()
		{
			//Caso o usuario tenha clicado em sair, setar o isCarregadoc para falso, e atualizar no storage
			if (isLogout)
			{
				isCarregado = false;
				// The stored flag is reset so that later appearances do not force another reload.
				Application.Current.Properties["isLogoutC"] = "false";
				await Application.Current.SavePropertiesAsync();
			}
			if (!isCarregado)
			{
				// Set before the awaits, so a call that arrives while the request is in flight
				// skips the fetch.
				isCarregado = true;
				IsLoading = true;
				string innerJson = JsonConvert.SerializeObject(new reqBasaToken { baseUsed = baseUsed, token = token });
				var request = new HttpRequestMessage(HttpMethod.Post, URL);
				request.Content = new StringContent(innerJson,
												Encoding.UTF8,
												"application/json");
				var response = await _cliente.SendAsync(request);
				var responseString = await response.Content.ReadAsStringAsync();
				// Expects a body like {"response":[...]}; a missing key or invalid JSON throws,
				// and the caller's catch handles it.
				var children = JObject.Parse(responseString)["response"].Children();
				// A new collection replaces the old one, so ItemsSource must be reassigned below;
				// getAllCelulas reads the field and filters the new list.
				_celulas = new ObservableCollection<CelulasSobLideranca>();
				foreach (var child in children)
				{
					var res = child.ToObject<CelulasSobLideranca>();
					if (!string.IsNullOrEmpty(res.uri_img_perfil))
					{
						UriImageSource uriPerfil = new UriImageSource { Uri = new Uri(res.uri_img_perfil) };
						// Caching is off so that a changed profile picture at the same URI is
						// downloaded again.
						uriPerfil.CachingEnabled = false;
						res.parsedPerfil = uriPerfil;
					}
					else
					{
						res.parsedPerfil = "defaultImgMinhaCelula.png";
					}
					_celulas.Add(res);

				}
				ListCelulas.ItemsSource = _celulas;
				IsLoading = false;
				isCarregado = true;
			}

		}

		async void PerfilClicked(object sender, EventArgs e)
		{
			var action = await DisplayActionSheet("Menu", "Cancelar", null, new string[] { "Perfil", "Sair" });
			switch (action)
			{
			case "Perfil":
				await Navigation.PushModalAsync(new Views.Perfil.PerfilPage());
				break;
			case "Sair":
				await Navigation.PushModalAsync(new login(true));
				// Cleared so that the list reloads when the page is shown again after the login
				// modal.
				isCarregado = false;
				break;
			}

		}
		void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{

			ListCelulas.ItemsSource = (getAllCelulas(e.NewTextValue.ToUpper()));
		}

		async void ListCelulas_Refreshing(object sender, EventArgs e)
		{
			// Forces carregaCelulas to fetch even if the list is already loaded.
			isCarregado = false;
			try
			{
				await carregaCelulas();
			}
			catch (Exception)
			{
				IsLoading = false;
				isCarregado = false;
				await DisplayAlert("Falha em abrir as células", "Por favor verifique sua conexão com a internet e tente novamente", "Ok");
			}
			
			// Runs after success or failure, so the refresh indicator always stops.
			ListCelulas.EndRefresh();
		}
	}

}
