/*
 * Handles team groups in Welder_TeamGroup: lookup by id, insert, update, delete, a full ordered
 * list, and two ways of feeding dropdowns. Update and delete find the row by id and silently do
 * nothing if it is absent. The FineUI binder shows every team group, while GetAllTeamGroupList
 * narrows to one project and, optionally, one unit.
 */
using Model;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

namespace BLL
{
    /// <summary>
    /// 班组编码表
    /// </summary>
    public static class Welder_TeamGroupService
    {
        /// <summary>
        /// 根据Id查询班组编码表
        /// </summary>
        /// <param name="teamGroupId">班组编码Id</param>
        /// <returns>班组编码实体</returns>
        public static Model.Welder_TeamGroup GetTeamGroupById(string teamGroupId)
        {
            // Returns null when no team group has this id.
            return Funs.DB.Welder_TeamGroup.FirstOrDefault(e => e.TeamGroupId == teamGroupId);
        }

        /// <summary>
        /// 增加班组编码表
        /// </summary>
        /// <param name="teamGroup">班组编码实体</param>
        public static void AddTeamGroup(Model.Welder_TeamGroup teamGroup)
        {
            Model.HJGLDB db = Funs.DB;
            // Copies these seven fields into a new entity. TeamGroupId comes from the caller and
            // is not generated here.
            Model.Welder_TeamGroup newTeamGroup = new Model.Welder_TeamGroup
            {
                TeamGroupId = teamGroup.TeamGroupId,
                ProjectId = teamGroup.ProjectId,
                UnitId = teamGroup.UnitId,
                TeamGroupCode = teamGroup.TeamGroupCode,
                TeamGroupName = teamGroup.TeamGroupName,
                Monitor = teamGroup.Monitor,
                Remark = teamGroup.Remark,
            };

            db.Welder_TeamGroup.InsertOnSubmit(newTeamGroup);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改班组编码表
        /// </summary>
        /// <param name="teamGroup">班组编码实体</param>
        public static void UpdateTeamGroup(Model.Welder_TeamGroup teamGroup)
        {
            Model.HJGLDB db = Funs.DB;
            // A missing id makes this a no-op. Every editable field is overwritten, including with
            // null values, and TeamGroupId itself stays unchanged.
            Model.Welder_TeamGroup newTeamGroup = db.Welder_TeamGroup.FirstOrDefault(e => e.TeamGroupId == teamGroup.TeamGroupId);
            if (newTeamGroup != null)
            {
                newTeamGroup.ProjectId = teamGroup.ProjectId;
                newTeamGroup.UnitId = teamGroup.UnitId;
                newTeamGroup.TeamGroupCode = teamGroup.TeamGroupCode;
                newTeamGroup.TeamGroupName = teamGroup.TeamGroupName;
                newTeamGroup.Monitor = teamGroup.Monitor;
                newTeamGroup.Remark = teamGroup.Remark;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据Id删除班组编码表
        /// </summary>
        /// <param name="teamGroupId">班组编码Id</param>
        public static void DeleteTeamGroupById(string teamGroupId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Welder_TeamGroup teamGroup = db.Welder_TeamGroup.FirstOrDefault(e => e.TeamGroupId == teamGroupId);
            if (teamGroup != null)
            {
                db.Welder_TeamGroup.DeleteOnSubmit(teamGroup);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 获取班组编码表列表
        /// </summary>
        public static List<Model.Welder_TeamGroup> GetTeamGroupList()
        {
            // Returns groups from every project and unit, ordered by TeamGroupCode.
            return Funs.DB.Welder_TeamGroup.OrderBy(x => x.TeamGroupCode).ToList();
        }

        /// <summary>
        /// 绑定班组编码下拉框
        /// </summary>
        /// <param name="dropName">下拉框</param>
        /// <param name="isShowPlease">是否显示请选择</param>
        /// <param name="itemText">请选择项文本</param>
        public static void InitTeamGroupDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string itemText)
        {
            dropName.DataValueField = "TeamGroupId";
            dropName.DataTextField = "TeamGroupName";
            // The items show TeamGroupName but follow the code order of GetTeamGroupList, so the
            // names may not appear alphabetically.
            dropName.DataSource = GetTeamGroupList();
            dropName.DataBind();
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }

        /// <summary>
        /// 获取班组下拉项
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <param name="unitId">单位Id</param>
        /// <returns></returns>
        public static ListItem[] GetAllTeamGroupList(string projectId, string unitId)
        {
            // The project filter runs in the database, but the unit filter runs in memory and only
            // when unitId is non-empty. For example, unitId "" or null returns every group of the
            // project, sorted by name.
            var lists = Funs.DB.Welder_TeamGroup.Where(x => x.ProjectId == projectId).OrderBy(x => x.TeamGroupName).ToList();
            if (!string.IsNullOrEmpty(unitId))
            {
                lists = lists.Where(x => x.UnitId == unitId).ToList();
            }
            ListItem[] worldListItem = new ListItem[lists.Count];
            for (int i = 0; i < lists.Count; i++)
            {
                // A null TeamGroupName is shown as "". The item value is TeamGroupId.
                worldListItem[i] = new ListItem(lists[i].TeamGroupName ?? "", lists[i].TeamGroupId.ToString());
            }
            return worldListItem;
        }
    }
}
