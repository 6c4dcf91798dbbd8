/*
 * Builds a fixed sample line chart of cell attendance with OxyPlot and adds it to the page's main
 * stack. Four hard-coded weekly points sit on a date axis, drawn light on a dark background.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Koi.Views
{
	public partial class TesteGraficos : ContentPage
	{
		public TesteGraficos()
		{
			InitializeComponent();
			var myModel = new PlotModel { Title = "Presença na Célula", TextColor = OxyColors.White };

			// The x axis runs from 28 days ago to 5 days ahead, so the oldest point (21 days ago)
			// and today's point fall inside the plot rather than on its edges.
			var quatroSemanasAtras = DateTime.Now.AddDays(-28);
			var tresSemanasAtras = DateTime.Now.AddDays(-21);
			var duasSemanasAtras = DateTime.Now.AddDays(-14);
			var umaSemanaAtras = DateTime.Now.AddDays(-7);
			var hoje = DateTime.Now;
			var daquiCincoDias = DateTime.Now.AddDays(5);

			var pontos = new List<DataPoint>
			{
				new DataPoint(DateTimeAxis.ToDouble(tresSemanasAtras), 6),
				new DataPoint(DateTimeAxis.ToDouble(duasSemanasAtras), 4),
				new DataPoint(DateTimeAxis.ToDouble(umaSemanaAtras), 8),
				new DataPoint(DateTimeAxis.ToDouble(hoje), 3),
			};
			var series = new LineSeries { ItemsSource = pontos,Color=OxyColor.FromRgb(126,183,224),BrokenLineColor = OxyColor.FromRgb(25, 34, 41)};
			myModel.Series.Add(series);
			myModel.Background = OxyColor.FromRgb(25,34,41);

			var minValue = DateTimeAxis.ToDouble(quatroSemanasAtras);
			var maxValue = DateTimeAxis.ToDouble(daquiCincoDias);

			// The y axis is fixed at 0 to 15. The sample values 3 to 8 fit inside it, but anything
			// above 15 would fall outside the visible range.
			myModel.Axes.Add(new LinearAxis(){TextColor =OxyColors.White, Position = AxisPosition.Left,Minimum =0,Maximum=15});
			// X title can be custom string format or custom labels
			myModel.Axes.Add(new DateTimeAxis(){TextColor = OxyColors.White, Position = AxisPosition.Bottom,Minimum =minValue,Maximum =maxValue, StringFormat = "M/d"});

			StackPrincipal.Children.Add(new OxyPlot.Xamarin.Forms.PlotView {Model = myModel,HeightRequest = 200});
		}
	}
}
