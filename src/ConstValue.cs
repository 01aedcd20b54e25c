/*
 * Reads the constant items of one group from Sys_Const, sorted by SortIndex, for binding to list
 * controls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

namespace BLL
{
    /// <summary>
    /// 固定参数索引
    /// </summary>
    public static class ConstValue
    {
        /// <summary>
        /// 文本框绑数据源
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static List<Model.Sys_Const> drpConstItemList(string groupId)
        {
            // An unknown group id gives an empty list, not null.
            return Funs.DB.Sys_Const.Where(x => x.GroupId == groupId).OrderBy(x => x.SortIndex).ToList();
        }
    }
}
