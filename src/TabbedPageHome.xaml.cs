/*
 * Builds the main tab bar: after the XAML children load, three pages are each wrapped in a
 * NavigationPage with the same blue bar and white text, given an icon, and appended in this order.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Koi;
using Koi.Views.Aniversariantes;

namespace Koi
{
    public partial class TabbedPageHome: TabbedPage
    {
        public TabbedPageHome()
        {
            InitializeComponent();

            // Each tab has its own NavigationPage, so pages pushed inside one tab stack only there
            // and leave the other tabs' history untouched.
            NavigationPage celulasTab = new NavigationPage(new AllCelulas()) { BarBackgroundColor = Color.FromHex("#3399CC"), BarTextColor = Color.White };
            celulasTab.Icon = "celulaIcon.png";
            Children.Add(celulasTab);

            NavigationPage relatoriosTab = new NavigationPage(new RelatorioCelulaPreenche()) { BarBackgroundColor = Color.FromHex("#3399CC"), BarTextColor = Color.White };
            relatoriosTab.Icon = "relatorioIcon.png";
            Children.Add(relatoriosTab);

            NavigationPage aniversariantesTab = new NavigationPage(new Koi.Views.Aniversariantes.Aniversariantes()) { BarBackgroundColor = Color.FromHex("#3399CC"), BarTextColor = Color.White };
            aniversariantesTab.Icon = "birthBig.png";
            Children.Add(aniversariantesTab);
        }
    }
}
