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
			var tmp = new PlotModel { Title = "Presença na Célula", TextColor = OxyColors.White };

			var abc = DateTime.Now.AddDays(-28);
			var lsd = DateTime.Now.AddDays(-21);
			var sdl = DateTime.Now.AddDays(-14);
			var oof = DateTime.Now.AddDays(-7);
			var ban = DateTime.Now.AddDays(0);
			var ger = DateTime.Now.AddDays(5);

			var aa = new List<DataPoint>
			{
				new DataPoint(DateTimeAxis.ToDouble(lsd), 6),
				new DataPoint(DateTimeAxis.ToDouble(sdl), 4),
				new DataPoint(DateTimeAxis.ToDouble(oof), 8),
				new DataPoint(DateTimeAxis.ToDouble(ban), 3),
			};
			var series = new LineSeries { ItemsSource = aa,Color=OxyColor.FromRgb(126,183,224),BrokenLineColor = OxyColor.FromRgb(25, 34, 41)};
			tmp.Series.Add(series);
			tmp.Background = OxyColor.FromRgb(25,34,41);

			var minValue = DateTimeAxis.ToDouble(abc);
			var maxValue = DateTimeAxis.ToDouble(ger);

			tmp.Axes.Add(new LinearAxis(){TextColor =OxyColors.White, Position = AxisPosition.Left,Minimum =0,Maximum=15});
			// X title can be custom string format or custom labels
			tmp.Axes.Add(new DateTimeAxis(){TextColor = OxyColors.White, Position = AxisPosition.Bottom,Minimum =minValue,Maximum =maxValue, StringFormat = "M/d"});

			StackPrincipal.Children.Add(new OxyPlot.Xamarin.Forms.PlotView {Model = tmp,HeightRequest = 200});
		}
	}
}
