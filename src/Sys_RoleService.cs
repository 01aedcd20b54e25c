/*
 * Manages roles in Sys_Role: lookup by id, insert, update, delete, a name uniqueness check, and
 * role lists ordered by name for web controls. Each write copies fields from a caller-supplied
 * entity onto a new or tracked row and submits at once. IsExistRoleName leaves out the role's own
 * id, so an edit that keeps its current name is not reported as a clash. Both list binders read
 * the same name-ordered query.
 */
using System.Collections.Generic;
using Model;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI.WebControls;

namespace BLL
{
    /// <summary>
    /// 角色服务类
    /// </summary>
    public static class Sys_RoleService
    {
        /// <summary>
        /// 根据角色Id获取角色实体
        /// </summary>
        /// <param name="roleId">角色Id</param>
        /// <returns>根据角色Id返回角色实体</returns>
        public static Model.Sys_Role GetRole(string roleId)
        {
            // Returns null when no role has this id.
            return Funs.DB.Sys_Role.FirstOrDefault(x => x.RoleId == roleId);
        }

        /// <summary>
        /// 增加角色信息
        /// </summary>
        /// <param name="role">角色实体</param>
        public static void AddRole(Model.Sys_Role role)
        {
            HJGLDB db = Funs.DB;
            // A fresh entity is inserted rather than the one passed in. RoleId is taken from the
            // caller and not generated here, so it must already be set and unique.
            Model.Sys_Role newRole = new Model.Sys_Role();
            newRole.RoleId = role.RoleId;
            newRole.RoleName = role.RoleName;
            newRole.RoleType = role.RoleType;
            newRole.Remark = role.Remark;
            newRole.IsAuditFlow = role.IsAuditFlow;
            newRole.SortIndex = role.SortIndex;
            db.Sys_Role.InsertOnSubmit(newRole);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改角色信息
        /// </summary>
        /// <param name="role">角色实体</param>
        public static void UpdateRole(Model.Sys_Role role)
        {
            Model.HJGLDB db = Funs.DB;
            // First throws InvalidOperationException if no row has this id. RoleId itself is never
            // changed, and only the five fields below are copied.
            Model.Sys_Role newRole = db.Sys_Role.First(e => e.RoleId == role.RoleId);
            newRole.RoleName = role.RoleName;
            newRole.Remark = role.Remark;
            newRole.RoleType = role.RoleType;
            newRole.SortIndex = role.SortIndex;
            newRole.IsAuditFlow = role.IsAuditFlow;
            db.SubmitChanges();
        }

        /// <summary>
        /// 删除角色信息
        /// </summary>
        /// <param name="roleId">角色Id</param>
        public static void DeleteRole(string roleId)
        {
            Model.HJGLDB db = Funs.DB;
            // First throws if roleId matches no row. The delete is sent immediately.
            Model.Sys_Role role = db.Sys_Role.First(e => e.RoleId == roleId);
            db.Sys_Role.DeleteOnSubmit(role);
            db.SubmitChanges();
        }

        /// <summary>
        /// 判断角色名称是否已经存在
        /// </summary>
        /// <param name="roleName">角色名称</param>
        /// <returns>已经存在为：true 不存在为：false</returns>
        public static bool IsExistRoleName(string roleId, string roleName)
        {
            bool isExist = false;
            // The row with the given id is left out of the check. For example, if role "A" is
            // named "Admin", calling ("A", "Admin") returns false while ("B", "Admin") returns
            // true. For a new role, an id not yet stored makes every row count.
            Model.Sys_Role role = Funs.DB.Sys_Role.FirstOrDefault(x => x.RoleName == roleName && x.RoleId != roleId);
            if (role != null)
            {
                isExist = true;
            }

            return isExist;
        }

        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Sys_Role> GetRoleList()
        {
            return Funs.DB.Sys_Role.OrderBy(x => x.RoleName).ToList();
        }

        /// <summary>
        /// 获取角色下拉框列表
        /// </summary>
        /// <returns></returns>
        public static ListItem[] GetAllRoleList()
        {
            var list = Funs.DB.Sys_Role.OrderBy(x => x.RoleName).ToList();
            // The array has one item per role, in name order. Its text is RoleName, with null
            // shown as "", and its value is RoleId.
            ListItem[] worldListItem = new ListItem[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                worldListItem[i] = new ListItem(list[i].RoleName ?? "", list[i].RoleId.ToString());
            }
            return worldListItem;
        }

        /// <summary>
        /// 绑定角色对应的DropDownList
        /// </summary>
        /// <param name="dropName">DropDownList的Id</param>
        /// <param name="isShowPlease">是否显示请选择</param>
        public static void GetRoleDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease)
        {
            dropName.DataValueField = "RoleId";
            dropName.DataTextField = "RoleName";
            // Binding from GetRoleList keeps the same name ordering as GetAllRoleList. The
            // optional prompt item is added only after DataBind.
            dropName.DataSource = GetRoleList();
            dropName.DataBind();
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName);
            }
        }
    }
}
