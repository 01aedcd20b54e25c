/*
 * Looks up welders for login and for selection lists. The login check queries the shared Funs.DB
 * context, while the list query opens and disposes its own HJGLDB context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Model;

namespace BLL
{
    public static class APIWelderService
    {
        /// <summary>
        /// 焊工登录
        /// </summary>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public static UserItem WelderLogOn(UserItem userInfo)
        {
            // A welder matches when WelderName equals the account, the last four characters of
            // IdentityCard equal the password, and the welder belongs to the login project; a
            // welder with no IdentityCard can never log on. The first match is returned with
            // UserType "3", or null when nothing matches.
            return (from x in Funs.DB.Welder_Welder
                    where x.WelderName == userInfo.Account && x.IdentityCard != null && x.IdentityCard.Substring(x.IdentityCard.Length - 4) == userInfo.Password && x.ProjectId == userInfo.LoginProjectId
                    select new UserItem
                    {
                        UserId = x.WelderId,
                        UserCode = x.WelderCode,
                        UserName = x.WelderName,
                        UnitId = x.UnitId,
                        LoginProjectId = x.ProjectId,
                        IdentityCard = x.IdentityCard,
                        UserType = "3"
                    }).FirstOrDefault();
        }


        /// <summary>
        /// 获取焊工列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getWelderList(string projectId, string unitId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // Joins project-welder assignments to welder records for one project and unit;
                // Distinct removes rows with the same id, code and name, so a welder assigned more
                // than once appears only once.
                List<BaseInfoItem> welders = (from x in db.Welder_ProjectWelder
                                              join y in db.Welder_Welder on x.WelderId equals y.WelderId
                                              where x.ProjectId == projectId && x.UnitId == unitId
                                              select new BaseInfoItem
                                              {
                                                  BaseInfoId = x.WelderId,
                                                  BaseInfoCode = y.WelderCode,
                                                  BaseInfoName = y.WelderName

                                              }).Distinct().ToList();
                return welders;
            }
        }
    }
}
