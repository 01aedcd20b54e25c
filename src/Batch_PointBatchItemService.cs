/*
 * Reads and changes Batch_PointBatchItem rows, the weld joint entries of a point batch, through
 * the Funs.DB data context, and every method that writes calls SubmitChanges before it returns.
 * Queries select items by their own id or by PointBatchId. Some variants keep only pointed items
 * or read the ordered View_Batch_PointBatchItem. Recording a point result through
 * UpdatePointBatchItem marks the item completed and sets IsTrust to false on its parent
 * Batch_PointBatch. GetMaxBatchOrder and UpdatePointBatchOrder work on the BatchOrder sequence of
 * completed items, and UpdateTrustNum adjusts a count kept on a Batch_BatchTrustItem row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;

namespace BLL
{
    /// <summary>
    /// 焊口点口单项信息
    /// </summary>
    public static class Batch_PointBatchItemService
    {
        /// <summary>
        /// 根据点口单项Id查询点口单项信息
        /// </summary>
        /// <param name="pointBatchItemId">点口单项Id</param>
        /// <returns>焊口点口单项信息</returns>
        public static Model.Batch_PointBatchItem GetPointBatchItemByPointBatchItemId(string pointBatchItemId)
        {
            // Returns null when no item has this id.
            return Funs.DB.Batch_PointBatchItem.FirstOrDefault(x => x.PointBatchItemId == pointBatchItemId);
        }

        /// <summary>
        /// 根据点口批Id查询焊口点口单项信息
        /// </summary>
        /// <param name="pointBatchId">点口批Id</param>
        /// <returns>焊口点口单项信息</returns>
        public static List<Model.Batch_PointBatchItem> GetPointBatchItemByPointBatchId(string pointBatchId)
        {
            // Returns an empty list, not null, when the batch has no items.
            return Funs.DB.Batch_PointBatchItem.Where(x => x.PointBatchId == pointBatchId).ToList();
        }

        public static List<Model.Batch_PointBatchItem> GetPointByPointBatchId(string pointBatchId)
        {
            // Keeps only items whose PointState is set, so items with a null or empty state are
            // left out.
            return Funs.DB.Batch_PointBatchItem.Where(x => x.PointBatchId == pointBatchId && (x.PointState != null && x.PointState != "")).ToList();
        }

        /// <summary>
        /// 根据点口批Id查询焊口点口单项信息
        /// </summary>
        /// <param name="pointBatchId">点口批Id</param>
        /// <returns>焊口点口单项信息</returns>
        public static List<Model.View_Batch_PointBatchItem> GetViewPointBatchItemByPointBatchId(string pointBatchId)
        {
            // Sorting is by PipelineCode and then WeldJointCode as strings, so within one pipeline
            // "W10" comes before "W2".
            return Funs.DB.View_Batch_PointBatchItem.Where(x => x.PointBatchId == pointBatchId).OrderBy(x => x.PipelineCode).ThenBy(x => x.WeldJointCode).ToList();
        }

        /// <summary>
        /// 添加焊口点口单项信息
        /// </summary>
        /// <param name="pointBatchItem">焊口点口单项实体</param>
        public static void AddPointBatchItem(Model.Batch_PointBatchItem pointBatchItem)
        {
            Model.HJGLDB db = Funs.DB;
            // A new entity is built and each listed field is copied from the argument, so the
            // caller's object is not attached to the context. Fields outside the list, such as
            // IsAudit, IsWelderFirst and IsPipelineFirst, keep their defaults.
            Model.Batch_PointBatchItem newPointBatchItem = new Model.Batch_PointBatchItem
            {
                PointBatchItemId = pointBatchItem.PointBatchItemId,
                PointBatchId = pointBatchItem.PointBatchId,
                WeldJointId = pointBatchItem.WeldJointId,
                WeldingDate = pointBatchItem.WeldingDate,
                PointState = pointBatchItem.PointState,
                PointDate = pointBatchItem.PointDate,
                RepairDate = pointBatchItem.RepairDate,
                CutDate = pointBatchItem.CutDate,
                CreatDate = pointBatchItem.CreatDate,
                Remark = pointBatchItem.Remark,
                OldPointState = pointBatchItem.OldPointState,
                OldPointDate = pointBatchItem.OldPointDate,
                IsCheckRepair = pointBatchItem.IsCheckRepair,
                IsBuildTrust = pointBatchItem.IsBuildTrust,
                AcceptLevel = pointBatchItem.AcceptLevel,
                RepairRecordId = pointBatchItem.RepairRecordId,
                BatchOrder = pointBatchItem.BatchOrder,
                IsCompletedPoint = pointBatchItem.IsCompletedPoint,
            };
            // PointBatchItemId comes from the argument, so the caller must supply a unique id
            // before the insert.
            db.Batch_PointBatchItem.InsertOnSubmit(newPointBatchItem);
            db.SubmitChanges();
        }

        /// <summary>
        /// 根据点口批Id删除焊口点口单项信息
        /// </summary>
        /// <param name="pointBatchId">点口批Id</param>
        public static void DeletePointBatchItemByPointBatchId(string pointBatchId)
        {
            var q = (from x in Funs.DB.Batch_PointBatchItem
                     where x.PointBatchId == pointBatchId
                     select x).ToList();
            // A batch with no items gives an empty list, and the submit then deletes nothing.
            if (q != null)
            {
                Funs.DB.Batch_PointBatchItem.DeleteAllOnSubmit(q);
                Funs.DB.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据点口单项Id删除一个焊口点口单项信息
        /// </summary>
        /// <param name="pointBatchItemId">点口单项Id</param>
        public static void DeletePointBatchItemById(string pointBatchItemId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem pointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(x => x.PointBatchItemId == pointBatchItemId);
            // An unknown id leads to no delete and no submit.
            if (pointBatchItem != null)
            {
                db.Batch_PointBatchItem.DeleteOnSubmit(pointBatchItem);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 更新一个焊口点口单项信息
        /// </summary>
        /// <param name="pointBatchItemId">点口单项Id</param>
        public static void UpdatePointBatchItem(string pointBatchItemId, string pointState, DateTime? pointDate, DateTime? cutDate)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem newPointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(e => e.PointBatchItemId == pointBatchItemId);
            if (newPointBatchItem != null)
            {
                // Every call marks the item completed, whatever state is passed. GetMaxBatchOrder
                // counts these completed items when it picks the next BatchOrder.
                newPointBatchItem.PointState = pointState;
                newPointBatchItem.PointDate = pointDate;
                newPointBatchItem.CutDate = cutDate;
                newPointBatchItem.IsCompletedPoint = true;
                // The item change is saved before the parent batch is loaded, so it is kept even
                // when no parent batch is found.
                db.SubmitChanges();

                Model.Batch_PointBatch pointBatch = db.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == newPointBatchItem.PointBatchId);
                if(pointBatch != null)
                {
                    // Any new item result makes the parent batch show as not trusted, even if it
                    // was trusted before.
                    pointBatch.IsTrust = false;
                    db.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// 点口单项审核
        /// </summary>
        /// <param name="pointBatchItemId">点口单项Id</param>
        public static void PointAudit(string pointBatchItemId, bool isAudit)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem newPointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(e => e.PointBatchItemId == pointBatchItemId);
            if (newPointBatchItem != null)
            {
                // Only IsAudit changes, and an unknown id is ignored.
                newPointBatchItem.IsAudit = isAudit;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Sets IsWelderFirst to the given value, which may be null. The item must exist.
        /// </summary>
        public static void UpdateWelderFirst(string pointBatchItemId, bool? welderFirst)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem pointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(e => e.PointBatchItemId == pointBatchItemId);
            pointBatchItem.IsWelderFirst = welderFirst;
            db.SubmitChanges();
        }

        /// <summary>
        /// Sets IsPipelineFirst to the given value, which may be null. The item must exist.
        /// </summary>
        public static void UpdatePipelineFirst(string pointBatchItemId, bool? pipelineFirst)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem pointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(e => e.PointBatchItemId == pointBatchItemId);
            pointBatchItem.IsPipelineFirst = pipelineFirst;
            db.SubmitChanges();
        }

        /// <summary>
        /// Unlike UpdatePointBatchItem, this can set IsCompletedPoint to false or null, which takes
        /// the item out of the set GetMaxBatchOrder counts.
        /// </summary>
        public static void UpdateIsCompletedPoint(string pointBatchItemId, bool? isCompleted)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem pointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(e => e.PointBatchItemId == pointBatchItemId);
            pointBatchItem.IsCompletedPoint = isCompleted;
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改批量点口后，更新焊口批量顺序
        /// </summary>
        /// <param name="pointBatchItemId"></param>
        /// <param name="batchOrder"></param>
        public static void UpdatePointBatchOrder(string pointBatchItemId, int batchOrder)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatchItem newPointBatchItem = db.Batch_PointBatchItem.FirstOrDefault(e => e.PointBatchItemId == pointBatchItemId);
            // Overwrites BatchOrder with the given number. No check is made against orders already
            // used in the batch.
            newPointBatchItem.BatchOrder = batchOrder;
            db.SubmitChanges();
        }

        /// <summary>
        /// 是否显示返修按钮
        /// </summary>
        /// <param name="pointBatchId"></param>
        /// <returns></returns>
        public static bool GetIsShowPointRepairByPointBatchId(string pointBatchId)
        {
            // True when at least one item of the batch has a PointDate, no CutDate and
            // IsCheckRepair equal to true. Batch_PointBatchService holds the same test.
            Model.Batch_PointBatchItem q = Funs.DB.Batch_PointBatchItem.FirstOrDefault(x => x.PointBatchId == pointBatchId && x.CutDate == null && x.PointDate != null && x.IsCheckRepair != null && x.IsCheckRepair == true);
            if(q != null)
            {
                return true;
            }
            return false;
        }
        #region  穿插批量口
        /// <summary>
        /// Gives 1 when no item of the batch is completed. Otherwise it gives the highest
        /// BatchOrder among completed items plus 1: orders 1, 2 and 3 give 4. If every completed
        /// item has a null order, Max yields null, which counts as 0 and gives 1.
        /// </summary>
        public static int GetMaxBatchOrder(string pointBatchId)
        {
            int batchOrder = 1;

            var q = from x in Funs.DB.Batch_PointBatchItem where x.PointBatchId == pointBatchId && x.IsCompletedPoint == true select x;
            if (q.Count() > 0)
            {
                batchOrder = (q.Max(x => x.BatchOrder) ?? 0) + 1;
            }

            return batchOrder;
        }


        /// <summary>
        /// For a stored count of 2 and num of -5, the sum is -3, which the clamp turns into 0.
        /// </summary>
        public static void UpdateTrustNum(string trustBatchItemId,int num)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_BatchTrustItem newItem = db.Batch_BatchTrustItem.FirstOrDefault(x => x.TrustBatchItemId == trustBatchItemId);
            if (newItem != null)
            {
               
                // num is added to the stored count (none counts as 0); a count below zero is
                // clamped to zero.
                newItem.TrustNum = (newItem.TrustNum ?? 0) + num;
                if(newItem.TrustNum<0)
                {
                    newItem.TrustNum = 0;
                }
            }
            // SubmitChanges runs even when no trust item matched; nothing is pending then.
            db.SubmitChanges();
        }
        #endregion
    }
}
