/*
 * Reads and maintains Email_Params rows through the Funs.DB data context. Each write method stages
 * one change and saves it at once with SubmitChanges, so the methods can be called in any order.
 * The read methods return either a single row by ID or the whole table sorted newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL.Email_Send
{
    //参数配置设置                                             
    public static class Email_ParamsService
    {
        public static Model.Email_Params GetEmail_ParamsPop(string EmailID )
        {
            // Returns null when no row has this ID.
            return Funs.DB.Email_Params.FirstOrDefault(x => x.ID == EmailID);
        }

        public static List<Model.Email_Params> GetEmail_ParamsList()
        {
            // Loads the whole table, newest CreateTime first.
            return Funs.DB.Email_Params.OrderByDescending(x => x.CreateTime).ToList();
        }

        /// <summary>
        /// 添加邮件参数配置信息
        /// </summary>
        /// <param name="email_Params">邮件参数配置</param>
        public static void AddEmail_Params(Model.Email_Params email_Params)
        {
            // The caller's ID is ignored and a new GUID string becomes the key. Both CreateTime
            // and UpdateTime take the current local time, so any timestamps on the argument are
            // discarded.
            Model.Email_Params newAction = new Model.Email_Params();
            newAction.ID = System.Guid.NewGuid().ToString();
            newAction.MailClassName = email_Params.MailClassName;
            newAction.MailClassID = email_Params.MailClassID;
            newAction.CreateName = email_Params.CreateName;
            newAction.CreateTime = System.DateTime.Now;
            newAction.UpdateName = email_Params.UpdateName;
            newAction.UpdateTime = System.DateTime.Now;
            Funs.DB.Email_Params.InsertOnSubmit(newAction);
            Funs.DB.SubmitChanges();
        }

        /// <summary>
        /// 修改邮件参数配置信息
        /// </summary>
        /// <param name="email_Params">邮件参数配置</param>
        public static void UpdateEmail_Params(Model.Email_Params email_Params)
        {
            // Only the class name, class ID and update fields are copied. CreateName and
            // CreateTime keep their stored values.
            Model.Email_Params newAction = Funs.DB.Email_Params.FirstOrDefault(x => x.ID == email_Params.ID);
            newAction.MailClassName = email_Params.MailClassName;
            newAction.MailClassID = email_Params.MailClassID;
            newAction.UpdateName = email_Params.UpdateName;
            newAction.UpdateTime = System.DateTime.Now;
            Funs.DB.SubmitChanges();
        }

        /// <summary>
        /// 根据主键删除邮件参数配置信息
        /// </summary>
        /// <param name="EmailId">方案主键</param>
        public static void DeleteEmail_ParamsById(string EmailId)
        {
            // Looks the row up by ID and removes it in the same submit.
            Model.Email_Params eqp = Funs.DB.Email_Params.FirstOrDefault(e => e.ID == EmailId);
            Funs.DB.Email_Params.DeleteOnSubmit(eqp);
            Funs.DB.SubmitChanges();
        }



    }
}
