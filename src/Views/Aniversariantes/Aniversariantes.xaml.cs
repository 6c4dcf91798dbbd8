/*
 * Shows the people whose birthday falls on the current day or in the current month. The
 * constructor reads the session token and base name from the application properties and opens in
 * the day view. Each time the page appears, getAniversariantes posts those two values to the
 * server and fills two lists from the reply. It also sets the title from the month the server
 * returns. Two buttons switch between the day list and the month list. Tapping a person in the day
 * list opens a detail page for them.
 */
using Koi.Models.Entidades;
using Koi.Models.Util;
using Koi.Views.Perfil;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Aniversariantes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Aniversariantes : ContentPage
    {
        string token;
        string baseUsed;
	    string _id_Celula;
        /// <summary>
        /// Month names are indexed from zero, so index 0 is "Janeiro" and index 11 is "Dezembro".
        /// </summary>
        List<string> meses = new List<string>() { "Janeiro", "Fevereiro", "Março", "Abril", "Maio", "Junho", "Julho", "Agosto", "Setembro", "Outubro", "Novembro", "Dezembro" };
        ObservableCollection<Models.Entidades.Aniversariante> aniversariantesMes = new ObservableCollection<Models.Entidades.Aniversariante>();
        ObservableCollection<Models.Entidades.Aniversariante> aniversariantesDia = new ObservableCollection<Models.Entidades.Aniversariante>();
		
        public Aniversariantes()
        {
			InitializeComponent();
            inicializaVariaveis();
            // The page opens in the day view before any data has arrived.
            verDia();
		}

        protected override void OnAppearing()
        {
            getAniversariantes();
        }

        public void inicializaVariaveis()
        {
			// The Properties indexer throws if "token" or "baseUsed" has not been stored yet, so
			// the login step must set both before this page is built.
			token = Xamarin.Forms.Application.Current.Properties["token"].ToString();
			baseUsed = Xamarin.Forms.Application.Current.Properties["baseUsed"].ToString();
        }

        private void setPage(int indexMes)
        {
            // indexMes must be 0 to 11; for example, 2 gives the title "Mês de Março".
            Title = "Mês de "+meses[indexMes];
        }

        async void PerfilClicked(System.Object sender, System.EventArgs e)
        {
            // Cancelling or dismissing the sheet returns a value that no case matches, so nothing
            // happens.
            var text = await DisplayActionSheet("Menu", "Cancelar", null, "Perfil");

            switch (text)
            {
                case "Perfil":
                    await Navigation.PushModalAsync(new Koi.Views.Perfil.PerfilPage());
                    break;

            }
        }
        /// <summary>
        /// The day and month views are mutually exclusive: each button, list and label is shown
        /// only in its own view.
        /// </summary>
        private void verDia()
        {
            bntDia.IsVisible = false;
            bntMes.IsVisible = true;
            niverMes.IsVisible = false;
            niverDiaLabel.IsVisible = true;
            niverMesLabel.IsVisible = false;
            niverDia.IsVisible = true;
        }
        private void verMes()
        {
            bntDia.IsVisible = true;
            bntMes.IsVisible = false;
            niverMes.IsVisible = true;
            niverMesLabel.IsVisible = true;
            niverDiaLabel.IsVisible = false;
            niverDia.IsVisible = false;
        }

        async void getAniversariantes()
        {
			// The server uses the stored token and base name to decide which members to return.
			var req = new Koi.Models.Util.reqBasaToken { baseUsed = this.baseUsed, token=this.token };
			JObject retorno = await new RequisitionManager(Models.configPath.UrlServidor + "/membro/getAniversariantes", req).postReq();
            var ret = retorno["success"].ToObject<bool>();
            // mes is read before success is checked, so the reply must always carry it.
            var mes = retorno["mes"].ToObject< int >();
           
            // New collections replace the old ones on every appearance, so entries are never
            // duplicated across reloads.
            aniversariantesMes = new ObservableCollection<Models.Entidades.Aniversariante>();
            aniversariantesDia = new ObservableCollection<Models.Entidades.Aniversariante>();

            // When success is false, the new empty collections are never bound, so the title and
            // both lists keep their previous contents.
            if (ret)
            {
                var responseDia = retorno["responseDia"].Children();
                var responseMes = retorno["responseMes"].Children();

                foreach (var item in responseDia)
                {
                    var aniv =  item.ToObject<Models.Entidades.Aniversariante>();
                    // A missing or empty image URI falls back to the bundled default picture, so
                    // every row has an image.
                    if (("".Equals(aniv.uri_Img_perfil)) || aniv.uri_Img_perfil == null)
                        aniv.uri_Img_perfil = "defaultPerfil.png";
                    aniversariantesDia.Add(aniv);
                }
                foreach (var item in responseMes)
                {
                    var aniv = item.ToObject<Models.Entidades.Aniversariante>();
                    if (("".Equals(aniv.uri_Img_perfil)) || aniv.uri_Img_perfil == null)
                        aniv.uri_Img_perfil = "defaultPerfil.png";
                    aniversariantesMes.Add(aniv);
                }
                setPage(mes);
                niverDia.ItemsSource = aniversariantesDia;
                niverMes.ItemsSource = aniversariantesMes;
            }
		}

        void verDiaClick(System.Object sender, System.EventArgs e)
        {
            verDia();
        }

        void verMesClick(System.Object sender, System.EventArgs e)
        {
            verMes();
        }

        async void niverDia_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var item = (Models.Entidades.Aniversariante)e.Item;
            // The fields are passed positionally, so their order must match the ViewAniersariante
            // constructor.
            await Navigation.PushAsync(new ViewAniersariante(item.dia,item.uri_Img_perfil,item.name,item.nm_Congregacao,item.nm_Rede,item.nm_Celula,item.telefone));
        }
    }
}
