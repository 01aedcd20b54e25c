/*
 * Looks up users and their units for the API. UserLogOn checks login details against Sys_User.
 * getUserByUserId loads one user by id. getUserInfo returns the type a unit has in a project. Each
 * method uses its own context and returns null when nothing matches.
 */
using System.Linq;
using Model;

namespace BLL
{
    /// <summary>
    /// 用户接口服务类
    /// </summary>
    public static class APIUserService
    {       
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public static Model.UserItem UserLogOn(Model.UserItem userInfo)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // A row matches if either the account or the phone equals the input, so one login
                // field can hold both values. Only users with IsPost true qualify, and the
                // password is compared after Sys_UserService.EncryptionPassword, never in plain form.
                var user = from x in db.Sys_User
                           where (x.Account == userInfo.Account || x.Phone== userInfo.Phone) && x.IsPost == true
                            && x.Password == Sys_UserService.EncryptionPassword(userInfo.Password)
                           select new Model.UserItem
                           {
                               // RoleId takes the stored RoleIds value as it is. UserType is set
                               // to "1" for every login, and it is not set by getUserByUserId.
                               UserId = x.UserId,
                               UserName = x.UserName,
                               UserCode = x.UserCode,
                               RoleId = x.RoleIds,
                               UnitId = x.UnitId,
                               UnitName = (from u in db.Base_Unit where u.UnitId == x.UnitId select u.UnitName).FirstOrDefault(),
                               Depart = x.Depart,
                               PostId = x.PostId,
                               IsHeadMan = x.IsHeadMan,
                               UserType = "1"
                           };
                // A null result means the login failed. If the input matches one user's account
                // and another user's phone, only the first row returned is used.
                return user.FirstOrDefault();
            }
        }

        /// <summary>
        /// 根据用户Id获取用户基本信息
        /// </summary>        
        /// <returns></returns>
        public static Model.UserItem getUserByUserId(string userId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // This is an inner join, so a user whose unit is missing from Base_Unit yields
                // null here even though UserLogOn would still accept them.
                var user = from x in db.Sys_User
                           join y in db.Base_Unit
                           on x.UnitId equals y.UnitId
                           where x.UserId == userId
                           select new Model.UserItem
                           {
                               UserId = x.UserId,
                               UserName = x.UserName,
                               UserCode = x.UserCode,
                               RoleId = x.RoleIds,
                               UnitId = x.UnitId,
                               UnitName = y.UnitName,
                               UnitType = y.UnitTypeId,
                               Depart = x.Depart,
                               PostId = x.PostId,
                               IsHeadMan = x.IsHeadMan,
                           };
                return user.FirstOrDefault();
            }
        }


        /// <summary>
        /// 根据项目ID和单位ID取单位在项目中的类型
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        public static Model.BaseInfoItem getUserInfo(string projectId, string unitId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // BaseInfoItem is reused as a generic pair: BaseInfoId holds the unit id and
                // BaseInfoName holds the unit's type in the project, not a name. The result is
                // null when the unit is not linked to the project.
                return db.Project_Unit
                         .Where(x => x.ProjectId == projectId && x.UnitId == unitId)
                         .Select(x => new Model.BaseInfoItem
                         {
                             BaseInfoId = x.UnitId,
                             BaseInfoName = x.UnitType
                         })
                         .FirstOrDefault();
            }
        }
    }
}
