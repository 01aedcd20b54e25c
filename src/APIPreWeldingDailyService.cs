/*
 * Records pre-welding work for weld joints. Each WeldJointItem becomes one new
 * Pipeline_PreWeldingDaily row with a freshly generated id. There is one overload for a single
 * item and one for a batch, and both copy the same fields. Once written, these rows make
 * APIBaseInfoService.getWeldJointList leave those joints out of its list.
 */
using System.Collections.Generic;
using System.Web;
using Model;

namespace BLL
{
    public static class APIPreWeldingDailyService
    {
        /// <summary>
        /// 保存预制焊接工作信息
        /// </summary>
        /// <param name="addItem"></param>
        public static void SavePreWeldingDaily(WeldJointItem addItem)
        {
            using(HJGLDB db=new HJGLDB(Funs.ConnString))
            {
                // No existing row is checked, so saving the same joint twice creates two records.
                Pipeline_PreWeldingDaily newItem = new Pipeline_PreWeldingDaily
                {
                    PreWeldingDailyId = Funs.GetNewID(),
                    ProjectId = addItem.ProjectId,
                    InstallationId = addItem.InstallationId,
                    UnitId = addItem.UnitId,
                    WeldJointId = addItem.WeldJointId,
                    WeldingDate = addItem.WeldingDate,
                    BackingWelderId=addItem.BackingWelderId,
                    CoverWelderId=addItem.CoverWelderId,
                    AttachUrl = addItem.AttachUrl
                };
                db.Pipeline_PreWeldingDaily.InsertOnSubmit(newItem);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 保存预制焊接工作信息
        /// </summary>
        /// <param name="addList"></param>
        public static void SavePreWeldingDaily(List<WeldJointItem> addList)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // An empty list inserts nothing; SubmitChanges then has no pending changes.
                foreach (var addItem in addList)
                {
                    Pipeline_PreWeldingDaily newItem = new Pipeline_PreWeldingDaily
                    {
                        PreWeldingDailyId = Funs.GetNewID(),
                        ProjectId = addItem.ProjectId,
                        InstallationId = addItem.InstallationId,
                        UnitId = addItem.UnitId,
                        WeldJointId = addItem.WeldJointId,
                        WeldingDate = addItem.WeldingDate,
                        BackingWelderId=addItem.BackingWelderId,
                        CoverWelderId=addItem.CoverWelderId,
                        AttachUrl = addItem.AttachUrl
                    };
                    db.Pipeline_PreWeldingDaily.InsertOnSubmit(newItem);
                }
                // One SubmitChanges for the whole batch, after every row has been queued.
                db.SubmitChanges();
            }
        }
    }
}
