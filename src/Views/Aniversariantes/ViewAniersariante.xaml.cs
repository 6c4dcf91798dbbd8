/*
 * Shows one person's details on a page: the constructor copies its string arguments into fields,
 * builds the XAML controls, fills them through setView, and sets the title from the day argument.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Aniversariantes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewAniersariante : ContentPage
    {
        private string uriImg_Perfil;
        private string nameUser;
        private string congregation;
        private string redeUsed;
        private string celulaUsed;
        private string telefoneUsed;

        public ViewAniersariante (string dia,string uriImg_Perfil, string nameUser, string congregation, string redeUsed, string celulaUsed,
                                    string telefoneUsed)
        {
            this.uriImg_Perfil = uriImg_Perfil;
            this.nameUser = nameUser;
            this.congregation = congregation;
            this.redeUsed = redeUsed;
            this.celulaUsed = celulaUsed;
            this.telefoneUsed = telefoneUsed;

            // InitializeComponent must run before setView, because it creates ImgPerfil and the
            // labels that setView assigns.
            InitializeComponent ();
            setView();
            // For example, dia "12" gives the title "Dia 12".
            Title = "Dia " + dia;
        }
        private void setView()
        {
            // Only the exact value "defaultPerfil.png" is used as a file name. Any other value
            // must be an absolute URI, or new System.Uri throws.
            if (!"defaultPerfil.png".Equals(uriImg_Perfil))
            {
                // With caching disabled, the image is downloaded again instead of being read from
                // the local cache.
                ImgPerfil.Source = new UriImageSource
                {

                    Uri = new System.Uri(uriImg_Perfil),
                    CachingEnabled = false
                };
            }
            else
            {
                ImgPerfil.Source = uriImg_Perfil;
            }
            name.Text = nameUser;
            congrega.Text = congregation;
            rede.Text = redeUsed;
            celula.Text = celulaUsed;
            telefone.Text = telefoneUsed;
        }
    }
}
