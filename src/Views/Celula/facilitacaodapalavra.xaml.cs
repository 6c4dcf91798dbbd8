/*
 * Fetches one cell's word content from the server whenever the page appears, and shows its title,
 * registration date and items. The constructor stores the cell id and reads the session token and
 * base from the application properties, and getFacilitacao sends all three in a POST request.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Koi.Models;
using System.Net.Http;
using Koi.Models.Util;
using Koi.Models.Entidades;

namespace Koi.Views.Celula
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class facilitacaodapalavra : ContentPage
    {
        string token;
        string baseUsed;
        string _id_Celula;

        public facilitacaodapalavra(string id_Celula)
        {
            this._id_Celula = id_Celula;
            InitializeComponent();
            inicializaVariaveis();
        }
        protected override async void OnAppearing()
        {
            try
            {
                await getFacilitacao();
            }
            catch (Exception)
            {
                // Any exception while loading ends here, including a malformed reply or a null
                // item list, not only a network error.
                await DisplayAlert("Falha ao carregar a palavra!", "Verifique sua conexão com a internet.", "Ok");
            }
        }

        public void inicializaVariaveis()
        {
            this.token = App.Current.Properties["token"].ToString();
            this.baseUsed = App.Current.Properties["baseUsed"].ToString();
        }

        private async System.Threading.Tasks.Task getFacilitacao() {
            reqPalavraCelula req = new reqPalavraCelula() {
                baseUsed=this.baseUsed,
                _id_Celula = this._id_Celula,
                token=this.token
            };


            RequisitionManager sm = new RequisitionManager(Models.configPath.UrlServidor + "/palavra/getPalavraCelula",req);
            JObject j = await sm.postReq();
            // When success is false, the page keeps what it showed before and no alert appears.
            if (j["success"].ToObject<bool>())
            {
                PalavraCelula p = j["response"].ToObject<PalavraCelula>();
                Titulo.Text = p.title;
                data.Text = p.dt_Cad.ToString();
                ObservableCollection<palavra> palavras = new ObservableCollection<palavra>();

                foreach(palavra palavra in p.palavras)
                {
                    palavras.Add(palavra);
                }
                // Assigning a new collection replaces the items from any earlier load instead of
                // adding to them.
                ListCelulas.ItemsSource = palavras;
            }
        }
    }
}
