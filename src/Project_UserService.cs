/*
 * Manages project memberships (Project_User rows), which link Sys_User accounts to projects and
 * carry a RoleIds string. Each write takes the context from Funs.DB and commits with its own
 * SubmitChanges. The unit-based methods join Sys_User and filter on its UnitId, so membership is
 * grouped by the user's unit and not by a field of Project_User. The drop-down helper binds the
 * project's members, sorted by name, to a FineUIPro DropDownList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FineUIPro;
using Model;

namespace BLL
{
    public class Project_UserService
    {
        /// <summary>
        /// 根据ID删除项目人员
        /// </summary>
        /// <param name="projectUerId"></param>
        public static void DeleteProject_UserByProjectUserId(string projectUerId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Project_User User = db.Project_User.FirstOrDefault(x => x.ProjectUserId == projectUerId);
            if (User != null)
            {
                db.Project_User.DeleteOnSubmit(User);
                db.SubmitChanges();
            }
        }

        public static Model.Project_User GetProject_UserByProjectIdUserId(string projectId, string userId)
        {
            return Funs.DB.Project_User.FirstOrDefault(x => x.ProjectId == projectId && x.UserId == userId );
        }

        public static void DeleteProject_UserByProjectId(string projectId, string unitId)
        {
            HJGLDB db = Funs.DB;
            // Only memberships in this project whose user's Sys_User.UnitId equals unitId are
            // removed; other units' members in the same project remain.
            var delUser = from x in db.Project_User join y in db.Sys_User on x.UserId equals y.UserId where x.ProjectId == projectId && y.UnitId==unitId select x;
            if (delUser.Count() > 0)
            {
                db.Project_User.DeleteAllOnSubmit(delUser);
                db.SubmitChanges();
            }
        }


        /// <summary>
        /// 添加项目人员
        /// </summary>
        /// <param name="user"></param>
        public static void AddProject_User(Model.Project_User user)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Project_User newProject_User = new Model.Project_User();
            // A new key is always generated, so the caller's ProjectUserId is not used.
            newProject_User.ProjectUserId = SQLHelper.GetNewID(typeof(Model.Project_User));
            newProject_User.UserId = user.UserId;
            newProject_User.ProjectId = user.ProjectId;
            newProject_User.RoleIds = user.RoleIds;

            newProject_User.IsPost = user.IsPost;
            db.Project_User.InsertOnSubmit(newProject_User);
            db.SubmitChanges();
        }

        /// <summary>
        /// 获取人员的项目权限信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static string GetProjectRoleIdByUserId(string projectId, string userId)
        {
            // When no membership matches, the empty string is returned; otherwise the stored
            // RoleIds value is returned as is.
            string roleId = string.Empty;
            Model.Project_User user = Funs.DB.Project_User.FirstOrDefault(e => e.UserId == userId && e.ProjectId == projectId);
            if (user != null)
            {
                roleId = user.RoleIds;
            }

            return roleId;
        }

        public static List<Model.Sys_User> GetUserByProjectIdUnitId(string projectId, string unitId)
        {
            // A user with more than one membership row for the same project appears once per row
            // in the result.
            var userList = from x in Funs.DB.Sys_User join y in Funs.DB.Project_User on x.UserId equals y.UserId where y.ProjectId == projectId && x.UnitId == unitId select x;
            return userList.ToList();
        }

        public static List<Model.Project_User> GetProjectUserByProjectId(string projectId)
        {
            return Funs.DB.Project_User.Where(x => x.ProjectId == projectId).ToList();

        }

        /// <summary>
        /// 项目人员下拉框
        /// </summary>
        /// <param name="dropName"></param>
        /// <param name="isShowPlease"></param>
        /// <param name="projectId"></param>
        /// <param name="itemText"></param>
        public static void InitProjectUserDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string projectId, string itemText)
        {
            Model.HJGLDB db = Funs.DB;
            dropName.DataValueField = "UserId";
            dropName.DataTextField = "UserName";
            // The anonymous members UserId and UserName must keep these names, because the
            // DataValueField and DataTextField strings above bind to them by name.
            var UserList = from x in db.Project_User join y in db.Sys_User on x.UserId equals y.UserId where x.ProjectId == projectId orderby y.UserName select new { x.UserId, y.UserName };
            dropName.DataSource = UserList;
            dropName.DataBind();
            if (isShowPlease)
            {
                // This runs after DataBind, so it acts on the list that was already bound.
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }
    }
}
