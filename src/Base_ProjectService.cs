/*
 * Reads and writes Base_Project rows through Funs.DB with LINQ to SQL, and builds project lists
 * for a user filtered by closed state and, optionally, by ProjectArea. The single-project lookups
 * return null or an empty string when no row matches, while UpdateProject expects the row to
 * exist. DeleteProject removes a project together with its Sys_Set, Common_ReportServer,
 * Project_Unit and Project_User rows in one submit. The two GetProjectListByUserIdAndState
 * overloads feed both InitProjectDropDownList overloads and GetStrProjectIds, so any change to
 * their state or user rules changes every dropdown and id string built from them.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;


namespace BLL
{
    public static class Base_ProjectService
    {
        /// <summary>
        /// 根据项目Id获取项目
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <returns></returns>
        public static Model.Base_Project GetProjectByProjectId(string projectId)
        {
            // Returns null when no project has this id, so callers must check before reading
            // fields.
            return Funs.DB.Base_Project.FirstOrDefault(e => e.ProjectId == projectId);
        }

        /// <summary>
        /// 根据项目Id获取项目编号
        /// </summary>
        /// <param name="projectId">项目Id</param>
        public static string GetProjectCode(string projectId)
        {
            var project = Funs.DB.Base_Project.FirstOrDefault(e => e.ProjectId == projectId);
            // An unknown id yields an empty string rather than null, so the result can be shown or
            // concatenated directly.
            if (project == null)
            {
                return "";
            }
            return project.ProjectCode;
        }
        /// <summary>
        /// 根据项目Id获取项目名称
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <returns></returns>
        public static string GetProjectName(string projectId)
        {
            var project = Funs.DB.Base_Project.FirstOrDefault(e => e.ProjectId == projectId);
            if (project == null)
            {
                return "";
            }
            // The value returned is ShortName, not ProjectName; callers needing the full name must
            // read the entity instead.
            return project.ShortName;
        }
        /// <summary>
        /// 判断项目编号是否在数据库中
        /// </summary>
        public static bool IsExistProjectCode(string projectId, string projectCode)
        {
            bool isOK = false;
            // Rows with the given projectId are excluded, so when editing a project its own
            // current code is not reported as a clash; e.g. project A with code 001 saving 001
            // gets false, while project B trying 001 gets true.
            if (Funs.DB.Base_Project.Where(x => x.ProjectCode == projectCode && x.ProjectId != projectId).Count() > 0)//编号已存在
            {
                isOK = true;
            }
            return isOK;
        }
        /// <summary>
        /// 添加项目信息
        /// </summary>
        /// <param name="project"></param>
        public static void AddProject(Model.Base_Project project)
        {
            // The same db instance queues the insert and submits it, so SubmitChanges sees the
            // pending row.
            Model.HJGLDB db = Funs.DB;
            // A fresh entity is filled field by field instead of inserting the argument itself;
            // any Base_Project column not assigned below keeps its default value.
            Model.Base_Project newProject = new Model.Base_Project();
            newProject.ProjectId = project.ProjectId;
            newProject.ProjectCode = project.ProjectCode;
            newProject.ProjectName = project.ProjectName;
            newProject.EnProjectName = project.EnProjectName;
            newProject.ShortName = project.ShortName;
            newProject.ProjectAddress = project.ProjectAddress;
            newProject.StartDate = project.StartDate;
            newProject.EndDate = project.EndDate;
            newProject.ProjectTypeId = project.ProjectTypeId;
            newProject.Area = project.Area;
            newProject.ProjectAmount = project.ProjectAmount;
            newProject.ProjectPrincipal = project.ProjectPrincipal;
            newProject.ConstructionPrincipal = project.ConstructionPrincipal;
            newProject.Remark = project.Remark;
            newProject.IsClosed = project.IsClosed;
            newProject.ProjectArea = project.ProjectArea;
            db.Base_Project.InsertOnSubmit(newProject);
            // Nothing reaches the database until SubmitChanges; a database error surfaces here as
            // an exception and the row is not added.
            db.SubmitChanges();
        }
        /// <summary>
        /// 修改项目信息
        /// </summary>
        /// <param name="project"></param>
        public static void UpdateProject(Model.Base_Project project)
        {
            Model.HJGLDB db = Funs.DB;
            // First throws when no row has this ProjectId, so UpdateProject must only be called
            // for existing projects; the id is the lookup key and is never changed.
            Model.Base_Project newProject = db.Base_Project.First(e => e.ProjectId == project.ProjectId);
            newProject.ProjectCode = project.ProjectCode;
            newProject.ProjectName = project.ProjectName;
            newProject.EnProjectName = project.EnProjectName;
            newProject.ShortName = project.ShortName;
            newProject.ProjectAddress = project.ProjectAddress;
            newProject.StartDate = project.StartDate;
            newProject.EndDate = project.EndDate;
            newProject.ProjectTypeId = project.ProjectTypeId;
            newProject.Area = project.Area;
            newProject.ProjectAmount = project.ProjectAmount;
            newProject.ProjectPrincipal = project.ProjectPrincipal;
            newProject.ConstructionPrincipal = project.ConstructionPrincipal;
            newProject.Remark = project.Remark;
            newProject.IsClosed = project.IsClosed;
            newProject.ProjectArea = project.ProjectArea;
            // The loaded entity is tracked by db, so the assignments above become an update on
            // this submit.
            db.SubmitChanges();
        }
        /// <summary>
        /// 删除项目
        /// </summary>
        /// <param name="projectId">项目id</param>
        public static void DeleteProject(string projectId)
        {
            var db = Funs.DB;
            // Each related row is looked up before anything is queued; only the first Sys_Set and
            // the first Common_ReportServer row for the project are removed.
            var q = db.Base_Project.FirstOrDefault(e => e.ProjectId == projectId);
            Model.Sys_Set sysSet = db.Sys_Set.FirstOrDefault(e => e.ProjectId == projectId);
            Model.Common_ReportServer report = db.Common_ReportServer.FirstOrDefault(e => e.ProjectId == projectId);
            if (report != null)
            {
                db.Common_ReportServer.DeleteOnSubmit(report);
            }
            if (sysSet != null)
            {
                db.Sys_Set.DeleteOnSubmit(sysSet);
            }
            // A missing project row does not stop the method: its units and users below are still
            // queued for deletion.
            if (q != null)
            {
                db.Base_Project.DeleteOnSubmit(q);
            }

            // Project_Unit and Project_User can hold several rows per project, so every matching
            // row is queued, not just the first.
            var units = db.Project_Unit.Where(x => x.ProjectId == projectId);
            if (units.Count() > 0)
            {
                db.Project_Unit.DeleteAllOnSubmit(units);
            }

            var users = db.Project_User.Where(x => x.ProjectId == projectId);
            if (users.Count() > 0)
            {
                db.Project_User.DeleteAllOnSubmit(users);
            }
            // All deletions queued above are sent in this single SubmitChanges call, so none reach
            // the database if the method fails before this point.
            db.SubmitChanges();
        }
        /// <summary>
        /// 获取在建项目列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Base_Project> GetOnProjectList()
        {
            // Open projects are those with IsClosed null or false; the explicit null test is
            // needed because a comparison with false alone would drop rows whose flag is unset.
            var list = from x in Funs.DB.Base_Project
                       where (x.IsClosed == null || x.IsClosed == false)
                       select x;
            return list.ToList();
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Base_Project> GetProjectListByUserIdAndState(string userId, string state)
        {
            // state is compared as text: "null" means no closed filter, "True" means closed only,
            // and any other value, including a null reference, falls to the open-only branch.
            if (state == "null")
            {
                // For this one fixed userId the Project_User join is skipped and every project
                // matching the state filter is returned; every other user sees only projects
                // linked to them in Project_User.
                if (userId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
                {
                    return (from x in Funs.DB.Base_Project orderby x.ProjectCode descending select x).ToList();
                }
                else
                {
                    // The join gives one row per matching Project_User row, so Distinct collapses
                    // repeats of the same project; sorting is done in memory after ToList so the
                    // descending ProjectCode order is kept on the returned list.
                    return (from x in Funs.DB.Base_Project
                            join y in Funs.DB.Project_User on x.ProjectId equals y.ProjectId
                            where y.UserId == userId
                            select x).Distinct().ToList().OrderByDescending(x => x.ProjectCode).ToList();
                }
            }
            else if (state == "True")
            {
                if (userId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
                {
                    return (from x in Funs.DB.Base_Project
                            where x.IsClosed == true 
                            orderby x.ProjectCode descending 
                            select x).ToList();
                }
                else
                {
                    return (from x in Funs.DB.Base_Project
                            join y in Funs.DB.Project_User on x.ProjectId equals y.ProjectId
                            where y.UserId == userId && x.IsClosed == true
                            select x).Distinct().ToList().OrderByDescending(x => x.ProjectCode).ToList();
                }
            }
            else
            {
                // IsClosed == false does not match rows whose IsClosed is null, so unlike
                // GetOnProjectList this branch leaves out projects with the flag unset.
                if (userId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
                {
                    return (from x in Funs.DB.Base_Project
                            where x.IsClosed == false 
                            orderby x.ProjectCode descending 
                            select x).ToList();
                }
                else
                {
                    return (from x in Funs.DB.Base_Project
                            join y in Funs.DB.Project_User on x.ProjectId equals y.ProjectId
                            where y.UserId == userId && x.IsClosed == false
                            select x).Distinct().ToList().OrderByDescending(x => x.ProjectCode).ToList();
                }
            }
        }

        /// <summary>
        /// 获取项目下拉列表
        /// </summary>
        /// <param name="dropName">下拉列表名称</param>
        /// <param name="isShowPlease">是否添加显示请选择选项</param>
        public static void InitProjectDropDownList(FineUIPro.DropDownList dropName, Boolean isShowPlease, string userId, string state, String itemText)
        {
            // Items use ProjectId as value and ProjectCode as text, and appear in the descending
            // code order produced by GetProjectListByUserIdAndState.
            dropName.DataValueField = "ProjectId";
            dropName.DataTextField = "ProjectCode";
            dropName.DataSource = GetProjectListByUserIdAndState(userId, state);
            dropName.DataBind();
            if (isShowPlease)
            {
                // FineUIPleaseSelect is called only after DataBind, so it acts on the already
                // bound items.
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }
        /// <summary>
        /// 获取项目Id字符
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string GetStrProjectIds(string userId, string state)
        {
            List<Model.Base_Project> ps = GetProjectListByUserIdAndState(userId, state);
            string projectIds = string.Empty;
            // Each id is followed by a comma, including the last: ids a and b give "a,b,"; when
            // the user has no matching projects the result is an empty string.
            foreach (var item in ps)
            {
                projectIds += item.ProjectId + ",";
            }
            return projectIds;
        }


        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Base_Project> GetProjectListByUserIdAndState(string userId, string state, string projectArea)
        {
            // Same state and user rules as the two-argument overload, with every branch also
            // requiring ProjectArea to equal projectArea.
            if (state == "null")
            {
                if (userId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
                {
                    return (from x in Funs.DB.Base_Project where x.ProjectArea == projectArea orderby x.ProjectCode descending select x).ToList();
                }
                else
                {
                    // As in the two-argument overload, Distinct removes repeats from the join and
                    // the ProjectCode sort runs in memory afterwards.
                    return (from x in Funs.DB.Base_Project
                            join y in Funs.DB.Project_User on x.ProjectId equals y.ProjectId
                            where y.UserId == userId && x.ProjectArea == projectArea
                            select x).Distinct().ToList().OrderByDescending(x => x.ProjectCode).ToList();
                }
            }
            else if (state == "True")
            {
                if (userId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
                {
                    return (from x in Funs.DB.Base_Project
                            where x.IsClosed == true && x.ProjectArea == projectArea
                            orderby x.ProjectCode descending
                            select x).ToList();
                }
                else
                {
                    return (from x in Funs.DB.Base_Project
                            join y in Funs.DB.Project_User on x.ProjectId equals y.ProjectId
                            where y.UserId == userId && x.IsClosed == true && x.ProjectArea == projectArea
                            select x).Distinct().ToList().OrderByDescending(x => x.ProjectCode).ToList();
                }
            }
            else
            {
                if (userId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
                {
                    // As in the other overload, rows with a null IsClosed are left out by this
                    // open-only filter.
                    return (from x in Funs.DB.Base_Project
                            where x.IsClosed == false && x.ProjectArea == projectArea
                            orderby x.ProjectCode descending
                            select x).ToList();
                }
                else
                {
                    return (from x in Funs.DB.Base_Project
                            join y in Funs.DB.Project_User on x.ProjectId equals y.ProjectId
                            where y.UserId == userId && x.IsClosed == false && x.ProjectArea == projectArea
                            select x).Distinct().ToList().OrderByDescending(x => x.ProjectCode).ToList();
                }
            }
        }

        /// <summary>
        /// 获取区域下拉列表
        /// </summary>
        /// <param name="dropName">下拉列表名称</param>
        /// <param name="isShowPlease">是否添加显示请选择选项</param>
        public static void InitProjectDropDownList(FineUIPro.DropDownList dropName, Boolean isShowPlease, string userId, string state, string projectArea, String itemText)
        {
            // Binds the area-filtered list with the same value and text fields as the other
            // InitProjectDropDownList overload, so both dropdowns post back a ProjectId.
            dropName.DataValueField = "ProjectId";
            dropName.DataTextField = "ProjectCode";
            dropName.DataSource = GetProjectListByUserIdAndState(userId, state, projectArea);
            dropName.DataBind();
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }
    }
}
