/*
 * Counts point-batch rows still awaiting one reviewer's audit and emails that count.
 * GetNDEAuditEmailTemplate picks a template by reviewer type and loads To and Cc recipients. It
 * then calls NDEWeldPointNotAuditStatusTotal and puts the count into the template body before
 * sending. A missing mail server, template or To recipient ends the run with a log entry rather
 * than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using System.Web.UI.WebControls;
using FineUIPro;
using BLL.Email_Send;
using FineUIPro.Web.common;


namespace BLL
{
    public class TaskScheduleService
    {
        /// <summary>
        /// 获取射线检测待审核管道数量
        /// </summary>
        /// <param name="type">1-监理；2-管理公司</param>
        /// <returns></returns>
        public static int NDEWeldPointNotAuditStatusTotal(int type)
        {
            // Type 0 returns 0 without touching the database. Any value other than 0, 1 or 2
            // passes through the switch unfiltered and counts every row that has a PointState.
            if (type == 0)
            {
                return 0;
            }
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"SELECT  count(1) FROM dbo.View_Batch_PointBatchItem  WHERE PointState IS NOT NULL ");
            // Type 1 filters on JLAudit and type 2 on GLGSAudit, each matching the literal '未审核'.
            switch (type)
            {
                case 1:
                    strSql.Append(" AND JLAudit='未审核'");
                    break;
                case 2:
                    strSql.Append(" AND GLGSAudit='未审核' ");
                    break;
            }
            return SQLHelper.getIntValue(strSql.ToString());
        }

        /// <summary>
        /// 射线检测审核跳动提示邮箱信息
        /// </summary>
        /// <param name="type">1-监理；2-管理公司</param>
        public static void GetNDEAuditEmailTemplate(int type)
        {// 发送人邮箱账号

            var emailPop = MailHelper.getEmailPop();
            if (emailPop == null)
            {
                ErrLogInfo.WriteLog("未配置邮件服务器");
                return;
            }
            string bodyText = string.Empty;
            List<string> toArr = new List<string>(); //收件人
            List<string> ccArr = new List<string>(); //抄送人
            string subject = string.Empty;//邮件标题
            string codeTemplateRelatedItem = string.Empty;
            switch (type)
            {
                case 1:
                    codeTemplateRelatedItem = "监理";
                    break;
                case 2:
                    codeTemplateRelatedItem = "管理公司";
                    break;
            }
            Email_SendTemplate selModel = Email_SendTemplateService.GetEmailNotifier(codeTemplateRelatedItem);
            if (selModel == null)
            {
                ErrLogInfo.WriteLog("不存在此邮件模版");
                return;
            }
            // Recipients stored with flag "0" become To addresses and those with "1" become Cc.
            // Only the To list must be non-empty.
            toArr = Email_SendTemplateService.GetEmailByTemplateId(selModel.EmailId, "0");
            ccArr = Email_SendTemplateService.GetEmailByTemplateId(selModel.EmailId, "1");
            if (toArr.Count == 0)
            {
                ErrLogInfo.WriteLog("未检测到发送人邮箱,请先配置邮箱地址");
                return;
            }
            // For type 1 the subject is "监理—" followed by the template's EailTiaoJian text.
            subject = codeTemplateRelatedItem + "—" + selModel.EailTiaoJian;
            bodyText = selModel.EmailContext;
            int weldPointStatisticsTotal = NDEWeldPointNotAuditStatusTotal(type);
            // If 12 rows are unaudited, every "{{totalCount}}" in the template body becomes "12".
            bodyText = bodyText.Replace("{{totalCount}}", weldPointStatisticsTotal.ToString());
            string Errinfo = "";
            MailHelper.SendNetMail(emailPop, emailPop.EmailYx, toArr.ToArray(), subject, bodyText, string.Empty, string.Empty, string.Empty, ccArr.ToArray(), out Errinfo);
        }
    }
}
