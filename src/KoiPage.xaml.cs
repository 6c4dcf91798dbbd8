/*
 * Code-behind for KoiPage that only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi
{
    public partial class KoiPage: ContentPage
    {
        public KoiPage()
        {
            InitializeComponent();
        }
    }
}
