using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Koi.Models.Entidades;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Koi.Models.Requisicoes;
using Newtonsoft.Json.Linq;
using Koi.Models.Util;
using System.Collections.ObjectModel;
using System.Net.Http.Headers;

namespace Koi.Views.Celula

{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class allMessages : ContentPage
	{
        
        private String token, baseUsed,id_Celula,id_Lider;

        private ObservableCollection<Message> Mensagens = new ObservableCollection<Message>();


		public allMessages(ObservableCollection<Message> Mensagens, String baseUsed, String token,string id_Celula,string id_Lider)
        {
            this.token = token;
            this.baseUsed = baseUsed;
            this.Mensagens = Mensagens;
            this.id_Celula = id_Celula;
            this.id_Lider = id_Lider;
            InitializeComponent ();

            setMessagens();
        }

        private void setMessagens()
        {
            int c = 0;
            foreach(Message x in Mensagens)
            {
                if (x._isNew)
                    c++;
            }
            nNaoLidas.Text = c.ToString();
            nMessagens.Text = Mensagens.Count.ToString();
            MessageList.ItemsSource = Mensagens;

        }

        async void deleteMessage(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var msgSelectedTodelete = (Message)mi.CommandParameter;

            try
            {
                if (await deletarMessage(msgSelectedTodelete._id))
                {
                    Mensagens.Remove(msgSelectedTodelete);
                    nMessagens.Text = Mensagens.Count.ToString();
                    nNaoLidas.Text = Mensagens.Count(m => m._isNew).ToString();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Falha", "Erro ao excluir a mensagem porfavor tente mais tarde.", "Ok");
            }
        }

        IEnumerable<Message> getAllMessages(string seachText = null)
        {
            if (!string.IsNullOrWhiteSpace(seachText))
                return Mensagens.Where(c => c.escritoPor.StartsWith(seachText));
            return Mensagens;
        }
        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            MessageList.ItemsSource = getAllMessages(e.NewTextValue.ToUpper());
        }

        private async Task<Boolean> deletarMessage(String idMsg)
        {
            reqAtualizaStsMessage req = new reqAtualizaStsMessage
            {
                baseUsed = baseUsed,
                _id_Celula = this.id_Celula,
                _id_Message = idMsg,
                token = this.token
            };

            var requisitionManager = new RequisitionManager(Models.configPath.UrlServidor + "/message/delete", req);
            JObject jsonResult = await requisitionManager.postReq();


            if (jsonResult["success"].ToObject<Boolean>())
            {
                await DisplayAlert("Atenção", "Mensagem excluida com sucesso", "Ok");
                return true;
            }
            else
            {
                await DisplayAlert("Falha", "Erro ao excluir a mensagem porfavor tente mais tarde.", "Ok");
                return false;
            }

        }

        private async void MessageList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var message = (Message)e.Item;
            await Navigation.PushAsync(new ViewMessage(message, id_Lider,id_Celula));
        }
    }
}
