using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model;
using Xunit;

namespace BLL.Tests
{
    /// <summary>Jobs 30-37: template files and the mobile API.</summary>
    public class ApiTests : DbTest
    {
        static object Prop(object o, string name)
        {
            return o.GetType().GetProperty(name).GetValue(o, null);
        }

        [Fact]
        public void TemplateFilesAreListedAsSortIndexAndTitleInSortOrder()
        {
            string a = NewId(), b = NewId();
            using (var db = Db())
            {
                db.ExecuteCommand("INSERT INTO dbo.Template_Files (Id, FilePath, SortIndex, Title) VALUES ({0}, 'File/b.docx', 12, '试压包'), ({1}, 'File/a.docx', 3, '封面')", a, b);
            }
            var mine = ((IEnumerable)Common_ReportPrintService.TestPackageSelectPrint()).Cast<object>()
                .Where(x => (string)Prop(x, "Id") == a || (string)Prop(x, "Id") == b).ToList();
            Assert.Equal(new[] { "3-封面", "12-试压包" }, mine.Select(x => (string)Prop(x, "Title")));
            Assert.Equal("File/a.docx", Prop(mine[0], "FilePath"));
        }

        [Fact]
        public void UserLogsOnByAccountOrPhoneAndIsReadWithUnitAndProjectUnitType()
        {
            string unitId = NewId(), userId = NewId(), projectId = NewId(), account = "u" + NewId().Substring(0, 8), phone = "138" + NewId().Substring(0, 8);
            using (var db = Db())
            {
                db.Base_Unit.InsertOnSubmit(new Base_Unit { UnitId = unitId, UnitName = "一公司", UnitTypeId = "2" });
                db.Sys_User.InsertOnSubmit(new Sys_User { UserId = userId, Account = account, Phone = phone, UserName = "张三", UserCode = "Z1", RoleIds = "r1", UnitId = unitId, IsPost = true, Password = Sys_UserService.EncryptionPassword("pw1") });
                db.Sys_User.InsertOnSubmit(new Sys_User { UserId = NewId(), Account = account + "x", UnitId = unitId, IsPost = false, Password = Sys_UserService.EncryptionPassword("pw1") });
                db.Project_Unit.InsertOnSubmit(new Project_Unit { ProjectUnitId = NewId(), ProjectId = projectId, UnitId = unitId, UnitType = "1" });
                db.SubmitChanges();
            }
            UserItem byAccount = APIUserService.UserLogOn(new UserItem { Account = account, Password = "pw1" });
            Assert.Equal(userId, byAccount.UserId);
            Assert.Equal("一公司", byAccount.UnitName);
            Assert.Equal("r1", byAccount.RoleId);
            Assert.Equal("1", byAccount.UserType);
            Assert.Equal(userId, APIUserService.UserLogOn(new UserItem { Account = phone, Phone = phone, Password = "pw1" }).UserId);
            Assert.Null(APIUserService.UserLogOn(new UserItem { Account = account, Password = "pw2" }));
            Assert.Null(APIUserService.UserLogOn(new UserItem { Account = account + "x", Password = "pw1" }));

            UserItem user = APIUserService.getUserByUserId(userId);
            Assert.Equal("张三", user.UserName);
            Assert.Equal("一公司", user.UnitName);
            Assert.Equal("2", user.UnitType);

            Assert.Equal("1", APIUserService.getUserInfo(projectId, unitId).BaseInfoName);
            Assert.Null(APIUserService.getUserInfo(NewId(), unitId));
        }

        [Fact]
        public void WelderLogsOnWithNameAndLastFourOfIdCardAndWeldersOfAUnitAreListed()
        {
            string projectId = NewId(), unitId = NewId(), welderId = NewId(), name = "焊工" + NewId().Substring(0, 6);
            using (var db = Db())
            {
                db.Welder_Welder.InsertOnSubmit(new Welder_Welder { WelderId = welderId, WelderCode = "W01", WelderName = name, UnitId = unitId, ProjectId = projectId, IdentityCard = "37010219800101123X" });
                db.Welder_Welder.InsertOnSubmit(new Welder_Welder { WelderId = NewId(), WelderCode = "W02", WelderName = "其他", UnitId = unitId, ProjectId = projectId });
                db.Welder_ProjectWelder.InsertOnSubmit(new Welder_ProjectWelder { ProjectWelderId = NewId(), ProjectId = projectId, WelderId = welderId, UnitId = unitId });
                db.SubmitChanges();
            }
            UserItem welder = APIWelderService.WelderLogOn(new UserItem { Account = name, Password = "123X", LoginProjectId = projectId });
            Assert.Equal(welderId, welder.UserId);
            Assert.Equal("W01", welder.UserCode);
            Assert.Equal("3", welder.UserType);
            Assert.Null(APIWelderService.WelderLogOn(new UserItem { Account = name, Password = "1234", LoginProjectId = projectId }));
            Assert.Null(APIWelderService.WelderLogOn(new UserItem { Account = name, Password = "123X", LoginProjectId = NewId() }));

            BaseInfoItem listed = APIWelderService.getWelderList(projectId, unitId).Single();
            Assert.Equal(new[] { welderId, "W01", name }, new[] { listed.BaseInfoId, listed.BaseInfoCode, listed.BaseInfoName });
        }

        [Fact]
        public void LookUpListsGiveProjectsWorkAreasPipelinesAndInstallations()
        {
            string area = NewId(), userId = NewId(), open = NewId(), closed = NewId(), other = NewId(), unitId = NewId(), instId = NewId(), waId = NewId();
            using (var db = Db())
            {
                db.Base_Project.InsertOnSubmit(new Base_Project { ProjectId = open, ProjectCode = "P1", ProjectName = "一期", ProjectArea = area, IsClosed = false });
                db.Base_Project.InsertOnSubmit(new Base_Project { ProjectId = closed, ProjectCode = "P2", ProjectName = "二期", ProjectArea = area, IsClosed = true });
                db.Base_Project.InsertOnSubmit(new Base_Project { ProjectId = other, ProjectCode = "P3", ProjectArea = NewId(), IsClosed = false });
                foreach (string p in new[] { open, open, closed, other })
                    db.Project_User.InsertOnSubmit(new Project_User { ProjectUserId = NewId(), ProjectId = p, UserId = userId });
                db.Project_Installation.InsertOnSubmit(new Project_Installation { InstallationId = instId, ProjectId = open, InstallationCode = "I1", InstallationName = "常减压" });
                db.Project_WorkArea.InsertOnSubmit(new Project_WorkArea { WorkAreaId = waId, ProjectId = open, UnitId = unitId, InstallationId = instId, WorkAreaCode = "WA1", WorkAreaName = "一区" });
                db.Project_WorkArea.InsertOnSubmit(new Project_WorkArea { WorkAreaId = NewId(), ProjectId = open, UnitId = NewId(), WorkAreaCode = "WA2" });
                foreach (string code in new[] { "9", "10", "L-2" })
                    db.Pipeline_Pipeline.InsertOnSubmit(new Pipeline_Pipeline { PipelineId = NewId(), ProjectId = open, WorkAreaId = waId, PipelineCode = code });
                db.SubmitChanges();
            }
            BaseInfoItem project = APIBaseInfoService.getProjectList(userId, area).Single();
            Assert.Equal(new[] { open, "P1", "一期" }, new[] { project.BaseInfoId, project.BaseInfoCode, project.BaseInfoName });
            Assert.Equal(new[] { "P1", "P2" }, APIBaseInfoService.getProjectListByArea(area).Select(x => x.BaseInfoCode).OrderBy(x => x));
            BaseInfoItem workArea = APIBaseInfoService.getWorkAreaList(open, unitId).Single();
            Assert.Equal(new[] { waId, "WA1", "一区", instId }, new[] { workArea.BaseInfoId, workArea.BaseInfoCode, workArea.BaseInfoName, workArea.Remark });
            Assert.Equal(new[] { "10", "9", "L-2" }, APIBaseInfoService.getPipeLineList(open, waId).Select(x => x.BaseInfoName));
            BaseInfoItem installation = APIBaseInfoService.getInstallationList(open).Single();
            Assert.Equal(new[] { instId, "I1", "常减压" }, new[] { installation.BaseInfoId, installation.BaseInfoCode, installation.BaseInfoName });
        }

        /// <summary>Joints on a pipeline: J1 free, J2 cancelled, J3 on a welding daily, J4 with IsCancel null, J5 already prefabricated.</summary>
        static string[] MakeJoints(string projectId, string pipelineId)
        {
            string[] ids = Enumerable.Range(0, 5).Select(i => NewId()).ToArray();
            using (var db = Db())
            {
                for (int i = 0; i < 5; i++)
                    db.Pipeline_WeldJoint.InsertOnSubmit(new Pipeline_WeldJoint { WeldJointId = ids[i], PipelineId = pipelineId, WeldJointCode = "J" + (i + 1), IsCancel = i == 3 ? (bool?)null : i == 1, WeldingDailyId = i == 2 ? NewId() : null });
                db.Pipeline_PreWeldingDaily.InsertOnSubmit(new Pipeline_PreWeldingDaily { PreWeldingDailyId = NewId(), WeldJointId = ids[4] });
                db.SubmitChanges();
            }
            return ids;
        }

        [Fact]
        public void FreeJointsExcludeCancelledWeldedAndPrefabricatedOnes()
        {
            string pipelineId = NewId();
            string[] ids = MakeJoints(NewId(), pipelineId);
            Assert.Equal(new[] { "J1", "J4" }, APIBaseInfoService.getWeldJointList(pipelineId).Select(x => x.BaseInfoCode));
            Assert.Equal(ids[0], APIBaseInfoService.getWeldJointList(pipelineId)[0].BaseInfoId);
            Assert.Empty(APIBaseInfoService.getWeldJointList(NewId()));
        }

        [Fact]
        public void PrefabricationRecordsAreSavedOneOrAListAndTheirJointsAreNoLongerFree()
        {
            string projectId = NewId(), pipelineId = NewId(), welderId = NewId();
            string[] ids = MakeJoints(projectId, pipelineId);
            DateTime day = new DateTime(2026, 3, 2);
            APIPreWeldingDailyService.SavePreWeldingDaily(new WeldJointItem { WeldJointId = ids[0], ProjectId = projectId, UnitId = "u1", WeldingDate = day, BackingWelderId = welderId, CoverWelderId = welderId, AttachUrl = "a.jpg" });
            Assert.Equal(new[] { "J4" }, APIBaseInfoService.getWeldJointList(pipelineId).Select(x => x.BaseInfoCode));
            using (var db = Db())
            {
                Pipeline_PreWeldingDaily saved = db.Pipeline_PreWeldingDaily.Single(x => x.WeldJointId == ids[0]);
                Assert.Equal(new[] { projectId, "u1", welderId, "a.jpg" }, new[] { saved.ProjectId, saved.UnitId, saved.CoverWelderId, saved.AttachUrl });
                Assert.Equal(day, saved.WeldingDate);
            }

            APIPreWeldingDailyService.SavePreWeldingDaily(new List<WeldJointItem> { new WeldJointItem { WeldJointId = ids[3], ProjectId = projectId }, new WeldJointItem { WeldJointId = ids[0], ProjectId = projectId } });
            Assert.Empty(APIBaseInfoService.getWeldJointList(pipelineId));
            using (var db = Db())
                Assert.Equal(2, db.Pipeline_PreWeldingDaily.Count(x => x.WeldJointId == ids[0]));

            // One transaction: a list whose second row fails stores none of its rows.
            string lone = NewId();
            Assert.ThrowsAny<Exception>(() => APIPreWeldingDailyService.SavePreWeldingDaily(new List<WeldJointItem> { new WeldJointItem { WeldJointId = lone }, new WeldJointItem { WeldJointId = lone, AttachUrl = new string('x', 2001) } }));
            using (var db = Db())
                Assert.Empty(db.Pipeline_PreWeldingDaily.Where(x => x.WeldJointId == lone));
        }

        [Fact]
        public void CheckRecordsAreSavedReCheckedListedByAreaAndReadWithCheckerNames()
        {
            string area = NewId(), checker = NewId(), rechecker = NewId();
            using (var db = Db())
            {
                db.Sys_User.InsertOnSubmit(new Sys_User { UserId = checker, UserName = "检查员" });
                db.Sys_User.InsertOnSubmit(new Sys_User { UserId = rechecker, UserName = "复查员" });
                db.SubmitChanges();
            }
            DateTime day = new DateTime(2026, 4, 1, 9, 30, 0);
            APICheckService.SaveCheckInfo(new CheckItem { CheckId = "ignored", ProjectArea = area, CheckArea = "管廊", Checker = checker, CheckDate = day, CheckDef = "焊缝咬边", IsPass = false, CheckUrl = "c.jpg", Flag = "1" });
            APICheckService.SaveCheckInfo(new CheckItem { ProjectArea = area, CheckArea = "罐区", Checker = checker, IsPass = true });
            List<CheckItem> list = APICheckService.GetCheckList(area);
            Assert.Equal(new[] { "管廊", "罐区" }, list.Select(x => x.CheckArea).OrderBy(x => x == "罐区"));
            CheckItem first = list.Single(x => x.CheckArea == "管廊");
            Assert.NotEqual("ignored", first.CheckId);
            Assert.Equal("检查员", first.CheckName);
            Assert.Equal(false, first.IsPass);
            Assert.Equal(day, first.CheckDate);
            Assert.Null(first.ReCheckName);

            APICheckService.UpdateReCheckInfo(new CheckItem { CheckId = first.CheckId, ReChecker = rechecker, ReCheckDate = day.AddDays(2), ReCheckResult = "已整改", ReCheckUrl = "r.jpg" });
            APICheckService.UpdateReCheckInfo(new CheckItem { CheckId = NewId(), ReChecker = rechecker });
            CheckItem one = APICheckService.GetCheckInfo(first.CheckId);
            Assert.Equal(new[] { "复查员", "已整改", "r.jpg", "焊缝咬边", "c.jpg", "1" }, new[] { one.ReCheckName, one.ReCheckResult, one.ReCheckUrl, one.CheckDef, one.CheckUrl, one.Flag });
            Assert.Equal(day.AddDays(2), one.ReCheckDate);
            Assert.Null(APICheckService.GetCheckInfo(NewId()));
            Assert.Empty(APICheckService.GetCheckList(NewId()));
        }
    

        static void Sql(string sql, params object[] args)
        {
            using (var db = Db())
                db.ExecuteCommand(sql, args);
        }

        /// <summary>n first-pass NDE items (r of them repairs) on joints of a welder, in a point batch of a unit.</summary>
        static void FirstChecks(string projectId, string welderId, string unitId, int n, int r)
        {
            Sql(@"INSERT INTO dbo.Batch_PointBatch (PointBatchId, ProjectId, UnitId) VALUES ({0}, {1}, {3});
                  INSERT INTO dbo.Pipeline_WeldJoint (WeldJointId, ProjectId, CoverWelderId) SELECT {0} || g, {1}, {2} FROM generate_series(1, {4}) g;
                  INSERT INTO dbo.Batch_PointBatchItem (PointBatchItemId, PointBatchId, WeldJointId, PointState, PointDate) SELECT {0} || g, {0}, {0} || g, '1', {6} FROM generate_series(1, {4}) g;
                  INSERT INTO dbo.Batch_BatchTrustItem (TrustBatchItemId, PointBatchItemId, WeldJointId) SELECT {0} || g, {0} || g, {0} || g FROM generate_series(1, {4}) g;
                  INSERT INTO dbo.Batch_NDEItem (NDEItemID, TrustBatchItemId, CheckResult) SELECT {0} || g, {0} || g, CASE WHEN g <= {5} THEN '2' ELSE '1' END FROM generate_series(1, {4}) g;",
                NewId(), projectId, welderId, unitId, n, r, DateTime.Now);
        }

        /// <summary>A project of the area with one welder and one unit (type 5), n first-pass items of which r are repairs.</summary>
        static void ProjectWithChecks(string area, string code, string welderCode, string unitName, int n, int r)
        {
            string projectId = NewId(), welderId = NewId(), unitId = NewId();
            Sql(@"INSERT INTO dbo.Base_Project (ProjectId, ProjectCode, ProjectArea) VALUES ({0}, {1}, {2});
                  INSERT INTO dbo.Welder_Welder (WelderId, WelderCode, WelderName) VALUES ({3}, {4}, '焊工');
                  INSERT INTO dbo.Welder_ProjectWelder (ProjectWelderId, ProjectId, WelderId) VALUES ({3}, {0}, {3});
                  INSERT INTO dbo.Base_Unit (UnitId, UnitName) VALUES ({5}, {6});
                  INSERT INTO dbo.Project_Unit (ProjectUnitId, ProjectId, UnitId, UnitType) VALUES ({5}, {0}, {5}, '5');",
                projectId, code, area, welderId, welderCode, unitId, unitName);
            FirstChecks(projectId, welderId, unitId, n, r);
        }

        [Fact]
        public void PushListsGiveOpenTrustsOfTheUsersProjectsAndPassRatesAtOrUnder96()
        {
            string userId = NewId(), mine = NewId(), others = NewId(), hot1 = NewId(), hot2 = NewId(), hot3 = NewId(), trust1 = NewId(), trust2 = NewId();
            DateTime day = new DateTime(2026, 5, 6);
            Sql(@"INSERT INTO dbo.Base_Project (ProjectId, ProjectCode, IsClosed) VALUES ({0}, 'H1', false), ({1}, 'H2', false);
                  INSERT INTO dbo.Project_User (ProjectUserId, ProjectId, UserId) VALUES ({0}, {0}, {2});
                  INSERT INTO dbo.HotProess_Trust (HotProessTrustId, ProjectId, HotProessTrustNo, ProessDate) VALUES ({3}, {0}, 'RCL-01', {8}), ({4}, {0}, 'RCL-02', {8}), ({5}, {0}, 'RCL-03', {8}), ({6}, {1}, 'RCL-04', {8});
                  INSERT INTO dbo.HotProess_TrustItem (HotProessTrustItemId, HotProessTrustId, IsPass) VALUES ({3} || 'a', {3}, true), ({3} || 'b', {3}, NULL), ({4} || 'a', {4}, false), ({6}, {6}, NULL);
                  INSERT INTO dbo.Batch_BatchTrust (TrustBatchId, TrustBatchCode, TrustDate, ProjectId) VALUES ({6}, 'WT-01', {8}, {0}), ({7}, 'WT-02', {8}, {0}), ({3}, 'WT-03', {8}, {1});
                  INSERT INTO dbo.Batch_NDE (NDEID, TrustBatchId, ProjectId) VALUES ({7}, {7}, {0});",
                mine, others, userId, hot1, hot2, hot3, NewId(), trust2, day);
            BaseInfoItem hot = APIMessagePushService.GetPushHotTrust(userId).Single();
            Assert.Equal(new[] { "H1", "RCL-01", day.ToString() }, new[] { hot.BaseInfoId, hot.BaseInfoCode, hot.BaseInfoName });
            BaseInfoItem ndt = APIMessagePushService.GetPushNDTTrust(userId).Single();
            Assert.Equal(new[] { "H1", "WT-01", day.ToString() }, new[] { ndt.BaseInfoId, ndt.BaseInfoCode, ndt.BaseInfoName });

            string area = NewId();
            ProjectWithChecks(area, "A1", "W25", "一公司", 25, 1);
            ProjectWithChecks(area, "A2", "W100", "二公司", 100, 3);
            BaseInfoItem welder = APIMessagePushService.GetWelderOnePassRateWarning(area).Single();
            Assert.Equal(new[] { "A1", "W25(焊工)", "一次合格率：96.0%" }, new[] { welder.BaseInfoId, welder.BaseInfoCode, welder.BaseInfoName });
            BaseInfoItem unit = APIMessagePushService.GetUnitOnePassRateWarning(area).Single();
            Assert.Equal(new[] { "A1", "一公司", "一次合格率：96.0%" }, new[] { unit.BaseInfoId, unit.BaseInfoCode, unit.BaseInfoName });
        }

        [Fact]
        public void PassRateIsRoundedToOneDecimalBeforeTheComparison()
        {
            string area = NewId();
            ProjectWithChecks(area, "B1", "W101", "三公司", 101, 4);  // 96.04 -> 96.0, listed
            ProjectWithChecks(area, "B2", "W76", "四公司", 76, 3);    // 96.05 -> 96.1, not listed
            ProjectWithChecks(area, "B3", "W74", "五公司", 74, 3);    // 95.95 -> 95.9, listed
            Assert.Equal(new[] { "W101(焊工):一次合格率：96.0%", "W74(焊工):一次合格率：95.9%" },
                APIMessagePushService.GetWelderOnePassRateWarning(area).Select(x => x.BaseInfoCode + ":" + x.BaseInfoName).OrderBy(x => x));
            Assert.Equal(new[] { "三公司", "五公司" }, APIMessagePushService.GetUnitOnePassRateWarning(area).Select(x => x.BaseInfoCode).OrderBy(x => x == "五公司"));
        }
    

        [Fact]
        public void ReportsGiveWelderPerformancePipelinesWorkloadAndRtFilms()
        {
            string area = NewId(), p = NewId(), q = NewId(), k = NewId(), rt = NewId(), ut = NewId();
            DateTime twoDays = DateTime.Now.AddDays(-2), tenDays = DateTime.Now.AddDays(-10), yesterday = DateTime.Now.AddDays(-1);
            // Project R1: pipeline L-100 (WA1) with J1 4 welded two days ago, J2 6 welded ten days ago, J3 2.5 open;
            // L-200 (WA2) with J4 3 open. Welder W9 covers J1 and J2. RT trust items on J1 (2 films) and J2 (3 films),
            // NDE: J1 passed and submitted yesterday, J2 a repair not submitted; J3 expanded. A UT trust item on J4.
            // Project R2: one joint of 8 welded yesterday.
            Sql(@"INSERT INTO dbo.Base_Project (ProjectId, ProjectCode, ProjectArea) VALUES ({0}, 'R1', {2}), ({1}, 'R2', {2});
                  INSERT INTO dbo.Base_Unit (UnitId, UnitName) VALUES ({3}, '安装公司');
                  INSERT INTO dbo.Welder_Welder (WelderId, WelderCode, WelderName, UnitId, WelderLevel) VALUES ({3}, 'W9', '李四', {3}, '高级');
                  INSERT INTO dbo.Welder_ProjectWelder (ProjectWelderId, ProjectId, WelderId, UnitId) VALUES ({3}, {0}, {3}, {3});
                  INSERT INTO dbo.Project_WorkArea (WorkAreaId, ProjectId, WorkAreaCode) VALUES ({3} || 'A1', {0}, 'WA1'), ({3} || 'A2', {0}, 'WA2');
                  INSERT INTO dbo.Pipeline_Pipeline (PipelineId, ProjectId, UnitId, WorkAreaId, PipelineCode) VALUES ({3} || 'L1', {0}, {3}, {3} || 'A1', 'L-100'), ({3} || 'L2', {0}, {3}, {3} || 'A2', 'L-200');
                  INSERT INTO dbo.Pipeline_WeldingDaily (WeldingDailyId, WeldingDate) VALUES ({3} || 'D1', {6}), ({3} || 'D2', {7}), ({3} || 'D3', {8});
                  INSERT INTO dbo.Pipeline_WeldJoint (WeldJointId, ProjectId, PipelineId, Size, CoverWelderId, WeldingDailyId) VALUES
                      ({3} || 'J1', {0}, {3} || 'L1', 4, {3}, {3} || 'D1'), ({3} || 'J2', {0}, {3} || 'L1', 6, {3}, {3} || 'D2'),
                      ({3} || 'J3', {0}, {3} || 'L1', 2.5, {3}, NULL), ({3} || 'J4', {0}, {3} || 'L2', 3, NULL, NULL), ({3} || 'J5', {1}, NULL, 8, NULL, {3} || 'D3');
                  INSERT INTO dbo.Batch_PointBatchItem (PointBatchItemId, WeldJointId, PointState, PointDate) VALUES
                      ({3} || 'J1', {3} || 'J1', '1', {6}), ({3} || 'J2', {3} || 'J2', '1', {6}), ({3} || 'J3', {3} || 'J3', '2', {6});
                  INSERT INTO dbo.Base_DetectionType (DetectionTypeId, SysType) VALUES ({4}, '射线检测'), ({5}, '超声检测');
                  INSERT INTO dbo.Batch_BatchTrust (TrustBatchId, ProjectId, DetectionTypeId) VALUES ({4}, {0}, {4}), ({5}, {0}, {5});
                  INSERT INTO dbo.Batch_BatchTrustItem (TrustBatchItemId, TrustBatchId, PointBatchItemId, WeldJointId, FilmNum) VALUES
                      ({3} || 'J1', {4}, {3} || 'J1', {3} || 'J1', 2), ({3} || 'J2', {4}, {3} || 'J2', {3} || 'J2', 3), ({3} || 'J4', {5}, NULL, {3} || 'J4', 1);
                  INSERT INTO dbo.Batch_NDE (NDEID, TrustBatchId, ProjectId) VALUES ({4}, {4}, {0});
                  INSERT INTO dbo.Batch_NDEItem (NDEItemID, NDEID, TrustBatchItemId, DetectionTypeId, CheckResult, SubmitDate) VALUES
                      ({3} || 'N1', {4}, {3} || 'J1', {4}, '1', {8}), ({3} || 'N2', {4}, {3} || 'J2', {4}, '2', NULL);",
                p, q, area, k, rt, ut, twoDays, tenDays, yesterday);

            WelderPerformanceItem w = APIReportQueryService.GetWelderPerformanceByWelderCode(p, "W9");
            Assert.Equal(new[] { "李四", "安装公司", "高级", "2/10.00", "2", "50.0%", "5", "2", "40.0%", "1", "1" },
                new[] { w.WelderName, w.UnitName, w.WelderLevel, w.TotalJotDin, w.OneCheckJotNum, w.OnePassRate, w.OneCheckTotalFilm, w.OneCheckPassFilm, w.PassfilmRate, w.RepairJotNum, w.ExpandJotNum });
            Assert.Equal(1, w.OneCheckPassJotNum);
            Assert.Null(APIReportQueryService.GetWelderPerformanceByWelderCode(q, "W9"));

            List<PipeLineQueryItem> lines = APIReportQueryService.GetPipeLineInfo(p, null, null);
            Assert.Equal(new[] { "L-100", "L-200" }, lines.Select(x => x.PipelineCode));
            PipeLineQueryItem l1 = lines[0];
            Assert.Equal(new[] { "安装公司", "WA1", twoDays.ToString("yyyy-MM-dd"), "3", "2", "66.7%", "12.50", "10.00", "80.0%", "5", "2", "40.0%", "2", "100.0%", "1", "0", "0" },
                new[] { l1.UnitName, l1.WorkAreaCode, l1.Maxdate, l1.TotalJot, l1.FinishedJot, l1.FinisedRate, l1.TotalDI, l1.FinishedDin, l1.FinishedDinRate, l1.TotalFilm, l1.PassFilm, l1.PassRate, l1.TrustJot, l1.TrustRate, l1.ExtJot, l1.RepairJot, l1.CutJot });
            Assert.Equal(new[] { "", "1", "0", "0.0%" }, new[] { lines[1].Maxdate, lines[1].TotalJot, lines[1].FinishedJot, lines[1].FinisedRate });
            Assert.Equal("L-100", APIReportQueryService.GetPipeLineInfo(p, k + "A1", null).Single().PipelineCode);
            Assert.Equal("L-200", APIReportQueryService.GetPipeLineInfo(p, "", "200").Single().PipelineCode);
            Assert.Empty(APIReportQueryService.GetPipeLineInfo(p, k + "A1", "200"));

            List<WorkloadItem> load = APIReportQueryService.GetWeldWorkload(area, null).OrderBy(x => x.ProjectCode).ToList();
            Assert.Equal(new[] { "R1 15.50 10.00 5.50 4.00", "R2 8.00 8.00 0.00 8.00" }, load.Select(x => string.Join(" ", x.ProjectCode, x.TotalNum, x.FinishedNum, x.RemainNum, x.LateOneWeekNum)));
            Assert.Equal("R2", APIReportQueryService.GetWeldWorkload(area, q).Single().ProjectCode);

            WorkloadItem film = APIReportQueryService.GetWeldNdtFilm(area, null).Single();
            Assert.Equal("R1 2 1 1 1", string.Join(" ", film.ProjectCode, film.TotalNum, film.FinishedNum, film.RemainNum, film.LateOneWeekNum));
            Assert.Single(APIReportQueryService.GetWeldNdtFilm(area, p));
            Assert.Empty(APIReportQueryService.GetWeldNdtFilm(area, q));
        }
    }
}
