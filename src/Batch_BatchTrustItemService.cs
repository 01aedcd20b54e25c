/*
 * Reads, adds, deletes and flags batch trust item rows through the Funs.DB LINQ to SQL context,
 * and maps a detection rate and pipe diameter to a film count. Adding and deleting also call
 * Batch_PointBatchItemService.UpdateTrustNum with +1 or -1, so a trust count kept there moves with
 * the rows here. The add saves its row before changing the count, while the delete changes the
 * count before saving the removal.
 */
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Model;

namespace BLL
{
    /// <summary>
    /// 工作令批量委托单明细
    /// </summary>
    public static class Batch_BatchTrustItemService
    {

        /// <summary>
        /// 根据批量委托明细Id获取信息
        /// </summary>
        /// <param name="trustBatchItemId"></param>
        /// <returns></returns>
        public static Model.Batch_BatchTrustItem GetBatchTrustItemById(string trustBatchItemId)
        {
            // Returns null when no row has this id.
            return Funs.DB.Batch_BatchTrustItem.FirstOrDefault(e => e.TrustBatchItemId == trustBatchItemId);
        }

        /// <summary>
        /// 根据批量操作Id获取信息
        /// </summary>
        /// <param name="trustBatchId"></param>
        /// <returns></returns>
        public static List<Model.Batch_BatchTrustItem> GetBatchTrustItemByTrustBatchId(string trustBatchId)
        {
            // Returns an empty list, not null, when the batch has no items.
            return Funs.DB.Batch_BatchTrustItem.Where(x => x.TrustBatchId == trustBatchId).ToList();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="batchTrustItem"></param>
        public static void AddBatchTrustItem(Model.Batch_BatchTrustItem batchTrustItem)
        {
            Model.HJGLDB db = Funs.DB;
            // Copies only the listed fields into a new entity, so IsCancelTrust is not taken from
            // the argument and keeps its default.
            Model.Batch_BatchTrustItem newBatchTrustItem = new Model.Batch_BatchTrustItem
            {
                TrustBatchItemId = batchTrustItem.TrustBatchItemId,
                TrustBatchId = batchTrustItem.TrustBatchId,
                PointBatchItemId = batchTrustItem.PointBatchItemId,
                RepairRecordId = batchTrustItem.RepairRecordId,
                WeldJointId = batchTrustItem.WeldJointId,
                CreateDate = batchTrustItem.CreateDate,
                RepairNum = batchTrustItem.RepairNum,
                FilmNum = batchTrustItem.FilmNum,
            };
            db.Batch_BatchTrustItem.InsertOnSubmit(newBatchTrustItem);
            db.SubmitChanges();
            // Runs only after SubmitChanges returns, so an insert that throws leaves the count
            // unchanged; it passes the trust item id and +1.
            Batch_PointBatchItemService.UpdateTrustNum(batchTrustItem.TrustBatchItemId, 1);
        }

        /// <summary>
        /// 获取检测单明细
        /// </summary>
        /// <param name="trustBatchId"></param>
        /// <returns></returns>
        public static List<Model.View_Batch_BatchTrustItem> GetViewBatchTrustItem(string trustBatchId)
        {
            return Funs.DB.View_Batch_BatchTrustItem.Where(x => x.TrustBatchId == trustBatchId && x.IsCancelTrust == string.Empty).ToList();
        }

        /// <summary>
        /// 根据批量委托明细Id删除批量委托明细
        /// </summary>
        /// <param name="trustBatchItemId"></param>
        public static void DeleteTrustItemByTrustBatchItemId(string trustBatchItemId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_BatchTrustItem trustItem = db.Batch_BatchTrustItem.FirstOrDefault(e => e.TrustBatchItemId == trustBatchItemId);
            // An unknown id is ignored with no exception and no count change.
            if (trustItem != null)
            {
                // The count is lowered before the delete is submitted, which mirrors the +1 in
                // AddBatchTrustItem.
                Batch_PointBatchItemService.UpdateTrustNum(trustBatchItemId, -1);
                db.Batch_BatchTrustItem.DeleteOnSubmit(trustItem);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据Id更新是否取消委托
        /// </summary>
        /// <param name="trustBatchItemId"></param>
        /// <param name="isCancelTrust"></param>
        public static void UpdatIsCancelTrust(string trustBatchItemId, bool? isCancelTrust)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Batch_BatchTrustItem trustItem = db.Batch_BatchTrustItem.FirstOrDefault(e => e.TrustBatchItemId == trustBatchItemId);
            if (trustItem != null)
            {
                // A null argument is stored as null, which clears the flag.
                trustItem.IsCancelTrust = isCancelTrust;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据检测比例、管径获取拍片数量  返回 null 代表日常中检
        /// </summary>
        /// <param name="detectionRateValue">检测比例</param>
        /// <param name="dia">管径</param>
        /// <returns></returns>
        public static int? GetFilmNumByRateAndDia(int? detectionRateValue, decimal? dia)
        {
            // This stays null, which the summary reads as routine inspection, in several cases: a
            // rate other than 5, 10 or 20; a null rate or diameter, because lifted comparisons
            // with null are false; or a diameter below 500 or at least 1800.
            int? filmNum = null;

            if (detectionRateValue == 5)
            {
                // Each band includes its lower bound and excludes its upper bound, so rate 5 with
                // dia 1600 gives 2, not 1.
                if (dia >= 500 && dia < 1600)
                {
                    filmNum = 1;
                }
                else if (dia >= 1600 && dia < 1800)
                {
                    filmNum = 2;
                }

            }
            else if (detectionRateValue == 10)
            {
                // For example, rate 10 with dia 900 falls in the 800 to 1600 band and gives 2
                // films.
                if (dia >= 500 && dia < 800)
                {
                    filmNum = 1;
                }
                else if (dia >= 800 && dia < 1600)
                {
                    filmNum = 2;
                }
                else if (dia >= 1600 && dia < 1800)
                {
                    filmNum = 3;
                }
            }
            else if (detectionRateValue == 20)
            {
                // At rate 20, each higher band adds one film, from 2 at 500 to 800 up to 5 at 1600
                // to 1800.
                if (dia >= 500 && dia < 800)
                {
                    filmNum = 2;
                }
                else if (dia >= 800 && dia < 1200)
                {
                    filmNum = 3;
                }
                else if (dia >= 1200 && dia < 1600)
                {
                    filmNum = 4;
                }
                else if (dia >= 1600 && dia < 1800)
                {
                    filmNum = 5;
                }
            }
            return filmNum;
        }
    }
}
