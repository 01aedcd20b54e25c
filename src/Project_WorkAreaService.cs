/*
 * Manages work areas. Each work area belongs to a project and an installation and is tied to a
 * participating unit and a supervising unit. Lookups return null for unknown ids, add builds a new
 * entity from the argument, and update and delete load the stored row first and submit only when
 * it exists. GetProject_WorkAreaLists reads a project's work areas and narrows them by any
 * non-empty filter. InitWorkAreaDropDownList binds that result to a FineUIPro drop-down that shows
 * work area codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace BLL
{
    /// <summary>
    /// 项目区间
    /// </summary>
    public static class Project_WorkAreaService
    {
        /// <summary>
        /// 根据 Project_WorkArea 主键查找对应的 Project_WorkArea 对象
        /// </summary>
        /// <param name="strWorkAreaId"> Project_WorkArea 主键</param>
        /// <returns> Project_WorkArea 对象</returns>
        public static Model.Project_WorkArea GetProject_WorkAreaByWorkAreaId(string strWorkAreaId)
        {
            // Returns null when no work area has this id.
            return Funs.DB.Project_WorkArea.FirstOrDefault(e => e.WorkAreaId == strWorkAreaId);
        }
        
        /// <summary>
        ///  添加 Project_WorkArea
        /// </summary>
        /// <param name="setWorkArea">添加项</param>
        public static void AddProject_WorkArea(Model.Project_WorkArea setWorkArea)
        {
            // Only these nine fields reach the database. The caller must supply WorkAreaId, and
            // ProjectId and InstallationId tie the row to its project and installation.
            Model.Project_WorkArea newWorkArea = new Model.Project_WorkArea
            {
                WorkAreaId = setWorkArea.WorkAreaId,
                ProjectId = setWorkArea.ProjectId,
                InstallationId = setWorkArea.InstallationId,
                WorkAreaCode = setWorkArea.WorkAreaCode,
                WorkAreaName = setWorkArea.WorkAreaName,
                EnWorkAreaName = setWorkArea.EnWorkAreaName,
                UnitId = setWorkArea.UnitId,
                SupervisorUnitId = setWorkArea.SupervisorUnitId,
                Remark = setWorkArea.Remark
            };

            Model.HJGLDB db = Funs.DB;
            db.Project_WorkArea.InsertOnSubmit(newWorkArea);
            db.SubmitChanges();
        }

        /// <summary>
        /// 更改 Project_WorkArea 信息
        /// </summary>
        /// <param name="updateWorkArea">跟新项</param>
        public static void UpdateProject_WorkArea(Model.Project_WorkArea updateWorkArea)
        {
            Model.HJGLDB db = Funs.DB;
            // ProjectId is never changed here, but InstallationId, UnitId and SupervisorUnitId can
            // move a work area to another installation or unit. An unknown id does nothing.
            Model.Project_WorkArea newWorkArea = db.Project_WorkArea.FirstOrDefault(e => e.WorkAreaId == updateWorkArea.WorkAreaId);
            if (newWorkArea != null)
            {
                newWorkArea.WorkAreaCode = updateWorkArea.WorkAreaCode;
                newWorkArea.WorkAreaName = updateWorkArea.WorkAreaName;
                newWorkArea.EnWorkAreaName = updateWorkArea.EnWorkAreaName;
                newWorkArea.InstallationId = updateWorkArea.InstallationId;
                newWorkArea.UnitId = updateWorkArea.UnitId;
                newWorkArea.SupervisorUnitId = updateWorkArea.SupervisorUnitId;
                newWorkArea.Remark = updateWorkArea.Remark;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据 Project_WorkArea 主键删除对应的 Project_WorkArea
        /// </summary>
        /// <param name="strWorkAreaId"> Project_WorkArea 主键</param>
        public static void DeleteProject_WorkAreaByWorkAreaId(string strWorkAreaId)
        {
            Model.HJGLDB db = Funs.DB;
            // Unknown ids are ignored and nothing is submitted.
            Model.Project_WorkArea WorkArea = db.Project_WorkArea.FirstOrDefault(e => e.WorkAreaId == strWorkAreaId);
            if (WorkArea != null)
            {
                db.Project_WorkArea.DeleteOnSubmit(WorkArea);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据装置 主键删除对应的 Project_WorkArea
        /// </summary>
        /// <param name="strInstallationId">装置 主键</param>
        public static void DeleteProject_WorkAreaByProjectId(string strInstallationId)
        {
            Model.HJGLDB db = Funs.DB;
            // Rows are matched on InstallationId, so every work area of the given installation is
            // deleted. When none exist, nothing is submitted.
            var WorkArea = db.Project_WorkArea.Where(x => x.InstallationId == strInstallationId);
            if (WorkArea.Count() > 0)
            {
                db.Project_WorkArea.DeleteAllOnSubmit(WorkArea);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 获取 Project_WorkArea 列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Project_WorkArea> GetProject_WorkAreaLists(String strProjectId, String strInstallationId, string strUnitId, string strSupervisorUnitId)
        {
            // The project's rows are fetched once, sorted by WorkAreaCode. The remaining filters
            // then run in memory and keep that order.
            var q = Funs.DB.Project_WorkArea.Where(x => x.ProjectId == strProjectId).OrderBy(x => x.WorkAreaCode).ToList();
            // Each filter applies only when its argument is non-empty, and the filters combine
            // with AND. Example: installation "I1", an empty unit and supervisor "S2" keep the
            // rows with InstallationId "I1" and SupervisorUnitId "S2", whatever their UnitId.
            if (!string.IsNullOrEmpty(strInstallationId))
            {
                q = q.Where(x => x.InstallationId == strInstallationId).ToList();
            }
            if (!string.IsNullOrEmpty(strUnitId))
            {
                q = q.Where(x => x.UnitId == strUnitId).ToList();
            }
            if (!string.IsNullOrEmpty(strSupervisorUnitId))
            {
                q = q.Where(x => x.SupervisorUnitId == strSupervisorUnitId).ToList();
            }
            return q;
        }
        #region 绑定下拉列表
        /// <summary>
        ///  绑定装置的作业区间
        /// </summary>
        /// <param name="dropName">下拉列表名</param>
        /// <param name="isShowPlease">显示【请选择】项</param>
        /// <param name="strProjectId">项目Id</param>
        /// <param name="strInstallationId">装置Id</param>
        /// <param name="strUnitId">参建单位</param>
        /// <param name="strSupervisorUnitId">监理单位</param>
        /// <param name="itemText">【请选择】项的文本</param>
        public static void InitWorkAreaDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, String strProjectId, String strInstallationId, string strUnitId, string strSupervisorUnitId, string itemText)
        {
            dropName.DataValueField = "WorkAreaId";
            // The list shows WorkAreaCode, not WorkAreaName, while the posted value is WorkAreaId.
            dropName.DataTextField = "WorkAreaCode";
            dropName.DataSource = GetProject_WorkAreaLists(strProjectId, strInstallationId, strUnitId, strSupervisorUnitId);
            dropName.DataBind();
            
            // Unlike the installation drop-downs, no item is preselected when the prompt is turned
            // off.
            if (isShowPlease)
            {
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }
        #endregion
    }
}
