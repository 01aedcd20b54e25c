/*
 * Maintains the links between welders and projects in Welder_ProjectWelder; each link holds
 * welder, project, unit and team group ids. Single-row update and delete find the row by its id
 * and do nothing if it is missing. The bulk delete joins to Welder_Welder and picks links by the
 * welder record's unit, not by the unit stored on the link. The dropdown binder works the other
 * way, listing the welder records linked to a given project.
 */
using Model;
using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

namespace BLL
{
    /// <summary>
    /// 焊工信息表
    /// </summary>
    public static class Welder_ProjectWelderService
    {
        /// <summary>
        /// 根据焊工信息Id查询焊工信息表
        /// </summary>
        /// <param name="projectWelderId"></param>
        /// <returns></returns>
        public static Model.Welder_ProjectWelder GetProjectWelderById(string projectWelderId)
        {
            // Returns null when no link has this id.
            return Funs.DB.Welder_ProjectWelder.FirstOrDefault(e => e.ProjectWelderId == projectWelderId);
        }

        /// <summary>
        /// 增加焊工信息表
        /// </summary>
        /// <param name="projectWelder">焊工信息实体</param>
        public static void AddProjectWelder(Model.Welder_ProjectWelder projectWelder)
        {
            Model.HJGLDB db = Funs.DB;
            // Only these five fields are copied into a new entity. ProjectWelderId comes from the
            // caller and is not generated here.
            Model.Welder_ProjectWelder newProjectWelder = new Model.Welder_ProjectWelder
            {
                ProjectWelderId = projectWelder.ProjectWelderId,
                WelderId = projectWelder.WelderId,
                ProjectId = projectWelder.ProjectId,
                UnitId = projectWelder.UnitId,
                TeamGroupId = projectWelder.TeamGroupId,
            };

            db.Welder_ProjectWelder.InsertOnSubmit(newProjectWelder);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改焊工信息表
        /// </summary>
        /// <param name="projectWelder">焊工信息实体</param>
        public static void UpdateProjectWelder(Model.Welder_ProjectWelder projectWelder)
        {
            Model.HJGLDB db = Funs.DB;
            // A missing id leaves the table untouched without any error. ProjectWelderId itself is
            // never changed, and null values from the caller overwrite stored ones.
            Model.Welder_ProjectWelder newProjectWelder = db.Welder_ProjectWelder.FirstOrDefault(e => e.ProjectWelderId == projectWelder.ProjectWelderId);
            if (newProjectWelder != null)
            {
                newProjectWelder.WelderId = projectWelder.WelderId;
                newProjectWelder.ProjectId = projectWelder.ProjectId;
                newProjectWelder.UnitId = projectWelder.UnitId;
                newProjectWelder.TeamGroupId = projectWelder.TeamGroupId;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据Id删除焊工信息表
        /// </summary>
        /// <param name="projectWelderId">焊工信息Id</param>
        public static void DeleteProjectWelderById(string projectWelderId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Welder_ProjectWelder projectWelder = db.Welder_ProjectWelder.FirstOrDefault(e => e.ProjectWelderId == projectWelderId);
            if (projectWelder != null)
            {
                db.Welder_ProjectWelder.DeleteOnSubmit(projectWelder);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据项目Id和单位Id删除焊工信息表
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <param name="unitId">单位Id</param>
        public static void DeleteProjectWelderByProjectId(string projectId, string unitId)
        {
            // The unit filter reads y.UnitId from the welder record, so a link whose own UnitId
            // differs is still matched. The query is deferred: Count() runs it once, and
            // DeleteAllOnSubmit enumerates it again.
            var projectWelders = from x in Funs.DB.Welder_ProjectWelder
                                 join y in Funs.DB.Welder_Welder on x.WelderId equals y.WelderId
                                 where x.ProjectId == projectId && y.UnitId == unitId
                                 select x;
            if (projectWelders.Count() > 0)
            {
                Funs.DB.Welder_ProjectWelder.DeleteAllOnSubmit(projectWelders);
                Funs.DB.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据项目Id和焊工Id查询焊工信息表
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <param name="welderId">焊工Id</param>
        public static Model.Welder_ProjectWelder GetProjectWelderByProjectIdAndWelderId(string projectId, string welderId)
        {
            // The query has no ordering, so if the same welder is linked to the project more than
            // once, which row comes back is not fixed. Returns null when there is no link.
            return Funs.DB.Welder_ProjectWelder.Where(x => x.ProjectId == projectId && x.WelderId == welderId).FirstOrDefault();
        }

        /// <summary>
        /// 绑定下拉框
        /// </summary>
        /// <param name="dropName"></param>
        /// <param name="isShowPlease"></param>
        /// <param name="projectId"></param>
        /// <param name="itemText"></param>
        public static void InitProjectWelderDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string projectId, string itemText)
        {
            dropName.DataValueField = "WelderId";
            dropName.DataTextField = "WelderCode";
            // Binds the value to WelderId and the text to WelderCode. Because of the join, a
            // welder linked twice to the same project appears twice in the list.
            dropName.DataSource = (from x in Funs.DB.Welder_Welder
                                   join y in Funs.DB.Welder_ProjectWelder on x.WelderId equals y.WelderId
                                   where y.ProjectId == projectId
                                   select x).ToList();
            dropName.DataBind();
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
            else
            {
                // Without the prompt item, the first welder in the list is preselected.
                dropName.SelectedIndex = 0;
            }
        }
    }
}
