/*
 * Shows the signed-in member's profile and opens the pages that edit it. Name, username and email
 * are read from Application.Current.Properties, and the photo comes from a remote URL built from
 * the stored base and member id. These values are reloaded on construction and again on every
 * appearance, so the labels are refreshed when a modal editor closes. Each edit handler wraps its
 * editor page in a NavigationPage and pushes it modally, and the close button pops the modal this
 * page sits in.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Media;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Perfil
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerfilPage : ContentPage
    {
        string nameMembro, userName, Uri_ImgPerfil;
        public PerfilPage()
        {
            InitializeComponent();
            initVariaveis();
        }
        /// <summary>
        /// Reloading here means values stored in Application.Current.Properties while this page was
        /// hidden behind a modal show up when it returns.
        /// </summary>
        protected override void OnAppearing()
        {
            initVariaveis();
        }

        void initVariaveis()
        {
            // The Properties indexer throws if a key is absent, so all five keys must be set
            // before this page is built or shown.
            nameMembro = Application.Current.Properties["nameMembro"].ToString();
            userName = Application.Current.Properties["username"].ToString();
            var base_use = Application.Current.Properties["baseUsed"].ToString();
            var id_membro = Application.Current.Properties["_id_Membro"].ToString();
            var email = Application.Current.Properties["email"].ToString();
            var UriImg = "https://storage.example/profilebase/" + base_use + "/" + id_membro;
            // Caching is off so each load fetches the image again and a newly uploaded photo
            // replaces the old one instead of a stale copy.
            ImgPerfil.Source = new UriImageSource { Uri = new Uri(UriImg), CachingEnabled = false };
            this.email.Text = email;
            name.Text = nameMembro;
            user.Text = userName;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopModalAsync();
            }
            catch (Exception)
            {
                DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
            }
        }
        private void editName(object sender, EventArgs e)
        {
            try
            {
                // The editor gets the current label text plus a code: 1 here, 2 from editEmail and
                // 3 from editUserName.
                Navigation.PushModalAsync(new NavigationPage(new AlteraData(name.Text, 1)));
            }
            catch (Exception)
            {
                DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
            }
        }
        private void editEmail(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushModalAsync(new NavigationPage(new AlteraData(email.Text, 2)));
            }
            catch (Exception)
            {
                DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
            }
        }
        private void editUserName(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushModalAsync(new NavigationPage(new AlteraData(user.Text, 3)));
            }
            catch (Exception)
            {
                DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
            }
        }

        private void alteraSenha(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushModalAsync(new NavigationPage(new AlterSenha()));
            }
            catch (Exception)
            {
                DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
            }
        }
        void alteraFotoPerfil(object sender, EventArgs e)
        {
            // When the image still shows the local placeholder file, the editor gets null so it
            // starts with no photo. Otherwise it gets the current source.
            if (ImgPerfil.Source is FileImageSource semFoto && semFoto.File == "addNewFoto.png")
            {
                try
                {
                    Navigation.PushModalAsync(new NavigationPage(new alterarImagePerfil(null)));
                }
                catch (Exception)
                {
                    DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
                }
            }
            else
            {
                try
                {
                    Navigation.PushModalAsync(new NavigationPage(new alterarImagePerfil(ImgPerfil.Source)));
                }
                catch (Exception)
                {
                    DisplayAlert("Falha em alterar os dados", "Tente novamente mais tarde", "Ok");
                }
            }
        }
    }
}
