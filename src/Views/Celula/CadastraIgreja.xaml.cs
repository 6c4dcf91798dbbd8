/*
 * Registers a congregation and, optionally, a network (rede) with its leader, sending them to the
 * server's /user/createUserApp endpoint along with session values read from
 * Application.Current.Properties. The constructor loads those values and hides the field labels.
 * Focus handlers swap each entry's placeholder for its label, and three switches flip the flags
 * that go into the request. On success the returned congregation id, plus the rede id when redes
 * are used, is saved to the application properties before moving on to the cell registration page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Koi.Models.Entidades;
using Koi.Models.Util;
using Koi.Models.Requisicoes;

namespace Koi.Views.Celula
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CadastraIgreja : ContentPage
    {
        string token;
        string baseUsed;
        /// <summary>
        /// These three flags are inverted by the toggle handlers rather than read from the event,
        /// so each matches its switch only while its start value in inicializaVariaveis matches the
        /// switch's initial state.
        /// </summary>
        bool isLiderIgreja;
        bool isLiderRede;
        bool useRedes;
        string nameUser;
        string _id_User;
        public CadastraIgreja()
        {
            InitializeComponent();
            inicializaVariaveis();
        }

        public void inicializaVariaveis()
        {
            // The Properties indexer throws if a key is absent, so this page needs token,
            // baseUsed, username and _id_Membro to be stored before it opens.
            token = Application.Current.Properties["token"].ToString();
            baseUsed = Application.Current.Properties["baseUsed"].ToString();
            nameUser = Application.Current.Properties["username"].ToString();
            _id_User = Application.Current.Properties["_id_Membro"].ToString();
            // Labels start hidden while placeholders show; the focus handlers below invert
            // visibility, so they rely on focus and unfocus alternating.
            labelNomePastor.IsVisible = false;
            labelNomeIgreja.IsVisible = false;
            labelNomeRede.IsVisible = false;
            labelNomeLiderRede.IsVisible = false;
            isLiderRede = false;
            isLiderIgreja = false;
            // Starts true to match a visible rede section, and is sent to the server as isCadFull.
            useRedes = true;
            entryNomeRede.Placeholder = "Nome da sua rede";
            entrypastor.Placeholder = "Nome do pastor";
            entryIgreja.Placeholder = "Nome da igreja";
            entryNomeLiderRede.Placeholder = "Nome do lider da rede";
        }

        async void CadastrarCelula(object sender, EventArgs e)
        {
            cadIgrejaAndRede();
        }

        public void voltar(object sender, EventArgs e)
        {
            // Removes this page from the navigation stack directly instead of popping it.
            Navigation.RemovePage(this);
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            // Inverts visibility rather than setting it: on focus the label appears and the
            // placeholder clears, and the next unfocus restores both.
            labelNomePastor.IsVisible = !labelNomePastor.IsVisible;
            this.entrypastor.Placeholder = "";
        }

        private void entrypastor_Unfocused(object sender, FocusEventArgs e)
        {
            labelNomePastor.IsVisible = !labelNomePastor.IsVisible;
            this.entrypastor.Placeholder = "Nome do pastor";
        }

        private void entryIgreja_Focused(object sender, FocusEventArgs e)
        {
            labelNomeIgreja.IsVisible = !labelNomeIgreja.IsVisible;
            this.entryIgreja.Placeholder = "";
        }

        private void entryIgreja_Unfocused(object sender, FocusEventArgs e)
        {
            labelNomeIgreja.IsVisible = !labelNomeIgreja.IsVisible;
            this.entryIgreja.Placeholder = "Nome da igreja";
        }

        private void entryNomeRede_Focused(object sender, FocusEventArgs e)
        {
            labelNomeRede.IsVisible = !labelNomeRede.IsVisible;
            this.entryNomeRede.Placeholder = "";
        }

        private void entryNomeRede_Unfocused(object sender, FocusEventArgs e)
        {
            labelNomeRede.IsVisible = !labelNomeRede.IsVisible;
            this.entryNomeRede.Placeholder = "Nome da sua rede";
        }

        private void entryNomeLiderRede_Focused(object sender, FocusEventArgs e)
        {
            labelNomeLiderRede.IsVisible = !labelNomeLiderRede.IsVisible;
            this.entryNomeLiderRede.Placeholder = "";
        }

        private void entryNomeLiderRede_Unfocused(object sender, FocusEventArgs e)
        {
            labelNomeLiderRede.IsVisible = !labelNomeLiderRede.IsVisible;
            this.entryNomeLiderRede.Placeholder = "Nome do lider da rede";
        }


        public async void cadIgrejaAndRede()
        {
            string nameIgreja = entryIgreja.Text;
            string namePastorIgreja = this.entrypastor.Text;
            string nameRede = this.entryNomeRede.Text;
            string nameLiderRede = entryNomeLiderRede.Text;
            // Entry texts may be null if a field was never typed in; the rede fields are sent even
            // when the rede section is hidden.
            reqCadIgrejaAndRede requesition = new reqCadIgrejaAndRede{baseUsed = baseUsed, nameIgreja = nameIgreja, nameRede = nameRede, namePastorIgreja = namePastorIgreja, nameLiderRede = nameLiderRede, token = token, isCadFull = useRedes, isLiderRede = isLiderRede, isLiderIgreja = isLiderIgreja, _id_User = _id_User};
            var request = new RequisitionManager(Models.configPath.UrlServidor + "/user/createUserApp",requesition);
            JObject parsedReturn = await request.postReq();
            if(parsedReturn["success"].ToObject<bool>() == true){
                await DisplayAlert("Sucesso", "Congregação cadastrada com sucesso.", "Ok");
                var congregSaved = parsedReturn["igreja"].ToObject<CongregaSaved>();
                Application.Current.Properties["_id_Congrega"] = congregSaved._id;
                // The rede is read from the response only when redes were requested, matching the
                // isCadFull flag that was sent.
                if(useRedes == true){
                    var redeSaved = parsedReturn["rede"].ToObject<RedeSaved>();
                    Application.Current.Properties["_id_Rede"] = redeSaved._id;
                }

                // Persists the saved ids so they survive an app restart.
                await Application.Current.SavePropertiesAsync();
                await Navigation.PushAsync(new Koi.Views.Login.CadastroCelula());
            }else{
                await DisplayAlert("Erro", "Não pode ser criado tente novamente mais tarde", "Ok");
            }
        }

        void imPastor_Toggled(object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // Example: the flag starts false; the first toggle makes it true, disables the pastor
            // entry and fills it with the user's name; a second toggle clears and re-enables it.
            isLiderIgreja = !isLiderIgreja;
            entrypastor.IsEnabled = !isLiderIgreja; 
            if(isLiderIgreja == true){
                this.entrypastor.Text = nameUser;
            }else{
                this.entrypastor.Text = "";
            }
        }
        void usaRedes_Toggled(object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            useRedes = !useRedes;
            // Only hides or shows the rede section; the flag sent to the server is what decides
            // whether a rede is created.
            this.stackUsaRede.IsVisible = useRedes;

        }
        void isLiderRede_Toggled(object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // Unlike the pastor switch, this leaves the leader entry editable after filling it
            // with the user's name.
            isLiderRede = !isLiderRede;
            if(isLiderRede == true){
                this.entryNomeLiderRede.Text = nameUser;
            }else{
                this.entryNomeLiderRede.Text = "";
            }
        }
    }

}
