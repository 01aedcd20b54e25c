/*
 * Stores per-project settings in Sys_Set, where a row is identified by SetId together with
 * ProjectId, so one SetId can hold a different value in each project. Reads, inserts and updates
 * each take the context from Funs.DB, and each write commits immediately.
 */
using System.Linq;
using System.Web;
using BLL;
using Model;

namespace BLL
{
    public static class Sys_SetService
    {
        /// <summary>
        /// 根据ID查询Set
        /// </summary>
        /// <param name="setId">Set编号</param>
        /// <param name="projectId"></param>
        /// <returns>Set</returns>
        public static Model.Sys_Set GetSetById(string setId,string projectId)
        {
            // Both SetId and ProjectId must match; null is returned when the project has no such
            // setting.
            return Funs.DB.Sys_Set.Where(x => x.SetId == setId && x.ProjectId==projectId).FirstOrDefault();
        }

        /// <summary>
        /// 增加一条Set档案数据
        /// </summary>
        /// <param name="set">Set实体</param>
        public static void AddSet(Sys_Set set)
        {
            Model.HJGLDB db = Funs.DB;
            // No key is generated here, so the caller supplies SetId and ProjectId.
            Model.Sys_Set newSet = new Model.Sys_Set
            {
                SetId = set.SetId,
                ProjectId = set.ProjectId,
                SetName = set.SetName,
                IsAuto = set.IsAuto,
                SetValue = set.SetValue
            };

            db.Sys_Set.InsertOnSubmit(newSet);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改Set档案数据
        /// </summary>
        /// <param name="set">Set实体</param>
        public static void UpdateSet(Sys_Set set)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Sys_Set Set = db.Sys_Set.FirstOrDefault(e => e.SetId == set.SetId && e.ProjectId==set.ProjectId);

            // A missing setting is skipped without error or insert; callers wanting upsert
            // behaviour must call AddSet themselves.
            if (Set != null)
            {
                // SetName is not changed by an update.
                Set.IsAuto = set.IsAuto;
                Set.SetValue = set.SetValue;
   
                db.SubmitChanges();
            }
        }
    }
}
