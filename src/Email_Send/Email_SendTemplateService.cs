/*
 * Manages Email_SendTemplate rows and the Email_ToPeople recipient rows that point back to a
 * template through EmtempID. The simple methods each save one template change at once. Add, Update
 * and Delete instead open the connection, attach a transaction to Funs.DB, stage template and
 * recipient changes together and commit; if anything throws, they roll back and return false.
 * Recipients are replaced by deleting every row under the template's ID and inserting the supplied
 * list, so callers must set EmtempID on each new row themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace BLL.Email_Send
{/// <summary>
/// 邮件发送预警模板
/// </summary>
    public static class Email_SendTemplateService
    {

        /// <summary>
        /// Saves one template without recipients. The key is a new GUID, while the creation and
        /// update fields come from the caller unchanged.
        /// </summary>
        public static void AddSendEmail(Model.Email_SendTemplate Email_SendTemplate)
        {
            Model.Email_SendTemplate newAction = new Model.Email_SendTemplate();
            newAction.EmailId = System.Guid.NewGuid().ToString();
            newAction.EmailParamsID = Email_SendTemplate.EmailParamsID;// 参数ID
            newAction.EailTiaoJian = Email_SendTemplate.EailTiaoJian;//触发条件
            newAction.EmailUserYN = Email_SendTemplate.EmailUserYN;//是否发给用户
            newAction.EmailTitle = Email_SendTemplate.EmailTitle;//标题
            newAction.EmailContext = Email_SendTemplate.EmailContext;//反馈内容
            newAction.CreateName = Email_SendTemplate.CreateName;//创建人
            newAction.CreateTime = Email_SendTemplate.CreateTime;//创建时间
            newAction.UpdateName = Email_SendTemplate.UpdateName;//修改人
            newAction.UpdateTime = Email_SendTemplate.UpdateTime;//修改时间
            newAction.EmailDesc = Email_SendTemplate.EmailDesc;//说明
            Funs.DB.Email_SendTemplate.InsertOnSubmit(newAction);
            Funs.DB.SubmitChanges();
        }

        public static void UpdateEmail_SendTemplate(Model.Email_SendTemplate Email_SendTemplate)
        {
            // Copies every field except CreateName and CreateTime, which stay as stored. Recipient
            // rows are not touched.
            Model.Email_SendTemplate newAction = Funs.DB.Email_SendTemplate.FirstOrDefault(x => x.EmailId == Email_SendTemplate.EmailId);
            newAction.EmailParamsID = Email_SendTemplate.EmailParamsID;// 参数ID
            newAction.EailTiaoJian = Email_SendTemplate.EailTiaoJian;//触发条件
            newAction.EmailUserYN = Email_SendTemplate.EmailUserYN;//是否发给用户
            newAction.EmailTitle = Email_SendTemplate.EmailTitle;//标题
            newAction.EmailContext = Email_SendTemplate.EmailContext;//反馈内容
            newAction.UpdateName = Email_SendTemplate.UpdateName;//修改人
            newAction.UpdateTime = Email_SendTemplate.UpdateTime;//修改时间
            newAction.EmailDesc = Email_SendTemplate.EmailDesc;//说明
            Funs.DB.SubmitChanges();
        }
        public static Model.Email_SendTemplate GetEmail_SendTemplate(string EmailID)
        {
            // Returns null when no template has this EmailId.
            return Funs.DB.Email_SendTemplate.FirstOrDefault(x => x.EmailId == EmailID);
        }
        public static List<Model.Email_SendTemplate> GetEmail_SendTemplateList()
        {


            // Returns all templates, newest CreateTime first.
            return Funs.DB.Email_SendTemplate.OrderByDescending(x => x.CreateTime).ToList();
        }
        /// <summary>
        /// 根据主键删除邮件发送预警模板
        /// </summary>
        /// <param name="EmailId">主键</param>
        public static void DeleteEproejctById(string EmailId)
        {
            // Unlike Delete, this removes only the template row and leaves its Email_ToPeople rows
            // in place. It does nothing when the key is not found.
            Model.Email_SendTemplate eqp = Funs.DB.Email_SendTemplate.FirstOrDefault(e => e.EmailId == EmailId);
            if (eqp!=null)
            {
                Funs.DB.Email_SendTemplate.DeleteOnSubmit(eqp);
                Funs.DB.SubmitChanges();
            }
        }
        /// <summary>
        /// 获取邮件发送预警模板列表
        /// </summary>
        /// <returns></returns>
        public static List<Model.Email_SendTemplate> GetEmailNotifierList(string EmailNotifier)
        {
            // Filters by EmailParamsID, not by template key, and returns the matches newest first.
            // An unmatched ID gives an empty list.
            return Funs.DB.Email_SendTemplate.OrderByDescending(x => x.CreateTime).Where(o => o.EmailParamsID == EmailNotifier).ToList();
        }

        /// <summary>
        /// 根据主键Id查询邮件发送预警提供者信息
        /// </summary>
        /// <param name="EmailNotifier">邮件发送预警提供者Id</param>
        /// <returns>邮件发送预警提供者对象</returns>
        public static Model.Email_SendTemplate GetEmailNotifier(string EmailNotifier)
        {
            // Returns the first template whose EmailParamsID matches. When several match, the
            // query sets no order, so which one comes back is not fixed.
            return Funs.DB.Email_SendTemplate.FirstOrDefault(x => x.EmailParamsID == EmailNotifier);
        }

        /// <summary>
        /// 根据预警方案ID获取邮箱地址
        /// </summary>
        /// <param name="templateId">预警模板ID</param>
        /// <param name="isCc">是否默认</param>
        /// <returns></returns>
        public static List<string> GetEmailByTemplateId(string templateId, string isCc)
        {
            // Joins recipients to users on user ID and keeps users with IsPost true and a
            // non-empty Email, for this template and EMPeopleType equal to isCc.
            // Email_ToPeopleService uses "1" and "0" for the two kinds. A user listed twice yields
            // the address twice, since nothing removes duplicates.
            return (from a in Funs.DB.Email_ToPeople
                    join b in Funs.DB.Sys_User on a.EmuserID equals b.UserId
                    where b.IsPost == true && b.Email != "" && a.EMPeopleType == isCc && a.EmtempID == templateId
                    select b.Email).ToList();
        }
        /// <summary>
        /// 添加邮件发送模板
        /// </summary>
        /// <param name="Email_SendTemplate">预警方案</param>
        /// <returns></returns>
        public static bool Add(Model.Email_SendTemplate Email_SendTemplate, List<Model.Email_ToPeople> peopleList)
        {
            bool result = true;
            // A null template returns false before any connection or transaction is opened.
            if (Email_SendTemplate == null )
            {
                return false;
            }
            #region 开启事务
            // Closing and then reopening leaves the connection open for BeginTransaction, whatever
            // state it was in before.
            Funs.DB.Connection.Close();
            Funs.DB.Connection.Open();
            Funs.DB.CommandTimeout = 30000;
            using (var ts = Funs.DB.Connection.BeginTransaction())
            {
                // Assigning the transaction to the context makes the later SubmitChanges calls run
                // inside it, so the commit or rollback covers the template and its recipients
                // together.
                Funs.DB.Transaction = ts;
                try
                {
                    #region 邮件发送预警预警

                    Model.Email_SendTemplate newsendTemplate = new Model.Email_SendTemplate();
                    // The key is taken from the caller, not generated, so it must match the
                    // EmtempID on the rows in peopleList.
                    newsendTemplate.EmailId = Email_SendTemplate.EmailId;
                    newsendTemplate.EmailParamsID = Email_SendTemplate.EmailParamsID;
                    newsendTemplate.EailTiaoJian = Email_SendTemplate.EailTiaoJian;
                    newsendTemplate.EmailUserYN = Email_SendTemplate.EmailUserYN;
                    newsendTemplate.EmailTitle = Email_SendTemplate.EmailTitle;
                    newsendTemplate.EmailContext = Email_SendTemplate.EmailContext;
                    newsendTemplate.CreateName = Email_SendTemplate.CreateName;
                    newsendTemplate.CreateTime = Email_SendTemplate.CreateTime;
                    newsendTemplate.UpdateName = Email_SendTemplate.UpdateName;
                    newsendTemplate.UpdateTime = Email_SendTemplate.UpdateTime;
                    newsendTemplate.EmailDesc = Email_SendTemplate.EmailDesc;
                    Funs.DB.Email_SendTemplate.InsertOnSubmit(newsendTemplate);
                    #endregion
                    #region 接收人
                    // Any recipient rows already stored under this key are queued for deletion
                    // before the new list is inserted, so the call replaces recipients rather than
                    // adding to them.
                    if (newsendTemplate != null)
                    {
                        //接收人
                        List<Model.Email_ToPeople> getemailToPerson = Funs.DB.Email_ToPeople.Where(x => x.EmtempID == newsendTemplate.EmailId).ToList();
                        if (getemailToPerson != null || getemailToPerson.Count > 0)
                        {
                            Funs.DB.Email_ToPeople.DeleteAllOnSubmit(getemailToPerson);
                        }
                    }
                    if (peopleList != null)
                    {
                        Funs.DB.Email_ToPeople.InsertAllOnSubmit(peopleList);
                    }
                    #endregion
                    #region 提交事务 

                    // A single SubmitChanges sends the template insert and the recipient deletes
                    // and inserts together. Any failure here jumps to the rollback.
                    Funs.DB.SubmitChanges();
                    ts.Commit();
                    result = true;
                    #endregion
                }
                catch (Exception)
                {
                    // The exception is swallowed: the transaction is rolled back and the caller
                    // only sees false.
                    ts.Rollback();
                    result = false;
                }
            }
            #endregion

            Funs.DB.Connection.Close();
            return result;
        }
        public static bool Update(Model.Email_SendTemplate Email_SendTemplate, List<Model.Email_ToPeople> peopleList)
        {
            bool result = true;
            if (Email_SendTemplate == null)
            {
                return false;
            }
            #region 开启事务
            Funs.DB.Connection.Close();
            Funs.DB.Connection.Open();
            Funs.DB.CommandTimeout = 30000;
            using (var ts = Funs.DB.Connection.BeginTransaction())
            {
                Funs.DB.Transaction = ts;
                try
                {
                    #region 计划新增
                    // The template must already exist under this key. All its fields, including
                    // CreateName and CreateTime, are overwritten from the argument.
                    Model.Email_SendTemplate newsendTemplate = Funs.DB.Email_SendTemplate.FirstOrDefault(x => x.EmailId == Email_SendTemplate.EmailId);

                    newsendTemplate.EmailParamsID = Email_SendTemplate.EmailParamsID;
                    newsendTemplate.EailTiaoJian = Email_SendTemplate.EailTiaoJian;
                    newsendTemplate.EmailUserYN = Email_SendTemplate.EmailUserYN;
                    newsendTemplate.EmailTitle = Email_SendTemplate.EmailTitle;
                    newsendTemplate.EmailContext = Email_SendTemplate.EmailContext;
                    newsendTemplate.CreateName = Email_SendTemplate.CreateName;
                    newsendTemplate.CreateTime = Email_SendTemplate.CreateTime;
                    newsendTemplate.UpdateName = Email_SendTemplate.UpdateName;
                    newsendTemplate.UpdateTime = Email_SendTemplate.UpdateTime;
                    newsendTemplate.EmailDesc = Email_SendTemplate.EmailDesc;

                    #endregion
                    #region 删除
                    //接收人
                    if (newsendTemplate != null)
                    {
                        
                        //计划
                        //接收人
                        var getemailToPerson = (from x in Funs.DB.Email_ToPeople where x.EmtempID == newsendTemplate.EmailId select x).ToList();
                        // Old recipients are deleted and submitted first, then the new list is
                        // inserted and submitted. Both submits run inside the transaction, so a
                        // later failure still undoes them.
                        if (getemailToPerson.Count() > 0)
                        {
                            Funs.DB.Email_ToPeople.DeleteAllOnSubmit(getemailToPerson);
                            Funs.DB.SubmitChanges();
                        }
                    }

                    #endregion
                    #region 新增

                    // A null peopleList leaves the template with no recipients after the deletion
                    // above.
                    if (peopleList != null)
                    {
                        Funs.DB.Email_ToPeople.InsertAllOnSubmit(peopleList);
                        Funs.DB.SubmitChanges();
                    }


                    #endregion
                    #region 提交事务

                    // Sends the remaining changes, including the template field updates, before
                    // the commit.
                    Funs.DB.SubmitChanges();
                    ts.Commit();
                    result = true;

                    #endregion
                }
                catch (Exception)
                {
                    // Undoes the recipient changes already submitted and reports false.
                    ts.Rollback();
                    result = false;
                }
            }
            #endregion

            Funs.DB.Connection.Close();
            return result;
        }

        /// <summary>
        /// 根据ID删除文件发送预警模板
        /// </summary>
        /// <param name="EmailId">预警方案ID</param>
        /// <returns></returns>
        public static bool Delete(string EmailId)
        {
            bool result = true;
            // Only null is rejected here; an empty string still goes on to the lookup.
            if (EmailId == null)
            {
                return false;
            }

            #region 开启事务
            Funs.DB.Connection.Close();
            Funs.DB.Connection.Open();
            Funs.DB.CommandTimeout = 30000;
            using (var ts = Funs.DB.Connection.BeginTransaction())
            {
                Funs.DB.Transaction = ts;
                try
                {
                    #region 执行删除语句
                    //删除预警邮件发送模板
                    Model.Email_SendTemplate newsendTemplate=Funs.DB.Email_SendTemplate.FirstOrDefault(x=>x.EmailId==EmailId);
                    // The template row is deleted and submitted before its recipients are looked
                    // up, and both steps share the transaction.
                    Funs.DB.Email_SendTemplate.DeleteOnSubmit(newsendTemplate);
                    Funs.DB.SubmitChanges();
                    //删除接收人
                    if (newsendTemplate != null)
                    {
                        //删除对应接收人

                        var getemailToPerson = (from x in Funs.DB.Email_ToPeople where x.EmtempID == EmailId select x).ToList();
                        // Recipient rows are matched on the EmailId argument and removed by the
                        // final SubmitChanges below.
                        if (getemailToPerson.Count() > 0)
                        {
                            Funs.DB.Email_ToPeople.DeleteAllOnSubmit(getemailToPerson);
                        }
                    }
                    #endregion

                    Funs.DB.SubmitChanges();
                    ts.Commit();
                    result = true;
                }
                catch (Exception)
                {

                    // Rolls back both the template and recipient deletions and returns false.
                    ts.Rollback();
                    result = false;
                }
            }
            #endregion

            Funs.DB.Connection.Close();
            return result;
        }


    }
}
