/*
 * Plain data holders for screens, queries and charts. None carry LINQ to SQL attributes and none
 * is a table on HJGLDB, so their values are copied in by code that reads the mapped classes.
 * Several mirror a mapped class and add display fields. The chart classes nest as chart, list of
 * series, list of points.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.DataVisualization.Charting;

namespace Model
{
    /// <summary>通用基础信息项</summary>
    public class BaseInfoItem
    {
        public string BaseInfoId { get; set; }
        public string BaseInfoCode { get; set; }
        public string BaseInfoName { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>检查记录项</summary>
    public class CheckItem
    {
        public string CheckId { get; set; }
        public string ProjectArea { get; set; }
        public string CheckArea { get; set; }
        public string Checker { get; set; }
        /// <summary>
        /// CheckName and ReCheckName have no column in Check_CheckList, so a copy from that row
        /// leaves both null until they are set.
        /// </summary>
        public string CheckName { get; set; }
        public DateTime? CheckDate { get; set; }
        public string CheckDef { get; set; }
        public bool? IsPass { get; set; }
        public string CheckUrl { get; set; }
        public DateTime? ReCheckDate { get; set; }
        public string ReChecker { get; set; }
        public string ReCheckName { get; set; }
        public string ReCheckResult { get; set; }
        public string ReCheckUrl { get; set; }
        public string Flag { get; set; }
    }

    /// <summary>登录用户项（UserType: "1" 用户, "3" 焊工）</summary>
    public class UserItem
    {
        /// <summary>
        /// Unlike Sys_User, this holds a single RoleId instead of RoleIds, plus UnitName, UnitType,
        /// IdentityCard, UserType and LoginProjectId, which Sys_User lacks.
        /// </summary>
        public string UserId { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string RoleId { get; set; }
        public string UnitId { get; set; }
        public string UnitName { get; set; }
        public string UnitType { get; set; }
        public string IdentityCard { get; set; }
        public string UserType { get; set; }
        public string LoginProjectId { get; set; }
        public string Phone { get; set; }
        public string Depart { get; set; }
        public string PostId { get; set; }
        public bool? IsHeadMan { get; set; }
    }

    /// <summary>预制焊接焊口项</summary>
    public class WeldJointItem
    {
        /// <summary>
        /// Same fields as Pipeline_PreWeldingDaily minus its PreWeldingDailyId key.
        /// </summary>
        public string WeldJointId { get; set; }
        public string ProjectId { get; set; }
        public string InstallationId { get; set; }
        public string UnitId { get; set; }
        public DateTime? WeldingDate { get; set; }
        public string BackingWelderId { get; set; }
        public string CoverWelderId { get; set; }
        public string AttachUrl { get; set; }
    }

    /// <summary>焊工业绩项</summary>
    public class WelderPerformanceItem
    {
        public string WelderCode { get; set; }
        public string WelderName { get; set; }
        public string UnitName { get; set; }
        public string WelderLevel { get; set; }
        /// <summary>
        /// Counts and rates here are strings, so any formatting is set by whoever fills them and
        /// arithmetic needs parsing first; OneCheckPassJotNum is the only numeric one.
        /// </summary>
        public string TotalJotDin { get; set; }
        public string OneCheckJotNum { get; set; }
        /// <summary>
        /// Nullable int, so an absent count stays null rather than 0.
        /// </summary>
        public int? OneCheckPassJotNum { get; set; }
        public string OnePassRate { get; set; }
        public string OneCheckTotalFilm { get; set; }
        public string OneCheckPassFilm { get; set; }
        public string PassfilmRate { get; set; }
        public string RepairJotNum { get; set; }
        public string ExpandJotNum { get; set; }
    }

    /// <summary>管线综合查询项</summary>
    public class PipeLineQueryItem
    {
        public string UnitName { get; set; }
        public string WorkAreaCode { get; set; }
        public string PipelineCode { get; set; }
        /// <summary>
        /// Maxdate is text rather than DateTime, so its format is fixed by the producer and
        /// comparing two values compares strings.
        /// </summary>
        public string Maxdate { get; set; }
        public string TotalJot { get; set; }
        public string FinishedJot { get; set; }
        public string FinisedRate { get; set; }
        public string TotalDI { get; set; }
        public string FinishedDin { get; set; }
        public string FinishedDinRate { get; set; }
        public string TotalFilm { get; set; }
        public string PassFilm { get; set; }
        public string PassRate { get; set; }
        public string TrustJot { get; set; }
        public string TrustRate { get; set; }
        public string ExtJot { get; set; }
        public string RepairJot { get; set; }
        public string CutJot { get; set; }
    }

    /// <summary>工作量统计项</summary>
    public class WorkloadItem
    {
        public string ProjectCode { get; set; }
        /// <summary>
        /// RemainNum is stored, not derived, so nothing here keeps it equal to TotalNum minus
        /// FinishedNum.
        /// </summary>
        public string TotalNum { get; set; }
        public string FinishedNum { get; set; }
        public string RemainNum { get; set; }
        public string LateOneWeekNum { get; set; }
    }

    /// <summary>图表数据源</summary>
    public class DataSourceChart
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public string Title { get; set; }
        public bool IsNotEnable3D { get; set; }
        /// <summary>
        /// When not set this is SeriesChartType.Point, the member with value 0.
        /// </summary>
        public SeriesChartType ChartType { get; set; }
        /// <summary>
        /// Each entry is one series; the list starts null, so callers must create it before adding
        /// to it.
        /// </summary>
        public List<DataSourceTeam> DataSourceTeams { get; set; }
    }

    /// <summary>图表数据序列</summary>
    public class DataSourceTeam
    {
        public string DataPointName { get; set; }
        /// <summary>
        /// Points of one series in list order; this list also starts null.
        /// </summary>
        public List<DataSourcePoint> DataSourcePoints { get; set; }
    }

    /// <summary>图表数据点</summary>
    public class DataSourcePoint
    {
        public string PointText { get; set; }
        /// <summary>
        /// The value is text, so "12.5" has to be converted to a number before it can be plotted.
        /// </summary>
        public string PointValue { get; set; }
    }
}
