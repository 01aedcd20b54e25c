/*
 * Writes, counts and removes operation log rows in Sys_Log. AddLog builds one record from the
 * caller's ids, the host name, an address of that host and the current time, then inserts it at
 * once. The other two methods count or delete every row for a single user id.
 */
using System;
using System.Web;
using Model;
using System.Net;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// 系统日志服务类
    /// </summary>
    public static class Sys_LogService
    {
        /// <summary>
        /// 添加系统日志
        /// </summary>
        public static void AddLog(string systemId, string projectId, string userId, string menuId, string buttonName, string tokeyId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Sys_Log newLog = new Model.Sys_Log();
            newLog.LogId = SQLHelper.GetNewID(typeof(Model.Sys_Log));
            newLog.HostName = Dns.GetHostName();
            // These are the addresses of the machine running this code, not of the remote user.
            // The loop keeps the last address whose text contains a dot, and entries without one,
            // such as plain IPv6 text, are skipped. If no entry matches, Ip stays unset.
            IPAddress[] addressList = Dns.GetHostAddresses(newLog.HostName);
            if (addressList.Length > 0)
            {
                foreach (IPAddress _ipaddress in addressList)
                {
                    if (_ipaddress.ToString().IndexOf('.') != -1)
                    {
                        newLog.Ip = _ipaddress.ToString();
                    }
                }
            }
            newLog.OperationTime = DateTime.Now;
            newLog.UserId = userId;
            newLog.ProjectId = projectId;
            newLog.SystemId = systemId;
            newLog.MenuId = menuId;
            newLog.ButtonName = buttonName;
            newLog.ToKeyId = tokeyId;
            // This method always writes DataFrom as "0".
            newLog.DataFrom = "0";
            db.Sys_Log.InsertOnSubmit(newLog);
            db.SubmitChanges();
        }

        /// <summary>
        /// 获取该用户操作日志数量
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static int GetLogCountByUserId(string userId)
        {
            // Loads all matching rows and returns how many there are. An unknown or null id gives
            // 0.
            var lists = Funs.DB.Sys_Log.Where(x => x.UserId == userId).ToList();
            return lists.Count;
        }

        /// <summary>
        /// 根据用户Id清空该用户操作日志
        /// </summary>
        /// <param name="userId"></param>
        public static void DeleteLogByUserId(string userId)
        {
            Model.HJGLDB db = Funs.DB;
            // All of the user's rows are removed in a single SubmitChanges. With no matches the
            // list is empty and nothing is deleted.
            var lists = db.Sys_Log.Where(x => x.UserId == userId).ToList();
            if (lists != null)
            {
                db.Sys_Log.DeleteAllOnSubmit(lists);
                db.SubmitChanges();
            }
        }
    }
}
