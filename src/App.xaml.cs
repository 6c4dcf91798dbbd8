/*
 * Sets up the app's root: stores a version string in the shared Properties dictionary, then wraps
 * LandPage in a NavigationPage so later screens can be pushed onto a stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Koi.Views.Login;

namespace Koi
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            Application.Current.Properties["version"] = "1.0.0";
            MainPage = new NavigationPage(new LandPage());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
