/*
 * Sends HTML mail over authenticated SSL SMTP using account settings from an Email_Pop row. Each
 * non-empty To address gets one Email_SendLog row marked sent or failed. getEmailPop loads the
 * first configuration row, and a caller passes it to SendNetMail as ps. SendNetMail reports
 * failure through its bool result and resultMessage, not by throwing, whenever sending fails
 * inside its try block.
 */
using System;
using System.Linq;
using System.Net.Mail;
using Model;
using System.Web.Mail;
using BLL;
using BLL.Email_Send;

namespace FineUIPro.Web.common
{
    /// <summary>
    /// MailHelper  通过SMTP协议发送标准电子邮件
    /// </summary>
    public class MailHelper
    {
        /// <summary>
        /// The private constructor stops instances from being created; all members are static.
        /// </summary>
        private MailHelper()
        {
        }

        /// <summary>
        /// 按网络用户设置发送邮件
        /// </summary>
        /// <param name="ps">邮箱设置</param>
        /// <param name="mailFrom">发送人邮件地址</param>
        /// <param name="mailTo">收件人邮件地址</param>
        /// <param name="mailSubject">邮件标题</param>
        /// <param name="mailBody">邮件内容</param>
        /// <param name="mailAttch">附件</param>
        /// <param name="mailCode">项目号</param>
        /// <param name="mailPriority">邮件优先级</param>
        /// <param name="mailCC">抄送人邮件地址</param>
        /// <param name="resultMessage">结果信息</param>
        /// <returns></returns>
        public static bool SendNetMail(Model.Email_Pop ps, string mailFrom, string[] mailTo, string mailSubject, string mailBody, string mailAttch, string mailCode, string mailPriority, string[] mailCC, out string resultMessage)
        {
            resultMessage = "";
            // A null mailTo is rejected here, but an empty array passes. A null ps throws here,
            // before the try block, so callers must check what getEmailPop returned.
            if (string.IsNullOrEmpty(ps.EmailYx) || mailTo == null)
            {
                resultMessage = "Please Fill Email Addresser Or Addressee . ";
                return false;
            }
            // The mailFrom argument is replaced by the account address; the message's From field
            // uses ps.EmailYx directly.
            if (!string.IsNullOrEmpty(ps.EmailYx))
            {
                mailFrom = ps.EmailYx;
            }

            System.Web.Mail.MailMessage message = new System.Web.Mail.MailMessage();
            try
            {
                //发件人地址
                message.From = ps.EmailYx;

                //收件人地址
                message.To = string.Join(",", mailTo);

                //邮件标题
                message.Subject = mailSubject;

                //邮件格式
                message.BodyFormat = System.Web.Mail.MailFormat.Html;

                //邮件内容
                message.Body = mailBody;
                // Cc is set only when there is at least one CC address. CC recipients are not
                // written to the send log.
                if (mailCC != null && mailCC.Length > 0)
                {
                    message.Cc = string.Join(",", mailCC);
                }

                //设置用户名和密码
                message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
                message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", ps.EmailYx);
                message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", ps.EmailPass);
                // The port comes from EmailDk, and SSL is always requested.
                message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", ps.EmailDk);
                message.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpusessl", "true");

                //待发送邮件的服务器
                System.Web.Mail.SmtpMail.SmtpServer = ps.EmailFwq;

                //发送邮件
                System.Web.Mail.SmtpMail.Send(message);

                //写入日志
                BLL.ErrLogInfo.WriteLog("开始发送邮件");
                // These log lines run only after Send has returned without throwing.
                BLL.ErrLogInfo.WriteLog("发送中...");

                //记录发送成功日志
                if (mailTo != null && mailTo.Length > 0)
                {
                    // One success row per non-empty To address. Empty entries are skipped in the
                    // log, though they were still joined into the To field.
                    foreach (var item in mailTo)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            BLL.Email_Send.Email_SendLogService.AddEmail_SendLog(new Model.Email_SendLog()
                            {
                                EmailId = Guid.NewGuid().ToString(),
                                EmailTile = mailSubject,
                                EmailContent = mailBody,
                                EmailURL = item,
                                EmailName = item,
                                EmailStatus = "发送成功",
                                CreateTime = DateTime.Now,
                                CreateName = "sys",
                            });
                        }
                    }

                }


                return true;
            }
            catch (Exception ex)
            {
                //写入日志
                BLL.ErrLogInfo.WriteLog(ex, new string[] { "发送邮件失败" });

                //写入发送失败日志
                if (mailTo != null && mailTo.Length > 0)
                {
                    // Mirrors the success logging. Each non-empty To address gets a failed row
                    // with the exception message.
                    foreach (var item in mailTo)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            BLL.Email_Send.Email_SendLogService.AddEmail_SendLog(new Model.Email_SendLog()
                            {
                                EmailId = Guid.NewGuid().ToString(),
                                EmailTile = mailSubject,
                                EmailContent = mailBody,
                                EmailURL = item,
                                EmailName = item,
                                EmailStatus = "发送失败",
                                CreateTime = DateTime.Now,
                                ErrorMsg = ex.Message,
                                CreateName = "sys",
                            });
                        }
                    }

                }
                // The caller gets the exception text, and false signals that the send failed.
                resultMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 获取邮箱配置
        /// </summary>
        /// <returns></returns>
        public static Email_Pop getEmailPop()
        {
            // Returns the first Email_Pop row, or null when the table is empty.
            return Funs.DB.Email_Pop.FirstOrDefault();
        }
    }
}
