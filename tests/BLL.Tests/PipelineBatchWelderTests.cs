/*
 * Drives the pipeline, inspection-rule, point-batch, trust-item, welder, team-group and
 * qualification services against a database, with each test writing rows under fresh NewId keys.
 * Results are read back through the same services or through a separate Db() context. Small
 * helpers insert weld joints and NDE results directly, so a test can set up rows that the services
 * under test only read or rename. Several tests pass an update call a new entity whose unset
 * fields are null. They then assert which stored columns changed and which kept their old values,
 * which pins down what each update method copies.
 */
using System;
using System.Linq;
using Model;
using Xunit;
using DropDownList = FineUIPro.DropDownList;

namespace BLL.Tests
{
    /// <summary>Jobs 16-24: pipelines, inspection rules, point batches and items, trust items, welders.</summary>
    public class PipelineBatchWelderTests : DbTest
    {
        /// <summary>
        /// Inserts a weld joint through its own short-lived context and returns the new id. This
        /// lets a test start a joint from an exact code, such as W12 or W1R9, before the renaming
        /// methods run.
        /// </summary>
        private static string AddJoint(string pipelineId, string code)
        {
            string id = NewId();
            using (var db = Db())
            {
                db.Pipeline_WeldJoint.InsertOnSubmit(new Pipeline_WeldJoint { WeldJointId = id, PipelineId = pipelineId, WeldJointCode = code });
                db.SubmitChanges();
            }
            return id;
        }

        /// <summary>
        /// Writes an NDE result row for a trust item with raw SQL. The cancel and trust checks in
        /// the repair test are then asserted against the CheckResult values "2" and "1" written
        /// here.
        /// </summary>
        private static void AddNdeItem(string trustBatchItemId, string checkResult)
        {
            using (var db = Db())
            {
                db.ExecuteCommand("INSERT INTO dbo.Batch_NDEItem (NDEItemID, TrustBatchItemId, CheckResult) VALUES ({0}, {1}, {2})", NewId(), trustBatchItemId, checkResult);
            }
        }

        /// <summary>
        /// Opens a new context on every call, so each assertion reads the code as stored by the
        /// last rename.
        /// </summary>
        private static string JointCode(string weldJointId)
        {
            using (var db = Db())
            {
                return db.Pipeline_WeldJoint.First(x => x.WeldJointId == weldJointId).WeldJointCode;
            }
        }

        [Fact]
        public void PipelineIsAddedUpdatedListedAndDeletedWithJointsAndRules()
        {
            // No pipeline is ever added under otherAreaId. It serves as a work area where a code
            // lookup must find nothing.
            string workAreaId = NewId(), otherAreaId = NewId();
            var a = new Pipeline_Pipeline { PipelineId = NewId(), ProjectId = NewId(), WorkAreaId = workAreaId, PipelineCode = "B-2", DetectionRateId = "r1", PipingClassId = "c1" };
            var b = new Pipeline_Pipeline { PipelineId = NewId(), ProjectId = a.ProjectId, WorkAreaId = workAreaId, PipelineCode = "A-1" };
            Pipeline_PipelineService.AddPipeline(a);
            Pipeline_PipelineService.AddPipeline(b);
            Assert.True(Pipeline_PipelineService.IsExistPipelineCode("A-1", workAreaId, null));
            Assert.False(Pipeline_PipelineService.IsExistPipelineCode("A-1", workAreaId, b.PipelineId));
            Assert.True(Pipeline_PipelineService.IsExistPipelineCode("A-1", workAreaId, a.PipelineId));
            Assert.False(Pipeline_PipelineService.IsExistPipelineCode("A-1", otherAreaId, null));

            var drop = new DropDownList();
            Pipeline_PipelineService.InitPipelineDropDownList(drop, workAreaId);
            // Items come out in code order, A-1 before B-2, even though B-2 was added first. Each
            // item's value is the pipeline id.
            Assert.Equal(new[] { "A-1", "B-2" }, drop.Items.Select(x => x.Text));
            Assert.Equal(b.PipelineId, drop.Items[0].Value);
            Assert.Equal(a.PipelineId, Pipeline_PipelineService.GetViewPipelineByPipelineId(a.PipelineId).PipelineId);

            NewRequest();
            Pipeline_PipelineService.UpdatePipeline(new Pipeline_Pipeline { PipelineId = a.PipelineId, ProjectId = NewId(), WorkAreaId = workAreaId, PipelineCode = "B-3", DetectionRateId = "r2", PipingClassId = "c2" });
            Pipeline_PipelineService.UpdateDepartPipeline(new Pipeline_Pipeline { PipelineId = a.PipelineId, WorkAreaId = otherAreaId, PipelineCode = "B-4", DetectionRateId = "r3", PipingClassId = "c3" });
            // The three random-number setters write RandomNum, PTRandomNum and GDRandomNum as the
            // strings "3", "5" and "7".
            Pipeline_PipelineService.UpdatePipelineRTRandom(a.PipelineId, "3");
            Pipeline_PipelineService.UpdatePipelinePTRandom(a.PipelineId, "5");
            Pipeline_PipelineService.UpdatePipelineGDRandom(a.PipelineId, "7");
            NewRequest();
            var stored = Pipeline_PipelineService.GetPipelineByPipelineId(a.PipelineId);
            Assert.Equal(new[] { a.ProjectId, otherAreaId, "B-4", "r2", "c2", "3", "5", "7" },
                new[] { stored.ProjectId, stored.WorkAreaId, stored.PipelineCode, stored.DetectionRateId, stored.PipingClassId, stored.RandomNum, stored.PTRandomNum, stored.GDRandomNum });

            // Pipeline b also gets a joint coded W1 and an inspection rule. This lets the deletion
            // below be shown to touch only a's rows.
            string jointId = AddJoint(a.PipelineId, "W1");
            AddJoint(b.PipelineId, "W1");
            Pipeline_PipelineDetectionTypeService.AddPipelineDetectionType(new Pipeline_PipelineDetectionType { PipelineDetectionTypeId = NewId(), PipelineId = a.PipelineId });
            Pipeline_PipelineDetectionTypeService.AddPipelineDetectionType(new Pipeline_PipelineDetectionType { PipelineDetectionTypeId = NewId(), PipelineId = b.PipelineId });
            // DeletePipeline removes the pipeline along with its inspection rules and weld joints.
            // The asserts that follow confirm that b keeps exactly one rule and one joint.
            Pipeline_PipelineService.DeletePipeline(a.PipelineId);
            Assert.Null(Pipeline_PipelineService.GetPipelineByPipelineId(a.PipelineId));
            Assert.Empty(Pipeline_PipelineDetectionTypeService.GetPipelineDetectionTypeList(a.PipelineId));
            Assert.Single(Pipeline_PipelineDetectionTypeService.GetPipelineDetectionTypeList(b.PipelineId));
            Assert.Null(Funs.DB.Pipeline_WeldJoint.FirstOrDefault(x => x.WeldJointId == jointId));
            Assert.Single(Funs.DB.Pipeline_WeldJoint.Where(x => x.PipelineId == b.PipelineId));
        }

        [Fact]
        public void PipelineUpdateOverwritesAChangeMadeMeanwhile()
        {
            var p = new Pipeline_Pipeline { PipelineId = NewId(), PipelineCode = "P-1", Remark = "old" };
            Pipeline_PipelineService.AddPipeline(p);
            // The returned row is thrown away. The call only loads the pipeline through the
            // service before a second context changes its Remark to "other".
            Pipeline_PipelineService.GetPipelineByPipelineId(p.PipelineId);
            using (var db = Db())
            {
                db.Pipeline_Pipeline.First(x => x.PipelineId == p.PipelineId).Remark = "other";
                db.SubmitChanges();
            }
            // No exception is expected here, and the stored row ends with "P-2" and "mine". The
            // update therefore replaces the remark that was written in between.
            Pipeline_PipelineService.UpdatePipeline(new Pipeline_Pipeline { PipelineId = p.PipelineId, PipelineCode = "P-2", Remark = "mine" });
            NewRequest();
            var stored = Pipeline_PipelineService.GetPipelineByPipelineId(p.PipelineId);
            Assert.Equal(new[] { "P-2", "mine" }, new[] { stored.PipelineCode, stored.Remark });
        }

        [Fact]
        public void InspectionRuleIsAddedUpdatedOnItsPipelineListedAndDeleted()
        {
            string pipelineId = NewId();
            var rule = new Pipeline_PipelineDetectionType { PipelineDetectionTypeId = NewId(), PipelineId = pipelineId, DetectionTypeId = "RT", MinDia = 10, MaxDia = 50 };
            Pipeline_PipelineDetectionTypeService.AddPipelineDetectionType(rule);
            Pipeline_PipelineDetectionTypeService.AddPipelineDetectionType(new Pipeline_PipelineDetectionType { PipelineDetectionTypeId = NewId(), PipelineId = pipelineId, DetectionTypeId = "UT" });
            // The update keeps the rule's original PipelineId even though a new one is passed. It
            // writes DetectionTypeId and both diameters: MinDia goes from 10 to null because the
            // new entity leaves it unset, and MaxDia goes from 50 to 60.
            Pipeline_PipelineDetectionTypeService.UpdatePipelineDetectionType(new Pipeline_PipelineDetectionType { PipelineDetectionTypeId = rule.PipelineDetectionTypeId, PipelineId = NewId(), DetectionTypeId = "PT", MaxDia = 60 });
            NewRequest();
            var stored = Pipeline_PipelineDetectionTypeService.GetPipelineDetectionTypeByPipelineDetectionTypeId(rule.PipelineDetectionTypeId);
            Assert.Equal(new object[] { pipelineId, "PT", null, 60m }, new object[] { stored.PipelineId, stored.DetectionTypeId, stored.MinDia, stored.MaxDia });
            // The list for the original pipeline still holds both rules, which confirms that the
            // PipelineId was not moved.
            Assert.Equal(2, Pipeline_PipelineDetectionTypeService.GetPipelineDetectionTypeList(pipelineId).Count);

            Pipeline_PipelineDetectionTypeService.DeletePipelineDetectionTypeById(rule.PipelineDetectionTypeId);
            Assert.Single(Pipeline_PipelineDetectionTypeService.GetPipelineDetectionTypeList(pipelineId));
            Pipeline_PipelineDetectionTypeService.DeletePipelineDetectionTypeByPipelineId(pipelineId);
            Assert.Empty(Pipeline_PipelineDetectionTypeService.GetPipelineDetectionTypeList(pipelineId));
        }

        [Fact]
        public void PointBatchIsAddedUpdatedTrustedFinishedPostponedAndDeleted()
        {
            var batch = new Batch_PointBatch { PointBatchId = NewId(), ProjectId = NewId() };
            Batch_PointBatchService.AddPointBatch(batch);
            Assert.False(Batch_PointBatchService.IsPointBatchClose(batch.PointBatchId));
            batch.DetectionTypeId = "RT";
            batch.IsCheck = true;
            Batch_PointBatchService.UpdatePointBatch(batch);
            Batch_PointBatchService.UpdatePointTrustState(batch.PointBatchId, true);
            Batch_PointBatchService.UpdatePointBatch(batch.PointBatchId, new DateTime(2026, 2, 1));
            Batch_PointBatchService.UpdatePointBatchClearDate(batch.PointBatchId, new DateTime(2026, 3, 1));
            NewRequest();
            var stored = Batch_PointBatchService.GetPointBatchById(batch.PointBatchId);
            Assert.Equal(new object[] { "RT", true, true, new DateTime(2026, 2, 1), new DateTime(2026, 3, 1) },
                new object[] { stored.DetectionTypeId, stored.IsCheck, stored.IsTrust, stored.EndDate, stored.ClearDate });
            Assert.True(Batch_PointBatchService.IsPointBatchClose(batch.PointBatchId));

            Batch_PointBatchService.DeletePointBatchById(batch.PointBatchId);
            Assert.Null(Batch_PointBatchService.GetPointBatchById(batch.PointBatchId));
        }

        [Fact]
        public void RepairButtonCancelAndReportChecksFollowItemsTrustsAndNdeResults()
        {
            string batchId = NewId();
            // A repair item with IsCheckRepair set makes both services report that the repair
            // button should show.
            var repair = new Batch_PointBatchItem { PointBatchItemId = NewId(), PointBatchId = batchId, PointState = "1", PointDate = DateTime.Today, IsCheckRepair = true };
            Batch_PointBatchItemService.AddPointBatchItem(repair);
            Assert.True(Batch_PointBatchService.GetIsShowPointRepairByPointBatchId(batchId));
            Assert.True(Batch_PointBatchItemService.GetIsShowPointRepairByPointBatchId(batchId));
            // After the item is updated with a second date, the batch-level repair check turns
            // false, and the cancel button for that item is hidden as well.
            Batch_PointBatchItemService.UpdatePointBatchItem(repair.PointBatchItemId, "1", DateTime.Today, DateTime.Today);
            Assert.False(Batch_PointBatchService.GetIsShowPointRepairByPointBatchId(batchId));
            Assert.False(Batch_PointBatchService.GetIsShowCancellation(repair.PointBatchItemId, "1"));

            string itemId = NewId();
            // A plain item in state "1" shows the cancel button only when "1" is passed as the
            // state, and it still allows a trust to be generated.
            Batch_PointBatchItemService.AddPointBatchItem(new Batch_PointBatchItem { PointBatchItemId = itemId, PointBatchId = batchId, PointState = "1" });
            Assert.True(Batch_PointBatchService.GetIsShowCancellation(itemId, "1"));
            Assert.False(Batch_PointBatchService.GetIsShowCancellation(itemId, "2"));
            Assert.True(Batch_PointBatchService.GetIsGenerateTrust(itemId));

            string trustItemId = NewId();
            // A trust item on its own does not hide the cancel button. The NDE results below
            // change both answers: a "2" result hides cancel but still allows a trust, and a later
            // "1" result blocks trust generation.
            Batch_BatchTrustItemService.AddBatchTrustItem(new Batch_BatchTrustItem { TrustBatchItemId = trustItemId, PointBatchItemId = itemId });
            Assert.True(Batch_PointBatchService.GetIsShowCancellation(itemId, "1"));
            AddNdeItem(trustItemId, "2");
            Assert.False(Batch_PointBatchService.GetIsShowCancellation(itemId, "1"));
            Assert.True(Batch_PointBatchService.GetIsGenerateTrust(itemId));
            AddNdeItem(trustItemId, "1");
            Assert.False(Batch_PointBatchService.GetIsGenerateTrust(itemId));
        }

        [Fact]
        public void RepairExpandAndCutJointNumbersAreChangedAndUndone()
        {
            string pipelineId = NewId(), jointId = AddJoint(pipelineId, "W12");
            // Trace: W12 becomes W12R1, and a second repair turns W12R1 into W12R2. Each cancel
            // steps back one level, from W12R2 to W12R1 to W12. A cancel on a code with no repair
            // suffix leaves it as it is.
            Batch_PointBatchService.UpdateNewRepairJointNo(jointId);
            Assert.Equal("W12R1", JointCode(jointId));
            Batch_PointBatchService.UpdateNewRepairJointNo(jointId);
            Assert.Equal("W12R2", JointCode(jointId));
            Batch_PointBatchService.CancelRepairJointNo(jointId);
            Assert.Equal("W12R1", JointCode(jointId));
            Batch_PointBatchService.CancelRepairJointNo(jointId);
            Assert.Equal("W12", JointCode(jointId));
            Batch_PointBatchService.CancelRepairJointNo(jointId);
            Assert.Equal("W12", JointCode(jointId));
            string repairedId = AddJoint(pipelineId, "W1R9");
            // A repair followed by a cancel on W1R9 lands back on W1R9.
            Batch_PointBatchService.UpdateNewRepairJointNo(repairedId);
            Batch_PointBatchService.CancelRepairJointNo(repairedId);
            Assert.Equal("W1R9", JointCode(repairedId));
            // A trailing bare R with no number is stripped by cancel, so W12R becomes W12.
            string bareRId = AddJoint(pipelineId, "W12R");
            Batch_PointBatchService.CancelRepairJointNo(bareRId);
            Assert.Equal("W12", JointCode(bareRId));

            string itemId = NewId();
            // UpdateNewKuoOrCutJointNo takes a point batch item id rather than a joint id. It
            // reaches the joint through the item's WeldJointId and appends the given suffix, so
            // W12 becomes W12K1.
            Batch_PointBatchItemService.AddPointBatchItem(new Batch_PointBatchItem { PointBatchItemId = itemId, PointBatchId = NewId(), WeldJointId = jointId });
            Batch_PointBatchService.UpdateNewKuoOrCutJointNo(itemId, "K1");
            Assert.Equal("W12K1", JointCode(jointId));
            // CancellationJointNo strips the K1 suffix back to W12. A second call changes nothing.
            Batch_PointBatchService.CancellationJointNo(jointId);
            Assert.Equal("W12", JointCode(jointId));
            Batch_PointBatchService.CancellationJointNo(jointId);
            Assert.Equal("W12", JointCode(jointId));
        }

        [Fact]
        public void PointBatchItemsAreAddedListedPointedAuditedOrderedAndDeleted()
        {
            // Item 0 sits on pipeline B with joint W1 and is the only item in state "1". Items 1
            // and 2 sit on pipeline A with joints W2 and W1. Their BatchOrder values are 1, 2 and
            // 3.
            string batchId = NewId(), pipeA = NewId(), pipeB = NewId();
            Batch_PointBatchService.AddPointBatch(new Batch_PointBatch { PointBatchId = batchId, IsTrust = true });
            Pipeline_PipelineService.AddPipeline(new Pipeline_Pipeline { PipelineId = pipeA, PipelineCode = "A" });
            Pipeline_PipelineService.AddPipeline(new Pipeline_Pipeline { PipelineId = pipeB, PipelineCode = "B" });
            string[] ids = { NewId(), NewId(), NewId() };
            string[] joints = { AddJoint(pipeB, "W1"), AddJoint(pipeA, "W2"), AddJoint(pipeA, "W1") };
            for (int i = 0; i < 3; i++)
            {
                Batch_PointBatchItemService.AddPointBatchItem(new Batch_PointBatchItem { PointBatchItemId = ids[i], PointBatchId = batchId, WeldJointId = joints[i], PointState = i == 0 ? "1" : "", BatchOrder = i + 1 });
            }
            Assert.Equal(3, Batch_PointBatchItemService.GetPointBatchItemByPointBatchId(batchId).Count);
            // Only items in state "1" count as pointed, so ids[0] is returned.
            Assert.Equal(ids[0], Batch_PointBatchItemService.GetPointByPointBatchId(batchId).Single().PointBatchItemId);
            // The view sorts by pipeline code and then by joint code, giving A W1, A W2, B W1
            // regardless of insert order.
            Assert.Equal(new[] { "A W1", "A W2", "B W1" }, Batch_PointBatchItemService.GetViewPointBatchItemByPointBatchId(batchId).Select(x => x.PipelineCode + " " + x.WeldJointCode));
            Assert.Equal(1, Batch_PointBatchItemService.GetMaxBatchOrder(batchId));

            Batch_PointBatchItemService.UpdatePointBatchItem(ids[1], "1", new DateTime(2026, 4, 1), null);
            Batch_PointBatchItemService.UpdateIsCompletedPoint(ids[2], true);
            Batch_PointBatchItemService.UpdatePointBatchOrder(ids[2], 7);
            Batch_PointBatchItemService.PointAudit(ids[1], true);
            Batch_PointBatchItemService.UpdateWelderFirst(ids[1], true);
            Batch_PointBatchItemService.UpdatePipelineFirst(ids[1], false);
            Assert.Equal(8, Batch_PointBatchItemService.GetMaxBatchOrder(batchId));
            NewRequest();
            var item = Batch_PointBatchItemService.GetPointBatchItemByPointBatchItemId(ids[1]);
            Assert.Equal(new object[] { "1", new DateTime(2026, 4, 1), true, true, true, false, false },
                new object[] { item.PointState, item.PointDate, item.IsCompletedPoint, item.IsAudit, item.IsWelderFirst, item.IsPipelineFirst, Batch_PointBatchService.GetPointBatchById(batchId).IsTrust });

            // Deleting by id removes one of the three items. Deleting by batch id then removes the
            // rest.
            Batch_PointBatchItemService.DeletePointBatchItemById(ids[0]);
            Assert.Equal(2, Batch_PointBatchItemService.GetPointBatchItemByPointBatchId(batchId).Count);
            Batch_PointBatchItemService.DeletePointBatchItemByPointBatchId(batchId);
            Assert.Empty(Batch_PointBatchItemService.GetPointBatchItemByPointBatchId(batchId));
        }

        [Fact]
        public void TrustItemsAreAddedCountedCancelledListedAndDeleted()
        {
            string trustBatchId = NewId(), first = NewId(), second = NewId();
            Batch_BatchTrustItemService.AddBatchTrustItem(new Batch_BatchTrustItem { TrustBatchItemId = first, TrustBatchId = trustBatchId });
            Batch_BatchTrustItemService.AddBatchTrustItem(new Batch_BatchTrustItem { TrustBatchItemId = second, TrustBatchId = trustBatchId });
            NewRequest();
            Assert.Equal(1, Batch_BatchTrustItemService.GetBatchTrustItemById(first).TrustNum);
            // UpdateTrustNum adds a signed amount to the trust item with that id. First goes from
            // 1 to 2. Second would reach 1 - 3 = -2, but it is stored as 0.
            Batch_PointBatchItemService.UpdateTrustNum(first, 1);
            Batch_PointBatchItemService.UpdateTrustNum(second, -3);
            NewRequest();
            Assert.Equal(2, Batch_BatchTrustItemService.GetBatchTrustItemById(first).TrustNum);
            Assert.Equal(0, Batch_BatchTrustItemService.GetBatchTrustItemById(second).TrustNum);

            // A cancelled trust item stays in the raw list of two but is left out of the view
            // list.
            Batch_BatchTrustItemService.UpdatIsCancelTrust(second, true);
            Assert.Equal(2, Batch_BatchTrustItemService.GetBatchTrustItemByTrustBatchId(trustBatchId).Count);
            Assert.Single(Batch_BatchTrustItemService.GetViewBatchTrustItem(trustBatchId));

            Batch_BatchTrustItemService.DeleteTrustItemByTrustBatchItemId(first);
            Assert.Equal(second, Batch_BatchTrustItemService.GetBatchTrustItemByTrustBatchId(trustBatchId).Single().TrustBatchItemId);
        }

        [Fact]
        public void WelderIsAddedUpdatedFoundByProjectAndUnitAndDeleted()
        {
            string projectId = NewId(), unitId = NewId(), code = "H" + NewId().Substring(0, 8);
            var welder = new Welder_Welder { WelderId = NewId(), WelderCode = code + "2", WelderName = "张三", UnitId = unitId };
            var other = new Welder_Welder { WelderId = NewId(), WelderCode = code + "1", UnitId = NewId() };
            WelderService.AddWelder(welder);
            WelderService.AddWelder(other);
            // The code check leaves out the given welder id. It is false when only the welder
            // itself holds the code, and true when asked from the other welder's id.
            Assert.False(WelderService.IsExisWelderCode(welder.WelderId, code + "2"));
            Assert.True(WelderService.IsExisWelderCode(other.WelderId, code + "2"));
            welder.WelderName = "李四";
            WelderService.UpdateWelder(welder);
            NewRequest();
            Assert.Equal("李四", WelderService.GetWelderById(welder.WelderId).WelderName);

            // This link has no UnitId, while the other welder's link carries unitId. Only this
            // welder comes back, so the lookup matches the welder's own UnitId rather than the
            // link's.
            Welder_ProjectWelderService.AddProjectWelder(new Welder_ProjectWelder { ProjectWelderId = NewId(), ProjectId = projectId, WelderId = welder.WelderId });
            Welder_ProjectWelderService.AddProjectWelder(new Welder_ProjectWelder { ProjectWelderId = NewId(), ProjectId = projectId, WelderId = other.WelderId, UnitId = unitId });
            Assert.Equal(welder.WelderId, WelderService.GetWelderByProjectIdAndUnitId(projectId, unitId).Single().WelderId);
            var drop = new DropDownList();
            // Passing true adds the given text as a first item. The items that follow show welder
            // codes, with welder ids as values.
            WelderService.InitProjectWelderDropDownList(drop, true, projectId, unitId, "请选择");
            Assert.Equal(new[] { "请选择", code + "2" }, drop.Items.Select(x => x.Text));
            Assert.Equal(welder.WelderId, drop.Items[1].Value);
            drop = new DropDownList();
            // The code variant uses the welder code as each value. Passing false adds no leading
            // item.
            WelderService.InitProjectWelderCodeDropDownList(drop, false, projectId, unitId, null);
            Assert.Equal(code + "2", drop.Items.Single().Value);

            WelderService.DeleteWelderById(welder.WelderId);
            Assert.Null(WelderService.GetWelderById(welder.WelderId));
        }

        [Fact]
        public void ProjectWelderIsAddedUpdatedAndDeletedByProjectAndTheWeldersOwnUnit()
        {
            string projectId = NewId(), unitId = NewId();
            var welder = new Welder_Welder { WelderId = NewId(), WelderCode = "W-B", UnitId = unitId };
            var other = new Welder_Welder { WelderId = NewId(), WelderCode = "W-A", UnitId = NewId() };
            WelderService.AddWelder(welder);
            WelderService.AddWelder(other);
            var link = new Welder_ProjectWelder { ProjectWelderId = NewId(), ProjectId = projectId, WelderId = welder.WelderId, UnitId = NewId() };
            var otherLink = new Welder_ProjectWelder { ProjectWelderId = NewId(), ProjectId = projectId, WelderId = other.WelderId, UnitId = unitId };
            Welder_ProjectWelderService.AddProjectWelder(link);
            Welder_ProjectWelderService.AddProjectWelder(otherLink);
            link.TeamGroupId = "T1";
            // The update writes TeamGroupId, as the read-back after NewRequest shows.
            Welder_ProjectWelderService.UpdateProjectWelder(link);
            NewRequest();
            Assert.Equal("T1", Welder_ProjectWelderService.GetProjectWelderById(link.ProjectWelderId).TeamGroupId);
            Assert.Equal(link.ProjectWelderId, Welder_ProjectWelderService.GetProjectWelderByProjectIdAndWelderId(projectId, welder.WelderId).ProjectWelderId);
            var drop = new DropDownList();
            Welder_ProjectWelderService.InitProjectWelderDropDownList(drop, false, projectId, null);
            // The texts are sorted in the test, so only the set of codes is checked, not their
            // order.
            Assert.Equal(new[] { "W-A", "W-B" }, drop.Items.Select(x => x.Text).OrderBy(x => x));

            // The row removed is the one whose welder belongs to unitId, and the row whose link
            // names unitId stays. The filter therefore uses the welder's unit.
            Welder_ProjectWelderService.DeleteProjectWelderByProjectId(projectId, unitId);
            Assert.Null(Welder_ProjectWelderService.GetProjectWelderById(link.ProjectWelderId));
            Assert.NotNull(Welder_ProjectWelderService.GetProjectWelderById(otherLink.ProjectWelderId));
            Welder_ProjectWelderService.DeleteProjectWelderById(otherLink.ProjectWelderId);
            Assert.Null(Welder_ProjectWelderService.GetProjectWelderById(otherLink.ProjectWelderId));
        }

        [Fact]
        public void TeamGroupsAreAddedUpdatedListedWithAndWithoutUnitAndDeleted()
        {
            string projectId = NewId(), unitId = NewId();
            var first = new Welder_TeamGroup { TeamGroupId = NewId(), ProjectId = projectId, UnitId = unitId, TeamGroupName = "一班" };
            var second = new Welder_TeamGroup { TeamGroupId = NewId(), ProjectId = projectId, UnitId = NewId() };
            Welder_TeamGroupService.AddTeamGroup(first);
            Welder_TeamGroupService.AddTeamGroup(second);
            first.TeamGroupName = "二班";
            Welder_TeamGroupService.UpdateTeamGroup(first);
            NewRequest();
            Assert.Equal("二班", Welder_TeamGroupService.GetTeamGroupById(first.TeamGroupId).TeamGroupName);

            var all = Welder_TeamGroupService.GetAllTeamGroupList(projectId, null);
            Assert.Equal(new[] { "", "二班" }, all.Select(x => x.Text).OrderBy(x => x));
            // Passing a unit limits the list to that unit's groups. Passing null returns every
            // group of the project.
            Assert.Equal("二班", Welder_TeamGroupService.GetAllTeamGroupList(projectId, unitId).Single().Text);

            var drop = new DropDownList();
            // This drop-down takes no project or unit, so other rows may appear too. The test
            // checks only the leading item and that the renamed group is present.
            Welder_TeamGroupService.InitTeamGroupDropDownList(drop, true, "请选择");
            Assert.Equal("请选择", drop.Items[0].Text);
            Assert.Contains(drop.Items, x => x.Value == first.TeamGroupId && x.Text == "二班");

            Welder_TeamGroupService.DeleteTeamGroupById(first.TeamGroupId);
            Assert.Null(Welder_TeamGroupService.GetTeamGroupById(first.TeamGroupId));
        }

        [Fact]
        public void QualificationsAreAddedUpdatedCheckedAndDeletedOneOrAllOfAWelder()
        {
            string welderId = NewId();
            var q1 = new Welder_WelderQualify { WelderQualifiedProjectId = NewId(), WelderId = welderId, QualifiedProjectCode = "GTAW-1", CheckDate = new DateTime(2026, 1, 1), IsPass = false };
            var q2 = new Welder_WelderQualify { WelderQualifiedProjectId = NewId(), WelderId = welderId, QualifiedProjectCode = "SMAW-1", WeldingMethodId = "SMAW", SizesMin = 25m };
            WelderQualifiedService.AddWelderQualifiedProject(q1);
            WelderQualifiedService.AddWelderQualifiedProject(q2);
            Assert.True(WelderQualifiedService.IsInQualifiedProject(welderId, "GTAW-1"));
            Assert.False(WelderQualifiedService.IsInQualifiedProject(welderId, "GTAW-2"));

            q1.QualifiedProjectCode = "GTAW-2";
            q1.MaterialType = "碳钢";
            q1.CheckDate = new DateTime(2026, 2, 1);
            WelderQualifiedService.UpdateWelderQualifiedProject(q1);
            NewRequest();
            var stored = WelderQualifiedService.GetWelderQualifiedProjectById(q1.WelderQualifiedProjectId);
            Assert.Equal(new object[] { "GTAW-2", "碳钢", new DateTime(2026, 2, 1) }, new object[] { stored.QualifiedProjectCode, stored.MaterialType, stored.CheckDate });
            Assert.True(WelderQualifiedService.IsInQualifiedProject(welderId, "GTAW-2"));
            stored = WelderQualifiedService.GetWelderQualifiedProjectById(q2.WelderQualifiedProjectId);
            Assert.Equal(new object[] { "SMAW", 25m }, new object[] { stored.WeldingMethodId, stored.SizesMin });

            WelderQualifiedService.DeleteWelderQualifiedProjectByWelderQualifiedProjectId(q2.WelderQualifiedProjectId);
            Assert.Null(WelderQualifiedService.GetWelderQualifiedProjectById(q2.WelderQualifiedProjectId));
            // Removes every remaining qualification of the welder, so the lookup by code finds
            // nothing.
            WelderQualifiedService.DeleteWelderQualifiedProjectByWED_ID(welderId);
            Assert.False(WelderQualifiedService.IsInQualifiedProject(welderId, "GTAW-2"));
        }
    }
}
