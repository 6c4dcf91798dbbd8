/*
 * Shows one message's author, content and registration date, and marks it on the server only when
 * the signed-in member is the leader passed in. The constructor builds the page, reads the session
 * values, fills the labels, then starts the status update without awaiting it. Any update failure
 * ends in an alert, and the message stays on screen.
 */
using Koi.Models.Entidades;
using Koi.Models.Requisicoes;
using Koi.Models.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Celula
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMessage : ContentPage
    {
        private Koi.Models.Entidades.Message message;
        /// <summary>
        /// token, baseUsed and _id_Membro come from Application.Current.Properties; id_Lider and
        /// id_Celula come from the constructor.
        /// </summary>
        private string token, baseUsed, _id_Membro, id_Lider, id_Celula;

        public ViewMessage(Message Message, string id_Lider, string id_Celula)
        {
            InitializeComponent();
            this.message = Message;
            this.id_Lider = id_Lider;
            this.id_Celula = id_Celula;
            // Must run before doatualizaStsMessage, because validaAtualiza compares the _id_Membro
            // it loads; a missing key throws here.
            inicializaVariaveis();
            setPage();
            // The method is async void, so the constructor returns before the request ends and its
            // errors surface only as the alert.
            doatualizaStsMessage();
        }

        private void setPage()
        {
            Title.Text = message.escritoPor;
            Content.Text = message.conteudo;
            Data.Text = message.dt_cad.ToString();
        }

        public void inicializaVariaveis()
        {
            token = Application.Current.Properties["token"].ToString();
            baseUsed = Application.Current.Properties["baseUsed"].ToString();
            _id_Membro = Application.Current.Properties["_id_Membro"].ToString();
        }

        private async void doatualizaStsMessage()
        {
            if (validaAtualiza())
            {
                try
                {
                    await atualizaStatusMessage();
                }
                catch (Exception)
                {
                    await DisplayAlert("Não conseguimos atualizar o status da mensagem.", "Sua mensagem será exibida normalmente só o status de Não lida que continuará." +
                            "      'Verifique sua conexão.", "Ok");
                }
            }
        }

        private Boolean validaAtualiza()
        {
            // A null id_Lider gives false, so no request is sent.
            if (_id_Membro.Equals(id_Lider))
            {
                return true;
            }
            return false;
        }

        private async Task atualizaStatusMessage()
        {
            reqAtualizaStsMessage req = new reqAtualizaStsMessage
            {
                baseUsed = this.baseUsed,
                _id_Celula = this.id_Celula,
                _id_Message = this.message._id,
                token = this.token
            };

            RequisitionManager r = new RequisitionManager(Models.configPath.UrlServidor + "/message/atualizaStatus", req);

            try
            {
                JObject res = await r.postReq();

                Boolean success = res["success"].ToObject<Boolean>();
                // A reply with success false becomes an exception carrying the server's message,
                // which the caller turns into the alert.
                if (!success)
                    throw new Exception(res["message"] + "");
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
