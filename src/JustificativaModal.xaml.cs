/*
 * Shows a member's name and an editable justification in a modal page; saving writes the text to
 * the application property "alteracao", an empty string when null, persists the properties, then
 * closes the modal.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Koi
{
    public partial class JustificativaModal : ContentPage
    {
        public JustificativaModal(int indexMembro, int tipoAlteracao, string justificativa, string nameMembro, ObservableCollection<MembroInRelatorio> membros, Relatorio relatorio)
        {
            InitializeComponent();
            this.nameMembro.Text = nameMembro;
            this.justificativa.Text = justificativa;
        }

        async void salvarJustificativa(object sender, EventArgs e)
        {
            Application.Current.Properties["alteracao"] = justificativa.Text ?? "";
            await Application.Current.SavePropertiesAsync();
            await Navigation.PopModalAsync();
        }
    }
}
