/*
 * Plain LINQ to SQL row types: each Table attribute binds a class to a database view, and each
 * bare Column attribute binds a property to the column of the same name, so a DataContext query
 * fills them directly. None of them marks a primary key, so LINQ to SQL treats them as read-only
 * and rejects inserts, updates and deletes through them.
 */
using System;
using System.Data.Linq.Mapping;

namespace Model
{
    /// <summary>委托单明细视图（IsCancelTrust: 未取消为空串）</summary>
    [Table(Name = "dbo.View_Batch_BatchTrustItem")]
    public class View_Batch_BatchTrustItem
    {
        [Column] public string TrustBatchId { get; set; }
        /// <summary>
        /// A NULL column arrives as null, which is not the empty string the summary gives for an
        /// uncancelled item, so any test here has to allow for both.
        /// </summary>
        [Column] public string IsCancelTrust { get; set; }
    }

    /// <summary>点口批明细视图</summary>
    [Table(Name = "dbo.View_Batch_PointBatchItem")]
    public class View_Batch_PointBatchItem
    {
        [Column] public string PointBatchId { get; set; }
        [Column] public string PipelineCode { get; set; }
        [Column] public string WeldJointCode { get; set; }
    }

    /// <summary>检查记录视图</summary>
    [Table(Name = "dbo.View_Check_CheckList")]
    public class View_Check_CheckList
    {
        [Column] public string CheckId { get; set; }
        [Column] public string ProjectArea { get; set; }
        [Column] public string CheckArea { get; set; }
        [Column] public string Checker { get; set; }
        [Column] public string CheckName { get; set; }
        /// <summary>
        /// Nullable, so a NULL date maps to null; a plain DateTime would make LINQ to SQL throw on
        /// such a row.
        /// </summary>
        [Column] public DateTime? CheckDate { get; set; }
        [Column] public string CheckDef { get; set; }
        /// <summary>
        /// Null, not false, when the view gives NULL.
        /// </summary>
        [Column] public bool? IsPass { get; set; }
        [Column] public string CheckUrl { get; set; }
        [Column] public string Flag { get; set; }
        [Column] public DateTime? ReCheckDate { get; set; }
        [Column] public string ReChecker { get; set; }
        [Column] public string ReCheckName { get; set; }
        [Column] public string ReCheckResult { get; set; }
        [Column] public string ReCheckUrl { get; set; }
    }

    /// <summary>管线视图</summary>
    [Table(Name = "dbo.View_Pipeline_Pipeline")]
    public class View_Pipeline_Pipeline
    {
        [Column] public string PipelineId { get; set; }
    }

    /// <summary>管线检测规则视图</summary>
    [Table(Name = "dbo.View_Pipeline_PipelineDetectionType")]
    public class View_Pipeline_PipelineDetectionType
    {
        [Column] public string PipelineId { get; set; }
    }

    /// <summary>焊工业绩视图</summary>
    [Table(Name = "dbo.View_WelderPerformance")]
    public class View_WelderPerformance
    {
        [Column] public string ProjectId { get; set; }
        [Column] public string WelderCode { get; set; }
        [Column] public string WelderName { get; set; }
        [Column] public string UnitName { get; set; }
        [Column] public string WelderLevel { get; set; }
        /// <summary>
        /// Counts and totals stay null for NULL columns instead of becoming zero, so lifted
        /// arithmetic on them also yields null.
        /// </summary>
        [Column] public int? Nowtotal_jot { get; set; }
        [Column] public decimal? Nowtotal_din { get; set; }
        [Column] public int? OneCheckJotNum { get; set; }
        [Column] public int? OneCheckRepairJotNum { get; set; }
        [Column] public int? OneCheckPassJotNum { get; set; }
        /// <summary>
        /// Held as text rather than as a number, so numeric sorting or comparison needs parsing
        /// first; Passfilmrate is the same.
        /// </summary>
        [Column] public string PassRate { get; set; }
        [Column] public int? OneCheckTotalFilm { get; set; }
        [Column] public int? OneCheckPassFilm { get; set; }
        [Column] public string Passfilmrate { get; set; }
        [Column] public int? ExpandJotNum { get; set; }
    }
}
