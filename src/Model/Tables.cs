/*
 * Maps database tables to classes for LINQ to SQL. Each [Table] names a dbo table, and each
 * [Column] property maps to the column of the same name, read and written through the matching
 * Table<T> on HJGLDB. No associations are declared, so relations are expressed by joins written in
 * queries. Keys marked IsPrimaryKey give rows their identity; classes with no key can be queried
 * but not inserted, updated or deleted through the context. Because no column sets UpdateCheck,
 * each update also compares the original values of all mapped columns and throws
 * ChangeConflictException if the row changed meanwhile.
 */
using System;
using System.Data.Linq.Mapping;

namespace Model
{
    /// <summary>项目</summary>
    [Table(Name = "dbo.Base_Project")]
    public class Base_Project
    {
        /// <summary>
        /// ProjectId is the identity: within one context a second query for the same key returns
        /// the already tracked object, and UPDATE and DELETE statements locate the row by it.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string ProjectId { get; set; }
        [Column] public string ProjectCode { get; set; }
        [Column] public string ProjectName { get; set; }
        [Column] public string EnProjectName { get; set; }
        [Column] public string ShortName { get; set; }
        [Column] public string ProjectAddress { get; set; }
        /// <summary>
        /// StartDate and EndDate are independent nullable columns; nothing here keeps EndDate after
        /// StartDate.
        /// </summary>
        [Column] public DateTime? StartDate { get; set; }
        [Column] public DateTime? EndDate { get; set; }
        [Column] public string ProjectTypeId { get; set; }
        [Column] public decimal? Area { get; set; }
        [Column] public decimal? ProjectAmount { get; set; }
        [Column] public string ProjectPrincipal { get; set; }
        [Column] public string ConstructionPrincipal { get; set; }
        [Column] public string Remark { get; set; }
        /// <summary>
        /// A nullable flag has three states; in LINQ to SQL, IsClosed == false translates to = 0
        /// and skips rows where the column is NULL.
        /// </summary>
        [Column] public bool? IsClosed { get; set; }
        [Column] public string ProjectArea { get; set; }
    }

    /// <summary>项目类型</summary>
    [Table(Name = "dbo.Base_ProjectType")]
    public class Base_ProjectType
    {
        [Column(IsPrimaryKey = true)] public string ProjectTypeId { get; set; }
        [Column] public string ProjectTypeName { get; set; }
        [Column] public string Remark { get; set; }
    }

    /// <summary>单位</summary>
    [Table(Name = "dbo.Base_Unit")]
    public class Base_Unit
    {
        /// <summary>
        /// Base_Unit and Project_Unit both have a ProjectRange column, and each class maps its own
        /// separately.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string UnitId { get; set; }
        [Column] public string UnitCode { get; set; }
        [Column] public string UnitName { get; set; }
        [Column] public string UnitTypeId { get; set; }
        [Column] public string Corporate { get; set; }
        [Column] public string Address { get; set; }
        [Column] public string Telephone { get; set; }
        [Column] public string Fax { get; set; }
        [Column] public string ProjectRange { get; set; }
    }

    /// <summary>单位类型</summary>
    [Table(Name = "dbo.Base_UnitType")]
    public class Base_UnitType
    {
        /// <summary>
        /// Neither column is marked as key, so calling InsertOnSubmit or DeleteOnSubmit on this
        /// table throws; it serves reads only.
        /// </summary>
        [Column] public string UnitTypeId { get; set; }
        [Column] public string UnitTypeName { get; set; }
    }

    /// <summary>委托单明细</summary>
    [Table(Name = "dbo.Batch_BatchTrustItem")]
    public class Batch_BatchTrustItem
    {
        [Column(IsPrimaryKey = true)] public string TrustBatchItemId { get; set; }
        [Column] public string TrustBatchId { get; set; }
        [Column] public string PointBatchItemId { get; set; }
        [Column] public string RepairRecordId { get; set; }
        [Column] public string WeldJointId { get; set; }
        [Column] public DateTime? CreateDate { get; set; }
        /// <summary>
        /// RepairNum, FilmNum and TrustNum are nullable, so Sum over them in LINQ to SQL returns
        /// int? and gives null when no rows match.
        /// </summary>
        [Column] public int? RepairNum { get; set; }
        [Column] public int? FilmNum { get; set; }
        [Column] public int? TrustNum { get; set; }
        /// <summary>
        /// IsCancelTrust == true excludes both false and NULL rows.
        /// </summary>
        [Column] public bool? IsCancelTrust { get; set; }
    }

    /// <summary>检测单明细</summary>
    [Table(Name = "dbo.Batch_NDEItem")]
    public class Batch_NDEItem
    {
        /// <summary>
        /// Without a key, this mapping allows several rows to share one TrustBatchItemId, so a join
        /// to Batch_BatchTrustItem can return more than one row per item.
        /// </summary>
        [Column] public string TrustBatchItemId { get; set; }
        /// <summary>
        /// CheckResult is free text; its allowed values are not fixed by this mapping.
        /// </summary>
        [Column] public string CheckResult { get; set; }
    }

    /// <summary>点口批</summary>
    [Table(Name = "dbo.Batch_PointBatch")]
    public class Batch_PointBatch
    {
        /// <summary>
        /// PointBatchId keys the batch; PointBatchCode is a separate text column, and no uniqueness
        /// is declared for it here.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string PointBatchId { get; set; }
        [Column] public string PointBatchCode { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string InstallationId { get; set; }
        [Column] public string PipelineId { get; set; }
        [Column] public string DetectionTypeId { get; set; }
        [Column] public string DetectionRateId { get; set; }
        [Column] public string WelderId { get; set; }
        [Column] public string MediumId { get; set; }
        [Column] public string MaterialId { get; set; }
        [Column] public string WeldTypeId { get; set; }
        /// <summary>
        /// StartDate, EndDate and ClearDate are separate nullable dates, and this class keeps no
        /// order among them.
        /// </summary>
        [Column] public DateTime? StartDate { get; set; }
        [Column] public DateTime? EndDate { get; set; }
        [Column] public DateTime? ClearDate { get; set; }
        /// <summary>
        /// Inserting a new object writes NULL for every unset nullable column, since LINQ to SQL
        /// lists each mapped column in its INSERT; database defaults do not fill them.
        /// </summary>
        [Column] public bool? IsTrust { get; set; }
        [Column] public bool? IsCheck { get; set; }
    }

    /// <summary>点口批明细</summary>
    [Table(Name = "dbo.Batch_PointBatchItem")]
    public class Batch_PointBatchItem
    {
        /// <summary>
        /// PointBatchId has the same name as the key of Batch_PointBatch; any link between the two
        /// is made in queries.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string PointBatchItemId { get; set; }
        [Column] public string PointBatchId { get; set; }
        [Column] public string WeldJointId { get; set; }
        [Column] public DateTime? WeldingDate { get; set; }
        /// <summary>
        /// PointState and OldPointState, with PointDate and OldPointDate, form two parallel pairs;
        /// this class does not copy one pair into the other.
        /// </summary>
        [Column] public string PointState { get; set; }
        [Column] public DateTime? PointDate { get; set; }
        [Column] public DateTime? RepairDate { get; set; }
        [Column] public DateTime? CutDate { get; set; }
        /// <summary>
        /// The column name is taken from the property name, so CreatDate must stay as written;
        /// renaming it changes the column the SQL asks for.
        /// </summary>
        [Column] public DateTime? CreatDate { get; set; }
        [Column] public string Remark { get; set; }
        [Column] public string OldPointState { get; set; }
        [Column] public DateTime? OldPointDate { get; set; }
        [Column] public bool? IsCheckRepair { get; set; }
        [Column] public bool? IsBuildTrust { get; set; }
        [Column] public string AcceptLevel { get; set; }
        [Column] public string RepairRecordId { get; set; }
        /// <summary>
        /// BatchOrder is a nullable int; an unset value stays null rather than 0.
        /// </summary>
        [Column] public int? BatchOrder { get; set; }
        /// <summary>
        /// These four flags are bool? and independent of one another in this mapping.
        /// </summary>
        [Column] public bool? IsCompletedPoint { get; set; }
        [Column] public bool? IsWelderFirst { get; set; }
        [Column] public bool? IsPipelineFirst { get; set; }
        [Column] public bool? IsAudit { get; set; }
    }

    /// <summary>检查记录</summary>
    [Table(Name = "dbo.Check_CheckList")]
    public class Check_CheckList
    {
        /// <summary>
        /// The recheck columns sit beside the first check in the same row, so one row holds both
        /// rounds.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string CheckId { get; set; }
        [Column] public string ProjectArea { get; set; }
        [Column] public string CheckArea { get; set; }
        [Column] public string Checker { get; set; }
        [Column] public DateTime? CheckDate { get; set; }
        [Column] public string CheckDef { get; set; }
        /// <summary>
        /// IsPass is nullable, which leaves three outcomes to tell apart in queries.
        /// </summary>
        [Column] public bool? IsPass { get; set; }
        [Column] public string CheckUrl { get; set; }
        [Column] public string Flag { get; set; }
        [Column] public DateTime? ReCheckDate { get; set; }
        [Column] public string ReChecker { get; set; }
        [Column] public string ReCheckResult { get; set; }
        [Column] public string ReCheckUrl { get; set; }
    }

    /// <summary>报表服务</summary>
    [Table(Name = "dbo.Common_ReportServer")]
    public class Common_ReportServer
    {
        /// <summary>
        /// Only the key is mapped, so queries read ProjectId alone and an insert writes only that
        /// column.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string ProjectId { get; set; }
    }

    /// <summary>邮件参数</summary>
    [Table(Name = "dbo.Email_Params")]
    public class Email_Params
    {
        [Column(IsPrimaryKey = true)] public string ID { get; set; }
        [Column] public string MailClassName { get; set; }
        [Column] public string MailClassID { get; set; }
        [Column] public string CreateName { get; set; }
        /// <summary>
        /// CreateTime and UpdateTime are nullable; they hold whatever callers assign, since nothing
        /// here stamps them.
        /// </summary>
        [Column] public DateTime? CreateTime { get; set; }
        [Column] public string UpdateName { get; set; }
        [Column] public DateTime? UpdateTime { get; set; }
    }

    /// <summary>邮件服务器</summary>
    [Table(Name = "dbo.Email_Pop")]
    public class Email_Pop
    {
        /// <summary>
        /// EmailID keys the row; the other columns are text apart from CreateTime.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string EmailID { get; set; }
        [Column] public string EmailFwq { get; set; }
        [Column] public string EmailDk { get; set; }
        [Column] public string EmailUsername { get; set; }
        [Column] public string EmailPass { get; set; }
        [Column] public string EmailYx { get; set; }
        [Column] public DateTime? CreateTime { get; set; }
        [Column] public string CreateName { get; set; }
    }

    /// <summary>邮件发送记录</summary>
    [Table(Name = "dbo.Email_SendLog")]
    public class Email_SendLog
    {
        [Column(IsPrimaryKey = true)] public string EmailId { get; set; }
        [Column] public string EmailTile { get; set; }
        [Column] public string EmailContent { get; set; }
        [Column] public string EmailURL { get; set; }
        [Column] public string EmailName { get; set; }
        /// <summary>
        /// EmailStatus and ErrorMsg are free text, and this class does not limit their values.
        /// </summary>
        [Column] public string EmailStatus { get; set; }
        [Column] public DateTime? CreateTime { get; set; }
        [Column] public string CreateName { get; set; }
        [Column] public string ErrorMsg { get; set; }
    }

    /// <summary>邮件模板</summary>
    [Table(Name = "dbo.Email_SendTemplate")]
    public class Email_SendTemplate
    {
        [Column(IsPrimaryKey = true)] public string EmailId { get; set; }
        [Column] public string EmailParamsID { get; set; }
        [Column] public string EailTiaoJian { get; set; }
        /// <summary>
        /// EmailUserYN is a nullable bool, so an unset value reads as null, not false.
        /// </summary>
        [Column] public bool? EmailUserYN { get; set; }
        [Column] public string EmailTitle { get; set; }
        [Column] public string EmailContext { get; set; }
        [Column] public string EmailDesc { get; set; }
        [Column] public string CreateName { get; set; }
        [Column] public DateTime? CreateTime { get; set; }
        [Column] public string UpdateName { get; set; }
        [Column] public DateTime? UpdateTime { get; set; }
    }

    /// <summary>邮件接收人（EMPeopleType: "0" 收件人, "1" 抄送人）</summary>
    [Table(Name = "dbo.Email_ToPeople")]
    public class Email_ToPeople
    {
        /// <summary>
        /// The key is all three columns together, so one template and user pair can appear twice
        /// with different EMPeopleType values.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string EmtempID { get; set; }
        /// <summary>
        /// To change any of these, delete the row and insert a new one; LINQ to SQL rejects edits
        /// to identity members of a tracked object.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string EmuserID { get; set; }
        [Column(IsPrimaryKey = true)] public string EMPeopleType { get; set; }
    }

    /// <summary>管线</summary>
    [Table(Name = "dbo.Pipeline_Pipeline")]
    public class Pipeline_Pipeline
    {
        /// <summary>
        /// PipelineId keys the pipeline; the Id columns after it are plain strings with no declared
        /// relation.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string PipelineId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string InstallationId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string WorkAreaId { get; set; }
        [Column] public string PipelineCode { get; set; }
        [Column] public string SingleNumber { get; set; }
        [Column] public string PipingClassId { get; set; }
        [Column] public string PIPClassId { get; set; }
        [Column] public string MainMaterialId { get; set; }
        [Column] public string MediumId { get; set; }
        [Column] public string Specification { get; set; }
        [Column] public string SystemNumber { get; set; }
        [Column] public string WorkPackageCode { get; set; }
        [Column] public string SubSystemNumber { get; set; }
        [Column] public string TestPackageCode { get; set; }
        /// <summary>
        /// Lengths, pressures and temperatures use decimal?, so values load exactly and NULL stays
        /// distinct from zero.
        /// </summary>
        [Column] public decimal? PipelineLength { get; set; }
        [Column] public string Sheet { get; set; }
        [Column] public string PipeSegment { get; set; }
        [Column] public int? DrawingsNum { get; set; }
        [Column] public string PaintingCategory { get; set; }
        [Column] public string AdiabaticCategory { get; set; }
        [Column] public decimal? DesignPressure { get; set; }
        [Column] public decimal? DesignTemperature { get; set; }
        [Column] public decimal? TestPressure { get; set; }
        [Column] public decimal? TestTemperature { get; set; }
        /// <summary>
        /// Creator and modifier columns hold only what code assigns; nothing in the class updates
        /// ModifyDate on save.
        /// </summary>
        [Column] public string ModifierId { get; set; }
        [Column] public DateTime? ModifyDate { get; set; }
        [Column] public string CreatorId { get; set; }
        [Column] public DateTime? CreateDate { get; set; }
        /// <summary>
        /// PenetrationRatio and PenetrationClass are text, so any numeric use needs parsing.
        /// </summary>
        [Column] public string PenetrationRatio { get; set; }
        [Column] public string PenetrationClass { get; set; }
        /// <summary>
        /// IfPickling and IfChasing are three-state flags.
        /// </summary>
        [Column] public bool? IfPickling { get; set; }
        [Column] public bool? IfChasing { get; set; }
        [Column] public string DetectionRateId { get; set; }
        [Column] public string QueClass { get; set; }
        [Column] public string ExecStandard { get; set; }
        [Column] public string Remark { get; set; }
        /// <summary>
        /// These three columns are strings, and this class gives them no format.
        /// </summary>
        [Column] public string RandomNum { get; set; }
        [Column] public string PTRandomNum { get; set; }
        [Column] public string GDRandomNum { get; set; }
    }

    /// <summary>管线检测规则</summary>
    [Table(Name = "dbo.Pipeline_PipelineDetectionType")]
    public class Pipeline_PipelineDetectionType
    {
        [Column(IsPrimaryKey = true)] public string PipelineDetectionTypeId { get; set; }
        /// <summary>
        /// PipelineId is not a key, so this mapping allows several rows for one pipeline.
        /// </summary>
        [Column] public string PipelineId { get; set; }
        [Column] public string WeldTypeId { get; set; }
        [Column] public string DetectionTypeId { get; set; }
        [Column] public string DetectionRateId { get; set; }
        [Column] public string QualificationLevel { get; set; }
        /// <summary>
        /// The Min and Max bounds are nullable decimals; whether a bound is inclusive, and what a
        /// NULL bound means, is left to the queries that read them.
        /// </summary>
        [Column] public decimal? MinThickness { get; set; }
        [Column] public decimal? MaxThickness { get; set; }
        [Column] public decimal? MinDia { get; set; }
        [Column] public decimal? MaxDia { get; set; }
    }

    /// <summary>预制焊接记录</summary>
    [Table(Name = "dbo.Pipeline_PreWeldingDaily")]
    public class Pipeline_PreWeldingDaily
    {
        /// <summary>
        /// One row per daily record; WeldJointItem carries the same fields without
        /// PreWeldingDailyId.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string PreWeldingDailyId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string InstallationId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string WeldJointId { get; set; }
        [Column] public DateTime? WeldingDate { get; set; }
        /// <summary>
        /// BackingWelderId and CoverWelderId are separate columns, and nothing here stops them from
        /// holding the same value.
        /// </summary>
        [Column] public string BackingWelderId { get; set; }
        [Column] public string CoverWelderId { get; set; }
        [Column] public string AttachUrl { get; set; }
    }

    /// <summary>焊口</summary>
    [Table(Name = "dbo.Pipeline_WeldJoint")]
    public class Pipeline_WeldJoint
    {
        [Column(IsPrimaryKey = true)] public string WeldJointId { get; set; }
        [Column] public string PipelineId { get; set; }
        [Column] public string WeldJointCode { get; set; }
        /// <summary>
        /// OldWeldJointCode is a separate column beside WeldJointCode; nothing here copies one into
        /// the other.
        /// </summary>
        [Column] public string OldWeldJointCode { get; set; }
        [Column] public string WeldingDailyId { get; set; }
        /// <summary>
        /// IsCancel == false in a query skips rows where the column is NULL.
        /// </summary>
        [Column] public bool? IsCancel { get; set; }
    }

    /// <summary>装置</summary>
    [Table(Name = "dbo.Project_Installation")]
    public class Project_Installation
    {
        /// <summary>
        /// InstallationId keys the row; ProjectId is stored as text with no declared link.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string InstallationId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string InstallationCode { get; set; }
        [Column] public string InstallationName { get; set; }
        [Column] public string SupervisorUnitId { get; set; }
        [Column] public string Remark { get; set; }
    }

    /// <summary>项目图片</summary>
    [Table(Name = "dbo.Project_ProjectPicture")]
    public class Project_ProjectPicture
    {
        [Column(IsPrimaryKey = true)] public string ProjectPictureId { get; set; }
        [Column] public string ProjectPictureCode { get; set; }
        [Column] public string ProjectPictureName { get; set; }
        [Column] public string AttachUrl { get; set; }
        [Column] public string Remark { get; set; }
        [Column] public DateTime? CreateDate { get; set; }
        /// <summary>
        /// IsShow is three-state, so a filter on == true leaves out NULL rows.
        /// </summary>
        [Column] public bool? IsShow { get; set; }
    }

    /// <summary>项目单位</summary>
    [Table(Name = "dbo.Project_Unit")]
    public class Project_Unit
    {
        /// <summary>
        /// ProjectUnitId keys the row, so as far as this mapping shows, the same ProjectId and
        /// UnitId pair can appear more than once.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string ProjectUnitId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string UnitType { get; set; }
        [Column] public string WorkAreaId { get; set; }
        /// <summary>
        /// InTime and OutTime are nullable; a NULL OutTime must be handled explicitly in queries,
        /// since comparisons with NULL are never true in SQL.
        /// </summary>
        [Column] public DateTime? InTime { get; set; }
        [Column] public DateTime? OutTime { get; set; }
        [Column] public string Phone { get; set; }
        [Column] public string ProjectRange { get; set; }
        [Column] public bool? WelderQueIsUse { get; set; }
    }

    /// <summary>项目用户</summary>
    [Table(Name = "dbo.Project_User")]
    public class Project_User
    {
        [Column(IsPrimaryKey = true)] public string ProjectUserId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string UserId { get; set; }
        /// <summary>
        /// RoleIds is a single string; this class neither splits nor validates it.
        /// </summary>
        [Column] public string RoleIds { get; set; }
        [Column] public bool? IsPost { get; set; }
    }

    /// <summary>工区</summary>
    [Table(Name = "dbo.Project_WorkArea")]
    public class Project_WorkArea
    {
        [Column(IsPrimaryKey = true)] public string WorkAreaId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string InstallationId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string SupervisorUnitId { get; set; }
        /// <summary>
        /// WorkAreaCode has no uniqueness declared in this mapping.
        /// </summary>
        [Column] public string WorkAreaCode { get; set; }
        [Column] public string WorkAreaName { get; set; }
        [Column] public string EnWorkAreaName { get; set; }
        [Column] public string Remark { get; set; }
    }

    /// <summary>菜单按钮</summary>
    [Table(Name = "dbo.Sys_ButtonToMenu")]
    public class Sys_ButtonToMenu
    {
        [Column(IsPrimaryKey = true)] public string ButtonToMenuId { get; set; }
        [Column] public string ButtonName { get; set; }
    }

    /// <summary>常量</summary>
    [Table(Name = "dbo.Sys_Const")]
    public class Sys_Const
    {
        /// <summary>
        /// No key and only two mapped columns: queries see just GroupId and SortIndex, even if the
        /// table has more columns.
        /// </summary>
        [Column] public string GroupId { get; set; }
        [Column] public int? SortIndex { get; set; }
    }

    /// <summary>操作日志</summary>
    [Table(Name = "dbo.Sys_Log")]
    public class Sys_Log
    {
        [Column(IsPrimaryKey = true)] public string LogId { get; set; }
        [Column] public string HostName { get; set; }
        [Column] public string Ip { get; set; }
        /// <summary>
        /// OperationTime is nullable, and this class does not stamp it on insert.
        /// </summary>
        [Column] public DateTime? OperationTime { get; set; }
        [Column] public string UserId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string SystemId { get; set; }
        [Column] public string MenuId { get; set; }
        [Column] public string ButtonName { get; set; }
        [Column] public string ToKeyId { get; set; }
        [Column] public string DataFrom { get; set; }
    }

    /// <summary>菜单</summary>
    [Table(Name = "dbo.Sys_Menu")]
    public class Sys_Menu
    {
        [Column(IsPrimaryKey = true)] public string MenuId { get; set; }
        [Column] public string SuperMenu { get; set; }
        [Column] public string MenuModule { get; set; }
        /// <summary>
        /// SortIndex is nullable; an ascending ORDER BY in SQL Server places NULL values before any
        /// number.
        /// </summary>
        [Column] public int? SortIndex { get; set; }
        /// <summary>
        /// IsUse == true leaves out menus whose flag is NULL or false.
        /// </summary>
        [Column] public bool? IsUse { get; set; }
    }

    /// <summary>角色</summary>
    [Table(Name = "dbo.Sys_Role")]
    public class Sys_Role
    {
        [Column(IsPrimaryKey = true)] public string RoleId { get; set; }
        [Column] public string RoleName { get; set; }
        [Column] public string RoleType { get; set; }
        [Column] public string Remark { get; set; }
        [Column] public bool? IsAuditFlow { get; set; }
        [Column] public int? SortIndex { get; set; }
    }

    /// <summary>角色菜单权限</summary>
    [Table(Name = "dbo.Sys_RolePower")]
    public class Sys_RolePower
    {
        /// <summary>
        /// With no key, a role and menu pair may appear in several rows, and these rows can be
        /// queried but not changed through the context.
        /// </summary>
        [Column] public string RoleId { get; set; }
        [Column] public string MenuId { get; set; }
        /// <summary>
        /// ButtonToMenus is a single string; any list it encodes is handled by callers.
        /// </summary>
        [Column] public string ButtonToMenus { get; set; }
    }

    /// <summary>项目设置</summary>
    [Table(Name = "dbo.Sys_Set")]
    public class Sys_Set
    {
        /// <summary>
        /// The key is SetId and ProjectId together, so one SetId can appear once per project, and a
        /// row is identified only by the pair.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string SetId { get; set; }
        [Column(IsPrimaryKey = true)] public string ProjectId { get; set; }
        [Column] public string SetName { get; set; }
        [Column] public bool? IsAuto { get; set; }
        [Column] public string SetValue { get; set; }
    }

    /// <summary>用户</summary>
    [Table(Name = "dbo.Sys_User")]
    public class Sys_User
    {
        [Column(IsPrimaryKey = true)] public string UserId { get; set; }
        /// <summary>
        /// UserId keys the row; Account has no uniqueness declared here.
        /// </summary>
        [Column] public string Account { get; set; }
        [Column] public string UserCode { get; set; }
        [Column] public string Password { get; set; }
        [Column] public string UserName { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string Depart { get; set; }
        [Column] public string PostId { get; set; }
        [Column] public bool? IsHeadMan { get; set; }
        [Column] public string Phone { get; set; }
        [Column] public string RoleIds { get; set; }
        [Column] public bool? IsPost { get; set; }
        [Column] public string Email { get; set; }
        [Column] public string EmailPassword { get; set; }
        /// <summary>
        /// AllowLoginSystem is three-state, so == false does not match NULL rows.
        /// </summary>
        [Column] public bool? AllowLoginSystem { get; set; }
        /// <summary>
        /// In C#, ErrorNum + 1 on a NULL column gives null rather than 1, so a counter needs a
        /// default such as (ErrorNum ?? 0) + 1.
        /// </summary>
        [Column] public int? ErrorNum { get; set; }
        [Column] public DateTime? LockTime { get; set; }

        /// <summary>登录时选择的项目区域（不存库）</summary>
        public string LoginProjectArea { get; set; }
    }

    /// <summary>报表模板文件</summary>
    [Table(Name = "dbo.Template_Files")]
    public class Template_Files
    {
        [Column] public string Id { get; set; }
        /// <summary>
        /// With no key, LINQ to SQL does not identity-track these rows, so two reads of the same
        /// row give separate objects.
        /// </summary>
        [Column] public string FilePath { get; set; }
        [Column] public int? SortIndex { get; set; }
        [Column] public string Title { get; set; }
    }

    /// <summary>项目焊工</summary>
    [Table(Name = "dbo.Welder_ProjectWelder")]
    public class Welder_ProjectWelder
    {
        /// <summary>
        /// ProjectWelderId keys the row; TeamGroupId is text and may be null.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string ProjectWelderId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string WelderId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string TeamGroupId { get; set; }
    }

    /// <summary>班组</summary>
    [Table(Name = "dbo.Welder_TeamGroup")]
    public class Welder_TeamGroup
    {
        /// <summary>
        /// TeamGroupCode and TeamGroupName are plain text; no uniqueness within a project is
        /// declared here.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string TeamGroupId { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string TeamGroupCode { get; set; }
        [Column] public string TeamGroupName { get; set; }
        [Column] public string Monitor { get; set; }
        [Column] public string Remark { get; set; }
    }

    /// <summary>焊工</summary>
    [Table(Name = "dbo.Welder_Welder")]
    public class Welder_Welder
    {
        [Column(IsPrimaryKey = true)] public string WelderId { get; set; }
        /// <summary>
        /// WelderCode is text with no declared uniqueness.
        /// </summary>
        [Column] public string WelderCode { get; set; }
        [Column] public string WelderName { get; set; }
        [Column] public string ProjectId { get; set; }
        [Column] public string ProjectTypeId { get; set; }
        [Column] public string UnitId { get; set; }
        [Column] public string Sex { get; set; }
        [Column] public DateTime? Birthday { get; set; }
        [Column] public string IdentityCard { get; set; }
        [Column] public string CertificateNum { get; set; }
        /// <summary>
        /// CertificateValidity is nullable; a query such as CertificateValidity &lt; today skips
        /// NULL rows, since NULL compares as unknown.
        /// </summary>
        [Column] public DateTime? CertificateValidity { get; set; }
        [Column] public string WelderLevel { get; set; }
        /// <summary>
        /// IsOnDuty == true leaves out rows where the column is NULL.
        /// </summary>
        [Column] public bool? IsOnDuty { get; set; }
        [Column] public string SignatureUrl { get; set; }
        [Column] public string PhotoUrl { get; set; }
        [Column] public string Remark { get; set; }
    }

    /// <summary>焊工合格项目</summary>
    [Table(Name = "dbo.Welder_WelderQualify")]
    public class Welder_WelderQualify
    {
        /// <summary>
        /// WelderQualifiedProjectId keys the row, so one welder can have several qualification
        /// rows.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string WelderQualifiedProjectId { get; set; }
        [Column] public string WelderId { get; set; }
        [Column] public string QualifiedProjectCode { get; set; }
        [Column] public string CertificateNo { get; set; }
        [Column] public DateTime? CheckDate { get; set; }
        /// <summary>
        /// CheckDate and LimitDate are independent nullable dates; nothing here requires LimitDate
        /// to follow CheckDate.
        /// </summary>
        [Column] public DateTime? LimitDate { get; set; }
        [Column] public string WeldType { get; set; }
        [Column] public string ExamProject { get; set; }
        [Column] public bool? IsPass { get; set; }
        [Column] public string Remark { get; set; }
        [Column] public string WeldingMethodId { get; set; }
        [Column] public string MaterialType { get; set; }
        [Column] public string MaterialTypeName { get; set; }
        [Column] public string WeldingLocationId { get; set; }
        /// <summary>
        /// ThicknessMax and SizesMin are single bounds, not pairs; decimal? keeps NULL apart from
        /// 0.
        /// </summary>
        [Column] public decimal? ThicknessMax { get; set; }
        [Column] public decimal? SizesMin { get; set; }
    }
}
