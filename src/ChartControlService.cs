/*
 * Turns a DataTable into a chart description model, keeping every value as a string. The first
 * column supplies the category labels, and each later column becomes one series of points.
 * GetChartType maps a type name to a SeriesChartType and falls back to Column for any name it does
 * not list.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.DataVisualization.Charting;

namespace BLL
{
    public static class ChartControlService
    {
        /// <summary>
        /// 生成统计图
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="title">显示标题</param>
        /// <param name="type">图形类型</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns></returns>
        public static Model.DataSourceChart GetDataSourceChart(DataTable dt, string title, string type, int width, int height, bool isNotEnable3D)
        {
            // Width, height, title and the 3D flag are copied unchanged; this model only describes
            // the chart and draws nothing here.
            Model.DataSourceChart dataSourceChart = new Model.DataSourceChart { Width = width, Height = height, Title = title, IsNotEnable3D = isNotEnable3D };
            dataSourceChart.ChartType = GetChartType(type);

            List<Model.DataSourceTeam> dataSourceTeams = new List<Model.DataSourceTeam>();
            // The loop starts at column 1 because column 0 holds the labels. Example: columns
            // Month, Plan and Actual with 3 rows give 2 series named Plan and Actual, each with 3
            // points labelled by the Month values. A table with only one column gives no series.
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                Model.DataSourceTeam dataSourceTeam = new Model.DataSourceTeam();
                dataSourceTeam.DataPointName = dt.Columns[i].ToString();
                List<Model.DataSourcePoint> dataSourcePoints = new List<Model.DataSourcePoint>();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    Model.DataSourcePoint dataSourcePoint = new Model.DataSourcePoint();
                    dataSourcePoint.PointText = dt.Rows[j][0].ToString();
                    // Cells are stored with ToString, so a DBNull cell becomes an empty string
                    // rather than a number.
                    dataSourcePoint.PointValue = dt.Rows[j][i].ToString();
                    dataSourcePoints.Add(dataSourcePoint);
                }

                dataSourceTeam.DataSourcePoints = dataSourcePoints;
                dataSourceTeams.Add(dataSourceTeam);
            }

            dataSourceChart.DataSourceTeams = dataSourceTeams;

            return dataSourceChart;
        }

        /// <summary>
        /// 获取图形类型
        /// </summary>
        /// <param name="chartType"></param>
        /// <returns></returns>
        public static SeriesChartType GetChartType(string chartType)
        {
            // Column is the starting value, so null, an empty string or any unlisted name such as
            // "Bar" yields a column chart. The comparisons are case-sensitive, so "line" also
            // falls back to Column.
            SeriesChartType type = SeriesChartType.Column;
            if (chartType == "Column")
            {
                type = SeriesChartType.Column;
            }
            else if (chartType == "Line")
            {
                type = SeriesChartType.Line;
            }
            else if (chartType == "StackedArea")
            {
                type = SeriesChartType.StackedArea;
            }

            else if (chartType == "Spline")
            {
                type = SeriesChartType.Spline;
            }

            else if (chartType == "SplineArea")
            {
                type = SeriesChartType.SplineArea;
            }

            else if (chartType == "StepLine")
            {
                type = SeriesChartType.StepLine;
            }

            else if (chartType == "Stock")
            {
                type = SeriesChartType.Stock;
            }

            else if (chartType == "Radar")
            {
                type = SeriesChartType.Radar;
            }

            else if (chartType == "Pie")
            {
                type = SeriesChartType.Pie;
            }
            return type;
        }
    }
}
