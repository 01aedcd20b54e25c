/*
 * Stores and reads inspection records. SaveCheckInfo adds a new Check_CheckList row.
 * UpdateReCheckInfo later fills in the re-check fields of a row found by CheckId, so a record has
 * to be saved before its re-check can be stored. GetCheckList and GetCheckInfo read from
 * View_Check_CheckList, which also supplies CheckName and ReCheckName, and copy each row into a
 * CheckItem. Each method opens and disposes its own HJGLDB context, so calls share no state.
 */
using System.Collections.Generic;
using System.Linq;
using Model;

namespace BLL
{
    public static class APICheckService
    {
        /// <summary>
        /// 保存检查记录
        /// </summary>        
        public static void SaveCheckInfo(Model.CheckItem addItem)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // CheckId always comes from Funs.GetNewID, and any CheckId on addItem is ignored.
                // The method returns void, so the caller never gets the new id back. The re-check
                // fields stay unset here until UpdateReCheckInfo fills them.
                Model.Check_CheckList newCheckList = new Model.Check_CheckList
                {
                    CheckId = Funs.GetNewID(),
                    ProjectArea = addItem.ProjectArea,                   
                    CheckArea = addItem.CheckArea,
                    Checker = addItem.Checker,
                    CheckDate = addItem.CheckDate,
                    CheckDef = addItem.CheckDef,
                    IsPass = addItem.IsPass,
                    CheckUrl = addItem.CheckUrl,
                    Flag = addItem.Flag,
                };
                // InsertOnSubmit only queues the row. Nothing reaches the database until
                // SubmitChanges runs on the next line.
                db.Check_CheckList.InsertOnSubmit(newCheckList);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 保存整改情况
        /// </summary>        
        public static void UpdateReCheckInfo(Model.CheckItem checkItem)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // If no row has this CheckId, the method does nothing and raises no error, so the
                // caller cannot tell whether an update happened.
                Model.Check_CheckList newCheckList = db.Check_CheckList.FirstOrDefault(e => e.CheckId == checkItem.CheckId);             
                if (newCheckList != null)
                {
                    // Only the four re-check fields are overwritten, and the original inspection
                    // data stays as saved. A null in checkItem replaces any value already stored.
                    newCheckList.ReCheckDate = checkItem.ReCheckDate;
                    newCheckList.ReChecker = checkItem.ReChecker;
                    newCheckList.ReCheckResult = checkItem.ReCheckResult;
                    newCheckList.ReCheckUrl = checkItem.ReCheckUrl;
                    // The row was loaded through this same context, so the context tracks the
                    // changes and SubmitChanges writes them.
                    db.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// 按查工区获取检查记录
        /// </summary>        
        public static List<Model.CheckItem> GetCheckList(string projectArea)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // The filter matches ProjectArea exactly, so an area with no records returns an
                // empty list, not null.
                var list = from x in db.View_Check_CheckList
                           where x.ProjectArea == projectArea
                           select new Model.CheckItem
                           {
                               CheckId = x.CheckId,
                               ProjectArea = x.ProjectArea,
                               CheckArea = x.CheckArea,
                               Checker = x.Checker,
                               CheckName = x.CheckName,
                               CheckDate = x.CheckDate,
                               CheckDef = x.CheckDef,
                               IsPass = x.IsPass,
                               CheckUrl = x.CheckUrl,
                               ReCheckDate = x.ReCheckDate,
                               ReChecker = x.ReChecker,
                               ReCheckName = x.ReCheckName,
                               ReCheckResult = x.ReCheckResult,
                               ReCheckUrl = x.ReCheckUrl,
                               Flag = x.Flag
                           };
                // ToList runs the query while the context is still open. Returning the deferred
                // query would fail once the using block disposes the context.
                return list.ToList();
            }
        }

        /// <summary>
        /// 按ID获取检查记录
        /// </summary>       
        /// <returns></returns>
        public static Model.CheckItem GetCheckInfo(string checkId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                var list = from x in db.View_Check_CheckList
                           where x.CheckId == checkId
                           select new Model.CheckItem
                           {
                               CheckId = x.CheckId,
                               ProjectArea = x.ProjectArea,
                               CheckArea = x.CheckArea,
                               Checker = x.Checker,
                               CheckName = x.CheckName,
                               CheckDate = x.CheckDate,
                               CheckDef = x.CheckDef,
                               IsPass = x.IsPass,
                               CheckUrl = x.CheckUrl,
                               ReCheckDate = x.ReCheckDate,
                               ReChecker = x.ReChecker,
                               ReCheckName = x.ReCheckName,
                               ReCheckResult = x.ReCheckResult,
                               ReCheckUrl = x.ReCheckUrl,
                               Flag = x.Flag
                           };
                // Returns null when no record has this id. If several rows match, only the first
                // is returned.
                return list.FirstOrDefault();
            }
        }
    }
}
