/*
 * Code-behind that only builds the sign-up layout; nothing here reads input or handles buttons.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CadastroCelula : ContentPage
    {
        public CadastroCelula()
        {         
            InitializeComponent();

        }   
    }
}
