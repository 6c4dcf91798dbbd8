/*
 * Code-behind for RelatorioHome, whose handler pushes RelatorioCelulaPreenche while an activity
 * indicator spins.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Koi
{
    public partial class RelatorioHome : ContentPage
    {
        async void preencheRelatorios(object sender, EventArgs e)
        {
            actvIndicator.IsVisible = true;
            actvIndicator.IsRunning = true;
            // PushAsync completes once the new page is shown, so the indicator spins only during
            // the transition.
            await Navigation.PushAsync(new RelatorioCelulaPreenche());
            actvIndicator.IsRunning = false;
            this.actvIndicator.IsVisible = false;
            
        }

        public RelatorioHome()
        {
            InitializeComponent();
        }
    }
}
