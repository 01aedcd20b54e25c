/*
 * Appends Email_SendLog rows and reads them back, either all of them newest first or one by key,
 * each write saved immediately through Funs.DB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace BLL.Email_Send
{
    //邮件发送日志                                   
    public static class Email_SendLogService
    {
        /// <summary>
        /// 新增邮件发送日志信息
        /// </summary>
        /// <param name="email_SendLog"></param>
        public static void AddEmail_SendLog(Model.Email_SendLog email_SendLog)
        {
            Model.Email_SendLog newAction = new Model.Email_SendLog();
            // A new GUID string always replaces any EmailId on the argument. CreateTime, however,
            // comes from the caller, so the list order below depends on what callers pass.
            newAction.EmailId = System.Guid.NewGuid().ToString();
            newAction.EmailTile = email_SendLog.EmailTile;
            newAction.EmailContent = email_SendLog.EmailContent;
            newAction.EmailURL = email_SendLog.EmailURL;
            newAction.EmailName = email_SendLog.EmailName;
            newAction.EmailStatus = email_SendLog.EmailStatus;
            newAction.CreateTime = email_SendLog.CreateTime;
            newAction.CreateName = email_SendLog.CreateName;
            newAction.ErrorMsg = email_SendLog.ErrorMsg;
            Funs.DB.Email_SendLog.InsertOnSubmit(newAction);
            Funs.DB.SubmitChanges();
        }
        public static  List<Model.Email_SendLog> GetEmail_SendLogList()
        {
            // Ordered by the caller-supplied CreateTime, newest first.
            return Funs.DB.Email_SendLog.OrderByDescending(x => x.CreateTime).ToList();
        }
        public static Model.Email_SendLog GetEmail_SendLog(string EmailID)
        {
            // Returns null when the key is not found.
            return Funs.DB.Email_SendLog.FirstOrDefault(x => x.EmailId == EmailID);
        }
    }
}
