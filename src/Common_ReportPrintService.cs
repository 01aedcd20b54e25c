/*
 * Supplies the report choices for print screens. One method returns a fixed map from report title
 * to a numeric code string. The other reads the template file records from the database, adds a
 * display title, and sorts them. The two methods are independent and neither calls the other.
 */
using Model;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace BLL
{
    public static class Common_ReportPrintService
    {
        #region 打印报表目录
        /// <summary>
        /// 打印报表目录
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> PrintReport()
        {
            // The key is the shown title and the value is its code. Codes are not in insertion
            // order: "13" sits between "3" and "4". Dictionary.Add throws on a repeated key, so
            // every title must stay unique.
            Dictionary<string, string> list = new Dictionary<string, string>();
            list.Add("管道焊接工作记录", "1");
            list.Add("管道焊接工作记录（续）", "2");
            list.Add("无损检测委托书", "3");
            list.Add("管道焊口检测委托单_福建", "13");
            list.Add("管道试压包一览表", "4");
            list.Add("管道系统压力试验记录", "5");
            list.Add("管道系统泄漏性|真空试验条件确认与试验记录", "6");
            list.Add("管道吹扫|清洗检验记录", "7");
            list.Add("管道无损检测结果汇总表", "8");
            list.Add("管道无损检测结果汇总表（续）", "9");
            list.Add("管道无损检测比例统计表", "10");
            return list;
        }
        #endregion
        #region 打印报表选择
        /// <summary>
        /// 打印报表选择
        /// </summary>
        /// <returns></returns>
        public static object TestPackageSelectPrint()
        {
            // Each Title is prefixed with its sort index, so SortIndex 2 and Title "X" give "2-X".
            // Sorting still uses the SortIndex value, not the combined text.
            return (from x in Funs.DB.Template_Files
                    select new
                    {
                        x.Id,
                        x.FilePath,
                        x.SortIndex,
                        Title = x.SortIndex + "-" + x.Title,
                    }).OrderBy(x => x.SortIndex).ToList();
        }
        #endregion
    }
}
