/*
 * Answers menu and button permission questions against the Sys_Menu, Sys_RolePower and
 * Sys_ButtonToMenu tables reached through Funs.DB. A user's roles come from the user record, read
 * through Sys_UserService, as a '|'-separated string. Each role's granted buttons are stored on
 * its role power row as a ','-separated string of button ids. GetMenu and GetAllButtonPowerList
 * both walk this chain from user to role to menu, while the other lookups read Sys_Menu alone.
 * Every method is static and keeps no state between calls.
 */
namespace BLL
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 公共方法
    /// </summary>
    public class CommonService
    {
        #region 是否存在菜单的方法
        /// <summary>
        /// 是否存在菜单
        /// </summary>
        /// <param name="menuId">菜单Id</param>
        /// <returns>是否存在</returns>
        public static bool IsExistMenu(string menuId)
        {
            // Any matching row is enough, so duplicate menu ids do not change the result.
            var getMenu = Funs.DB.Sys_Menu.FirstOrDefault(e => e.MenuId == menuId);
            if (getMenu != null)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 得到菜单页面
        /// </summary>
        /// <param name="superMenuId">上级菜单Id</param>
        /// <returns>菜单页面</returns>
        public static Model.Sys_Menu GetMenuBySuperMenuId(string superMenuId)
        {
            // Only one child menu is returned, and the query has no ordering, so which of several
            // children comes back is left to the database.
            return Funs.DB.Sys_Menu.FirstOrDefault(e => e.SuperMenu == superMenuId);
        }

        /// <summary>
        /// 获取菜单按钮权限
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <param name="menuId">菜单ID</param>
        /// <param name="buttonName">按钮权限名称</param>
        /// <returns>判断</returns>
        public static bool GetAllButtonPowerList(string projectId, string userId, string menuId, string buttonName)
        {
            Model.HJGLDB db = Funs.DB;
            bool jurisdiction = false;

            var getProject = Base_ProjectService.GetProjectByProjectId(projectId);
            var getMenu = Funs.DB.Sys_Menu.FirstOrDefault(e => e.MenuId == menuId);
            // A closed project blocks every button on menus whose MenuModule is "3" before any
            // role is checked; when no project is found this test is skipped.
            if (getProject != null)
            {
                if (getProject.IsClosed == true && getMenu.MenuModule == "3")
                {
                    return false;
                }
            }

            var userJur = Sys_UserService.GetUsersByUserId(userId);
            if (userJur != null)
            {
                string account = userJur.Account;//登录用户账号
                // The account "gly" is granted every button without its roles being read.
                if (account == "gly")
                {
                    jurisdiction = true;
                }

                if (!jurisdiction)
                {
                    string userRoleId = userJur.RoleIds;//从数据库中得到用户的角色ID
                    if (!string.IsNullOrEmpty(userRoleId))
                    {
                        // Example: RoleIds "A|B" gives roles A and B, which are checked in that
                        // order.
                        string[] roleIds = userRoleId.Split('|');
                        for (int i = 0; i < roleIds.Length; i++)//集合循环得到登录用户的角色权限
                        {
                            string roleId = roleIds[i];
                            var getRolePower = from x in db.Sys_RolePower where x.MenuId == menuId && x.RoleId == roleId select x;//拿到角色对应的菜单权限
                            // Only the first role power row for this role and menu is read; an
                            // empty ButtonToMenus means the role grants no buttons on this menu.
                            if (getRolePower.Count() > 0 && !string.IsNullOrEmpty(getRolePower.First().ButtonToMenus))
                            {
                                string[] roleToMenuIds = getRolePower.First().ButtonToMenus.Split(',');
                                for (int j = 0; j < roleToMenuIds.Length; j++)//循环这个角色所对应的菜单权限
                                {
                                    string btn = roleToMenuIds[j];
                                    // Each comma-separated entry is a Sys_ButtonToMenu id, and it
                                    // counts only if that row's ButtonName equals buttonName.
                                    // Example: with ButtonToMenus "b1,b2" and b2 carrying that
                                    // name, the flag is set at j = 1.
                                    var getBtn = db.Sys_ButtonToMenu.Where(x => x.ButtonToMenuId == btn && x.ButtonName == buttonName); //根据key值查询按钮
                                    if (getBtn.Count() > 0)
                                    {
                                        jurisdiction = true;
                                        break;
                                    }
                                }
                            }

                            // Stops the outer role loop as soon as any role has granted the
                            // button.
                            if (jurisdiction)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // False when the user id is unknown, when the user has no roles, or when none of the
            // roles grants the button.
            return jurisdiction;
        }

        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <param name="menuModule">1工作桌面 2基础设置 3项目设置 4安全线测设 5通用业务 6体系文件 </param>
        /// <returns>菜单</returns>
        public static List<Model.Sys_Menu> GetMenu(string userId, string menuModule)
        {
            List<Model.Sys_Menu> menus = new List<Model.Sys_Menu>();
            var user = Sys_UserService.GetUsersByUserId(userId);
            // This fixed user id sees every in-use menu of the module and bypasses role powers.
            if (user.UserId == "AF17168B-87BD-4GLY-1111-F0A0A1158F9B")
            {
                menus = (from x in Funs.DB.Sys_Menu where x.MenuModule == menuModule && x.IsUse == true orderby x.SortIndex select x).ToList();
            }
            else
            {
                // A user with no RoleIds gets an empty list.
                if (!string.IsNullOrEmpty(user.RoleIds))
                {
                    string[] userRoles = user.RoleIds.Split('|');
                    // The join yields one row per matching role power, so a menu granted by two of
                    // the user's roles can appear twice before the Distinct below.
                    menus = (from x in Funs.DB.Sys_Menu
                             join y in Funs.DB.Sys_RolePower
                             on x.MenuId equals y.MenuId
                             where x.MenuModule == menuModule && x.IsUse == true && userRoles.Contains(y.RoleId)
                             orderby x.SortIndex
                             select x).ToList();
                }
            }
            // Distinct is applied to the loaded objects, and the list is then sorted again by
            // SortIndex.
            menus = menus.Distinct().OrderBy(x => x.SortIndex).ToList();
            return menus;
        }

        /// <summary>
        /// 得到默认显示到桌面的菜单
        /// </summary>       
        /// <returns>默认显示到桌面的菜单</returns>
        public static string[] GetDeskDesktopMenuId(string menuModule)
        {
            // Returns only ids, in SortIndex order, for every in-use menu of the module, with no
            // filtering by user.
            return (from x in Funs.DB.Sys_Menu where x.MenuModule == menuModule && x.IsUse == true orderby x.SortIndex select x.MenuId).ToArray();
        }

        #region 抽取权限方法

        /// <summary>
        /// 抽取角色权限
        /// </summary>
        public static void ExtractionPower(string projectId)
        {
        }
        #endregion
    }
}
