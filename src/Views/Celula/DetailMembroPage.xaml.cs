/*
 * Shows one member's detail page: their name, attendance for four dates, and a list of "trilho"
 * steps that can be toggled. The constructor reads the session token and base from application
 * properties, shows the first date's attendance, starts loading the member's steps from the
 * server, and labels the four date buttons. Each date button calls setImagesCel with index 0 to 3
 * and then trocaFundosBotoes with 1 to 4 to highlight itself. Tapping a step asks for
 * confirmation, posts the toggled state to the server and then reloads the step list from the
 * server.
 */
using Koi.Models.Entidades;
using Koi.Models.Requisicoes;
using Koi.Models.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Celula
{
	public partial class DetailMembroPage : ContentPage
	{
        /// <summary>
        /// The member passed in by the caller; its name, _id and frequencia entries drive the
        /// title, the requests and the attendance images.
        /// </summary>
        private ModelMembroGrafico membro;
        /// <summary>
        /// Filled by getTrilhoMembro from the server response and read right after to refill
        /// trilhoMembro.
        /// </summary>
        private MembroDB membroResponse;
        private HttpClient _cliente = new HttpClient();
        /// <summary>
        /// Bound to the list view in setPage, so clearing and refilling it in getTrilhoMembro
        /// updates the list on screen without rebinding.
        /// </summary>
        ObservableCollection<trilho> trilhoMembro = new ObservableCollection<trilho>();
        /// <summary>
        /// Holds the four dates labelled on the date buttons; index i here corresponds to
        /// membro.frequencia[i].
        /// </summary>
        List<DateTime> dates = new List<DateTime>();

        String token;
        String baseUsed;
        public DetailMembroPage (ModelMembroGrafico membroSelected,List<DateTime> dates)
		{
            // dates is stored before setDataDosBotoes reads it, and that method indexes 0 to 3, so
            // the list must hold at least four dates.
            this.dates = dates;
            InitializeComponent ();
            // Must run before getTrilhoMembro, which puts token and baseUsed into the request.
            inicializaVariaveis();
            // membro must be set before setPage, which reads its name and frequencia[0].
            membro = membroSelected;
            setPage();
            try
            {
                // getTrilhoMembro is async void, so the constructor goes on to label the buttons
                // while the request is still pending.
                getTrilhoMembro();
                setDataDosBotoes();
            }
            catch (Exception)
            {
                DisplayAlert("Falha ao Carregar membro", "Verifique sua conexão e tente novamente mais tarde.", "Ok");
                Navigation.RemovePage(this);
            }
            
        }

        /// <summary>
        /// Labels each button as day/month with no zero padding; for example 5 March becomes "5/3".
        /// </summary>
        private void setDataDosBotoes()
        {
            bnt1.Text = dates[0].Day.ToString() + "/" + dates[0].Month.ToString();
            bnt2.Text = dates[1].Day.ToString() + "/" + dates[1].Month.ToString();

            bnt3.Text = dates[2].Day.ToString() + "/" + dates[2].Month.ToString();

            bnt4.Text = dates[3].Day.ToString() + "/" + dates[3].Month.ToString();
        }

        /// <summary>
        /// Shows the name and the first date's attendance, binds the step list, and starts with the
        /// step panel hidden until mostrarTrilho toggles it.
        /// </summary>
        public void setPage()
        {
            this.title.Text = membro.name;
            setImagesCel(0);
            trilhoMembroList.ItemsSource = trilhoMembro;
            this.trilhoStack.IsVisible = false;

        }



        /// <summary>
        /// Reading a key that is not in Application.Current.Properties throws, so both keys must
        /// already be stored before this page is built.
        /// </summary>
        public void inicializaVariaveis()
        {
            this.token = Application.Current.Properties["token"].ToString();
            this.baseUsed = Application.Current.Properties["baseUsed"].ToString();
        }
        /// <summary>
        /// Posts the member id with the token and base to /membro/consultaById, then replaces the
        /// list contents with the "trilhos" of the "response" object.
        /// </summary>
        public async void getTrilhoMembro()
        {
            reqGetMembroById get = new reqGetMembroById()
            {
                baseUsed = this.baseUsed,
                _id = this.membro._id,
                token = this.token
            };
            RequisitionManager rm = new RequisitionManager(Models.configPath.UrlServidor + "/membro/consultaById", get);

            try
            {
                JObject result = await rm.postReq();
                this.membroResponse = result["response"].ToObject<MembroDB>();

            }
            catch (Exception e)
            {

                // On any failure the user is told, the page is removed from navigation, and the
                // list is left unchanged.
                await DisplayAlert("Falha ao Carregar membro", "Verifique sua conexão e tente novamente mais tarde.", "Ok");
                Navigation.RemovePage(this);
                return;
            }
            // Clearing first makes a reload replace the steps rather than append duplicates.
            trilhoMembro.Clear();
            foreach (trilho degrau in this.membroResponse.trilhos)
            {
                this.trilhoMembro.Add(degrau);
            }
        }



        /// <summary>
        /// Asks the server to set the step's done flag to the opposite of degrau.feito; for
        /// example, a step with feito true is sent with alteracao false.
        /// </summary>
        public async System.Threading.Tasks.Task alteraTrilhoMembro(trilho degrau)
        {
            reqUpdateTrilhoMembro req = new reqUpdateTrilhoMembro()
            {
                baseUsed = this.baseUsed,
                _id_Degrau = degrau._id,
                alteracao = !degrau.feito,
                _id_Membro = this.membro._id,
                token = this.token
            };
            RequisitionManager rm = new RequisitionManager(Models.configPath.UrlServidor + "/trilho/updateTrilhoMembro", req);

            try
            {
                JObject result = await rm.postReq();
                // A reply with success false only shows an alert, and the list is still reloaded
                // below.
                bool success = result["success"].ToObject<bool>();
                if (!success)
                    await DisplayAlert("Falha ao alterar o trilho do membro", "Tente novamente mais tarde.", "Ok");
            }
            catch (Exception e)
            {

                // Request errors propagate to the caller, where trilhoMembroList_ItemTapped shows
                // its own alert, and the reload below is skipped.
                throw e;
            }

            // Not awaited, so this method completes before the refreshed steps arrive.
            getTrilhoMembro();
        }

        public async void inativarMembro()
        {
            // Opens the inactivation page with the member's name and id, pushed above this one.
            await Navigation.PushAsync(new InativaMembro(membro.name,membro._id));
        }
        /// <summary>
        /// selectedIndex picks one of the four attendance entries (0 to 3). For each of the four
        /// activities, present shows one image and clears the reason text, while absent shows the
        /// other image and the stored motivo.
        /// </summary>
        public void setImagesCel(int selectedIndex)
        {
            if (membro.frequencia[selectedIndex].celula.presenca)
            {
                this.ImgCelula.Source = "relatorioCelulaJ.png";
                JustCelula.Text = "";
            }
            else
            {
                this.ImgCelula.Source = "relatorioCelulaNJ.png";
                JustCelula.Text = membro.frequencia[selectedIndex].celula.motivo;

            }

            if (membro.frequencia[selectedIndex].discipulado.presenca)
            {
                this.ImgDiscipulado.Source = "relatorioDisciJ.png";
                JustDiscipulado.Text = "";
            }
            else
            {
                this.ImgDiscipulado.Source = "relatorioDisciNJ.png";
                JustDiscipulado.Text = membro.frequencia[selectedIndex].discipulado.motivo;

            }

            if (membro.frequencia[selectedIndex].tadel.presenca)
            {
                this.ImgTadel.Source = "relatorioTadelJ.png";
                JustTadel.Text = "";
            }
            else
            {
                this.ImgTadel.Source = "relatorioTadelNJ.png";
                JustTadel.Text = membro.frequencia[selectedIndex].tadel.motivo;

            }

            if (membro.frequencia[selectedIndex].celebracao.presenca)
            {
                this.ImgCelebracao.Source = "relatorioCelebracaoJ.png";
                JustCelebracao.Text = "";
            }
            else
            {
                this.ImgCelebracao.Source = "relatorioCelebracaoNJ.png";
                JustCelebracao.Text = membro.frequencia[selectedIndex].celebracao.motivo;

            }
        }
        void inativarMembroClick(object sender, EventArgs e)
        {
            this.inativarMembro();
        }


        private void mostrarTrilho(object sender, EventArgs e)
        {
            // Toggles the step panel, which setPage starts hidden.
            this.trilhoStack.IsVisible = !trilhoStack.IsVisible;
        }

        private void clickButton1(object sender, EventArgs e)
        {
            setImagesCel(0);
            trocaFundosBotoes(1);
        }

        private void clickButton2(object sender, EventArgs e)
        {
            setImagesCel(1);
            trocaFundosBotoes(2);
        }

        private void clickButton3(object sender, EventArgs e)
        {
            setImagesCel(2);
            trocaFundosBotoes(3);
        }

        private void clickButton4(object sender, EventArgs e)
        {
            setImagesCel(3);
            trocaFundosBotoes(4);
        }

        /// <summary>
        /// bntCliked is 1-based, one above the index given to setImagesCel. The chosen frame gets
        /// #3399CC with white text and the other three become transparent with black text, while
        /// any value outside 1 to 4 changes nothing.
        /// </summary>
        private void trocaFundosBotoes(int bntCliked)
        {
            switch (bntCliked)
            {
                case 1:
                    {
                        this.fmr1.BackgroundColor = Color.FromHex("#3399CC");
                        this.bnt1.TextColor = Color.White;
                        this.fmr2.BackgroundColor = Color.Transparent;
                        this.bnt2.TextColor = Color.Black;
                        this.fmr3.BackgroundColor = Color.Transparent;
                        this.bnt3.TextColor = Color.Black;
                        this.fmr4.BackgroundColor = Color.Transparent;
                        this.bnt4.TextColor = Color.Black;

                    }
                    break;
                case 2:
                    {
                        this.fmr1.BackgroundColor = Color.Transparent;
                        this.bnt1.TextColor = Color.Black;
                        this.fmr2.BackgroundColor = Color.FromHex("#3399CC");
                        this.bnt2.TextColor = Color.White;
                        this.fmr3.BackgroundColor = Color.Transparent;
                        this.bnt3.TextColor = Color.Black;
                        this.fmr4.BackgroundColor = Color.Transparent;
                        this.bnt4.TextColor = Color.Black;
                    }
                    break;
                case 3:
                    {
                        this.fmr1.BackgroundColor = Color.Transparent;
                        this.bnt1.TextColor = Color.Black;
                        this.fmr2.BackgroundColor = Color.Transparent;
                        this.bnt2.TextColor = Color.Black;
                        this.fmr3.BackgroundColor = Color.FromHex("#3399CC");
                        this.bnt3.TextColor = Color.White;
                        this.fmr4.BackgroundColor = Color.Transparent;
                        this.bnt4.TextColor = Color.Black;
                    }
                    break;
                case 4:
                    {
                        this.fmr1.BackgroundColor = Color.Transparent;
                        this.bnt1.TextColor = Color.Black;
                        this.fmr2.BackgroundColor = Color.Transparent;
                        this.bnt2.TextColor = Color.Black;
                        this.fmr3.BackgroundColor = Color.Transparent;
                        this.bnt3.TextColor = Color.Black;
                        this.fmr4.BackgroundColor = Color.FromHex("#3399CC");
                        this.bnt4.TextColor = Color.White;
                    }
                    break;
                default: break;
            }
        }

        private async void trilhoMembroList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            // The confirmation is shown before the tapped item is used, and choosing "Não" leaves
            // the step unchanged.
            var answer = await this.DisplayAlert("Atenção?", "Deseja alterar o trilho deste membro ?", "Sim", "Não");
            var degrau = (trilho)e.Item;
            if (answer)
            {
                try
                {
                    await this.alteraTrilhoMembro(degrau);
                }
                catch (Exception ex)
                {
                    // Covers exceptions thrown by alteraTrilhoMembro; a reply with success false
                    // is handled inside that method instead.
                    await this.DisplayAlert("Falha ao alterar o trilho do membro", "Verifique sua conexão e tente novamente mais tarde.", "Ok");
                }
            }

        }
       
    }
}
