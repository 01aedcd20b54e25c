// Stand-in for System.Web.DataVisualization (not in Mono): the chart types that BLL names.
namespace System.Web.UI.DataVisualization.Charting
{
    public enum SeriesChartType
    {
        Column,
        Line,
        StackedArea,
        Spline,
        SplineArea,
        StepLine,
        Stock,
        Radar,
        Pie
    }
}
