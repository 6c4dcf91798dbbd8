/*
 * A Xamarin.Forms page for filling in a cell's report. It loads the report, its members and its
 * visitors from the server, and lets the user set each member's presence in four activities:
 * celula, discipulado, tadel and celebracao. The user can also justify absences, add visitors and
 * pick a treasurer. The report is posted either as a save or as a final send.
 * _ListMembrosInRelatorio and relatorioResponse are the shared state, and setObjRelatorioToenvia
 * copies the screen into relatorioResponse before each POST. Justifying an absence pushes
 * JustificativaModal; the result is applied in OnAppearing when the page shows again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi
{
	public partial class RelatorioToPreencher : ContentPage, INotifyPropertyChanged
	{
		/// <summary>
		/// Member rows bound to ListMembrosCelula. getRelatorio replaces the whole collection, and
		/// the constructor can supply one instead.
		/// </summary>
		public ObservableCollection<MembroInRelatorio> _ListMembrosInRelatorio = new ObservableCollection<MembroInRelatorio> ();
		/// <summary>
		/// Visitor rows bound to ListaVisitantes. getRelatorio clears this collection in place
		/// rather than replacing it.
		/// </summary>
		public ObservableCollection<Visitante> _ListVisitantes = new ObservableCollection<Visitante> ();
		private HttpClient _cliente = new HttpClient();

		/// <summary>
		/// Names shown in the treasurer picker, in picker order. setObjRelatorioToenvia maps the
		/// picker's SelectedIndex back to a member through this list.
		/// </summary>
		private List<String> nameMembros= new List<string>();

		/// <summary>
		/// Member whose presence switches are on screen; carregaMembroBox sets it, and the
		/// justification handlers read its motivo fields.
		/// </summary>
		public MembroInRelatorio selectedMembro;
		public ObservableCollection<Membro> _ListMembros;
		/// <summary>
		/// Report object serialized as the request body for both save and send. It must be set, by
		/// getRelatorio or the constructor, before setPick or setObjRelatorioToenvia run.
		/// </summary>
		public Relatorio relatorioResponse;

		//LEGENDAS DOS TOGGLES EM RELAÇÃO A PRESENÇA
		public String celulaP = "relatorioCelulaPresenca.png";
		/// <summary>
		/// Suffix P means present, J a justified absence and NJ an absence with an empty motivo;
		/// setLegendasMembro picks among these.
		/// </summary>
		public String celulaJ = "relatorioCelulaJ.png";
		public String celulaNJ = "relatorioCelulaNJ.png";
		public String disciP = "relatorioDisciPresenca.png";
		public String disciJ = "relatorioDisciJ.png";
		public String disciNJ = "relatorioDisciNJ.png";
		public String tadelP = "relatorioTadelPresenca.png";
		public String tadelJ = "relatorioTadelJ.png";
		public String tadelNJ = "relatorioTadelNJ.png";
		public String celebracaoP = "relatorioCelebracaoPresenca.png";
		public String celebracaoJ = "relatorioCelebracaoJ.png";
		public String celebracaoNJ = "relatorioCelebracaoNJ.png";

		/// <summary>
		/// -1 means no member is preselected; any other value makes OnAppearing open that member's
		/// box, so it must be a valid index into _ListMembrosInRelatorio.
		/// </summary>
		public int indexSelectedMembro = -1;
		/// <summary>
		/// Index of the member whose justification is pending; set by the justifica handlers and
		/// read in OnAppearing.
		/// </summary>
		int indexMemb = 0;
		/// <summary>
		/// Activity of the pending justification: 1 celula, 2 discipulado, 3 tadel, 4 celebracao.
		/// </summary>
		int tipoAlteracao = 0;

		private string URLGetRelatorioByIdcelula = Models.configPath.UrlServidor + "/relatorio/getRelatorioByCelula";

		private string URLEnviaRelatorio = Models.configPath.UrlServidor + "/relatorio/cadastra";

		/// <summary>
		/// Set before the justification modal is pushed. The next OnAppearing then skips the server
		/// reload, which would overwrite local edits, and applies the justification instead.
		/// </summary>
		private bool isJustifing;
		private bool isRoll;
		private string idCelula;
		private string token;
		/// <summary>
		/// The page has two modes. With idCelula, the report is fetched in OnAppearing. With a
		/// member list, that list is shown directly and the greeting element ola is hidden.
		/// InitializeComponent must run before any named element is touched.
		/// </summary>
		public RelatorioToPreencher (int indexMembro, int tipoAlteracao= 0, String idCelula=null, String justificativa=null, ObservableCollection<MembroInRelatorio> _ListMembrosInRelatorio=null, Relatorio relatorioResponse=null)
		{
			indexSelectedMembro = indexMembro;
			this.idCelula = idCelula;

			InitializeComponent();
			BindingContext = this;

			if(relatorioResponse != null)
			{
				this.relatorioResponse = relatorioResponse;
			}
			ListaVisitantes.ItemsSource = _ListVisitantes;

			// Starts at 0 for the empty visitor list; the height is 60 units per row.
			ListaVisitantes.HeightRequest = getSizeOfAList (_ListVisitantes.Count);
			if(_ListMembrosInRelatorio != null)
			{
				ola.IsVisible = false;
				this._ListMembrosInRelatorio = _ListMembrosInRelatorio;
				ListMembrosCelula.ItemsSource = this._ListMembrosInRelatorio;
				ListMembrosCelula.HeightRequest = getSizeOfAList (_ListMembrosInRelatorio.Count);
				isRoll = true;
			}



			foiCelulaStack.IsVisible = false;
			foiDisciStack.IsVisible = false;
			foiTadelStack.IsVisible = false;
			foiCelebracaoStack.IsVisible = false;
			stackJustHouveCelula.IsVisible = false;
			stackSupervisao.IsVisible = true;
			otimo.IsVisible = false;
			// Mode 3 sets both labels to "Sim" and hides stackSupervisao, which undoes the
			// IsVisible = true set just above.
			changeTexts (3, true);
		}

		/// <summary>
		/// Returning true stops the platform from popping the page; back() removes it itself after
		/// optionally saving.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			back ();
			return true;
		}

		/// <summary>
		/// If the user answers yes, the report is saved as a draft: no absence validation, and
		/// relatorioEntrege is left unchanged. The page is removed whether or not the server
		/// reports success. If an exception occurs, the alert is shown and RemovePage is skipped,
		/// so the page stays.
		/// </summary>
		private async void back()
		{
			try{
				if(await DisplayAlert ("Atenção", "Deseja salvar o relatório antes de voltar?", "Sim", "Não"))
				{
					setObjRelatorioToenvia (false);

					var toEnviaJson = JsonConvert.SerializeObject (relatorioResponse);
					var requestMessage = new HttpRequestMessage (HttpMethod.Post, URLEnviaRelatorio);
					requestMessage.Content = new StringContent (toEnviaJson, Encoding.UTF8, "application/json");

					var response = await _cliente.SendAsync(requestMessage);
					var resBodyHTTP = await response.Content.ReadAsStringAsync ();

					// The response body is expected to be JSON with a boolean "success"; when it
					// is false, no message is shown.
					JObject objParsered = JObject.Parse (resBodyHTTP);
					if(objParsered["success"].ToObject<bool> () == true)
					{
						await DisplayAlert("Salvar relatório", "Relatório salvo com sucesso" , "ok");
					}
				}
				Navigation.RemovePage (this);
			}
			catch(Exception e){
				await DisplayAlert("Falha ao salvar o relatório", "Verifique sua conexão com a internet e tente novamente mais tarde" , "ok");
			}
		}

		/// <summary>
		/// Runs on first display and again when a pushed modal closes. The isLogoutR property must
		/// already exist; when it holds "true", the navigation stack is popped to the root instead
		/// of loading anything.
		/// </summary>
		protected override async void OnAppearing()
		{
			simNaoSupervisao.Text = "Não";
			if(Application.Current.Properties ["isLogoutR"].ToString ().Equals ("true")) {
				await Navigation.PopToRootAsync ();
			} else {
				// With a cell id, the member box starts hidden and the report is reloaded, except
				// when returning from the justification modal.
				if (idCelula != null) {
					CedulaMembro.IsVisible = false;
					try {
						if (!isJustifing) {

							await getRelatorio (idCelula);

						}


					} catch (Exception e) {
						// A failed load removes the page, since there is no report to edit.
						await DisplayAlert ("Falha ao receber o relatório.", "Por favor verifique sua conexão com a internet", "OK");
						Navigation.RemovePage (this);
					} finally {
						activeInicial.IsVisible = false;
						activeInicial.IsRunning = false;
						StakLoading.IsVisible = false;
						IsLoading = false;

					}

				}
				if (indexSelectedMembro != -1) {
					carregaMembroBox (_ListMembrosInRelatorio [indexSelectedMembro]);

				}

				// The treasurer picker is rebuilt each time the page appears, so it matches the
				// current member list.
				setPick ();

				// Applies the justification entered in the modal, which is read from
				// Properties["alteracao"]. For example, tipoAlteracao 2 marks discipulado absent,
				// stores the text as its motivo and recomputes the row icons. The flag is cleared
				// first so that later appearances reload normally.
				if (isJustifing) {
					isJustifing = false;
					switch (tipoAlteracao) {
					case 1:
						_ListMembrosInRelatorio [indexMemb].celula.presenca = false;
						_ListMembrosInRelatorio [indexMemb].celula.motivo = Application.Current.Properties ["alteracao"].ToString ();
						setLegendasMembro (_ListMembrosInRelatorio [indexMemb]);
						break;
					case 2:
						_ListMembrosInRelatorio [indexMemb].discipulado.presenca = false;
						_ListMembrosInRelatorio [indexMemb].discipulado.motivo = Application.Current.Properties ["alteracao"].ToString ();
						setLegendasMembro (_ListMembrosInRelatorio [indexMemb]);
						break;
					case 3:
						_ListMembrosInRelatorio [indexMemb].tadel.presenca = false;
						_ListMembrosInRelatorio [indexMemb].tadel.motivo = Application.Current.Properties ["alteracao"].ToString ();
						setLegendasMembro (_ListMembrosInRelatorio [indexMemb]);
						break;
					case 4:
						_ListMembrosInRelatorio [indexMemb].celebracao.presenca = false;
						_ListMembrosInRelatorio [indexMemb].celebracao.motivo =Application.Current.Properties ["alteracao"].ToString ();
						setLegendasMembro (_ListMembrosInRelatorio [indexMemb]);
						break;
					}
					// The list is bound again so rows whose icon fields were changed in place are
					// redrawn.
					ListMembrosCelula.ItemsSource = _ListMembrosInRelatorio;
					carregaMemb (_ListMembrosInRelatorio [indexMemb]);

				}
			}

		}

		/// <summary>
		/// qualTexto 1 sets the cell label and 2 the supervision label, both from SN. 3 sets both
		/// labels to "Sim" and hides the supervision stack, ignoring SN. Any other value changes
		/// nothing.
		/// </summary>
		private void changeTexts(int qualTexto, Boolean SN)
		{
			if (qualTexto == 1) {
				if (SN) {
					simNaoHouveCelula.Text = "Sim";
				} else {
					simNaoHouveCelula.Text = "Não";
				}
			}
			if (qualTexto == 2) {
				if (SN) {
					simNaoSupervisao.Text = "Sim";
				} else {
					simNaoSupervisao.Text = "Não";
				}
			}
			if (qualTexto == 3) {
				simNaoSupervisao.Text = "Sim";
				stackSupervisao.IsVisible = false;
				simNaoHouveCelula.Text = "Sim";
			}
		}

		private bool isLoading;
		/// <summary>
		/// The setter raises PropertyChanged so that bindings on IsLoading update.
		/// </summary>
		public bool IsLoading
		{
			get { return isLoading; }
			set { isLoading = value;
				RaisePropertyChanged("IsLoading");
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public void RaisePropertyChanged(string propName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
		}

		/// <summary>
		/// Final send: setObjRelatorioToenvia(true) returns false if any absence lacks a
		/// justification, and then no request is made. On success the page is removed; otherwise
		/// the server's "message" field is shown.
		/// </summary>
		private async void enviarRelatorio(object sender, EventArgs e)
		{
			IsLoading = true;
			try{
				if (setObjRelatorioToenvia (true)) {
					var toEnviaJson = JsonConvert.SerializeObject (relatorioResponse);
					var requestMessage = new HttpRequestMessage (HttpMethod.Post, URLEnviaRelatorio);
					requestMessage.Content = new StringContent (toEnviaJson, Encoding.UTF8, "application/json");

					var response = await _cliente.SendAsync(requestMessage);
					var resBodyHTTP = await response.Content.ReadAsStringAsync ();

					JObject objParsered = JObject.Parse (resBodyHTTP);
					if(objParsered["success"].ToObject<bool> () == true)
					{
						IsLoading = false;
						await DisplayAlert("Envio de relatório", "Relatório Enviado com sucesso" , "ok");
						Navigation.RemovePage (this);
					}else{
						IsLoading = false;
						await DisplayAlert ("Problemas ao enviar relatório", objParsered ["message"].ToString (), "ok");
					}
				}
			}catch(Exception excp) {
				await DisplayAlert ("Problemas ao enviar relatório", "Verifique sua conexão com a internet e tente novamente", "ok");
			}
			// Reached on every path, including failed validation and exceptions, so the indicator
			// is always cleared.
			IsLoading = false;
		}

		/// <summary>
		/// Draft save: absences are not validated and relatorioEntrege is not set, so the report
		/// can be saved incomplete. The page closes only when the server returns success.
		/// </summary>
		private async void salvaRelatorio(object sender, EventArgs e)
		{
			IsLoading = true;
			try{
					setObjRelatorioToenvia (false);

					var toEnviaJson = JsonConvert.SerializeObject (relatorioResponse);
					var requestMessage = new HttpRequestMessage (HttpMethod.Post, URLEnviaRelatorio);
					requestMessage.Content = new StringContent (toEnviaJson, Encoding.UTF8, "application/json");

					var response = await _cliente.SendAsync(requestMessage);
					var resBodyHTTP = await response.Content.ReadAsStringAsync ();

					JObject objParsered = JObject.Parse (resBodyHTTP);
					if(objParsered["success"].ToObject<bool> () == true)
					{
						IsLoading = false;
						await DisplayAlert("Salvar relatório", "Relatório salvo com sucesso" , "ok");
						Navigation.RemovePage (this);
					}else{
						IsLoading = false;
						await DisplayAlert ("Problemas ao salvar relatório", objParsered ["message"].ToString (), "ok");
					}
			}catch(Exception excp) {
				IsLoading = false;
				await DisplayAlert ("Problemas ao salvar relatório", "Verifique sua Conexão com a internet e tente novamente mais tarde", "ok");
			}

		}

		/// <summary>
		/// Copies the screen fields and both collections into relatorioResponse. membros and
		/// visitantes are rebuilt from scratch on every call, so repeated saves do not duplicate
		/// entries. When isEnvia is true, it stops at the first member with an absence whose motivo
		/// is empty, shows an alert and returns false; membros is left partly filled at that point.
		/// Exceptions are rethrown to the calling handler.
		/// </summary>
		private Boolean setObjRelatorioToenvia(Boolean isEnvia)
		{
			try{
				/*AQUI A GENTE SETA OS CAMPOS QUE TEM NA TELA*/
				relatorioResponse.ocorreuCelula = houveCelula.IsToggled;
				relatorioResponse.motivoNaoOcorreuCelula = justHouveCelula.Text;
				relatorioResponse.supervisonada = foiSupervisionado.IsToggled;
				relatorioResponse.nm_supervisionadoPor = supervisonadoPor.Text;
				// The decimal comma becomes a dot, so "12,50" is sent as "12.50"; an empty field
				// sends "0".
				if (quantiaOferta.Text != null) {
					relatorioResponse.oferta = quantiaOferta.Text.Replace(",",".");
				} else {
					relatorioResponse.oferta = "0";
				}
				relatorioResponse.membros = new List<MembroInRelatorio> ();
				relatorioResponse.visitantes = new List<Visitante> ();

				// SelectedIndex -1 gives an empty name. If no member name matches, nm_Tesoureiro
				// and _id_Tesoureiro keep their previous values; with duplicate names, the last
				// match wins.
				string nameTesoureiro= tesoureiro.SelectedIndex < 0 ? "" : this.nameMembros[tesoureiro.SelectedIndex];
				foreach (MembroInRelatorio member in _ListMembrosInRelatorio) {
					if (nameTesoureiro.Equals (member.name)) {
						relatorioResponse.nm_Tesoureiro = nameTesoureiro;
						relatorioResponse._id_Tesoureiro = member._id;
					}
				}
				foreach (Visitante vis in _ListVisitantes) {
					relatorioResponse.visitantes.Add (vis);
				}
				foreach (MembroInRelatorio member in _ListMembrosInRelatorio) {
					if (isEnvia) {
						// Each motivo is compared with Equals, so it must not be null. The checks
						// run in the order celula, discipulado, tadel, celebracao.
						if (member.celula.presenca == false && member.celula.motivo.Equals ("")) {
							activeIndicator.IsRunning = false;
							activeIndicator.IsVisible = false;
							DisplayAlert ("Problemas ao enviar o relatório", "Ausência na Célula pelo membro " + member.name + " não justificada.\nPor favor, justifique para enviar o relatório, ou caso queira apenas salvar clique em SALVAR E VOLTAR.", "OK");
							return false;
						}

						if (member.discipulado.presenca == false && member.discipulado.motivo.Equals ("")) {
							activeIndicator.IsRunning = false;
							activeIndicator.IsVisible = false;
							DisplayAlert ("Problemas ao enviar o relatório", "Ausência no Discipulado pelo membro " + member.name + " não justificada.\nPor favor, justifique para enviar o relatório, ou caso queira apenas salvar clique em SALVAR E VOLTAR.", "OK");
							return false;
						}

						if (member.tadel.presenca == false && member.tadel.motivo.Equals ("")) {
							activeIndicator.IsRunning = false;
							activeIndicator.IsVisible = false;
							DisplayAlert ("Problemas ao enviar o relatório", "Ausência no Treinamento pelo membro " + member.name + " não justificada.\nPor favor, justifique para enviar o relatório, ou caso queira apenas salvar clique em SALVAR E VOLTAR.", "OK");
							return false;
						}

						if (member.celebracao.presenca == false && member.celebracao.motivo.Equals ("")) {
							activeIndicator.IsRunning = false;
							activeIndicator.IsVisible = false;
							DisplayAlert ("Problemas ao enviar o relatório", "Ausência na Celebração pelo membro " + member.name + " não justificada.\nPor favor, justifique para enviar o relatório, ou caso queira apenas salvar clique em SALVAR E VOLTAR.", "OK");
							return false;
						}



					}
					relatorioResponse.membros.Add (member);
				}

				// Token and baseUsed are read from the app properties on each call, so both keys
				// must be present.
				relatorioResponse.token = Application.Current.Properties ["token"].ToString ();
				relatorioResponse.baseUsed = Application.Current.Properties ["baseUsed"].ToString ();

				if (isEnvia) {
					relatorioResponse.relatorioEntrege = true;
				}
				return true;

			}catch(Exception e) {
				throw e;
			}
		}

		private void selecioneOutro()
		{

		}

		/// <summary>
		/// Fills the header labels and the editable fields from the report; the date is shown as
		/// day/month/year.
		/// </summary>
		private void setViewRelatorio(Relatorio relatorio){
			nm_Celula.Text = relatorio.nm_Celula;
			nrRelatorio.Text = relatorio.nrRelatorio.ToString ();
			nm_Congregacao.Text = relatorio.nm_Congregacao;
			nm_Rede.Text = relatorio.nm_Rede;
			var dtFormat = relatorio.dt_cad;
			dt_cad.Text = dtFormat.Date.ToString ("dd/MM/yyyy");
			houveCelula.IsToggled = relatorio.ocorreuCelula;
			justHouveCelula.Text = relatorio.motivoNaoOcorreuCelula;
			foiSupervisionado.IsToggled = relatorio.supervisonada;
			supervisonadoPor.Text = relatorio.nm_supervisionadoPor;
			quantiaOferta.Text = relatorio.oferta;

		}

		/// <summary>
		/// The stack is flipped rather than set from the toggle value, so it only stays in step
		/// with the switch if both start in matching states.
		/// </summary>
		private void isSupervisionada(object sender, ToggledEventArgs e)
		{
			selectFoiSup ();

		}

		private void selectFoiSup()
		{
			stackSupervisao.IsVisible = !stackSupervisao.IsVisible;
			if (stackSupervisao.IsVisible == true) {
				simNaoSupervisao.Text = "Sim";
			} else {
				simNaoSupervisao.Text = "Não";
			}
		}


		/// <summary>
		/// Posts baseUsed, _id_Celula and token, and expects JSON with "response", "membros" and
		/// "visitantes". Each member gets its icons computed before it is added. The member
		/// collection is replaced with a new instance and bound again; visitors are reloaded in
		/// place. The offer field is then masked.
		/// </summary>
		private async System.Threading.Tasks.Task getRelatorio(String _id_Celula)
		{
			token = Application.Current.Properties ["token"].ToString ();
			String baseUsed = Application.Current.Properties ["baseUsed"].ToString ();
			reqGetRelatorioByCelula toBody = new reqGetRelatorioByCelula (){baseUsed = baseUsed, _id_Celula = _id_Celula, token = token};
			var RequestJSON = JsonConvert.SerializeObject(toBody);

			var requestMessage = new HttpRequestMessage (HttpMethod.Post, URLGetRelatorioByIdcelula);
			requestMessage.Content = new StringContent (RequestJSON, Encoding.UTF8, "application/json");

			var response = await _cliente.SendAsync(requestMessage);
			var resBodyHTTP = await response.Content.ReadAsStringAsync ();

			JObject objParsered = JObject.Parse (resBodyHTTP);

			relatorioResponse = objParsered ["response"].ToObject<Relatorio>();
			setViewRelatorio (relatorioResponse);
			var membrosJson = objParsered ["membros"].Children ();
			var visitantesJson = objParsered["visitantes"].Children ();

			_ListMembrosInRelatorio = new ObservableCollection<MembroInRelatorio> ();
			foreach (var memb in membrosJson) {
				MembroInRelatorio mem = memb.ToObject<MembroInRelatorio> ();
				setLegendasMembro(mem);
				_ListMembrosInRelatorio.Add (mem);
			}
			ListMembrosCelula.ItemsSource = _ListMembrosInRelatorio;
			ListMembrosCelula.HeightRequest = getSizeOfAList (_ListMembrosInRelatorio.Count);

			_ListVisitantes.Clear ();
			foreach (var visit in visitantesJson) {
				Visitante vis = visit.ToObject<Visitante> ();
				_ListVisitantes.Add (vis);
			}
			ListaVisitantes.ItemsSource = _ListVisitantes;
			ListaVisitantes.HeightRequest = getSizeOfAList (_ListVisitantes.Count);

			setMaskValorOferta ();
			IsBusy = false;

		}

		private void ativaHouveCelula(object sender, ToggledEventArgs e)
		{
			// The justification stack is visible when the toggle says no cell took place, so the
			// label reads "Sim" only while it is hidden.
			stackJustHouveCelula.IsVisible = !stackJustHouveCelula.IsVisible;
			changeTexts (1, !stackJustHouveCelula.IsVisible);
		}

		/// <summary>
		/// An empty name is ignored. The name is uppercased and the phone is taken as typed,
		/// possibly empty. Both fields are cleared and the list height is recomputed.
		/// </summary>
		private void adicionaVisitante(object sender, EventArgs e)
		{
			if (NomeVisitante.Text == null || "".Equals(NomeVisitante.Text)) {
				return;
			}
			Visitante v = new Visitante ();
			v.nm_Visitante = NomeVisitante.Text.ToUpper ();
			v.tel_Visitante = TelefoneVisitante.Text;
			_ListVisitantes.Add (v);
			NomeVisitante.Text = "";
			TelefoneVisitante.Text ="";
			ListaVisitantes.HeightRequest = getSizeOfAList (_ListVisitantes.Count);

		}


		/// <summary>
		/// Flips all four absence-detail stacks at once.
		/// </summary>
		private void acionaSwitches()
		{
			foiCelulaStack.IsVisible = !foiCelulaStack.IsVisible;
			foiDisciStack.IsVisible = !foiDisciStack.IsVisible;
			foiTadelStack.IsVisible = !foiTadelStack.IsVisible;
			foiCelebracaoStack.IsVisible = !foiCelebracaoStack.IsVisible;
		}
		/// <summary>
		/// Each switch shows or hides the detail stack for its own activity.
		/// </summary>
		private void ToggleCelula(object sender, ToggledEventArgs e)
		{
			foiCelulaStack.IsVisible = !foiCelulaStack.IsVisible;
		}
		private void ToggleDisci(object sender, ToggledEventArgs e)
		{
			foiDisciStack.IsVisible = !foiDisciStack.IsVisible;
		}
		private void ToggleTadel(object sender, ToggledEventArgs e)
		{
			foiTadelStack.IsVisible = !foiTadelStack.IsVisible;
		}
		private void ToggleCelebracao(object sender, ToggledEventArgs e)
		{
				foiCelebracaoStack.IsVisible = !foiCelebracaoStack.IsVisible;
		}
		/// <summary>
		/// Writes the four switch states into the member selected in the list. When nothing is
		/// selected, it writes into the preselected index instead, so a page opened on a given
		/// member can still save it.
		/// </summary>
		private void salvarAlteracao(object sender, EventArgs e)
		{
			if(ListMembrosCelula.SelectedItem is MembroInRelatorio)
			{
				int indexMembro = _ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio);
				alteraMembroJustificativa (indexMembro, 1, foiCelula.IsToggled);
				alteraMembroJustificativa (indexMembro, 2, foiDisci.IsToggled);
				alteraMembroJustificativa (indexMembro, 3, foiTadel.IsToggled);
				alteraMembroJustificativa (indexMembro, 4, foiCelebracao.IsToggled);
			}else if (indexSelectedMembro != -1) {
				alteraMembroJustificativa (indexSelectedMembro, 1, foiCelula.IsToggled);
				alteraMembroJustificativa (indexSelectedMembro, 2, foiDisci.IsToggled);
				alteraMembroJustificativa (indexSelectedMembro, 3, foiTadel.IsToggled);
				alteraMembroJustificativa (indexSelectedMembro, 4, foiCelebracao.IsToggled);
			}
			CedulaMembro.IsVisible = false;
			otimo.IsVisible = true;
			DisplayAlert ("Membro salvo com sucesso.", "", "Ok");
		}

		/// <summary>
		/// Sets each detail stack from its switch: visible only when the member is marked absent.
		/// </summary>
		public void exibeBoxes()
		{
			foiCelulaStack.IsVisible = !foiCelula.IsToggled;
			foiDisciStack.IsVisible = !foiDisci.IsToggled;
			foiTadelStack.IsVisible = !foiTadel.IsToggled;
			foiCelebracaoStack.IsVisible = !foiCelebracao.IsToggled;
		}


		/// <summary>
		/// The member and the activity are recorded before the modal is pushed, so OnAppearing can
		/// apply the result. If selectedMembro is null, the exception is caught and an alert is
		/// shown.
		/// </summary>
		private async void justificaFaltaCelula(object sender, EventArgs e)
		{
			try{
				isJustifing = true;
				tipoAlteracao = 1;
				indexMemb = _ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio);
				await Navigation.PushModalAsync(new JustificativaModal (_ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio), 1, selectedMembro.celula.motivo, selectedMembro.name, _ListMembrosInRelatorio, relatorioResponse));

			}catch(Exception excp){
				await DisplayAlert ("Atenção", "Problemas ao enviar a justificativa por favor tentar novamente", "Ok");
			}
		}

		private async void justificaFaltaDisci(object sender, EventArgs e)
		{
			try{
				isJustifing = true;
				tipoAlteracao = 2;
				indexMemb = _ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio);
				await Navigation.PushModalAsync(new JustificativaModal (_ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio), 2, selectedMembro.discipulado.motivo, selectedMembro.name, _ListMembrosInRelatorio, relatorioResponse));
			}catch(Exception excp){
				await DisplayAlert ("Atenção", "Problemas ao enviar a justificativa por favor tentar novamente", "Ok");
			}
		}

		private async void justificaFaltaTadel(object sender, EventArgs e)
		{
			try{
				isJustifing = true;
				tipoAlteracao = 3;
				indexMemb = _ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio);
				await Navigation.PushModalAsync(new JustificativaModal (_ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio), 3, selectedMembro.tadel.motivo, selectedMembro.name, _ListMembrosInRelatorio, relatorioResponse));
			}catch (Exception excp){
				await DisplayAlert ("Atenção", "Problemas ao enviar a justificativa por favor tentar novamente", "Ok");
			}
		}

		private async void justificaFaltaCelebracao(object sender, EventArgs e)
		{
			try{
				isJustifing = true;
				tipoAlteracao = 4;
				indexMemb = _ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio);
				await Navigation.PushModalAsync(new JustificativaModal (_ListMembrosInRelatorio.IndexOf (ListMembrosCelula.SelectedItem as MembroInRelatorio), 4, selectedMembro.celebracao.motivo, selectedMembro.name, _ListMembrosInRelatorio, relatorioResponse));
			}catch (Exception excp){
				await DisplayAlert ("Atenção", "Problemas ao enviar a justificativa por favor tentar novamente", "Ok");
			}
		}
		/// <summary>
		/// Scrolls with animation to the fixed vertical offset 850; the returned task is not
		/// awaited.
		/// </summary>
		public void rollTolistOfMembros()
		{
			scroll.ScrollToAsync (0, 850, true);
		}

		private void deleteVisitante(object sender, EventArgs e)
		{
			// The visitor comes from the context-menu item's CommandParameter.
			Visitante v = (Visitante)(sender as MenuItem).CommandParameter;
			_ListVisitantes.Remove (v);
		}

		private async void PerfilClicked(object sender, EventArgs e)
		{
			// Results other than "Perfil" and "Sair", including the cancel text, lead to no
			// action.
			string action = await DisplayActionSheet("Menu", "Cancelar", null, "Perfil", "Sair");
			switch (action) {
			case null:
				break;
			case "Perfil":
				await Navigation.PushModalAsync (new Views.Perfil.PerfilPage ());
				break;
			case "Sair":
				await Navigation.PushModalAsync (new login(true));
				break;
			}
		}

		/// <summary>
		/// Adds ",00" when the value has no separator, so "50" becomes "50,00", while "50.5" and
		/// "50,5" stay as they are. An empty field is left alone.
		/// </summary>
		private void setMaskValorOferta()
		{
			if (quantiaOferta.Text == null) {
				return;
			}
			String val = quantiaOferta.Text.Trim ();
			if (!val.Contains (",") && !val.Contains (".")) {
				quantiaOferta.Text = val + ",00";
			}
		}

		/// <summary>
		/// Sets presence for activity 1 to 4 and recomputes the row icons; any other value returns
		/// without changes. Assigning the item back into the ObservableCollection raises a Replace
		/// notification, which redraws that row.
		/// </summary>
		public void alteraMembroJustificativa(int indexMembro, int tipoAlteracao, Boolean presenca)
		{
			MembroInRelatorio membroAlterado = new MembroInRelatorio();
			switch (tipoAlteracao)
			{
			case 1:
				membroAlterado = _ListMembrosInRelatorio [indexMembro];

				membroAlterado.celula.presenca = presenca;
				setLegendasMembro (membroAlterado);
				_ListMembrosInRelatorio [indexMembro] = membroAlterado;
				break;
			case 2:
				membroAlterado = _ListMembrosInRelatorio [indexMembro];

				membroAlterado.discipulado.presenca = presenca;
				setLegendasMembro (membroAlterado);
				_ListMembrosInRelatorio [indexMembro] = membroAlterado;
				break;
			case 3:
				membroAlterado = _ListMembrosInRelatorio [indexMembro];

				membroAlterado.tadel.presenca = presenca;
				setLegendasMembro (membroAlterado);
				_ListMembrosInRelatorio [indexMembro] = membroAlterado;
				break;
			case 4:
				membroAlterado = _ListMembrosInRelatorio [indexMembro];

				membroAlterado.celebracao.presenca = presenca;
				setLegendasMembro (membroAlterado);
				_ListMembrosInRelatorio [indexMembro] = membroAlterado;
				break;
			default:
				return;
			}
			return;
		}

		void Handle_ItemSelected (object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
		{
			carregaMemb (ListMembrosCelula.SelectedItem as MembroInRelatorio);
		}

		/// <summary>
		/// Hides the done message and the greeting, then shows the member's presence box.
		/// </summary>
		private void carregaMemb(MembroInRelatorio memb)
		{
			otimo.IsVisible = false;
			CedulaMembro.IsVisible = true;
			ola.IsVisible = false;
			carregaMembroBox (memb);
		}

		/// <summary>
		/// carregaMembro sets the switches, which can fire the Toggle handlers that flip the
		/// stacks. exibeBoxes then runs to set every stack directly from the switch state, so this
		/// order must be kept.
		/// </summary>
		private void carregaMembroBox(MembroInRelatorio membroSelected)
		{
			selectedMembro = membroSelected;
			carregaMembro ();
			exibeBoxes ();
			rollTolistOfMembros ();
			NameSelectedMembro.Text = selectedMembro.name;
		}

		/// <summary>
		/// The justification image depends only on whether motivo is empty, not on presence; each
		/// motivo must not be null.
		/// </summary>
		public void carregaMembro()
		{
			foiCelula.IsToggled = selectedMembro.celula.presenca;
			foiDisci.IsToggled = selectedMembro.discipulado.presenca;
			foiTadel.IsToggled = selectedMembro.tadel.presenca;
			foiCelebracao.IsToggled = selectedMembro.celebracao.presenca;
			if (selectedMembro.celula.motivo.Equals ("")) {

				foiCelulaImg.Image = "faltaNaoJustificada.png";
			} else {
				foiCelulaImg.Image = "faltaJustificada.png";
			}
			if (selectedMembro.discipulado.motivo.Equals ("")) {
				foiDisciImg.Image = "faltaNaoJustificada.png";
			} else {
				foiDisciImg.Image = "faltaJustificada.png";
			}
			if (selectedMembro.tadel.motivo.Equals ("")) {
				foiTadelImg.Image = "faltaNaoJustificada.png";
			} else {
				foiTadelImg.Image = "faltaJustificada.png";
			}
			if (selectedMembro.celebracao.motivo.Equals ("")) {
				foiCelebracaoImg.Image = "faltaNaoJustificada.png";
			} else {
				foiCelebracaoImg.Image = "faltaJustificada.png";
			}
		}

		/// <summary>
		/// Presence wins; otherwise an empty motivo gives NJ and any other text gives J. For
		/// example, celula.presenca false with motivo "x" gives celulaJ.
		/// </summary>
		public void setLegendasMembro(MembroInRelatorio membro)
		{

			if (membro.celula.presenca == true) {
				membro.uriPresCelula = celulaP;
			} else {
				if (membro.celula.motivo.Equals ("")) {
					membro.uriPresCelula = celulaNJ;
				} else {
					membro.uriPresCelula = celulaJ;
				}
			}
			if (membro.discipulado.presenca == true) {
				membro.uriPresDiscipulado = disciP;
			} else {
				if (membro.discipulado.motivo.Equals ("")) {
					membro.uriPresDiscipulado = disciNJ;
				} else {
					membro.uriPresDiscipulado = disciJ;
				}
			}
			if (membro.tadel.presenca == true) {
				membro.uriPresTadel = tadelP;
			} else {
				if (membro.tadel.motivo.Equals ("")) {
					membro.uriPresTadel = tadelNJ;
				} else {
					membro.uriPresTadel = tadelJ;
				}
			}
			if (membro.celebracao.presenca == true) {
				membro.uriPresCelebracao = celebracaoP;
			} else {
				if (membro.celebracao.motivo.Equals ("")) {
					membro.uriPresCelebracao = celebracaoNJ;
				} else {
					membro.uriPresCelebracao = celebracaoJ;
				}
			}
		}

		/// <summary>
		/// Members with a null name are left out, so picker indices can differ from member indices;
		/// that is why the treasurer is mapped through names. idDaPos defaults to 0, so the first
		/// name is selected when no member id equals _id_Tesoureiro.
		/// </summary>
		private void setPick()
		{
			this.nameMembros = new List<string> ();
			int idDaPos = 0;
			foreach (MembroInRelatorio obj in _ListMembrosInRelatorio) {
				if (obj != null && obj.name != null) {
					nameMembros.Add (obj.name);
				}
				if (obj._id != null && obj._id.Equals (relatorioResponse._id_Tesoureiro)) {
					idDaPos = nameMembros.IndexOf (obj.name);
				}
			}
			tesoureiro.ItemsSource = nameMembros;
			tesoureiro.SelectedIndex = idDaPos;

		}

		private void justHouveCelula_TextChanged(object sender, TextChangedEventArgs e)
		{
			calculaTamanhoField ();
		}

		/// <summary>
		/// Each row counts as 60 units; for example, 3 visitors give a height of 180.
		/// </summary>
		private int getSizeOfAList(Int32 nrItens)
		{
			return nrItens * 60;
		}

		/// <summary>
		/// Allows one 40-unit line per 34 characters, plus one line. For example, 70 characters
		/// give 70/34 = 2, plus 1 = 3, so 120; empty text gives 40.
		/// </summary>
		private void calculaTamanhoField()
		{
			Int32 parte = justHouveCelula.Text.Length / 34 + 1;
			var resultado = parte * 40;
			justHouveCelula.HeightRequest = resultado;
		}

		/// <summary>
		/// The mask is applied when the user leaves the offer field, not on every keystroke.
		/// </summary>
		private void quantiaOferta_Unfocused(object sender, FocusEventArgs e)
		{
			setMaskValorOferta ();
		}
	}
}
