/*
 * Shows a Xamarin.Forms page listing churches fetched from the server. The constructor reads the
 * session token and selected base from the application properties. Each time the page appears, it
 * posts both values to the server's church query endpoint, refills a shared observable collection
 * from the response and binds it to the list view. The loading indicator is hidden whether the
 * response succeeds, fails or the request throws.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Koi.Models.Util;
using Koi.Models.Entidades;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;

namespace Koi.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaIgrejas : ContentPage
    {
        String token;
        String baseUsed;
        /// <summary>
        /// Kept for the page's lifetime and cleared before each refill, so repeated appearances do
        /// not duplicate entries.
        /// </summary>
        private ObservableCollection<IgrejaDB> _ListaIgrejas = new ObservableCollection<IgrejaDB>();


        public ListaIgrejas()
        {
            InitializeComponent();   
            // Throws if either "token" or "baseUsed" is missing from
            // Application.Current.Properties, so both must be stored before this page is built.
            inicializaVariaveis();
        }

        async void CadastrarIgreja(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Celula.CadastraIgreja());
         
        }

        /// <summary>
        /// Runs on every appearance, so returning from the church registration page reloads the
        /// list; any exception from the load lands here and is shown as a connection alert.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                await carregaIgrejas();
            }
            catch (Exception)
            {
                ativictIndicator.IsRunning = false;
                ativictIndicator.IsVisible = false;
                await DisplayAlert("Falha em carregar as igrejas", "Verifique sua conexão com a internet.", "Ok");
            }
        }

        public void inicializaVariaveis() {
            token = Application.Current.Properties["token"].ToString();
            baseUsed = Application.Current.Properties["baseUsed"].ToString();
        }

        private async System.Threading.Tasks.Task carregaIgrejas()
        {
            reqBasaToken req = new reqBasaToken();
            req.baseUsed = baseUsed;
            req.token = token;
            RequisitionManager manager = new RequisitionManager(Models.configPath.UrlServidor + "/igreja/consultaALL", req);
            JObject result = await manager.postReq();
            

            // When success is false, the list keeps whatever it showed before.
            if (result["success"].ToObject<Boolean>())
            {
                JEnumerable<JToken> response = result["response"].Children();
                _ListaIgrejas.Clear();
                foreach (JToken item in response)
                {
                    
                    IgrejaDB igreja = item.ToObject<IgrejaDB>();
                    // Entries with no logo URI get the bundled default image so the list always
                    // has an image to show.
                    if (String.IsNullOrEmpty(igreja.uri_img_logo))
                    {
                        igreja.uri_img_logo = "logoIgrejaDef.png";
                    }
                    _ListaIgrejas.Add(igreja);
                }
                ListIgrejas.ItemsSource = _ListaIgrejas;
                ativictIndicator.IsRunning = false;
                ativictIndicator.IsVisible = false;
            }
            else
            {
                ativictIndicator.IsRunning = false;
                ativictIndicator.IsVisible = false;
            }
        }
    }
}
