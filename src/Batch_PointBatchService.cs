/*
 * Manages Batch_PointBatch rows, the point batches that group weld joint items, and rewrites
 * Pipeline_WeldJoint codes as suffixes are added and removed. Setters load a batch by PointBatchId
 * and submit at once, and the EndDate set by the two-argument UpdatePointBatch is what
 * IsPointBatchClose reads as closed. New batch codes come from a stored procedure given a prefix
 * built from pipe, detection type and rate codes. Several checks read Batch_PointBatchItem,
 * Batch_BatchTrustItem and Batch_NDEItem to answer yes or no questions about repair, cancellation
 * and trust generation. UpdateNewRepairJointNo and CancelRepairJointNo add and remove a numbered R
 * suffix using RepairSuffixStart, while UpdateNewKuoOrCutJointNo and CancellationJointNo save and
 * restore the code through OldWeldJointCode.
 */
using System;
using System.Linq;
using Model;

namespace BLL
{
    /// <summary>
    /// 焊口点口批信息
    /// </summary>
    public static class Batch_PointBatchService
    {
        /// <summary>
        /// 根据焊口点口批Id点口批信息点口
        /// </summary>
        /// <param name="PointBatchId">焊口点口批Id</param>
        /// <returns>焊口点口批信息</returns>
        public static Model.Batch_PointBatch GetPointBatchById(string pointBatchId)
        {
            // Returns null for an unknown id.
            return Funs.DB.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == pointBatchId);
        }

        /// <summary>
        /// 添加焊口点口批信息
        /// </summary>
        /// <param name="PointBatch">焊口点口批实体</param>
        public static void AddPointBatch(Model.Batch_PointBatch pointBatch)
        {
            Model.HJGLDB db = Funs.DB;
            // A new entity is filled field by field, as in AddPointBatchItem. PointBatchId and
            // PointBatchCode must already be set by the caller, for example with a code from
            // GetNewPointBatchCode.
            Model.Batch_PointBatch newPointBatch = new Model.Batch_PointBatch
            {
                PointBatchId = pointBatch.PointBatchId,
                PointBatchCode=pointBatch.PointBatchCode,
                ProjectId = pointBatch.ProjectId,
                UnitId = pointBatch.UnitId,
                InstallationId = pointBatch.InstallationId,
                PipelineId = pointBatch.PipelineId,              
                DetectionTypeId = pointBatch.DetectionTypeId,
                DetectionRateId = pointBatch.DetectionRateId,
                WelderId = pointBatch.WelderId,
                MediumId = pointBatch.MediumId,
                MaterialId = pointBatch.MaterialId,
                WeldTypeId = pointBatch.WeldTypeId,
                StartDate = pointBatch.StartDate,
                EndDate = pointBatch.EndDate,
                ClearDate = pointBatch.ClearDate,
                IsTrust = pointBatch.IsTrust,
                IsCheck = pointBatch.IsCheck
                
            };
            db.Batch_PointBatch.InsertOnSubmit(newPointBatch);
            db.SubmitChanges();
        }
        
        /// <summary>
        /// 修改焊口点口批信息
        /// </summary>
        /// <param name="PointBatch">焊口点口批实体</param>
        public static void UpdatePointBatch(Model.Batch_PointBatch pointBatch)
        {
            Model.HJGLDB db = Funs.DB;
            // Every listed field is overwritten, nulls included, so a partly filled argument
            // clears the fields it leaves empty. An unknown id changes nothing.
            Model.Batch_PointBatch newtPointBatch = db.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == pointBatch.PointBatchId);
            if (newtPointBatch != null)
            {
                newtPointBatch.PointBatchCode = pointBatch.PointBatchCode;
                newtPointBatch.ProjectId = pointBatch.ProjectId;
                newtPointBatch.UnitId = pointBatch.UnitId;
                newtPointBatch.InstallationId = pointBatch.InstallationId;
                newtPointBatch.PipelineId = pointBatch.PipelineId;
                
                newtPointBatch.DetectionTypeId = pointBatch.DetectionTypeId;
                newtPointBatch.DetectionRateId = pointBatch.DetectionRateId;
                newtPointBatch.WelderId = pointBatch.WelderId;
                newtPointBatch.MediumId = pointBatch.MediumId;
                newtPointBatch.MaterialId = pointBatch.MaterialId;
                newtPointBatch.WeldTypeId = pointBatch.WeldTypeId;
                newtPointBatch.StartDate = pointBatch.StartDate;
                newtPointBatch.EndDate = pointBatch.EndDate;
                newtPointBatch.ClearDate = pointBatch.ClearDate;
                newtPointBatch.IsTrust = pointBatch.IsTrust;
                newtPointBatch.IsCheck = pointBatch.IsCheck;
                
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据点口批Id删除一个焊口点口批信息
        /// </summary>
        /// <param name="PointBatchId">焊口点口批Id</param>
        public static void DeletePointBatchById(string pointBatchId)
        {
            Model.HJGLDB db = Funs.DB;
            // Only the batch row is removed. Its Batch_PointBatchItem rows are not deleted by this
            // method.
            Model.Batch_PointBatch pointBatch = db.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == pointBatchId);
            if (pointBatch != null)
            {
                db.Batch_PointBatch.DeleteOnSubmit(pointBatch);
                db.SubmitChanges();
            }
        }

        public static void UpdatePointTrustState(string pointBatchId, bool? isTrust)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_PointBatch pointBatch = db.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == pointBatchId);
            if (pointBatch != null)
            {
                // Sets IsTrust directly, and null is allowed.
                // Batch_PointBatchItemService.UpdatePointBatchItem sets the same flag to false
                // when an item result changes.
                pointBatch.IsTrust = isTrust;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 获取某个工程下的焊口点口批编号(自动生成)
        /// PointBatchCode (管线/单线图号-检测方法-比例-序号4位，例如：13345-RT-50%-0001.焊接工艺)
        /// </summary>
        /// <returns></returns>
        public static string GetNewPointBatchCode(string projectId, string pipeCode, string detectionTypeCode, string detectionRateCode)
        {
            // strPrefix stays null when all three codes are empty. Each non-empty code is added
            // followed by "-", so pipe "P1", type "RT" and an empty rate give "P1-RT-".
            string strPrefix = null;
            if (!string.IsNullOrEmpty(pipeCode))
            {
                strPrefix = pipeCode + "-";
            }
            if (!string.IsNullOrEmpty(detectionTypeCode))
            {
                strPrefix = strPrefix + detectionTypeCode + "-";
            }
            if (!string.IsNullOrEmpty(detectionRateCode))
            {
                strPrefix = strPrefix + detectionRateCode + "-";
            }
            // The table name, column name, project and prefix are passed to the stored procedure
            // SpGetThreeNumber through SQLHelper, and the string it returns is the new code.
            return SQLHelper.RunProcNewId("SpGetThreeNumber", "Batch_PointBatch", "PointBatchCode", projectId, strPrefix);
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="pointBatchId"></param>
        public static void UpdatePointBatch(string pointBatchId, DateTime? endDate)
        {
            Model.HJGLDB db = Funs.DB;
            var q = db.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == pointBatchId);
            if (q != null)
            {
                // Only EndDate changes. A non-null date makes IsPointBatchClose return true, and
                // passing null makes that test false again.
                q.EndDate = endDate;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 延期
        /// </summary>
        /// <param name="pointBatchId"></param>
        public static void UpdatePointBatchClearDate(string pointBatchId, DateTime? clearDate)
        {
            Model.HJGLDB db = Funs.DB;
            var q = db.Batch_PointBatch.FirstOrDefault(e => e.PointBatchId == pointBatchId);
            if (q != null)
            {
                // Only ClearDate changes, so EndDate and the closed state stay as they are.
                q.ClearDate = clearDate;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 是否显示返修按钮
        /// </summary>
        /// <param name="pointBatchId"></param>
        /// <returns></returns>
        public static bool GetIsShowPointRepairByPointBatchId(string pointBatchId)
        {
            // True when some item of the batch has a PointDate, no CutDate and IsCheckRepair true.
            // This is the same test as
            // Batch_PointBatchItemService.GetIsShowPointRepairByPointBatchId.
            Model.Batch_PointBatchItem q = Funs.DB.Batch_PointBatchItem.FirstOrDefault(x => x.PointBatchId == pointBatchId && x.CutDate == null && x.PointDate != null && x.IsCheckRepair != null && x.IsCheckRepair == true);
            if (q != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否点口单项撤销
        /// </summary>
        /// <param name="pointBatchItemId"></param>
        /// <returns></returns>
        public static bool GetIsShowCancellation(string pointBatchItemId,string pointState)
        {
            Model.HJGLDB db = Funs.DB;
            bool isJudge = false;
            // The item qualifies only if IsCheckRepair is null or false, and either its PointState
            // equals the given state or it has a CutDate. Otherwise the result stays false.
            var pip = Funs.DB.Batch_PointBatchItem.FirstOrDefault(x => x.PointBatchItemId == pointBatchItemId && (x.IsCheckRepair == null || x.IsCheckRepair == false) && (x.PointState == pointState || x.CutDate != null));
            if (pip != null)
            {
                var trust = db.Batch_BatchTrustItem.Where(p => p.PointBatchItemId == pointBatchItemId);
                // With exactly one trust item for the point item, cancelling is allowed only if no
                // Batch_NDEItem refers to that trust item.
                if (trust.Count() == 1)
                {
                    if (db.Batch_NDEItem.FirstOrDefault(x => x.TrustBatchItemId == trust.First().TrustBatchItemId) == null)
                    {
                        isJudge = true;
                    }
                }
                // With no trust item the answer is true. With two or more, neither branch runs and
                // the result stays false.
                if (trust.Count() == 0)
                {
                    isJudge = true;
                }
            }

            return isJudge;
        }
        /// <summary>
        /// 是否可生成专项报告
        /// </summary>
        /// <param name="pointBatchItemId"></param>
        /// <returns></returns>
        public static bool GetIsGenerateTrust(string pointBatchItemId)
        {
            bool b = true;
            // Only the first trust item found for the point item is examined. Without one, the
            // result is true.
            var trustBatchItem = Funs.DB.Batch_BatchTrustItem.FirstOrDefault(x => x.PointBatchItemId == pointBatchItemId);
            if(trustBatchItem!=null)
            {
                // A Batch_NDEItem on that trust item with CheckResult "1" turns the result false.
                // A missing item or any other value keeps it true.
                var nDEItem = Funs.DB.Batch_NDEItem.FirstOrDefault(x => x.TrustBatchItemId == trustBatchItem.TrustBatchItemId && x.CheckResult == "1");
                if(nDEItem!=null)
                {
                    b = false;
                }
            }

            return b;
        }
        #region 穿插批量口
        /// <summary>
        ///验证是否已关闭
        /// </summary>
        /// <param name="pointBatchId"></param>
        /// <returns></returns>
        public static bool IsPointBatchClose(string pointBatchId)
        {
            Boolean IsPointBatchClose = false;
            // A batch counts as closed exactly when its EndDate is set.
            if (Funs.DB.Batch_PointBatch.FirstOrDefault(x => x.PointBatchId == pointBatchId).EndDate != null)
            {
                IsPointBatchClose = true;
            }
            else
            {
                IsPointBatchClose = false;
            }
            return IsPointBatchClose;
        }

        /// <summary>
        /// 处理返修焊口编号
        /// </summary>
        /// <param name="WeldJointId"></param>
        public static void UpdateNewRepairJointNo(string WeldJointId)
        {
            Model.HJGLDB db = Funs.DB;
            var pipeWeldJoint = db.Pipeline_WeldJoint.FirstOrDefault(x => x.WeldJointId == WeldJointId);
            if(pipeWeldJoint != null)
            {
                string weldJointCode = pipeWeldJoint.WeldJointCode;
                string newCode = weldJointCode;
                string firstCode = weldJointCode;
                string lastCode = string.Empty;
                int len = weldJointCode.Length;
                // The "R" suffix is looked for in the last two characters, or before a number of
                // two or more digits. For example, "W12R1" becomes "W12R2", "W1R10" becomes
                // "W1R11", and "W12" becomes "W12R1". Codes of two characters or fewer always get
                // "R1" appended.
                if (len > 2)
                {
                    // cut splits the code into a fixed head, firstCode, and the suffix newCode
                    // that is rewritten. See RepairSuffixStart.
                    int cut = RepairSuffixStart(weldJointCode);
                    newCode = weldJointCode.Substring(cut);
                    firstCode = weldJointCode.Substring(0, cut);
                    int a = newCode.LastIndexOf("R");
                    if (a >= 0)
                    {
                        string charCode = string.Empty;
                        // charCode keeps the suffix up to and including its last R, and intCode
                        // keeps what follows. For "W1R" the cut is 1, the suffix is "1R", intCode
                        // is empty, and the result is "W1R1".
                        charCode = newCode.Substring(0, a + 1);
                        string intCode = newCode.Substring(a + 1);
                        if (!string.IsNullOrEmpty(intCode))
                        {
                            // Convert.ToInt32 drops leading zeros, so "W1R09" is cut at 2 and
                            // becomes "W1R10".
                            intCode = (Convert.ToInt32(intCode) + 1).ToString();
                        }
                        else
                        {
                            intCode = "1";
                        }
                        lastCode = firstCode + charCode + intCode;
                    }
                    else
                    {
                        lastCode = weldJointCode + "R1";
                    }
                }
                else
                {
                    lastCode = weldJointCode + "R1";
                }

                // The new code replaces the old one directly. Unlike UpdateNewKuoOrCutJointNo, the
                // previous code is not kept in OldWeldJointCode.
                pipeWeldJoint.WeldJointCode = lastCode;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 返修后缀起始位置：末两位，或 R 后两位以上数字时从该 R 起
        /// </summary>
        private static int RepairSuffixStart(string weldJointCode)
        {
            int len = weldJointCode.Length;
            int r = weldJointCode.LastIndexOf("R");
            // Returns the index of the last R when that R is past the first character, at least
            // two characters follow it, and all of them are digits. Otherwise it returns len - 2,
            // the start of the last two characters. For "W1R10" this gives 2, and for "W12R1" it
            // gives 3 because only one digit follows the R. Callers check len > 2 first, so len -
            // 2 is at least 1.
            return r > 0 && r < len - 2 && weldJointCode.Substring(r + 1).All(char.IsDigit) ? r : len - 2;
        }

        /// <summary>
        /// 取消返修，处理返修焊口编号
        /// </summary>
        /// <param name="WeldJointId"></param>
        public static void CancelRepairJointNo(string WeldJointId)
        {
            Model.HJGLDB db = Funs.DB;
            var pipeWeldJoint = db.Pipeline_WeldJoint.FirstOrDefault(x => x.WeldJointId == WeldJointId);
            if (pipeWeldJoint != null)
            {
                string weldJointCode = pipeWeldJoint.WeldJointCode;
                string newCode = weldJointCode;
                string firstCode = weldJointCode;
                string lastCode = weldJointCode;
                int len = weldJointCode.Length;
                if (len > 2)
                {
                    int cut = RepairSuffixStart(weldJointCode);
                    newCode = weldJointCode.Substring(cut);
                    firstCode = weldJointCode.Substring(0, cut);
                    int a = newCode.LastIndexOf("R");
                    if (a >= 0)
                    {
                        string charCode = string.Empty;
                        charCode = newCode.Substring(0, a + 1);
                        string intCode = newCode.Substring(a + 1);
                        // A number above 1 is lowered by one, so "W12R2" gives "W12R1" and "W1R10"
                        // gives "W1R9".
                        if (!string.IsNullOrEmpty(intCode) && Convert.ToInt32(intCode) > 1)
                        {
                            intCode = (Convert.ToInt32(intCode) - 1).ToString();
                            lastCode = firstCode + charCode + intCode;
                        }
                        else
                        {
                            // A number of 1, or no number, drops the R and everything after it but
                            // keeps the suffix characters before the R. "W12R1" gives "W12", and
                            // "W1R", with suffix "1R", gives "W1".
                            lastCode = firstCode + charCode.Substring(0, a);
                        }
                    }                    
                }               
                // A code of length 2 or less, or one with no R suffix, is kept.
                pipeWeldJoint.WeldJointCode = lastCode;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 处理扩透或割除后焊口编号
        /// </summary>
        /// <param name="pointBatchItemId"></param>
        /// <param name="value"></param>
        public static void UpdateNewKuoOrCutJointNo(string pointBatchItemId,string value)
        {
            Model.HJGLDB db = Funs.DB;
            var batchItem = db.Batch_PointBatchItem.FirstOrDefault(x => x.PointBatchItemId == pointBatchItemId);
            // The weld joint is found through the point item's WeldJointId, so the point item must
            // exist.
            var pipeWeldJoint = db.Pipeline_WeldJoint.FirstOrDefault(x => x.WeldJointId == batchItem.WeldJointId);
            if (pipeWeldJoint != null)
            {
                // The current code is saved for CancellationJointNo. A second call before
                // cancelling overwrites it, so only the latest change can be undone.
                pipeWeldJoint.OldWeldJointCode = pipeWeldJoint.WeldJointCode;
                string weldJointCode = pipeWeldJoint.WeldJointCode;
                // value is appended as given, so "W12" with value "X" becomes "W12X".
                pipeWeldJoint.WeldJointCode = weldJointCode + value;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 撤销扩透或割除后焊口编号
        /// </summary>
        /// <param name="WeldJointId"></param>
        public static void CancellationJointNo(string WeldJointId)
        {
            Model.HJGLDB db = Funs.DB;
            var pipeWeldJoint = db.Pipeline_WeldJoint.FirstOrDefault(x => x.WeldJointId == WeldJointId);
            // Nothing is restored unless a saved code exists. Clearing OldWeldJointCode afterwards
            // makes a repeated call do nothing.
            if (pipeWeldJoint != null && !string.IsNullOrEmpty(pipeWeldJoint.OldWeldJointCode))
            {
                pipeWeldJoint.WeldJointCode = pipeWeldJoint.OldWeldJointCode;
                pipeWeldJoint.OldWeldJointCode = null;
                db.SubmitChanges();
            }
        }
        #endregion
    }
}
