// Stand-in for OxyPlot.Xamarin.Forms: the view that holds a chart's PlotModel (its renderer is not rebuilt).
using Xamarin.Forms;

namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : View
    {
        public PlotModel Model { get; set; }
    }
}
