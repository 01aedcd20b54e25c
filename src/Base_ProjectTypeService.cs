/*
 * Reads and maintains Base_ProjectType records through the LINQ context returned by Funs.DB, and
 * fills a FineUIPro drop-down with them. Lookup, update and delete all find a record by
 * ProjectTypeId, and the list and the drop-down share the same name-ordered query.
 */
using FineUIPro;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    public static class Base_ProjectTypeService
    {
        /// <summary>
        /// 获取单位投资类型信息
        /// </summary>
        /// <param name="projectTypeId">投资类型编码</param>
        /// <returns></returns>
        public static Model.Base_ProjectType GetProjectTypeByProjectTypeId(string projectTypeId)
        {
            // Returns null when no record has this id.
            return Funs.DB.Base_ProjectType.FirstOrDefault(e => e.ProjectTypeId == projectTypeId);
        }

        /// <summary>
        /// 增加单位投资类型
        /// </summary>
        /// <param name="projectType"></param>
        public static void AddProjectType(Model.Base_ProjectType projectType)
        {
            Model.HJGLDB db = Funs.DB;
            // A new entity is built, and only the id, name and remark are copied from the argument
            // before inserting.
            Model.Base_ProjectType newPrjectType = new Model.Base_ProjectType();
            newPrjectType.ProjectTypeId = projectType.ProjectTypeId;
            newPrjectType.ProjectTypeName = projectType.ProjectTypeName;
            newPrjectType.Remark = projectType.Remark;

            db.Base_ProjectType.InsertOnSubmit(newPrjectType);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改单位投资类型
        /// </summary>
        /// <param name="projectType"></param>
        public static void UpdateProjectType(Model.Base_ProjectType projectType)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Base_ProjectType newPrjectType = db.Base_ProjectType.FirstOrDefault(e => e.ProjectTypeId == projectType.ProjectTypeId);
            // An id with no matching record is ignored silently: nothing is inserted and nothing
            // is reported.
            if (newPrjectType != null)
            {
                newPrjectType.ProjectTypeName = projectType.ProjectTypeName;
                newPrjectType.Remark = projectType.Remark;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 删除单位投资类型
        /// </summary>
        /// <param name="projectTypeId"></param>
        public static void DeleteProjectTypeById(string projectTypeId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Base_ProjectType projectType = db.Base_ProjectType.FirstOrDefault(e => e.ProjectTypeId == projectTypeId);
            // Deleting an unknown id does nothing.
            if (projectType != null)
            {
                db.Base_ProjectType.DeleteOnSubmit(projectType);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 获取单位投资类型列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Base_ProjectType> GetProjectTypeList()
        {
            // The ordering by ProjectTypeName also sets the order of the drop-down items.
            return (from x in Funs.DB.Base_ProjectType orderby x.ProjectTypeName select x).ToList();
        }

        /// <summary>
        /// 绑定下拉选择项
        /// </summary>
        /// <param name="dropName">下拉选择框</param>
        /// <param name="isShowPlease">是否显示请选择项</param>
        /// <param name="itemText">自定义选择项</param>
        public static void InitProjectTypeDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string itemText)
        {
            dropName.DataValueField = "ProjectTypeId";
            dropName.DataTextField = "ProjectTypeName";
            // DataBind must follow the field and source settings. The optional prompt item is
            // added only after binding, through Funs.FineUIPleaseSelect with itemText.
            dropName.DataSource = GetProjectTypeList();
            dropName.DataBind();
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }
    }
}
