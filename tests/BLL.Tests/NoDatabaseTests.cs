/*
 * Checks BLL helpers that need no database: turning a DataTable into chart data, choosing a film
 * count from detection rate and diameter bands, and the table of printable report codes.
 */
using System.Data;
using System.Web.UI.DataVisualization.Charting;
using BLL;
using Xunit;

namespace BLL.Tests
{
    public class NoDatabaseTests
    {
        [Fact]
        public void ChartDataHasOneSeriesPerValueColumnAndOnePointPerRow()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Month");
            table.Columns.Add("Plan");
            table.Columns.Add("Done");
            table.Rows.Add("1月", "10", "8");
            table.Rows.Add("2月", "12", null);

            // The first column gives each point's text and every later column becomes a series, so
            // three columns give two series; a null cell becomes "".
            Model.DataSourceChart chart = ChartControlService.GetDataSourceChart(table, "焊接", "Line", 600, 400, true);

            Assert.Equal(SeriesChartType.Line, chart.ChartType);
            Assert.Equal(2, chart.DataSourceTeams.Count);
            Assert.Equal("Done", chart.DataSourceTeams[1].DataPointName);
            Assert.Equal("2月", chart.DataSourceTeams[1].DataSourcePoints[1].PointText);
            Assert.Equal("12", chart.DataSourceTeams[0].DataSourcePoints[1].PointValue);
            Assert.Equal("", chart.DataSourceTeams[1].DataSourcePoints[1].PointValue);
            Assert.Equal(SeriesChartType.Pie, ChartControlService.GetChartType("Pie"));
            // Names match case-sensitively: "pie" falls back to Column.
            Assert.Equal(SeriesChartType.Column, ChartControlService.GetChartType("pie"));
        }

        /// <summary>
        /// For example rate 5 gives one film from 500 up, rate 20 climbs through four bands, and
        /// rate 15 or a diameter past the top band gives null.
        /// </summary>
        [Theory]
        [InlineData(5, 499.9, null)]
        [InlineData(5, 500, 1)]
        [InlineData(5, 1600, 2)]
        [InlineData(10, 799, 1)]
        [InlineData(10, 900, 2)]
        [InlineData(10, 1799, 3)]
        [InlineData(20, 500, 2)]
        [InlineData(20, 1000, 3)]
        [InlineData(20, 1200, 4)]
        [InlineData(20, 1600, 5)]
        [InlineData(20, 1800, null)]
        [InlineData(15, 900, null)]
        public void FilmNumberFollowsRateAndDiameterBands(int rate, double dia, int? films)
        {
            // Cast because attribute arguments cannot be decimal constants.
            Assert.Equal(films, Batch_BatchTrustItemService.GetFilmNumByRateAndDia(rate, (decimal)dia));
        }

        [Fact]
        public void PrintReportListsElevenReportCodes()
        {
            var reports = Common_ReportPrintService.PrintReport();
            Assert.Equal(11, reports.Count);
            Assert.Equal("13", reports["管道焊口检测委托单_福建"]);
        }
    }
}
