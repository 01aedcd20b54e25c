/*
 * Manages installation records that belong to a project, and the lists that feed FineUIPro
 * drop-downs. Single lookups return null, or an empty name, when the id is unknown. Add copies
 * selected fields into a new entity, while update and delete load the stored row first and submit
 * only when it exists. GetInstallationList finds the installations of a project in which a given
 * unit has at least one work area, joining through Project_WorkArea. The two
 * InitInstallationDropDownList overloads bind either that list or all installations of the
 * project.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Web;

namespace BLL
{
    /// <summary>
    /// 装置
    /// </summary>
    public static class Project_InstallationService
    {
        /// <summary>
        /// 根据 Installation主键查找对应的Installation对象
        /// </summary>
        /// <param name="strInstallationId">Installation主键</param>
        /// <returns>Installation对象</returns>
        public static Model.Project_Installation GetProject_InstallationByInstallationId(string strInstallationId)
        {
            // Returns null when no installation has this id.
            return Funs.DB.Project_Installation.FirstOrDefault(e => e.InstallationId == strInstallationId);
        }

        /// <summary>
        /// 根据 Installation主键查找对应的Installation name
        /// </summary>
        /// <param name="strInstallationId"></param>
        /// <returns></returns>
        public static string GetProject_InstallationNameByInstallationId(string strInstallationId)
        {
            // Defaults to an empty string, so an unknown id gives "" rather than null.
            string installationName = string.Empty;
            Model.Project_Installation Installation = Funs.DB.Project_Installation.FirstOrDefault(e => e.InstallationId == strInstallationId);
            if (Installation != null)
            {
                installationName = Installation.InstallationName;
            }
            return installationName;
        }

        /// <summary>
        /// 添加 Installation信息
        /// </summary>
        /// <param name="setInstallation">添加项</param>
        public static void AddProject_Installation(Model.Project_Installation setInstallation)
        {
            // A new entity is built from the argument, so only these six fields reach the
            // database. Any other property set on the argument is dropped, and the caller must
            // supply InstallationId.
            Model.Project_Installation newInstallation = new Model.Project_Installation
            {
                InstallationId = setInstallation.InstallationId,
                ProjectId = setInstallation.ProjectId,
                InstallationCode = setInstallation.InstallationCode,
                InstallationName = setInstallation.InstallationName,
                SupervisorUnitId = setInstallation.SupervisorUnitId,
                Remark = setInstallation.Remark,
            };

            Model.HJGLDB db = Funs.DB;
            db.Project_Installation.InsertOnSubmit(newInstallation);
            db.SubmitChanges();
        }

        /// <summary>
        /// 更改 Installation信息
        /// </summary>
        /// <param name="updateInstallation">跟新项</param>
        public static void UpdateProject_Installation(Model.Project_Installation updateInstallation)
        {
            Model.HJGLDB db = Funs.DB;
            // ProjectId is not copied, so an installation stays in its project. An unknown id does
            // nothing and raises no error.
            Model.Project_Installation newInstallation = db.Project_Installation.FirstOrDefault(e => e.InstallationId == updateInstallation.InstallationId);
            if (newInstallation != null)
            {
                newInstallation.InstallationCode = updateInstallation.InstallationCode;
                newInstallation.InstallationName = updateInstallation.InstallationName;
                newInstallation.SupervisorUnitId = updateInstallation.SupervisorUnitId;
                newInstallation.Remark = updateInstallation.Remark;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据 Installation主键删除对应的Installation
        /// </summary>
        /// <param name="strInstallationId">Installation主键</param>
        public static void DeleteProject_InstallationByInstallationId(string strInstallationId)
        {
            Model.HJGLDB db = Funs.DB;
            // The row is removed only when found; for an unknown id nothing is submitted.
            Model.Project_Installation Installation = db.Project_Installation.FirstOrDefault(e => e.InstallationId == strInstallationId);
            if (Installation != null)
            {
                db.Project_Installation.DeleteOnSubmit(Installation);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据项目 主键删除对应的Installation
        /// </summary>
        /// <param name="strProjectId">项目 主键</param>
        public static void DeleteProject_InstallationByProjectId(string strProjectId)
        {
            Model.HJGLDB db = Funs.DB;
            // The query is not run here. Count() sends one query and DeleteAllOnSubmit enumerates
            // it again, and both read the rows of this project. With no rows, nothing is
            // submitted.
            var installations = db.Project_Installation.Where(x => x.ProjectId == strProjectId);
            if (installations.Count() > 0)
            {
                db.Project_Installation.DeleteAllOnSubmit(installations);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 获取Installation列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Project_Installation> GetProject_InstallationListByProjectId(string strProjectId)
        {
            // Sorted by InstallationCode, which becomes the order the drop-down shows.
            return Funs.DB.Project_Installation.Where(x => x.ProjectId == strProjectId).OrderBy(x => x.InstallationCode).ToList();
        }
        /// <summary>
        /// 获取所有装置
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        public static List<Model.Project_Installation> GetInstallationList(string projectId, string unitId)
        {
            // The join yields one row per matching work area, which is why Distinct is needed.
            // Example: an installation with three work areas of this unit would otherwise appear
            // three times; after Distinct it appears once, and the list is then sorted by
            // InstallationCode. Installations where the unit has no work area are left out.
            var installationList = (from x in Funs.DB.Project_Installation
                                    join y in Funs.DB.Project_WorkArea on x.InstallationId equals y.InstallationId
                                    where x.ProjectId == projectId && y.UnitId == unitId
                                    select x).Distinct().OrderBy(x => x.InstallationCode).ToList();
            return installationList;
        }

        #region 下拉列表
        /// <summary>
        /// 初始化装置下拉列表
        /// </summary>
        /// <param name="dropName">下拉列表控件名</param>
        /// <param name="isShowPlease">是否显示】请选择项</param>
        /// <param name="projectId">项目Id</param>
        /// <param name="unitId">参建单位</param>
        /// <param name="itemText">请选择项显示文本</param>
        /// <returns></returns>
        public static void InitInstallationDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string projectId, string unitId, string itemText)
        {
            dropName.DataValueField = "InstallationId";
            dropName.DataTextField = "InstallationName";
            // Only installations in which unitId has a work area are offered, with InstallationId
            // as the value and InstallationName as the text.
            dropName.DataSource = GetInstallationList(projectId, unitId);
            dropName.DataBind();
            if (isShowPlease)
            {
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
            else
            {
                // Without the prompt item, the first installation is preselected instead of
                // leaving no item chosen.
                dropName.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 初始化装置下拉列表
        /// </summary>
        /// <param name="dropName">下拉列表控件名</param>
        /// <param name="isShowPlease">是否显示】请选择项</param>
        /// <param name="strProjectId">项目Id</param>
        /// <param name="itemText">请选择项显示文本</param>
        /// <returns></returns>
        public static void InitInstallationDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string strProjectId, string itemText)
        {
            dropName.DataValueField = "InstallationId";
            dropName.DataTextField = "InstallationName";
            // This overload ignores units and lists every installation of the project.
            dropName.DataSource = Project_InstallationService.GetProject_InstallationListByProjectId(strProjectId);
            dropName.DataBind();
            if (isShowPlease)
            {
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
            else
            {
                dropName.SelectedIndex = 0;
            }
        }
        #endregion
    }
}
