/*
 * Lets the user replace a group's photo or logo. The constructor shows either the current image or
 * an add-photo prompt, and tapping the toolbar item or the button asks whether to use the camera
 * or the gallery. The chosen file is read through a platform image-conversion service and encoded
 * as Base64. It is then posted as JSON with the token, base name, group id and logo flag. A
 * successful reply swaps in the returned image address and closes the page, while any other reply
 * shows a failure alert.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Koi.Models.Requisicoes;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Koi.Models;
using Koi.Models.Interfaces;
using Newtonsoft.Json;
using System.Net.Http;
using Plugin.Media;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Celula
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelaImage : ContentPage
    {
        ImageSource imageSource;
        bool isLogo;
        string token;
        string baseUsed;
        string _id_Celula;
        string URLInsertImage = Models.configPath.UrlServidor + "/celula/insertImage";
        bool isLoading;
        public bool IsLoading {
		    get { return isLoading; }
		    set {
		        isLoading = value;
		        RaisePropertyChanged ( "IsLoading" );
		    }
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public void RaisePropertyChanged(string propName) 
		{
		   if (PropertyChanged != null)
		       PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
		}

		HttpClient _cliente = new HttpClient();
        /// <summary>
        /// imageSource may be null, which shows the add-photo prompt instead of the picture. isLogo
        /// and _id_Celula are passed unchanged into every upload request.
        /// </summary>
        public TelaImage(ImageSource imageSource,bool isLogo,string _id_Celula)
        {
            // Must run first, because the named elements foto, teste and the two stacks only exist
            // after the markup is loaded.
            InitializeComponent();
            this.imageSource = imageSource;
            this.isLogo = isLogo;
            this._id_Celula = _id_Celula;
            // The loading panel starts hidden and is shown only while an upload is in progress.
            teste.IsVisible = false;
            isLoading = false;
            foto.Source = imageSource;
            setView();
            initVariaveis();

        }
        private void initVariaveis()
        {
            // If a key is missing from Application.Current.Properties, the exception is swallowed.
            // That field, and any field not yet read, stays null and is sent as null in the
            // request.
            try
            {
                token = Application.Current.Properties["token"].ToString();
                baseUsed = Application.Current.Properties["baseUsed"].ToString();
            }
            catch (Exception) { }
        }
        private void setView()
        {
            // Exactly one of the two stacks is visible: a null source shows the prompt, and any
            // other source shows the picture.
            if (imageSource == null)
            {
                stackSemFoto.IsVisible = true;
                stackComFoto.IsVisible = false;
                return;
            }
            else{
            stackSemFoto.IsVisible = false;
            stackComFoto.IsVisible = true;
            }
            

        }
        private string getBase64Image(string path)
        {
			// The platform implementation registered for IImageConvert reads the file at path into
			// bytes. The Base64 text of those bytes is what the server receives.
			var imageAux = DependencyService.Get<IImageConvert>().getByteArrayFromImage(path);
			return Convert.ToBase64String(imageAux);
        }
        private async void askOptions()
        {

            // DisplayAlert returns true for the first button, so "Tirar uma foto" selects the
            // camera and the second button selects the gallery.
            var isTakePhoto = await DisplayAlert("Atenção", "Escolha:", "Tirar uma foto","Escolher na galeria");
            if(isTakePhoto)
            {
                getFoto(true);
            }
            else
            {
               getFoto(false); 
            }
        }
        private async void getFoto(bool isCamera)
        {
            try
            {
                await CrossMedia.Current.Initialize();

                if (isCamera && (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported))
                {
                    DisplayAlert("No Camera", ":( No camera available.", "OK");
                    return;
                }

                var file = default(Plugin.Media.Abstractions.MediaFile);
                if(isCamera)
                {
                    // AllowCropping lets the user crop before the file is returned. A cancelled
                    // capture returns null and ends the flow without an upload.
                    file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Directory = "images",
                        Name = "logo.jpg",
                        AllowCropping = true,
                    });

                    if (file == null)
                        return;

                    var imageBase64 = getBase64Image(file.Path);

                    await sendImageToServer(imageBase64);
                }
                else
                {
                    file = await CrossMedia.Current.PickPhotoAsync();

                    if (file == null)
                        return;

                    var imageBase64 = getBase64Image(file.Path);

                    await sendImageToServer(imageBase64);

                }
            }
            catch (Exception)
            {
                isLoading = false;
                teste.IsVisible = false;
                await DisplayAlert("Atenção", "Ocorreu uma falha por favor tente novamente mais tarde", "ok");
            }
        }
        private void takeFoto(object sender, EventArgs e)
        {
            askOptions();
        }

        private async Task sendImageToServer(string image)
        {

            // Set before serialization so the loading panel covers both encoding and the network
            // round trip.
            isLoading = true;
            teste.IsVisible = true;
            var reqImage = new reqEnviaImageToServer
            {
                baseUsed = this.baseUsed,
                token = this.token,
                _id_Celula = this._id_Celula,
                image64 = image,
                isLogo = this.isLogo
            };
            var json = JsonConvert.SerializeObject(reqImage);

            var request = new HttpRequestMessage(HttpMethod.Post, URLInsertImage);
            request.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            var response = await _cliente.SendAsync(request);
            var responseString = await response.Content.ReadAsStringAsync();
            // The reply body must be a JSON object with a boolean success field and, on success, a
            // uri field.
            var myJsonObj = JObject.Parse(responseString);
            isLoading = false;
            teste.IsVisible = false;
            if (myJsonObj["success"].ToObject<bool>())
            {
                // The returned uri string is converted implicitly to an image source for the
                // picture.
                this.foto.Source = myJsonObj["uri"].ToString();
                await DisplayAlert("Mensagem", "Foto alterada com sucesso", "ok");
                // Runs only after the alert is dismissed. It removes this page from the navigation
                // stack, returning the user to the previous page.
                base.Navigation.RemovePage(this);

            }
            else
            {
                await DisplayAlert("Atenção", "Ocorreu uma falha por favor tente novamente mais tarde", "ok");

            }
        }
    }
}
