/*
 * Code-behind for Home: loads the XAML layout and hides the navigation bar's back arrow for this
 * page.
 */
using System.Net.Http;
using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using OxyPlot.Xamarin.Forms;



namespace Koi
{
    public partial class Home : ContentPage
    {
        public Home()
        {
            InitializeComponent();

			//COMANDO PARA TIRAR A SETA DE VOLTAR

			NavigationPage.SetHasBackButton(this, false);
        }
    }
}
