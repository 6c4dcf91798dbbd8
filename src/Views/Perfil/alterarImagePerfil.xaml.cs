/*
 * Lets the user replace their profile picture. The page shows either the image it was given or a
 * no-photo section. When the tap handler fires, it asks whether to use the camera or the gallery.
 * The chosen file's bytes are read through a platform IImageConvert service, encoded as Base64,
 * and posted with the stored token, baseUsed and member id to the server's updateImgPerfil route.
 * After the reply the page shows an alert and pops the modal. Errors during conversion or upload
 * end in a generic "try again later" alert.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Koi.Models;
using Newtonsoft.Json.Linq;
using Koi.Models.Requisicoes;
using Koi.Models.Util;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Koi.Models.Util.Convert;
using Koi.Models.Interfaces;

namespace Koi.Views.Perfil
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class alterarImagePerfil : ContentPage
    {

        private ImageSource imageSource;
        private bool isLogo;
        private string token;
        private string baseUsed;
        private string _id_Celula;
        private string _id_Membro;

        /// <summary>
        /// Server base URL plus the upload route, computed when each page instance is created.
        /// </summary>
        private string URLInsertImage = Models.configPath.UrlServidor + "/user/updateImgPerfil";
        
        public alterarImagePerfil(ImageSource imageSource)
        {
            this.imageSource = imageSource;                      
            InitializeComponent();
            // initVariaveis sets properties on named controls, so it must run after
            // InitializeComponent has created them.
            initVariaveis();
        }

        private void initVariaveis()
        {
            foto.Source = imageSource;
            // The Properties indexer throws KeyNotFoundException if any of these keys was never
            // stored, so the page needs the session values saved before it opens.
            token = Application.Current.Properties["token"].ToString();
            baseUsed = Application.Current.Properties["baseUsed"].ToString();
            _id_Membro = Application.Current.Properties["_id_Membro"].ToString();       

            // A null source shows only the no-photo section, and any other source shows only the
            // photo section.
            if (imageSource != null)
            {

                stackSemFoto.IsVisible = false;
                stackComFoto.IsVisible = true;
            }
            else
            {
                stackSemFoto.IsVisible = true;
                stackComFoto.IsVisible = false;
            }
        }

        async Task alteraImage(string Image, String path)
        {
            try
            {

                // The Base64 text is sent together with the session values read in initVariaveis.
                var req = new reqEnviasImageUser() { baseUsed = baseUsed, image64 = Image, token = token, _id = _id_Membro };

                var requisitionManager = new RequisitionManager(URLInsertImage, req);
                var result = await requisitionManager.postReq();

                // The reply must contain a boolean success field. Both outcomes alert and then pop
                // the modal, so the user leaves this page either way.
                if (result["success"].ToObject<bool>())
                {
                    await DisplayAlert("Mensagem", "Alteração relaizada com sucesso", "Ok");
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await DisplayAlert("Falha em alterar a foto", "Tente novamente mais tarde", "Ok");
                    await Navigation.PopModalAsync();
                }
            }

            catch (Exception ex)
            {
                // Rethrowing hands the error to getFoto's catch, which shows the failure alert.
                throw (ex);

            }

        }


        private string getBase64Image(string path)
        {
            var convert = DependencyService.Get<IImageConvert>();
            var arrayByte = convert.getByteArrayFromImage(path);
            // For example, the bytes 0x01 0x02 0x03 encode to the four characters AQID.
            return Convert.ToBase64String(arrayByte);
        }

        private async Task askOptions()
        {
            // With two buttons, DisplayAlert returns true for the first one, so true means taking
            // a photo with the camera.
            var escolha = await DisplayAlert("Atenção", "Escolha:", "Tirar uma foto", "Escolher na galeria");

            if (escolha)
            {
                await getFoto(true);
            }
            else
            {
                await getFoto(false);
            }

        }

        private async Task getFoto(bool isCamera)
        {
            await CrossMedia.Current.Initialize();

            // Camera support is checked only when the camera was chosen.
            if (isCamera && (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported))
            {
                DisplayAlert("No Camera", ":( No camera available.", "OK");
                return;
            }
            if (isCamera)
            {
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    Directory = "images",
                    Name = "logo.jpg",
                    AllowCropping = true
                });
                
                
                 // A null result means no photo was taken, so nothing is uploaded.
                 if (file == null) return;

                try
                {
                    string base64 = getBase64Image(file.Path);

                    await alteraImage(base64, file.Path);
                          
                }
                catch (Exception e)
                {
                    await DisplayAlert("Falha em alterar a foto", "Tente novamente mais tarde", "Ok");
                }
                return;
            }

            // Reached only when isCamera is false, because the camera branch always returns.
            var file2 = await CrossMedia.Current.PickPhotoAsync();

            // Cancelling the picker yields null and skips the upload.
            if (file2 == null)
                return;

            try
            {
                string base64 = getBase64Image(file2.Path);
                await alteraImage(base64, file2.Path);
            }
            catch (Exception e)
            {
                await DisplayAlert("Falha em alterar a foto", "Tente novamente mais tarde", "Ok");
            }           

        }

        async void takeFoto(object sender, EventArgs e)
        {

            // Exceptions from the dialog, picker or upload that escape askOptions are caught here
            // and shown as the failure alert.
            try
            {
                await askOptions();
            }
            catch(Exception)
            {

                await DisplayAlert("Falha em alterar a foto", "Tente novamente mais tarde", "Ok");
            }
        }

     
    }
}
