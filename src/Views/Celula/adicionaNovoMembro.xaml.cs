/*
 * Collects a new member's data for the cell whose id is passed to the constructor and posts it to
 * the server. The constructor reads the token and baseUsed from Application.Current.Properties and
 * fills both pickers. The button handler calls cadastraMembro, and the isCadastrando flag makes
 * taps ignored while a request is running. On success the page removes itself from the navigation
 * stack.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Koi.Models.Util;
using Koi.Models.Requisicoes;

namespace Koi.Views.Celula
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class adicionaNovoMembro : ContentPage
	{
		private string token, baseUsed, idCelula;
		private bool isCadastrando;

		public adicionaNovoMembro (string idCelula)
		{
			InitializeComponent ();
			this.idCelula = idCelula;
			inicializaVariaveis ();
		}

		public void inicializaVariaveis ()
		{
			// The Properties indexer throws if "token" or "baseUsed" is missing.
			token = Application.Current.Properties ["token"].ToString ();
			baseUsed = Application.Current.Properties ["baseUsed"].ToString ();
			estadoCivil.ItemsSource = new List<string> { "Solteiro", "Casado" };
			estadoCivil.SelectedIndex = 0;
			sexo.ItemsSource = new List<string> { "Masculino", "Feminino" };
			sexo.SelectedIndex = 0;
		}

		async void cadastraMembro (object sender, EventArgs e)
		{
			try 
			{
				if (!isCadastrando) 
				{
					await cadastraMembro ();
				}
			}
			catch (Exception)
			{
				// The flag is reset here so that a failed request still allows a later retry.
				isCadastrando = false;
				await DisplayAlert ("Erro", "Não foi possível cadastrar o membro tente novamente mais tarde", "Ok");
			}
		
		}

		async public System.Threading.Tasks.Task cadastraMembro ()
		{
			isCadastrando = true;
			if (name.Text == null || "".Equals (name.Text)) {
				await DisplayAlert ("Atenção", "Você não escreveu um nome para o membro.", "Ok");
				isCadastrando = false;
			} else {
				string sexo_tmp;
				// Index 0 is "Masculino", so it maps to "M". Any other index, including -1 when
				// nothing is selected, maps to "F".
				if (sexo.SelectedIndex == 0) {
					sexo_tmp = "M";
				} else {
					sexo_tmp = "F";
				}

				var myMemb = new reqAdicionaMembro {
					_id_Celula = this.idCelula,
					baseUsed = this.baseUsed,
					sexo = sexo_tmp,
					estCivil = estadoCivil.SelectedIndex,
					token = this.token,
					name = name.Text.ToUpper (),
					telefone = telefone.Text,
					batizado = batizado.IsToggled,
					encontro = encontro.IsToggled,
					data_Nasc = data_Nasc.Date,
					email = email.Text
				};

				var manager = new RequisitionManager (Models.configPath.UrlServidor + "/membro/insereMembroApp", myMemb);
				var json = await manager.postReq ();

				if (json ["success"].ToObject<bool> ()) {
					await DisplayAlert ("Sucesso", "Membro adicionado com sucesso", "Ok");
					Navigation.RemovePage (this);
				} else
					await DisplayAlert ("Erro", "Não pode ser criado tente novamente mais tarde", "Ok");
				// Both server outcomes reset the flag. The empty-name branch resets it itself.
				isCadastrando = false;
			}
		}
	}
}
