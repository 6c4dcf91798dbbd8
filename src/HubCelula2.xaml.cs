/*
 * Shows a cell's hub page by posting the stored token, base and cell id to the getCelulaHub
 * endpoint and turning the JSON reply into labels, images, a message list, four attendance lists
 * and an OxyPlot line chart. OnAppearing triggers that load only once per page instance, through
 * the celulaCarregada flag, and getCelulaById must run validaDatas before ploatChart because the
 * chart reads the datacomeco fields it sets. A picker switches which of the four attendance stacks
 * is visible. Tap and button handlers push other pages using celulaResponse, so they depend on a
 * finished load. Message deletion and downloading the cell's word go through RequisitionManager
 * and report their outcome with alerts.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using Koi.Models.Entidades;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using Koi.Models.Util;
using Koi.Models.Requisicoes;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Koi.Views.Perfil;
using Koi.Views.Celula;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using OxyPlot.Axes;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Koi
{
	public partial class HubCelula2 : ContentPage
	{
		/// <summary>
		/// Tap counter for easterEgg; it is never reset, so the alert appears on exactly the
		/// seventh tap and never again.
		/// </summary>
		private int easterCont = 0;
				
		/// <summary>
		/// Cell record parsed from the hub reply; it stays null until getCelulaById gets that far,
		/// and most handlers below dereference it.
		/// </summary>
		private CelulaDB celulaResponse;

        private string token;
        private string baseUsed;
        private string idCelula;
        /// <summary>
        /// Member id read from app properties; ExibeBotaoEnvMsg compares it with the cell's leader
        /// id to decide whether the send-message button shows.
        /// </summary>
        private string _id_Membro;

        /// <summary>
        /// isCarregaGrafico stops a second chart from being appended to StackPrincipal;
        /// celulaCarregada is set at the start of getCelulaById, so a failed load is not retried on
        /// later appearances.
        /// </summary>
        private bool isCarregaGrafico = false, isLoading, celulaCarregada = false;

        /// <summary>
        /// Server date taken from the reply's top-level dataNow, used as the base for chart dates
        /// the server did not send.
        /// </summary>
        private DateTime dateNow;
        /// <summary>
        /// datacomeco is the date-axis minimum, five days before the first date; datacomeco1 to
        /// datacomeco4 are the x positions of the four chart points.
        /// </summary>
        private DateTime datacomeco, datacomeco1, datacomeco2, datacomeco3, datacomeco4;

        private string URLGetCelulaHub = Models.configPath.UrlServidor + "/celula/getCelulaHub";

        void easterEgg(object sender, EventArgs e) {

			easterCont++;
			// Equality rather than a threshold means taps after the seventh show nothing.
			if (easterCont == 7)
			{
				DisplayAlert("1200 SN", "Agradecemos primeiramente a Deus por essa conquista e depois a equipe incrível de desenvolvimento do Koi: \n\n Pedro Lima - Design \n Lucas Mendes - Desenvolvedor Mobile/DBA \n Carla Nunes - Diretor Comercial \n Marta Dias - Desenvolvedor WEB \n\n   Nós dedicamos o Koi a você.Agradecemos pois com sua ajuda melhoramos a cada dia. e desejamos facilitar suas atividades cada vez mais, afim de lhe proporcionar a melhor experiência possível em nossa plataforma. \n A você, o nosso Muito Obrigado", "De nada ;)");
			}
		}

		/// <summary>
		/// Bound to MessageList; setMensagens replaces it with a fresh collection and
		/// deletarMessage removes from it, which updates the list on screen.
		/// </summary>
		ObservableCollection<Message> Mensagens = new ObservableCollection<Message>();

		/// <summary>
		/// Meeting dates from the reply, padded by validaDatas to at least four, and handed to
		/// DetailMembroPage when a member is tapped.
		/// </summary>
		List<DateTime> dates = new List<DateTime>();

		HttpClient _cliente = new HttpClient();

		/// <summary>
		/// idCelula may be null and is sent unchanged as _id_Celula; inicializaVariaveis reads the
		/// token, baseUsed and _id_Membro keys from Application.Current.Properties, whose indexer
		/// throws when a key is absent.
		/// </summary>
		public HubCelula2(string idCelula = null)
		{
            IsLoading = true;
            this.idCelula = idCelula;
			InitializeComponent();
			inicializaVariaveis();
            ListDiscipulado.IsVisible = true;
		}

	

		protected async override void OnAppearing()
		{
			
			// The isLogoutC key must exist; when it holds "true" the page returns to the
			// navigation root instead of loading.
			if (Application.Current.Properties["isLogoutC"].ToString().Equals("true"))
			{
				await Navigation.PopToRootAsync();
			}
			else {

                if(!celulaCarregada)
                {
                    try
                    {
                        // These placeholder views stay visible while loading and are hidden at the
                        // end of a successful getCelulaById.
                        teste.IsVisible = true;
                        teste2.IsVisible = true;
                        teste3.IsVisible = true;
                        IsLoading = true;
                        await getCelulaById();
                    }
                    catch(Exception e)
                    {
                        // Any failure in the load, whether network, a missing JSON key or a parse
                        // error, arrives here after being rethrown; the page then takes itself off
                        // the navigation stack.
                        await DisplayAlert("Falha em carregar a célula", "Verifique sua conexão com a internet.", "Ok");
                        Navigation.RemovePage(this);                    }                
                }
            }
        }

        private void ExibeBotaoEnvMsg()
        {
            // The leader of the cell does not get the send button; any other member, or a page
            // whose cell has not loaded, does.
            if (celulaResponse != null && celulaResponse._id_Lider.Equals(_id_Membro))
            {
                bntEnviaMsg.IsVisible = false;
            }
            else
            {
                bntEnviaMsg.IsVisible = true;
            }
        }

        private void setViewCelula(CelulaDB celulaResponsed)
        {
			// Copies the cell's text fields to the labels, then builds the message list and sets
			// the send button, so celulaResponse must already be assigned.
			this.Name.Text = celulaResponsed.name;
			this.informacoes.Text = celulaResponsed.informacoes;
			this.NameLider.Text = celulaResponsed.nm_Lider;
			this.NomeAnfi.Text = celulaResponsed.nm_Anfitriao;
			this.NomeCol.Text = celulaResponsed.nm_Colider;
            setMensagens (celulaResponsed);
            ExibeBotaoEnvMsg();
		}

		public void setMensagens (CelulaDB celulaResponsed)
		{
			// A new collection on each call, rebound to MessageList below, so the list always
			// reflects the latest reply.
			this.Mensagens = new ObservableCollection<Message>();
			celulaResponsed.messagens.Reverse();
			foreach (Message m in celulaResponsed.messagens) {
				// New messages get the closed-envelope icon and read ones the opened icon,
				// alongside a shortened preview of the content.
				if (m._isNew) {
					m.imageIsNew = "msgClosed.png";
				} else {
					m.imageIsNew = "msgOpened.png";
				}

				m.previewMessage = cortarMessage(m.conteudo);
				Mensagens.Add(m);
			}

			this.MessageList.ItemsSource = Mensagens;
            if (Mensagens.Count == 0)
            {
                stackMessage.HeightRequest = 50;
            }
            else
            { 
                // Height grows 85 per message, e.g. 3 messages give 255; an empty list keeps 50 so
                // the area does not collapse.
                stackMessage.HeightRequest = (Mensagens.Count * 85);
            }
        }

		private string cortarMessage(string message)
		{
			// Content longer than 20 characters becomes its first 16 plus "...", e.g. 25
			// characters become 19 shown; 17 to 20 characters are returned whole.
			if (message.Length > 20){
				return message.Substring(0, 16) + "...";
			} else {
				return message;
			}
		}

        public void inicializaVariaveis()
        {
            // Each of these keys must be present in the app properties or the indexer throws.
            this.token = Application.Current.Properties["token"].ToString();
            this.baseUsed = Application.Current.Properties["baseUsed"].ToString();
            _id_Membro = Application.Current.Properties["_id_Membro"].ToString();

        }

        /// <summary>
        /// Fills the chart dates from the first four server dates, appending a fallback for each
        /// missing slot (dateNow, then +7, +14 and +21 days), so dates holds at least four
        /// afterward. Example: one server date D gives datacomeco D-5, datacomeco1 D, and
        /// datacomeco2 to datacomeco4 at dateNow+7, +14 and +21.
        /// </summary>
        private void validaDatas()
        {
            if(dates.Count > 0)
            {
                this.datacomeco = dates[0].AddDays(-5);
                this.datacomeco1 = dates[0];
            } 
            else
            {
                this.datacomeco = this.dateNow.AddDays(-5);
                this.datacomeco1 = this.dateNow;
                // Appending raises the count, so each later check sees the slot as filled and the
                // indexes stay aligned with the datacomeco fields.
                dates.Add(this.datacomeco1);
            }

            if (dates.Count > 1)
            {
                this.datacomeco2 = dates[1];
            }
            else
            {
                this.datacomeco2 = this.dateNow.AddDays(7);
                dates.Add(this.datacomeco2);
            }

            if (dates.Count > 2)
            {
                this.datacomeco3 = dates[2];
            }
            else
            {
                this.datacomeco3 = this.dateNow.AddDays(14);
                dates.Add(this.datacomeco3);
            }

            if (dates.Count > 3)
            {
                this.datacomeco4 = dates[3];
            }
            else
            {
                this.datacomeco4 = this.dateNow.AddDays(21);
                dates.Add(this.datacomeco4);
            }
        }

        /// <summary>
        /// Draws a line of four points, one per date in datacomeco1 to datacomeco4, with attendance
        /// counts in the same order; missing counts plot as zero.
        /// </summary>
        private void ploatChart(List<int> nrMembros)
        {
           
            var myModel = new PlotModel
            {
                Title = "Presença na Célula",
                TextColor = OxyColors.White
            };

            // Counts beyond the fourth are ignored; only four points are drawn.
            int presentes1 = 0, presentes2 = 0, presentes3 = 0, presentes4 = 0;

            if(nrMembros.Count > 0)
            {
                presentes1 = nrMembros[0];
            }

            if (nrMembros.Count > 1)
            {
                presentes2 = nrMembros[1];
            }

            if (nrMembros.Count > 2)
            {
                presentes3 = nrMembros[2];
            }

            if (nrMembros.Count > 3)
            {
                presentes4 = nrMembros[3];
            }

            var series1 = new List<DataPoint>()
            {
                new DataPoint (DateTimeAxis.ToDouble(datacomeco1), presentes1), //data inicial, numero de membros
                new DataPoint (DateTimeAxis.ToDouble(datacomeco2), presentes2),
                new DataPoint (DateTimeAxis.ToDouble(datacomeco3), presentes3),
                new DataPoint (DateTimeAxis.ToDouble(datacomeco4), presentes4)
            };

            //O pacote OxyPlot.Xamarin.Forms possibilia criar gráficos através de interaces gráficas e outros
            //nesse caso tá sendo configurado via código mesmo.
            LineSeries myLineSeries = new LineSeries()
                {
                    ItemsSource = series1,
                    Color = OxyColor.FromRgb(126, 183, 224),
                    BrokenLineColor = OxyColor.FromRgb(255, 255, 255),
                };

            myModel.Series.Add(myLineSeries);
            myModel.Background = OxyColor.FromRgb(255, 255, 255);
            // The vertical axis is fixed from 0 to 15 with zoom off, so larger counts fall above
            // the visible range.
            myModel.Axes.Add(new LinearAxis() { IsZoomEnabled = false, TextColor = OxyColors.Black, Position = AxisPosition.Left, Minimum = 0, Maximum = 15 });
            // Weekly date axis with d/M labels, starting at datacomeco so the first point is five
            // days in from the left edge.
            DateTimeAxis eixoDatas = new DateTimeAxis
            {
                TextColor = OxyColors.Black,
                MajorTickSize = 8,
                AbsoluteMinimum = DateTimeAxis.ToDouble(datacomeco),
                AxislineStyle = LineStyle.Dash,
                IsZoomEnabled = false,
                StringFormat = "d/M",
                TickStyle = TickStyle.Crossing,
                FirstDayOfWeek = DayOfWeek.Wednesday,
                Position = AxisPosition.Bottom,
                IntervalType = DateTimeIntervalType.Weeks
            };

            myModel.Axes.Add(eixoDatas);

            var plotView = new PlotView
            {
                Model = myModel,
                HeightRequest = 200
            };

            // Appends a new view each call; isCarregaGrafico in getCelulaById keeps this to one
            // chart per page.
            StackPrincipal.Children.Add(plotView);
        }

        /// <summary>
        /// Chama a API getCelulaHub que retorna as informações necessárias para exibir no aspecto de tela de célula (Discipulado, celebração, tadel) e monta o grafico com a quantidade de membros presentes nas reuniões.
        /// </summary>
        private async Task getCelulaById()
        {
            try
            {
                IsLoading = true;
                // Marked before the request, so OnAppearing will not start a second load while
                // this one awaits.
                celulaCarregada = true;
                // Token and base are read again here, so values changed since the constructor are
                // used.
                this.token = Application.Current.Properties["token"].ToString();
                this.baseUsed = Application.Current.Properties["baseUsed"].ToString();

                reqGetRelatorioByCelula req = new reqGetRelatorioByCelula();
                req.baseUsed = this.baseUsed;
                req._id_Celula = this.idCelula;
                req.token = this.token;

                var reqJSon = JsonConvert.SerializeObject(req);

                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, URLGetCelulaHub);

                httpRequestMessage.Content = new StringContent(reqJSon, Encoding.UTF8, "application/json");

                var response = await _cliente.SendAsync(httpRequestMessage);

                var result = await response.Content.ReadAsStringAsync();

                // The reply must contain response.objCelula, response.objGrafico.membros and
                // dateCelula, response.objGraficoQuantidade.quantidade and a top-level dataNow;
                // indexing past a missing key throws, which ends in OnAppearing's catch.
                var objCelulaReq = JObject.Parse(result);

                celulaResponse = objCelulaReq["response"]["objCelula"].ToObject<CelulaDB>();

                var membros = objCelulaReq["response"]["objGrafico"]["membros"].Children();

                var datas = objCelulaReq["response"]["objGrafico"]["dateCelula"].Children();

                var quantidade = objCelulaReq["response"]["objGraficoQuantidade"]["quantidade"].Children();

                this.dateNow = objCelulaReq["dataNow"].ToObject<DateTime>();

                dates = new List<DateTime>();
                List<int> nrMembrosGrafico = new List<int>();
                ObservableCollection<ModelMembroGrafico> listaAux = new ObservableCollection<ModelMembroGrafico>();
                // Option order matches changeViewList's indexes: 0 Célula shows stackCelula, 1
                // Discipulado stackDiscipulado, 2 Treinamento stackTadel, 3 Celebração
                // stackCelebracao.
                pickerOpitions.ItemsSource = new List<string>(){ "Célula", "Discipulado", "Treinamento", "Celebração"};
                pickerOpitions.SelectedIndex = 0;


                // Counts are read in server order and paired by position with the dates below.
                foreach (var qtdMembro in quantidade)
                {
                    nrMembrosGrafico.Add(qtdMembro.ToObject<int>());
                }

                foreach (var data in datas)
                {
                    dates.Add(data.ToObject<DateTime>());
                }

                // Must precede ploatChart, which reads the dates this sets.
                validaDatas();

                if (!isCarregaGrafico)
                {
                    ploatChart(nrMembrosGrafico);
                    this.isCarregaGrafico = true;

                }
                
                    
                foreach (var membro in membros)
                {

                    ModelMembroGrafico aux = membro.ToObject<ModelMembroGrafico>();
                    MembroGraficoParsed membroAux = new MembroGraficoParsed();
                    membroAux.name = aux.name;



                    // Pads each member to four attendance entries: a missing index gets an entry
                    // marked absent with empty reason and image, and an existing one gets the yes
                    // or no icon for each of its four meeting kinds. Example: with two entries,
                    // indexes 0 and 1 get icons, and 2 and 3 are appended blank; entries past the
                    // fourth are left untouched.
                    for (int i = 0; i < 4; i++)
                    {
                        if(aux.frequencia.Count < i + 1)
                        {
                            celulaPresenca celAux = new celulaPresenca();
                            celAux.motivo = "";
                            celAux.presenca = false;
                            celAux.presencaImgUri = "";

                            disciPresenca discAux = new disciPresenca();
                            discAux.motivo = "";
                            discAux.presenca = false;
                            discAux.presencaImgUri = "";

                            tadelPresenca tadAux = new tadelPresenca();
                            tadAux.motivo = "";
                            tadAux.presenca = false;
                            tadAux.presencaImgUri = "";

                            celebracaoPresenca celebAux = new celebracaoPresenca();
                            celebAux.motivo = "";
                            celebAux.presenca = false;
                            celebAux.presencaImgUri = "";

                            frequencia f = new frequencia();
                            f.celula = celAux;
                            f.celebracao = celebAux;
                            f.discipulado = discAux;
                            f.tadel = tadAux;

                            aux.frequencia.Add(f);
                        }
                        else
                        {
                            if (aux.frequencia[i].celula.presenca)
                            {
                                aux.frequencia[i].celula.presencaImgUri = "iconeskoiappSIM.png";
                            }
                            else
                            {
                                aux.frequencia[i].celula.presencaImgUri = "iconeskoiappNAO.png";
                            }

                            if (aux.frequencia[i].discipulado.presenca)
                            {
                                aux.frequencia[i].discipulado.presencaImgUri = "iconeskoiappSIM.png";
                            }
                            else
                            {
                                aux.frequencia[i].discipulado.presencaImgUri = "iconeskoiappNAO.png";
                            }

                            if (aux.frequencia[i].tadel.presenca)
                            {
                                aux.frequencia[i].tadel.presencaImgUri = "iconeskoiappSIM.png";
                            }
                            else
                            {
                                aux.frequencia[i].tadel.presencaImgUri = "iconeskoiappNAO.png";
                            }

                            if (aux.frequencia[i].celebracao.presenca)
                            {
                                aux.frequencia[i].celebracao.presencaImgUri = "iconeskoiappSIM.png";
                            }
                            else
                            {
                                aux.frequencia[i].celebracao.presencaImgUri = "iconeskoiappNAO.png";
                            }
                        }

                    }
                    // The same collection backs all four lists; the padded ModelMembroGrafico is
                    // what gets added.
                    listaAux.Add(aux);
                }

                // Stack heights follow the member count before the lists are bound.
                setSizeOfList(listaAux.Count);
				ListCelulas.ItemsSource = listaAux;
				ListDiscipulado.ItemsSource = listaAux;
				ListTadel.ItemsSource = listaAux;
				ListCelebracao.ItemsSource = listaAux;
				// Shows the Célula stack, matching the picker's initial index 0.
				changeViewList(0);
				setViewCelula(celulaResponse);
				setImages();
                IsLoading = false;
                teste.IsVisible = false;
                teste2.IsVisible = false;
                teste3.IsVisible = false;
            }
            catch(Exception e)
            {
                // Rethrown so OnAppearing can alert and remove the page.
                throw e;
            }
        }

        /// <summary>
        /// Baixa a palavra da célula (arquivo pdf)
        /// </summary>
        private async void getPalavraCelulaGet()
        {
            // Runs as async void from the button handler, so all of its errors are caught here and
            // shown as alerts; it uses the token and base read earlier.
            reqGetPalavraCelula req = new reqGetPalavraCelula();

            req.baseUsed = this.baseUsed;
            req.token = this.token;
            req._id_Celula = this.idCelula;

            try
            {
                RequisitionManager rm = new RequisitionManager(Models.configPath.UrlServidor + "/palavra/getPalavraCelula", req);

                JObject parsedReturn = await rm.postReq();

                // The reply must carry success and message; url is read only on success.
                bool success = parsedReturn["success"].ToObject<bool>();
                string msg = parsedReturn["message"].ToString();

                if (success)
                {
                    await DisplayAlert("Palavra da célula", "A palavra da célula será baixada para seu celular", "Ok");
                    // Hands the file's URL to the device, which opens it outside the app.
                    Device.OpenUri(new Uri(parsedReturn["url"].ToString()));
                }
                else
                {
                    await DisplayAlert("Falha ao baixar a palavra!", msg, "Ok");
                }
            }
            catch(Exception e){
                await DisplayAlert("Falha ao baixar a palavra!", "Verifique sua conexão com a internet.", "Ok");
            }
        }

        private async void PerfilClicked(object sender, EventArgs e)
        {
            // A null result returns early; "Cancelar" or any other text matches neither branch and
            // does nothing.
            var action = await DisplayActionSheet("Menu", "Cancelar", null, "Perfil", "Sair");
            if (action == null)
                return;

            else if (action.ToString().Equals("Perfil")) //Ao clicar em Perfil
            {
                await Navigation.PushModalAsync(new PerfilPage());
            }
            else if (action.ToString().Equals("Sair")) //Ao clicar em sair
            {
                // Opens the login page modally with true, the path used for "Sair".
                await Navigation.PushModalAsync(new login(true));
            }
        }

		private void setSizeOfList(int cont)
		{
			// 25 units per member for each attendance stack, e.g. 8 members give 200.
			int altura = cont * 25;
			stackCelebracao.HeightRequest = altura;
			stackCelula.HeightRequest = altura;
			stackDiscipulado.HeightRequest = altura;
			stackTadel.HeightRequest = altura;
		}

		private void Handle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var listSelected = pickerOpitions.SelectedIndex;
			changeViewList(listSelected);

		}

		private void changeViewList(int listSelected)
		{
			// Exactly one stack is visible for indexes 0 to 3; any other index, such as -1 from a
			// cleared picker, leaves visibility unchanged.
			switch (listSelected)
			{
				case 0:
					stackCelula.IsVisible = true;
					stackDiscipulado.IsVisible = false;
					stackTadel.IsVisible = false;
					stackCelebracao.IsVisible = false;
					break;
				case 1:
					stackCelula.IsVisible = false;
					stackDiscipulado.IsVisible = true;
					stackTadel.IsVisible = false;
					stackCelebracao.IsVisible = false;
					break;
				case 2:
					stackCelula.IsVisible = false;
					stackDiscipulado.IsVisible = false;
					stackTadel.IsVisible = true;
					stackCelebracao.IsVisible = false;
					break;
				case 3:
					stackCelula.IsVisible = false;
					stackDiscipulado.IsVisible = false;
					stackTadel.IsVisible = false;
					stackCelebracao.IsVisible = true;
					break;
				default:
					break;
			}
		}

        private async void ListCelulas_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is the padded member, passed with the padded date list, so the
            // detail page gets four entries of each.
            var membro = e.Item as ModelMembroGrafico;
            await Navigation.PushAsync(new DetailMembroPage(membro, dates));
        }

		private async void MessageList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			var message = e.Item as Message;

			// Uses the cell's leader and id, so it needs a loaded celulaResponse.
			await Navigation.PushAsync(new ViewMessage(message, this.celulaResponse._id_Lider, this.celulaResponse._id));
		}

		private async void enviarMensagem(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new EnviaMessage(celulaResponse));
		}

		private async void deleteMessage(object sender, EventArgs e)
		{
			// The context-menu item's CommandParameter must be the Message for its row; any other
			// value makes the cast throw.
			var message = (Message)(sender as MenuItem).CommandParameter;

			try
			{
				await deletarMessage(message);
			}
			catch (Exception)
			{
				// Covers failures of the request or the parsing of its reply in deletarMessage.
				await DisplayAlert("Falha", "Erro ao excluir a mensagem porfavor tente mais tarde.", "Ok");
			}
		}

		private void setImages()
		{
			// A null or empty cover URI falls back to the bundled default image.
			if (celulaResponse.uri_img_capa != null && !celulaResponse.uri_img_capa.Equals(""))
			{
				UriImageSource aux = new UriImageSource
				{
					Uri = new Uri(celulaResponse.uri_img_capa),
				};
				// With caching off the image is fetched from the URI again instead of a stored
				// copy, so a replaced image shows up.
				aux.CachingEnabled = false;
				capa.Source = aux;
			}
			else
			{
				capa.Source = "capaDef.png";
			}

			// Same handling as the cover: a remote logo when a URI is given, the bundled default
			// otherwise.
			if (celulaResponse.uri_img_logo != null && !celulaResponse.uri_img_logo.Equals(""))
			{
				UriImageSource aux2 = new UriImageSource
				{
					Uri = new Uri(celulaResponse.uri_img_logo),
				};
				aux2.CachingEnabled = false;
				Logo.Source = aux2;
			}
			else
			{
				Logo.Source = "logoDef.png";
			}

			imageCircleBack.Source = "fundo.png";
		}

		private async Task deletarMessage(Message message)
		{

			var _id = message._id;

			reqAtualizaStsMessage req = new reqAtualizaStsMessage();

			req.baseUsed = this.baseUsed;
			// Uses the loaded cell's _id, not the idCelula passed to the constructor.
			req._id_Celula = this.celulaResponse._id;

			req._id_Message = _id;
			req.token = this.token;

			RequisitionManager man = new RequisitionManager(Models.configPath.UrlServidor + "/message/delete", req);

			JObject parsedRetorno = await man.postReq();

			bool success = parsedRetorno["success"].ToObject<bool>();

			// An unsuccessful reply leaves the message in the list and shows nothing.
			if (success)
			{
				Mensagens.Remove(message);
				await DisplayAlert("Atenção!", "Mensagem excluída com sucesso.", "Ok");
			}
		}

		/// <summary>
		/// Setting this raises PropertyChanged with the name IsLoading for anything listening.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set
			{
				this.isLoading = value;
				this.RaisePropertyChanged("IsLoading");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		public void RaisePropertyChanged(String propName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}

        //Ação ao clicar para adicionar um novo membro à célula
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Needs the loaded cell's id for the add-member page.
            await Navigation.PushAsync(new adicionaNovoMembro(celulaResponse._id));
        }

        private async void alterafoto(object sender, System.EventArgs e)
        {
            // Passes the current cover source; false marks it as the cover, while alteraLogo
            // passes true for the logo.
            await Navigation.PushAsync(new TelaImage(this.capa.Source, false, this.celulaResponse._id));
        }

		private async void alteraLogo(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new TelaImage(this.Logo.Source, true, this.celulaResponse._id));
		}

		private void getPalavraCelula(object sender, System.EventArgs e)
		{
			// Starts the download without awaiting; the async method handles its own errors.
			getPalavraCelulaGet();
		}

		private async void mostrarTodasAsMessages(object sender, System.EventArgs e)
		{
			// Passes the same Mensagens collection along with the cell's id and leader, so it
			// needs a loaded cell.
			await Navigation.PushAsync(new allMessages(Mensagens, baseUsed, token, celulaResponse._id, celulaResponse._id_Lider));
		}
	}
}
