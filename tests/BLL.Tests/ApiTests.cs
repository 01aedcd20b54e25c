/*
 * Exercises the mobile-API and report services against the database: each test inserts its own
 * rows, mostly as multi-statement PostgreSQL text through Sql and sometimes as entity objects,
 * then calls the services and asserts on the items they return. Ids from NewId are passed as the
 * {0}, {1}… arguments, and || joins an id with a suffix so that related rows in different tables
 * get keys that can be derived from each other. ProjectWithChecks builds a whole project with a
 * chain of joint, point, trust and NDE rows, so the pass-rate tests choose only the joint and
 * repair counts. Where a result may hold other rows, assertions filter by the inserted ids or
 * compare sorted values.
 */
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
        /// <summary>
        /// Reads a public property by name through reflection, because the print list is handled
        /// here as untyped objects; a wrong name makes GetProperty return null and the call throw
        /// NullReferenceException.
        /// </summary>
        static object Prop(object o, string name)
        {
            return o.GetType().GetProperty(name).GetValue(o, null);
        }

        [Fact]
        public void TemplateFilesAreListedAsSortIndexAndTitleInSortOrder()
        {
            string a = NewId(), b = NewId();
            // SortIndex 12 is inserted before 3, so the expected order proves sorting by the
            // number, not by insertion or by text, where "12" would come before "3".
            Sql("INSERT INTO dbo.Template_Files (Id, FilePath, SortIndex, Title) VALUES ({0}, 'b.doc', 12, '试压包'), ({1}, 'a.doc', 3, '封面')", a, b);
            // Only the two rows inserted here are kept, since the table may hold other template
            // files.
            var mine = ((IEnumerable)Common_ReportPrintService.TestPackageSelectPrint()).Cast<object>()
                .Where(x => (string)Prop(x, "Id") == a || (string)Prop(x, "Id") == b).ToList();
            // Each Title is the SortIndex, a hyphen and the stored title; a.doc comes first
            // because its SortIndex 3 is the smaller.
            Assert.Equal(new[] { "3-封面", "12-试压包" }, mine.Select(x => (string)Prop(x, "Title")));
            Assert.Equal("a.doc", Prop(mine[0], "FilePath"));
        }

        [Fact]
        public void UserLogsOnByAccountOrPhoneAndIsReadWithUnitAndProjectUnitType()
        {
            string unitId = NewId(), userId = NewId(), projectId = NewId(), account = "u" + NewId().Substring(0, 8), phone = "138" + NewId().Substring(0, 8);
            // The second user reuses projectId as its UserId and differs from the first by IsPost
            // false and a null phone, name and roles; the Project_Unit row gives the unit UnitType
            // '1' in that project, while the unit's own UnitTypeId is '2'.
            Sql(@"INSERT INTO dbo.Base_Unit (UnitId, UnitName, UnitTypeId) VALUES ({0}, '一公司', '2');
            INSERT INTO dbo.Sys_User (UserId, Account, Phone, UserName, RoleIds, UnitId, IsPost, Password) VALUES ({1}, {3}, {4}, '张三', 'r1', {0}, true, {5}), ({2}, {3} || 'x', NULL, NULL, NULL, {0}, false, {5});
            INSERT INTO dbo.Project_Unit (ProjectUnitId, ProjectId, UnitId, UnitType) VALUES ({2}, {2}, {0}, '1');",
                unitId, userId, projectId, account, phone, Sys_UserService.EncryptionPassword("pw1"));
            UserItem byAccount = APIUserService.UserLogOn(new UserItem { Account = account, Password = "pw1" });
            // UserType is expected as "1", matching the Project_Unit row rather than the unit's
            // "2", and RoleId matches the RoleIds column.
            Assert.Equal(new[] { userId, "一公司", "r1", "1" }, new[] { byAccount.UserId, byAccount.UnitName, byAccount.RoleId, byAccount.UserType });
            // Putting the phone number in Account and Phone finds the same user.
            Assert.Equal(userId, APIUserService.UserLogOn(new UserItem { Account = phone, Phone = phone, Password = "pw1" }).UserId);
            Assert.Null(APIUserService.UserLogOn(new UserItem { Account = account, Password = "pw2" }));
            // account + "x" is the second user with the right password; null is expected because
            // that row, with IsPost false, must not log on.
            Assert.Null(APIUserService.UserLogOn(new UserItem { Account = account + "x", Password = "pw1" }));

            UserItem user = APIUserService.getUserByUserId(userId);
            // UnitType here is "2", the unit's own UnitTypeId, unlike UserType at log-on.
            Assert.Equal(new[] { "张三", "一公司", "2" }, new[] { user.UserName, user.UnitName, user.UnitType });

            // BaseInfoName carries the unit's UnitType in the given project; a project without a
            // Project_Unit row for the unit gives null.
            Assert.Equal("1", APIUserService.getUserInfo(projectId, unitId).BaseInfoName);
            Assert.Null(APIUserService.getUserInfo(NewId(), unitId));
        }

        [Fact]
        public void WelderLogsOnWithNameAndLastFourOfIdCardAndWeldersOfAUnitAreListed()
        {
            string projectId = NewId(), unitId = NewId(), welderId = NewId(), name = "焊工" + NewId().Substring(0, 6);
            // Both welders share the unit and project, but only welderId has a
            // Welder_ProjectWelder row; the second reuses unitId as its WelderId and has no
            // identity card.
            Sql(@"INSERT INTO dbo.Welder_Welder (WelderId, WelderCode, WelderName, UnitId, ProjectId, IdentityCard) VALUES ({2}, 'W01', {3}, {1}, {0}, '37010219800101123X'), ({1}, 'W02', '其他', {1}, {0}, NULL);
            INSERT INTO dbo.Welder_ProjectWelder (ProjectWelderId, ProjectId, WelderId, UnitId) VALUES ({2}, {0}, {2}, {1});",
                projectId, unitId, welderId, name);
            // The name serves as the account and the password is the last four characters of the
            // identity card, 123X.
            UserItem welder = APIWelderService.WelderLogOn(new UserItem { Account = name, Password = "123X", LoginProjectId = projectId });
            Assert.Equal(new[] { welderId, "W01", "3" }, new[] { welder.UserId, welder.UserCode, welder.UserType });
            Assert.Null(APIWelderService.WelderLogOn(new UserItem { Account = name, Password = "1234", LoginProjectId = projectId }));
            // The right name and card digits still give null for a project in which the welder has
            // no Welder_ProjectWelder row.
            Assert.Null(APIWelderService.WelderLogOn(new UserItem { Account = name, Password = "123X", LoginProjectId = NewId() }));

            // Single fails if the second welder of the same unit and project, which lacks a
            // project link, is listed too.
            BaseInfoItem listed = APIWelderService.getWelderList(projectId, unitId).Single();
            Assert.Equal(new[] { welderId, "W01", name }, new[] { listed.BaseInfoId, listed.BaseInfoCode, listed.BaseInfoName });
        }

        [Fact]
        public void LookUpListsGiveProjectsWorkAreasPipelinesAndInstallations()
        {
            string area = NewId(), userId = NewId(), open = NewId(), closed = NewId(), other = NewId(), unitId = NewId(), instId = NewId(), waId = NewId();
            // Arguments: {0} open, {1} closed, {2} other, {3} area, {4} an unrelated id, {5}
            // userId, {6} instId, {7} waId, {8} unitId. P3 lies in the unrelated area, the user
            // has two Project_User rows for the open project, and the pipelines get ids waId || c.
            Sql(@"INSERT INTO dbo.Base_Project (ProjectId, ProjectCode, ProjectName, ProjectArea, IsClosed) VALUES ({0}, 'P1', '一期', {3}, false), ({1}, 'P2', '二期', {3}, true), ({2}, 'P3', '', {4}, false);
            INSERT INTO dbo.Project_User (ProjectUserId, ProjectId, UserId) VALUES ({0}, {0}, {5}), ({5}, {0}, {5}), ({1}, {1}, {5}), ({2}, {2}, {5});
            INSERT INTO dbo.Project_Installation (InstallationId, ProjectId, InstallationCode, InstallationName) VALUES ({6}, {0}, 'I1', '常减压');
            INSERT INTO dbo.Project_WorkArea (WorkAreaId, ProjectId, UnitId, InstallationId, WorkAreaCode, WorkAreaName) VALUES ({7}, {0}, {8}, {6}, 'WA1', '一区'), ({4}, {0}, {4}, NULL, 'WA2', NULL);
            INSERT INTO dbo.Pipeline_Pipeline (PipelineId, ProjectId, WorkAreaId, PipelineCode) SELECT {7} || c, {0}, {7}, c FROM (VALUES ('9'), ('10'), ('L-2')) v(c);",
                open, closed, other, area, NewId(), userId, instId, waId, unitId);
            // Single shows that the closed P2 and the out-of-area P3 are left out and that the
            // doubled membership does not repeat P1.
            BaseInfoItem project = APIBaseInfoService.getProjectList(userId, area).Single();
            Assert.Equal(new[] { open, "P1", "一期" }, new[] { project.BaseInfoId, project.BaseInfoCode, project.BaseInfoName });
            // Listed by area alone, the closed P2 appears as well.
            Assert.Equal(new[] { "P1", "P2" }, APIBaseInfoService.getProjectListByArea(area).Select(x => x.BaseInfoCode).OrderBy(x => x));
            // The second work area belongs to another unit and is filtered out; Remark is expected
            // to carry the installation id.
            BaseInfoItem workArea = APIBaseInfoService.getWorkAreaList(open, unitId).Single();
            Assert.Equal(new[] { waId, "WA1", "一区", instId }, new[] { workArea.BaseInfoId, workArea.BaseInfoCode, workArea.BaseInfoName, workArea.Remark });
            // Inserted as 9, 10, L-2, the names come back in text order, where "10" sorts before
            // "9".
            Assert.Equal(new[] { "10", "9", "L-2" }, APIBaseInfoService.getPipeLineList(open, waId).Select(x => x.BaseInfoName));
            BaseInfoItem installation = APIBaseInfoService.getInstallationList(open).Single();
            Assert.Equal(new[] { instId, "I1", "常减压" }, new[] { installation.BaseInfoId, installation.BaseInfoCode, installation.BaseInfoName });
        }

        [Fact]
        public void FreeJointsExcludeCancelledWeldedAndPrefabricatedOnesAndSavedRecordsTakeTheirs()
        {
            // J1 free, J2 cancelled, J3 on a welding daily, J4 IsCancel null, J5 prefabricated.
            string projectId = NewId(), pipelineId = NewId(), welderId = NewId();
            string[] ids = Enumerable.Range(0, 5).Select(i => NewId()).ToArray();
            using (var db = Db())
            {
                for (int i = 0; i < 5; i++)
                    db.Pipeline_WeldJoint.InsertOnSubmit(new Pipeline_WeldJoint { WeldJointId = ids[i], PipelineId = pipelineId, WeldJointCode = "J" + (i + 1), IsCancel = i == 3 ? (bool?)null : i == 1, WeldingDailyId = i == 2 ? NewId() : null });
                db.Pipeline_PreWeldingDaily.InsertOnSubmit(new Pipeline_PreWeldingDaily { PreWeldingDailyId = NewId(), WeldJointId = ids[4] });
                db.SubmitChanges();
            }
            // J4 is listed, so a null IsCancel counts as not cancelled; J5 differs from J1 only by
            // its pre-welding daily row.
            Assert.Equal(new[] { "J1", "J4" }, APIBaseInfoService.getWeldJointList(pipelineId).Select(x => x.BaseInfoCode));
            Assert.Empty(APIBaseInfoService.getWeldJointList(NewId()));
            DateTime day = new DateTime(2026, 3, 2);
            // Saving a pre-welding daily for J1 takes it off the free list, and the stored row is
            // checked field by field below.
            APIPreWeldingDailyService.SavePreWeldingDaily(new WeldJointItem { WeldJointId = ids[0], ProjectId = projectId, UnitId = "u1", WeldingDate = day, CoverWelderId = welderId, AttachUrl = "a.jpg" });
            Assert.Equal(new[] { "J4" }, APIBaseInfoService.getWeldJointList(pipelineId).Select(x => x.BaseInfoCode));
            using (var db = Db())
            {
                Pipeline_PreWeldingDaily saved = db.Pipeline_PreWeldingDaily.Single(x => x.WeldJointId == ids[0]);
                Assert.Equal(new[] { projectId, "u1", welderId, "a.jpg" }, new[] { saved.ProjectId, saved.UnitId, saved.CoverWelderId, saved.AttachUrl });
                Assert.Equal(day, saved.WeldingDate);
            }

            // The list overload saves J4 and J1 again; only the emptied free list is checked, not
            // what becomes of J1's second row.
            APIPreWeldingDailyService.SavePreWeldingDaily(new List<WeldJointItem> { new WeldJointItem { WeldJointId = ids[3], ProjectId = projectId }, new WeldJointItem { WeldJointId = ids[0], ProjectId = projectId } });
            Assert.Empty(APIBaseInfoService.getWeldJointList(pipelineId));

            // One transaction: a list whose second row fails stores none of its rows.
            string lone = NewId();
            // Both items use the same WeldJointId so the query below finds either; the
            // 2001-character AttachUrl of the second is expected to make the save throw.
            Assert.ThrowsAny<Exception>(() => APIPreWeldingDailyService.SavePreWeldingDaily(new List<WeldJointItem> { new WeldJointItem { WeldJointId = lone }, new WeldJointItem { WeldJointId = lone, AttachUrl = new string('x', 2001) } }));
            using (var db = Db())
                Assert.Empty(db.Pipeline_PreWeldingDaily.Where(x => x.WeldJointId == lone));
        }

        [Fact]
        public void CheckRecordsAreSavedReCheckedListedByAreaAndReadWithCheckerNames()
        {
            string area = NewId(), checker = NewId(), rechecker = NewId();
            Sql("INSERT INTO dbo.Sys_User (UserId, UserName) VALUES ({0}, '检查员'), ({1}, '复查员')", checker, rechecker);
            DateTime day = new DateTime(2026, 4, 1, 9, 30, 0);
            // The CheckId "ignored" is passed in, but the stored record is expected to get another
            // id.
            APICheckService.SaveCheckInfo(new CheckItem { CheckId = "ignored", ProjectArea = area, CheckArea = "管廊", Checker = checker, CheckDate = day, CheckDef = "焊缝咬边", IsPass = false, CheckUrl = "c.jpg", Flag = "1" });
            // This record has no CheckDate, CheckDef or CheckUrl.
            APICheckService.SaveCheckInfo(new CheckItem { ProjectArea = area, CheckArea = "罐区", Checker = checker, IsPass = true });
            List<CheckItem> list = APICheckService.GetCheckList(area);
            // OrderBy on x == "罐区" puts false before true, so the assertion does not depend on the
            // order GetCheckList returns.
            Assert.Equal(new[] { "管廊", "罐区" }, list.Select(x => x.CheckArea).OrderBy(x => x == "罐区"));
            CheckItem first = list.Single(x => x.CheckArea == "管廊");
            Assert.NotEqual("ignored", first.CheckId);
            // ReCheckName is null before any recheck is recorded.
            Assert.Equal(new object[] { "检查员", false, day, null }, new object[] { first.CheckName, first.IsPass, first.CheckDate, first.ReCheckName });

            APICheckService.UpdateReCheckInfo(new CheckItem { CheckId = first.CheckId, ReChecker = rechecker, ReCheckDate = day.AddDays(2), ReCheckResult = "已整改", ReCheckUrl = "r.jpg" });
            // A recheck for an unknown CheckId must return without throwing, since nothing here
            // catches an exception.
            APICheckService.UpdateReCheckInfo(new CheckItem { CheckId = NewId(), ReChecker = rechecker });
            CheckItem one = APICheckService.GetCheckInfo(first.CheckId);
            // The recheck fills the ReCheck fields while CheckDef, CheckUrl and Flag keep the
            // values from the first save.
            Assert.Equal(new[] { "复查员", "已整改", "r.jpg", "焊缝咬边", "c.jpg", "1" }, new[] { one.ReCheckName, one.ReCheckResult, one.ReCheckUrl, one.CheckDef, one.CheckUrl, one.Flag });
            Assert.Equal(day.AddDays(2), one.ReCheckDate);
            Assert.Null(APICheckService.GetCheckInfo(NewId()));
            Assert.Empty(APICheckService.GetCheckList(NewId()));
        }

        /// <summary>
        /// Runs the whole text as one command, so several semicolon-separated statements go in one
        /// call, with {0}, {1}… standing for args in order.
        /// </summary>
        static void Sql(string sql, params object[] args)
        {
            using (var db = Db())
                db.ExecuteCommand(sql, args);
        }

        /// <summary>A project of the area with a welder and a unit (type 5): n first-pass NDE items, r of them repairs.</summary>
        static void ProjectWithChecks(string area, string code, string welderCode, string unitName, int n, int r)
        {
            string projectId = NewId(), welderId = NewId(), unitId = NewId();
            // Arguments: {0} projectId, {1} code, {2} area, {3} welderId, {4} welderCode, {5}
            // unitId, {6} unitName, {7} n, {8} r, {9} now. For each g from 1 to n the joint, point
            // item, trust item and NDE item share the id projectId || g, which links them; g up to
            // r gets CheckResult '2', the rest '1', so n 25 and r 1 give 24 of 25, 96.0%.
            Sql(@"INSERT INTO dbo.Base_Project (ProjectId, ProjectCode, ProjectArea) VALUES ({0}, {1}, {2});
            INSERT INTO dbo.Welder_Welder (WelderId, WelderCode, WelderName) VALUES ({3}, {4}, '焊工');
            INSERT INTO dbo.Welder_ProjectWelder (ProjectWelderId, ProjectId, WelderId) VALUES ({3}, {0}, {3});
            INSERT INTO dbo.Base_Unit (UnitId, UnitName) VALUES ({5}, {6});
            INSERT INTO dbo.Project_Unit (ProjectUnitId, ProjectId, UnitId, UnitType) VALUES ({5}, {0}, {5}, '5');
            INSERT INTO dbo.Batch_PointBatch (PointBatchId, ProjectId, UnitId) VALUES ({0}, {0}, {5});
            INSERT INTO dbo.Pipeline_WeldJoint (WeldJointId, ProjectId, CoverWelderId) SELECT {0} || g, {0}, {3} FROM generate_series(1, {7}) g;
            INSERT INTO dbo.Batch_PointBatchItem (PointBatchItemId, PointBatchId, WeldJointId, PointState, PointDate) SELECT {0} || g, {0}, {0} || g, '1', {9} FROM generate_series(1, {7}) g;
            INSERT INTO dbo.Batch_BatchTrustItem (TrustBatchItemId, PointBatchItemId, WeldJointId) SELECT {0} || g, {0} || g, {0} || g FROM generate_series(1, {7}) g;
            INSERT INTO dbo.Batch_NDEItem (NDEItemID, TrustBatchItemId, CheckResult) SELECT {0} || g, {0} || g, CASE WHEN g <= {8} THEN '2' ELSE '1' END FROM generate_series(1, {7}) g;",
                projectId, code, area, welderId, welderCode, unitId, unitName, n, r, DateTime.Now);
        }

        [Fact]
        public void PushListsGiveOpenTrustsOfTheUsersProjectsAndPassRatesAtOrUnder96()
        {
            string userId = NewId(), mine = NewId(), others = NewId(), hot1 = NewId(), hot2 = NewId(), hot3 = NewId(), trust2 = NewId();
            DateTime day = new DateTime(2026, 5, 6);
            // Arguments: {0} mine, {1} others, {2} userId, {3}-{5} hot1-hot3, {6} an id for RCL-04
            // and WT-01, {7} trust2, {8} day. The user belongs only to mine; hot1 has a passed
            // item and one with IsPass NULL, hot2 one failed item, hot3 none; WT-02 has a
            // Batch_NDE row and WT-03 reuses hot1's id in the other project.
            Sql(@"INSERT INTO dbo.Base_Project (ProjectId, ProjectCode, IsClosed) VALUES ({0}, 'H1', false), ({1}, 'H2', false);
            INSERT INTO dbo.Project_User (ProjectUserId, ProjectId, UserId) VALUES ({0}, {0}, {2});
            INSERT INTO dbo.HotProess_Trust (HotProessTrustId, ProjectId, HotProessTrustNo, ProessDate) VALUES ({3}, {0}, 'RCL-01', {8}), ({4}, {0}, 'RCL-02', {8}), ({5}, {0}, 'RCL-03', {8}), ({6}, {1}, 'RCL-04', {8});
            INSERT INTO dbo.HotProess_TrustItem (HotProessTrustItemId, HotProessTrustId, IsPass) VALUES ({3} || 'a', {3}, true), ({3} || 'b', {3}, NULL), ({4} || 'a', {4}, false), ({6}, {6}, NULL);
            INSERT INTO dbo.Batch_BatchTrust (TrustBatchId, TrustBatchCode, TrustDate, ProjectId) VALUES ({6}, 'WT-01', {8}, {0}), ({7}, 'WT-02', {8}, {0}), ({3}, 'WT-03', {8}, {1});
            INSERT INTO dbo.Batch_NDE (NDEID, TrustBatchId, ProjectId) VALUES ({7}, {7}, {0});",
                mine, others, userId, hot1, hot2, hot3, NewId(), trust2, day);
            // Expected alone: RCL-01, the heat trust in the user's project with an item whose
            // IsPass is NULL, and WT-01, the NDT trust there without a Batch_NDE row.
            BaseInfoItem hot = APIMessagePushService.GetPushHotTrust(userId).Single();
            BaseInfoItem ndt = APIMessagePushService.GetPushNDTTrust(userId).Single();
            // BaseInfoId holds the project code and BaseInfoName the date as day.ToString()
            // formats it under the current culture.
            Assert.Equal(new[] { "H1", "RCL-01", day.ToString(), "H1", "WT-01", day.ToString() }, new[] { hot.BaseInfoId, hot.BaseInfoCode, hot.BaseInfoName, ndt.BaseInfoId, ndt.BaseInfoCode, ndt.BaseInfoName });

            string area = NewId();
            ProjectWithChecks(area, "A1", "W25", "一公司", 25, 1);
            // A1 has 24 passes of 25, 96.0%, and A2 97 of 100, 97.0%, so only A1 is expected at or
            // under 96.
            ProjectWithChecks(area, "A2", "W100", "二公司", 100, 3);
            BaseInfoItem welder = APIMessagePushService.GetWelderOnePassRateWarning(area).Single();
            // BaseInfoCode joins the welder code with the welder name in brackets.
            Assert.Equal(new[] { "A1", "W25(焊工)", "一次合格率：96.0%" }, new[] { welder.BaseInfoId, welder.BaseInfoCode, welder.BaseInfoName });
            BaseInfoItem unit = APIMessagePushService.GetUnitOnePassRateWarning(area).Single();
            Assert.Equal(new[] { "A1", "一公司", "一次合格率：96.0%" }, new[] { unit.BaseInfoId, unit.BaseInfoCode, unit.BaseInfoName });
        }

        [Fact]
        public void PassRateIsRoundedToOneDecimalBeforeTheComparison()
        {
            // B1's 97 of 101 is above 96 unrounded but 96.0 once rounded, and it is listed, so the
            // rounding comes first.
            string area = NewId();
            ProjectWithChecks(area, "B1", "W101", "三公司", 101, 4);  // 96.04 -> 96.0, listed
            ProjectWithChecks(area, "B2", "W76", "四公司", 76, 3);    // 96.05 -> 96.1, not listed
            ProjectWithChecks(area, "B3", "W74", "五公司", 74, 3);    // 95.95 -> 95.9, listed
            // B3's UnitType becomes the list '3,5'; its unit is still expected below, so a list
            // containing 5 counts.
            Sql("UPDATE dbo.Project_Unit SET UnitType = '3,5' WHERE ProjectId IN (SELECT ProjectId FROM dbo.Base_Project WHERE ProjectArea = {0} AND ProjectCode = 'B3')", area);
            Assert.Equal(new[] { "W101(焊工):一次合格率：96.0%", "W74(焊工):一次合格率：95.9%" },
                APIMessagePushService.GetWelderOnePassRateWarning(area).Select(x => x.BaseInfoCode + ":" + x.BaseInfoName).OrderBy(x => x));
            // OrderBy on equality to "五公司" puts 三公司 first whatever the returned order; B2's 四公司
            // must be absent.
            Assert.Equal(new[] { "三公司", "五公司" }, APIMessagePushService.GetUnitOnePassRateWarning(area).Select(x => x.BaseInfoCode).OrderBy(x => x == "五公司"));
        }

        [Fact]
        public void ReportsGiveWelderPerformancePipelinesWorkloadAndRtFilms()
        {
            // Arguments: {0} p (R1), {1} q (R2), {2} area, {3} k, the prefix of most ids, {4} the
            // RT trust and detection type, {5} the UT ones, {6} twoDays, {7} tenDays, {8}
            // yesterday.
            string area = NewId(), p = NewId(), q = NewId(), k = NewId(), rt = NewId(), ut = NewId();
            // Dates are relative to now, so the one-week figures hold whenever the test runs: J1
            // two days back and J5 yesterday fall within a week, J2 ten days back does not.
            DateTime twoDays = DateTime.Now.AddDays(-2), tenDays = DateTime.Now.AddDays(-10), yesterday = DateTime.Now.AddDays(-1);
            // R1: L-100 (WA1) J1 4 welded 2 days ago, J2 6 welded 10 days ago (both by W9, RT 2 and 3 films;
            // J1 passed, submitted, J2 a repair), J3 2.5 open, expanded; L-200 (WA2) J4 3 open, UT. R2: 8 welded.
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

            // For W9: 2 welded joints, J1 and J2, of 4 + 6 = 10.00; 1 of 2 checks passed, 50.0%; 2
            // + 3 = 5 films with J1's 2 passed, 40.0%; J2's result '2' is the repair and J3's
            // PointState '2' the expansion.
            WelderPerformanceItem w = APIReportQueryService.GetWelderPerformanceByWelderCode(p, "W9");
            Assert.Equal(new[] { "李四", "安装公司", "高级", "2/10.00", "2", "50.0%", "5", "2", "40.0%", "1", "1" },
                new[] { w.WelderName, w.UnitName, w.WelderLevel, w.TotalJotDin, w.OneCheckJotNum, w.OnePassRate, w.OneCheckTotalFilm, w.OneCheckPassFilm, w.PassfilmRate, w.RepairJotNum, w.ExpandJotNum });
            // R2 has no Welder_ProjectWelder row for W9, so null is expected.
            Assert.Null(APIReportQueryService.GetWelderPerformanceByWelderCode(q, "W9"));

            List<PipeLineQueryItem> lines = APIReportQueryService.GetPipeLineInfo(p, null, null);
            Assert.Equal(new[] { "L-100", "L-200" }, lines.Select(x => x.PipelineCode));
            PipeLineQueryItem l1 = lines[0];
            // L-100: latest welding date two days back; 2 of 3 joints welded, 66.7%; sizes 4 + 6 +
            // 2.5 = 12.50 with 10.00 welded, 80.0%; 5 films, 2 passed, 40.0%; 2 joints trusted; J3
            // is the one expanded.
            Assert.Equal(new[] { "安装公司", "WA1", twoDays.ToString("yyyy-MM-dd"), "3", "2", "66.7%", "12.50", "10.00", "80.0%", "5", "2", "40.0%", "2", "100.0%", "1", "0", "0" },
                new[] { l1.UnitName, l1.WorkAreaCode, l1.Maxdate, l1.TotalJot, l1.FinishedJot, l1.FinisedRate, l1.TotalDI, l1.FinishedDin, l1.FinishedDinRate, l1.TotalFilm, l1.PassFilm, l1.PassRate, l1.TrustJot, l1.TrustRate, l1.ExtJot, l1.RepairJot, l1.CutJot });
            // L-200 has no welded joint, so Maxdate is empty and 0 of 1 gives 0.0%.
            Assert.Equal(new[] { "", "1", "0", "0.0%" }, new[] { lines[1].Maxdate, lines[1].TotalJot, lines[1].FinishedJot, lines[1].FinisedRate });
            Assert.Equal("L-100", APIReportQueryService.GetPipeLineInfo(p, k + "A1", null).Single().PipelineCode);
            // An empty work area id acts like null, and the text 200 picks out L-200 alone.
            Assert.Equal("L-200", APIReportQueryService.GetPipeLineInfo(p, "", "200").Single().PipelineCode);

            List<WorkloadItem> load = APIReportQueryService.GetWeldWorkload(area, null).OrderBy(x => x.ProjectCode).ToList();
            // R1: 4 + 6 + 2.5 + 3 = 15.50 in total, J1 and J2 welded for 10.00, 5.50 left, and
            // only J1's 4.00 welded within the week; R2: J5's 8.00, welded yesterday.
            Assert.Equal(new[] { "R1 15.50 10.00 5.50 4.00", "R2 8.00 8.00 0.00 8.00" }, load.Select(x => string.Join(" ", x.ProjectCode, x.TotalNum, x.FinishedNum, x.RemainNum, x.LateOneWeekNum)));
            Assert.Equal("R2", APIReportQueryService.GetWeldWorkload(area, q).Single().ProjectCode);

            // Only R1 has trust items; its 2 matches the RT items of J1 and J2, not their 5 films,
            // and J1's NDE item having a SubmitDate while J2's has none matches 1 finished and 1
            // remaining.
            WorkloadItem film = APIReportQueryService.GetWeldNdtFilm(area, null).Single();
            Assert.Equal("R1 2 1 1 1", string.Join(" ", film.ProjectCode, film.TotalNum, film.FinishedNum, film.RemainNum, film.LateOneWeekNum));
            Assert.Empty(APIReportQueryService.GetWeldNdtFilm(area, q));
        }
    }
}
