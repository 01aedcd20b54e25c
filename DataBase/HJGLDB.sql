-- HJGLDB schema for PostgreSQL (names unquoted, as the code writes them).

CREATE SCHEMA IF NOT EXISTS dbo;

-- Base data

CREATE TABLE dbo.Base_Project (
    ProjectId varchar(50) NOT NULL PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectName varchar(500),
    EnProjectName varchar(500),
    ShortName varchar(200),
    ProjectAddress varchar(500),
    StartDate timestamp,
    EndDate timestamp,
    ProjectTypeId varchar(50),
    Area numeric(18,2),
    ProjectAmount numeric(18,2),
    ProjectPrincipal varchar(200),
    ConstructionPrincipal varchar(200),
    Remark varchar(1000),
    IsClosed boolean,
    ProjectArea varchar(50)
);

CREATE TABLE dbo.Base_ProjectType (
    ProjectTypeId varchar(50) NOT NULL PRIMARY KEY,
    ProjectTypeName varchar(200),
    Remark varchar(1000)
);

CREATE TABLE dbo.Base_Unit (
    UnitId varchar(50) NOT NULL PRIMARY KEY,
    UnitCode varchar(100),
    UnitName varchar(500),
    UnitTypeId varchar(50),
    Corporate varchar(200),
    Address varchar(500),
    Telephone varchar(100),
    Fax varchar(100),
    ProjectRange varchar(1000)
);

CREATE TABLE dbo.Base_UnitType (
    UnitTypeId varchar(50) NOT NULL PRIMARY KEY,
    UnitTypeName varchar(200)
);

CREATE TABLE dbo.Base_DetectionType (
    DetectionTypeId varchar(50) NOT NULL PRIMARY KEY,
    SysType varchar(50)
);

-- Project structure

CREATE TABLE dbo.Project_Installation (
    InstallationId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    InstallationCode varchar(100),
    InstallationName varchar(500),
    SupervisorUnitId varchar(50),
    Remark varchar(1000)
);

CREATE TABLE dbo.Project_ProjectPicture (
    ProjectPictureId varchar(50) NOT NULL PRIMARY KEY,
    ProjectPictureCode varchar(100),
    ProjectPictureName varchar(500),
    AttachUrl varchar(2000),
    Remark varchar(1000),
    CreateDate timestamp,
    IsShow boolean
);

CREATE TABLE dbo.Project_Unit (
    ProjectUnitId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    UnitId varchar(50),
    UnitType varchar(100),
    WorkAreaId varchar(1000),
    InTime timestamp,
    OutTime timestamp,
    Phone varchar(100),
    ProjectRange varchar(1000),
    WelderQueIsUse boolean
);

CREATE TABLE dbo.Project_User (
    ProjectUserId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    UserId varchar(50),
    RoleIds varchar(1000),
    IsPost boolean
);

CREATE TABLE dbo.Project_WorkArea (
    WorkAreaId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    InstallationId varchar(50),
    UnitId varchar(50),
    SupervisorUnitId varchar(50),
    WorkAreaCode varchar(100),
    WorkAreaName varchar(500),
    EnWorkAreaName varchar(500),
    Remark varchar(1000)
);

-- Pipelines and weld joints

CREATE TABLE dbo.Pipeline_Pipeline (
    PipelineId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    InstallationId varchar(50),
    UnitId varchar(50),
    WorkAreaId varchar(50),
    PipelineCode varchar(200),
    SingleNumber varchar(200),
    PipingClassId varchar(50),
    PIPClassId varchar(50),
    MainMaterialId varchar(50),
    MediumId varchar(50),
    Specification varchar(200),
    SystemNumber varchar(200),
    WorkPackageCode varchar(200),
    SubSystemNumber varchar(200),
    TestPackageCode varchar(200),
    PipelineLength numeric(18,2),
    Sheet varchar(100),
    PipeSegment varchar(200),
    DrawingsNum integer,
    PaintingCategory varchar(200),
    AdiabaticCategory varchar(200),
    DesignPressure numeric(18,2),
    DesignTemperature numeric(18,2),
    TestPressure numeric(18,2),
    TestTemperature numeric(18,2),
    ModifierId varchar(50),
    ModifyDate timestamp,
    CreatorId varchar(50),
    CreateDate timestamp,
    PenetrationRatio varchar(50),
    PenetrationClass varchar(50),
    IfPickling boolean,
    IfChasing boolean,
    DetectionRateId varchar(50),
    QueClass varchar(50),
    ExecStandard varchar(500),
    Remark varchar(1000),
    RandomNum varchar(100),
    PTRandomNum varchar(100),
    GDRandomNum varchar(100)
);

CREATE TABLE dbo.Pipeline_PipelineDetectionType (
    PipelineDetectionTypeId varchar(50) NOT NULL PRIMARY KEY,
    PipelineId varchar(50),
    WeldTypeId varchar(50),
    DetectionTypeId varchar(50),
    DetectionRateId varchar(50),
    QualificationLevel varchar(50),
    MinThickness numeric(18,2),
    MaxThickness numeric(18,2),
    MinDia numeric(18,2),
    MaxDia numeric(18,2)
);

CREATE TABLE dbo.Pipeline_WeldingDaily (
    WeldingDailyId varchar(50) NOT NULL PRIMARY KEY,
    WeldingDate timestamp
);

CREATE TABLE dbo.Pipeline_WeldJoint (
    WeldJointId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    PipelineId varchar(50),
    WeldJointCode varchar(100),
    OldWeldJointCode varchar(100),
    Size numeric(18,2),
    CoverWelderId varchar(50),
    WeldingDailyId varchar(50),
    IsCancel boolean
);

CREATE TABLE dbo.Pipeline_PreWeldingDaily (
    PreWeldingDailyId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    InstallationId varchar(50),
    UnitId varchar(50),
    WeldJointId varchar(50),
    WeldingDate timestamp,
    BackingWelderId varchar(50),
    CoverWelderId varchar(50),
    AttachUrl varchar(2000)
);

-- Point batches, trusts and NDE

CREATE TABLE dbo.Batch_PointBatch (
    PointBatchId varchar(50) NOT NULL PRIMARY KEY,
    PointBatchCode varchar(200),
    ProjectId varchar(50),
    UnitId varchar(50),
    InstallationId varchar(50),
    PipelineId varchar(50),
    DetectionTypeId varchar(50),
    DetectionRateId varchar(50),
    WelderId varchar(50),
    MediumId varchar(50),
    MaterialId varchar(50),
    WeldTypeId varchar(50),
    StartDate timestamp,
    EndDate timestamp,
    ClearDate timestamp,
    IsTrust boolean,
    IsCheck boolean
);

-- PointState: '1' point, '2' expand
CREATE TABLE dbo.Batch_PointBatchItem (
    PointBatchItemId varchar(50) NOT NULL PRIMARY KEY,
    PointBatchId varchar(50),
    WeldJointId varchar(50),
    WeldingDate timestamp,
    PointState varchar(10),
    PointDate timestamp,
    RepairDate timestamp,
    CutDate timestamp,
    CreatDate timestamp,
    Remark varchar(1000),
    OldPointState varchar(10),
    OldPointDate timestamp,
    IsCheckRepair boolean,
    IsBuildTrust boolean,
    AcceptLevel varchar(50),
    RepairRecordId varchar(50),
    BatchOrder integer,
    IsCompletedPoint boolean,
    IsWelderFirst boolean,
    IsPipelineFirst boolean,
    IsAudit boolean
);

CREATE TABLE dbo.Batch_BatchTrust (
    TrustBatchId varchar(50) NOT NULL PRIMARY KEY,
    TrustBatchCode varchar(200),
    TrustDate timestamp,
    ProjectId varchar(50),
    DetectionTypeId varchar(50)
);

CREATE TABLE dbo.Batch_BatchTrustItem (
    TrustBatchItemId varchar(50) NOT NULL PRIMARY KEY,
    TrustBatchId varchar(50),
    PointBatchItemId varchar(50),
    RepairRecordId varchar(50),
    WeldJointId varchar(50),
    CreateDate timestamp,
    RepairNum integer,
    FilmNum integer,
    TrustNum integer,
    IsCancelTrust boolean
);

CREATE TABLE dbo.Batch_NDE (
    NDEID varchar(50) NOT NULL PRIMARY KEY,
    TrustBatchId varchar(50),
    ProjectId varchar(50)
);

-- CheckResult: '1' pass, '2' fail (repair)
CREATE TABLE dbo.Batch_NDEItem (
    NDEItemID varchar(50) NOT NULL PRIMARY KEY,
    NDEID varchar(50),
    TrustBatchItemId varchar(50),
    DetectionTypeId varchar(50),
    CheckResult varchar(10),
    SubmitDate timestamp
);

CREATE TABLE dbo.HotProess_Trust (
    HotProessTrustId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    HotProessTrustNo varchar(200),
    ProessDate timestamp
);

CREATE TABLE dbo.HotProess_TrustItem (
    HotProessTrustItemId varchar(50) NOT NULL PRIMARY KEY,
    HotProessTrustId varchar(50),
    IsPass boolean
);

-- Checks

CREATE TABLE dbo.Check_CheckList (
    CheckId varchar(50) NOT NULL PRIMARY KEY,
    ProjectArea varchar(50),
    CheckArea varchar(500),
    Checker varchar(50),
    CheckDate timestamp,
    CheckDef text,
    IsPass boolean,
    CheckUrl varchar(2000),
    Flag varchar(50),
    ReCheckDate timestamp,
    ReChecker varchar(50),
    ReCheckResult text,
    ReCheckUrl varchar(2000)
);

CREATE TABLE dbo.Common_ReportServer (
    ProjectId varchar(50) NOT NULL PRIMARY KEY
);

-- E-mail

CREATE TABLE dbo.Email_Params (
    ID varchar(50) NOT NULL PRIMARY KEY,
    MailClassName varchar(200),
    MailClassID varchar(50),
    CreateName varchar(100),
    CreateTime timestamp,
    UpdateName varchar(100),
    UpdateTime timestamp
);

CREATE TABLE dbo.Email_Pop (
    EmailID varchar(50) NOT NULL PRIMARY KEY,
    EmailFwq varchar(200),
    EmailDk varchar(50),
    EmailUsername varchar(200),
    EmailPass varchar(200),
    EmailYx varchar(200),
    CreateTime timestamp,
    CreateName varchar(100)
);

CREATE TABLE dbo.Email_SendLog (
    EmailId varchar(50) NOT NULL PRIMARY KEY,
    EmailTile varchar(500),
    EmailContent text,
    EmailURL varchar(500),
    EmailName varchar(500),
    EmailStatus varchar(50),
    CreateTime timestamp,
    CreateName varchar(100),
    ErrorMsg text
);

CREATE TABLE dbo.Email_SendTemplate (
    EmailId varchar(50) NOT NULL PRIMARY KEY,
    EmailParamsID varchar(50),
    EailTiaoJian varchar(500),
    EmailUserYN boolean,
    EmailTitle varchar(500),
    EmailContext text,
    EmailDesc varchar(1000),
    CreateName varchar(100),
    CreateTime timestamp,
    UpdateName varchar(100),
    UpdateTime timestamp
);

-- EMPeopleType: '0' to, '1' cc
CREATE TABLE dbo.Email_ToPeople (
    EmtempID varchar(50) NOT NULL,
    EmuserID varchar(50) NOT NULL,
    EMPeopleType varchar(10) NOT NULL,
    PRIMARY KEY (EmtempID, EmuserID, EMPeopleType)
);

-- System

CREATE TABLE dbo.Sys_ButtonToMenu (
    ButtonToMenuId varchar(50) NOT NULL PRIMARY KEY,
    ButtonName varchar(100)
);

CREATE TABLE dbo.Sys_Const (
    GroupId varchar(50),
    SortIndex integer
);

CREATE TABLE dbo.Sys_Log (
    LogId varchar(50) NOT NULL PRIMARY KEY,
    HostName varchar(200),
    Ip varchar(100),
    OperationTime timestamp,
    UserId varchar(50),
    ProjectId varchar(50),
    SystemId varchar(50),
    MenuId varchar(50),
    ButtonName varchar(100),
    ToKeyId varchar(50),
    DataFrom varchar(10)
);

CREATE TABLE dbo.Sys_Menu (
    MenuId varchar(50) NOT NULL PRIMARY KEY,
    SuperMenu varchar(50),
    MenuModule varchar(50),
    SortIndex integer,
    IsUse boolean
);

CREATE TABLE dbo.Sys_Role (
    RoleId varchar(50) NOT NULL PRIMARY KEY,
    RoleName varchar(200),
    RoleType varchar(50),
    Remark varchar(1000),
    IsAuditFlow boolean,
    SortIndex integer
);

CREATE TABLE dbo.Sys_RolePower (
    RoleId varchar(50),
    MenuId varchar(50),
    ButtonToMenus text
);

CREATE TABLE dbo.Sys_Set (
    SetId varchar(50) NOT NULL,
    ProjectId varchar(50) NOT NULL,
    SetName varchar(200),
    IsAuto boolean,
    SetValue varchar(500),
    PRIMARY KEY (SetId, ProjectId)
);

CREATE TABLE dbo.Sys_User (
    UserId varchar(50) NOT NULL PRIMARY KEY,
    Account varchar(100),
    UserCode varchar(100),
    Password varchar(200),
    UserName varchar(200),
    UnitId varchar(50),
    Depart varchar(200),
    PostId varchar(50),
    IsHeadMan boolean,
    Phone varchar(100),
    RoleIds varchar(1000),
    IsPost boolean,
    Email varchar(200),
    EmailPassword varchar(200),
    AllowLoginSystem boolean,
    ErrorNum integer,
    LockTime timestamp
);

CREATE TABLE dbo.Template_Files (
    Id varchar(50) NOT NULL PRIMARY KEY,
    FilePath varchar(2000),
    SortIndex integer,
    Title varchar(500)
);

-- Welders

CREATE TABLE dbo.Welder_Welder (
    WelderId varchar(50) NOT NULL PRIMARY KEY,
    WelderCode varchar(100),
    WelderName varchar(200),
    ProjectId varchar(50),
    ProjectTypeId varchar(50),
    UnitId varchar(50),
    Sex varchar(10),
    Birthday timestamp,
    IdentityCard varchar(50),
    CertificateNum varchar(100),
    CertificateValidity timestamp,
    WelderLevel varchar(50),
    IsOnDuty boolean,
    SignatureUrl varchar(2000),
    PhotoUrl varchar(2000),
    Remark varchar(1000)
);

CREATE TABLE dbo.Welder_ProjectWelder (
    ProjectWelderId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    WelderId varchar(50),
    UnitId varchar(50),
    TeamGroupId varchar(50)
);

CREATE TABLE dbo.Welder_TeamGroup (
    TeamGroupId varchar(50) NOT NULL PRIMARY KEY,
    ProjectId varchar(50),
    UnitId varchar(50),
    TeamGroupCode varchar(100),
    TeamGroupName varchar(200),
    Monitor varchar(100),
    Remark varchar(1000)
);

CREATE TABLE dbo.Welder_WelderQualify (
    WelderQualifiedProjectId varchar(50) NOT NULL PRIMARY KEY,
    WelderId varchar(50),
    QualifiedProjectCode varchar(200),
    CertificateNo varchar(100),
    CheckDate timestamp,
    LimitDate timestamp,
    WeldType varchar(100),
    ExamProject varchar(500),
    IsPass boolean,
    Remark varchar(1000),
    WeldingMethodId varchar(50),
    MaterialType varchar(100),
    MaterialTypeName varchar(200),
    WeldingLocationId varchar(50),
    ThicknessMax numeric(18,2),
    SizesMin numeric(18,2)
);

-- Views

-- IsCancelTrust: '' when not cancelled, '是' when cancelled
CREATE VIEW dbo.View_Batch_BatchTrustItem AS
SELECT t.TrustBatchItemId, t.TrustBatchId, t.PointBatchItemId, t.RepairRecordId, t.WeldJointId,
       t.CreateDate, t.RepairNum, t.FilmNum, t.TrustNum,
       CAST(CASE WHEN t.IsCancelTrust THEN '是' ELSE '' END AS varchar(10)) AS IsCancelTrust
FROM dbo.Batch_BatchTrustItem t;

CREATE VIEW dbo.View_Batch_PointBatchItem AS
SELECT i.PointBatchItemId, i.PointBatchId, i.WeldJointId, p.PipelineCode, j.WeldJointCode,
       i.PointState, i.PointDate,
       CAST(CASE WHEN i.IsAudit THEN '已审核' ELSE '未审核' END AS varchar(10)) AS JLAudit,
       CAST(CASE WHEN i.IsAudit THEN '已审核' ELSE '未审核' END AS varchar(10)) AS GLGSAudit
FROM dbo.Batch_PointBatchItem i
LEFT JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = i.WeldJointId
LEFT JOIN dbo.Pipeline_Pipeline p ON p.PipelineId = j.PipelineId;

CREATE VIEW dbo.View_Check_CheckList AS
SELECT c.CheckId, c.ProjectArea, c.CheckArea, c.Checker, u1.UserName AS CheckName, c.CheckDate,
       c.CheckDef, c.IsPass, c.CheckUrl, c.Flag, c.ReCheckDate, c.ReChecker,
       u2.UserName AS ReCheckName, c.ReCheckResult, c.ReCheckUrl
FROM dbo.Check_CheckList c
LEFT JOIN dbo.Sys_User u1 ON u1.UserId = c.Checker
LEFT JOIN dbo.Sys_User u2 ON u2.UserId = c.ReChecker;

CREATE VIEW dbo.View_Pipeline_Pipeline AS
SELECT p.*, w.WorkAreaCode, u.UnitName
FROM dbo.Pipeline_Pipeline p
LEFT JOIN dbo.Project_WorkArea w ON w.WorkAreaId = p.WorkAreaId
LEFT JOIN dbo.Base_Unit u ON u.UnitId = p.UnitId;

CREATE VIEW dbo.View_Pipeline_PipelineDetectionType AS
SELECT d.*
FROM dbo.Pipeline_PipelineDetectionType d;

-- First pass: NDE item of a trust item without RepairRecordId, on a point item with
-- PointDate and PointState '1'; repair: CheckResult '2'.
CREATE VIEW dbo.View_WelderPerformance AS
SELECT pw.ProjectId, w.WelderCode, w.WelderName, u.UnitName, w.WelderLevel,
       COALESCE(jot.JotNum, 0) AS Nowtotal_jot,
       COALESCE(jot.Din, 0) AS Nowtotal_din,
       COALESCE(oc.JotNum, 0) AS OneCheckJotNum,
       COALESCE(oc.RepairNum, 0) AS OneCheckRepairJotNum,
       COALESCE(oc.JotNum, 0) - COALESCE(oc.RepairNum, 0) AS OneCheckPassJotNum,
       CAST(CAST(CASE COALESCE(oc.JotNum, 0) WHEN 0 THEN 0
                 ELSE 100.0 * (oc.JotNum - oc.RepairNum) / oc.JotNum END AS numeric(8,1)) AS varchar(10)) || '%' AS PassRate,
       COALESCE(oc.TotalFilm, 0) AS OneCheckTotalFilm,
       COALESCE(oc.PassFilm, 0) AS OneCheckPassFilm,
       CAST(CAST(CASE COALESCE(oc.TotalFilm, 0) WHEN 0 THEN 0
                 ELSE 100.0 * oc.PassFilm / oc.TotalFilm END AS numeric(8,1)) AS varchar(10)) || '%' AS Passfilmrate,
       COALESCE(ext.JotNum, 0) AS ExpandJotNum
FROM dbo.Welder_ProjectWelder pw
LEFT JOIN dbo.Welder_Welder w ON w.WelderId = pw.WelderId
LEFT JOIN dbo.Base_Unit u ON u.UnitId = COALESCE(pw.UnitId, w.UnitId)
LEFT JOIN (SELECT j.ProjectId, j.CoverWelderId, CAST(COUNT(*) AS integer) AS JotNum,
                  CAST(COALESCE(SUM(j.Size), 0) AS numeric(18,2)) AS Din
           FROM dbo.Pipeline_WeldJoint j
           WHERE j.WeldingDailyId IS NOT NULL
           GROUP BY j.ProjectId, j.CoverWelderId) jot
       ON jot.ProjectId = pw.ProjectId AND jot.CoverWelderId = pw.WelderId
LEFT JOIN (SELECT j.ProjectId, j.CoverWelderId,
                  CAST(COUNT(n.NDEItemID) AS integer) AS JotNum,
                  CAST(COUNT(CASE WHEN n.CheckResult = '2' THEN n.NDEItemID END) AS integer) AS RepairNum,
                  CAST(COALESCE(SUM(t.FilmNum), 0) AS integer) AS TotalFilm,
                  CAST(COALESCE(SUM(CASE WHEN n.CheckResult = '2' THEN 0 ELSE t.FilmNum END), 0) AS integer) AS PassFilm
           FROM dbo.Batch_NDEItem n
           LEFT JOIN dbo.Batch_BatchTrustItem t ON t.TrustBatchItemId = n.TrustBatchItemId
           LEFT JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = t.WeldJointId
           LEFT JOIN dbo.Batch_PointBatchItem pi ON pi.PointBatchItemId = t.PointBatchItemId
           WHERE pi.PointDate IS NOT NULL AND pi.PointState = '1' AND t.RepairRecordId IS NULL
           GROUP BY j.ProjectId, j.CoverWelderId) oc
       ON oc.ProjectId = pw.ProjectId AND oc.CoverWelderId = pw.WelderId
LEFT JOIN (SELECT j.ProjectId, j.CoverWelderId, CAST(COUNT(*) AS integer) AS JotNum
           FROM dbo.Batch_PointBatchItem pi
           JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = pi.WeldJointId
           WHERE pi.PointState = '2'
           GROUP BY j.ProjectId, j.CoverWelderId) ext
       ON ext.ProjectId = pw.ProjectId AND ext.CoverWelderId = pw.WelderId;

-- Procedures (called as SELECT * FROM name(arg => value, ...))

-- Next code for a prefix in a project: prefix + 4-digit serial (e.g. 13345-RT-50%-0001).
CREATE OR REPLACE FUNCTION SpGetThreeNumber(tableName text, columnName text, projectId text, prefix text)
RETURNS text LANGUAGE plpgsql AS $$
DECLARE
    p text := COALESCE(prefix, '');
    maxSerial integer;
BEGIN
    EXECUTE format('SELECT MAX(CAST(substr(%1$I, length($1) + 1) AS integer)) FROM dbo.%2$I '
                   'WHERE projectid IS NOT DISTINCT FROM $2 AND left(%1$I, length($1)) = $1 '
                   'AND substr(%1$I, length($1) + 1) ~ ''^[0-9]{1,9}$''',
                   lower(columnName), lower(tableName))
        INTO maxSerial USING p, projectId;
    RETURN p || lpad(CAST(COALESCE(maxSerial, 0) + 1 AS text), 4, '0');
END $$;

-- Pipeline overview: one row per pipeline of the project.
CREATE OR REPLACE FUNCTION sp_rpt_IsoCmprehensive(
    unitId text DEFAULT NULL, pipelineCode text DEFAULT NULL, workAreaId text DEFAULT NULL,
    materialId text DEFAULT NULL, projectId text DEFAULT NULL)
RETURNS TABLE (
    UnitName text, WorkAreaCode text, PipelineCode text, maxdate text,
    total_jot integer, finished_total_jot integer, finisedrate text,
    total_din numeric, finished_total_din numeric, finisedrate_din text,
    total_film integer, pass_film integer, passreate text,
    trust_total_jot integer, trustrate text,
    ext_jot integer, total_repairjot integer, cut_total_jot integer)
LANGUAGE sql STABLE AS $$
SELECT CAST(x.UnitName AS text), CAST(x.WorkAreaCode AS text), CAST(x.PipelineCode AS text),
       to_char(x.MaxDate, 'YYYY-MM-DD'),
       x.TotalJot, x.FinishedJot,
       CAST(CAST(CASE x.TotalJot WHEN 0 THEN 0 ELSE 100.0 * x.FinishedJot / x.TotalJot END AS numeric(8,1)) AS text) || '%',
       x.TotalDin, x.FinishedDin,
       CAST(CAST(CASE x.TotalDin WHEN 0 THEN 0 ELSE 100.0 * x.FinishedDin / x.TotalDin END AS numeric(8,1)) AS text) || '%',
       x.TotalFilm, x.PassFilm,
       CAST(CAST(CASE x.TotalFilm WHEN 0 THEN 0 ELSE 100.0 * x.PassFilm / x.TotalFilm END AS numeric(8,1)) AS text) || '%',
       x.TrustJot,
       CAST(CAST(CASE x.FinishedJot WHEN 0 THEN 0 ELSE 100.0 * x.TrustJot / x.FinishedJot END AS numeric(8,1)) AS text) || '%',
       x.ExtJot, x.RepairJot, x.CutJot
FROM (
    SELECT p.PipelineCode, u.UnitName, w.WorkAreaCode,
           (SELECT MAX(d.WeldingDate) FROM dbo.Pipeline_WeldJoint j
             JOIN dbo.Pipeline_WeldingDaily d ON d.WeldingDailyId = j.WeldingDailyId
             WHERE j.PipelineId = p.PipelineId) AS MaxDate,
           (SELECT CAST(COUNT(*) AS integer) FROM dbo.Pipeline_WeldJoint j
             WHERE j.PipelineId = p.PipelineId) AS TotalJot,
           (SELECT CAST(COUNT(*) AS integer) FROM dbo.Pipeline_WeldJoint j
             WHERE j.PipelineId = p.PipelineId AND j.WeldingDailyId IS NOT NULL) AS FinishedJot,
           (SELECT COALESCE(SUM(j.Size), 0) FROM dbo.Pipeline_WeldJoint j
             WHERE j.PipelineId = p.PipelineId) AS TotalDin,
           (SELECT COALESCE(SUM(j.Size), 0) FROM dbo.Pipeline_WeldJoint j
             WHERE j.PipelineId = p.PipelineId AND j.WeldingDailyId IS NOT NULL) AS FinishedDin,
           (SELECT CAST(COALESCE(SUM(t.FilmNum), 0) AS integer) FROM dbo.Batch_BatchTrustItem t
             JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = t.WeldJointId
             WHERE j.PipelineId = p.PipelineId) AS TotalFilm,
           (SELECT CAST(COALESCE(SUM(t.FilmNum), 0) AS integer) FROM dbo.Batch_NDEItem n
             JOIN dbo.Batch_BatchTrustItem t ON t.TrustBatchItemId = n.TrustBatchItemId
             JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = t.WeldJointId
             WHERE j.PipelineId = p.PipelineId AND n.CheckResult IS DISTINCT FROM '2') AS PassFilm,
           (SELECT CAST(COUNT(DISTINCT t.WeldJointId) AS integer) FROM dbo.Batch_BatchTrustItem t
             JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = t.WeldJointId
             WHERE j.PipelineId = p.PipelineId) AS TrustJot,
           (SELECT CAST(COUNT(*) AS integer) FROM dbo.Batch_PointBatchItem i
             JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = i.WeldJointId
             WHERE j.PipelineId = p.PipelineId AND i.PointState = '2') AS ExtJot,
           (SELECT CAST(COUNT(*) AS integer) FROM dbo.Batch_BatchTrustItem t
             JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = t.WeldJointId
             WHERE j.PipelineId = p.PipelineId AND t.RepairRecordId IS NOT NULL) AS RepairJot,
           (SELECT CAST(COUNT(*) AS integer) FROM dbo.Batch_PointBatchItem i
             JOIN dbo.Pipeline_WeldJoint j ON j.WeldJointId = i.WeldJointId
             WHERE j.PipelineId = p.PipelineId AND i.CutDate IS NOT NULL) AS CutJot
    FROM dbo.Pipeline_Pipeline p
    LEFT JOIN dbo.Base_Unit u ON u.UnitId = p.UnitId
    LEFT JOIN dbo.Project_WorkArea w ON w.WorkAreaId = p.WorkAreaId
    WHERE (sp_rpt_IsoCmprehensive.projectId IS NULL OR p.ProjectId = sp_rpt_IsoCmprehensive.projectId)
      AND (sp_rpt_IsoCmprehensive.unitId IS NULL OR p.UnitId = sp_rpt_IsoCmprehensive.unitId)
      AND (sp_rpt_IsoCmprehensive.workAreaId IS NULL OR p.WorkAreaId = sp_rpt_IsoCmprehensive.workAreaId)
      AND (sp_rpt_IsoCmprehensive.materialId IS NULL OR p.MainMaterialId = sp_rpt_IsoCmprehensive.materialId)
      AND (sp_rpt_IsoCmprehensive.pipelineCode IS NULL
           OR strpos(p.PipelineCode, sp_rpt_IsoCmprehensive.pipelineCode) > 0)
) x
ORDER BY x.PipelineCode
$$;
