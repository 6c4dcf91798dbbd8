/*
 * Loads the sign-up layout declared in the matching XAML into the page, and attaches no handlers
 * to its entries or buttons.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OxyPlot;
using OxyPlot.Series;

namespace Koi.Views.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContatoPage : ContentPage
	{

        public ContatoPage()
		{
			// Assigns the x:Name fields such as name and email, which stay null until this call
			// runs.
			InitializeComponent ();
		}
	}
}
