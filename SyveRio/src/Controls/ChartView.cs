// Stand-in for the chart's drawing: the view holds the chart it is bound to; drawing it is a renderer's work and is not done here.
using Microcharts;

namespace SyveRio.Controls
{
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }
    }
}
