using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi
{
	public partial class HubCelula : ContentPage
	{
		/// <summary>
		/// Construtor
		/// </summary>
		public HubCelula()
		{
		}
	}
}
