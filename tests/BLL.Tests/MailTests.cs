/*
 * Exercises the mail services against a shared database and a live SMTP server: parameter, server,
 * send-log and recipient services are checked for id assignment, ordering and which fields updates
 * keep; the template service for single-row and transactional writes; MailHelper for sending and
 * logging; and TaskScheduleService for counting pending NDE points and mailing a template. Rows
 * are never cleaned up, so tests use fresh GUIDs and compare against counts taken first.
 * NewRequest between a write and a read makes the read use a fresh Funs.DB context. Helpers write
 * fixtures through their own context, point Funs.RootPath at a temp folder to read ErrLog.txt, and
 * run python3's smtpd debugging server on a free port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BLL.Email_Send;
using FineUIPro.Web.common;
using Xunit;

namespace BLL.Tests
{
    public class MailTests : DbTest
    {
        [Fact]
        public void MailParametersServerSettingsSendLogAndRecipientsAreStoredAndListed()
        {
            // Unique names let the listing below find exactly these rows among whatever earlier
            // runs left.
            string a = NewId(), b = NewId();
            // The ID and CreateTime given here are replaced by the service: the checks below
            // expect a new id and a creation time within the last five minutes.
            Email_ParamsService.AddEmail_Params(new Model.Email_Params { ID = "x", MailClassName = a, MailClassID = "1", CreateName = "u1", CreateTime = new DateTime(2000, 1, 1) });
            Email_ParamsService.AddEmail_Params(new Model.Email_Params { MailClassName = b, MailClassID = "2" });
            List<Model.Email_Params> list = Email_ParamsService.GetEmail_ParamsList();
            Model.Email_Params pa = list.Single(x => x.MailClassName == a);
            Assert.NotEqual("x", pa.ID);
            Assert.True(pa.CreateTime > DateTime.Now.AddMinutes(-5));
            // The row added second is listed before the first one.
            Assert.True(list.FindIndex(x => x.MailClassName == b) < list.IndexOf(pa));
            // No CreateName is passed, yet the read-back still has "u1", so the update writes
            // name, class id and UpdateName but keeps the creator.
            Email_ParamsService.UpdateEmail_Params(new Model.Email_Params { ID = pa.ID, MailClassName = a + "改", MailClassID = "3", UpdateName = "u2" });
            NewRequest();
            Model.Email_Params got = Email_ParamsService.GetEmail_ParamsPop(pa.ID);
            Assert.Equal(new[] { a + "改", "3", "u1", "u2" }, new[] { got.MailClassName, got.MailClassID, got.CreateName, got.UpdateName });
            Email_ParamsService.DeleteEmail_ParamsById(pa.ID);
            NewRequest();
            Assert.Null(Email_ParamsService.GetEmail_ParamsPop(pa.ID));

            string popId = NewId();
            Email_PopService.AddEmail_Pop(new Model.Email_Pop { EmailID = popId, EmailFwq = "smtp.a", EmailDk = "25", EmailYx = "a@test.local" });
            // A second add with the same EmailID returns without throwing out of the test and
            // leaves the first row's server in place.
            Email_PopService.AddEmail_Pop(new Model.Email_Pop { EmailID = popId, EmailFwq = "smtp.b" });
            NewRequest();
            Assert.Equal("smtp.a", Email_PopService.GetEmail_Pop(popId).EmailFwq);
            Email_PopService.UpdateEmail_Pop(new Model.Email_Pop { EmailID = popId, EmailFwq = "smtp.c", EmailDk = "465", EmailYx = "c@test.local", CreateName = "u3" });
            NewRequest();
            Model.Email_Pop pop = Email_PopService.GetEmail_Pop(popId);
            Assert.Equal(new[] { "smtp.c", "465", "c@test.local", "u3" }, new[] { pop.EmailFwq, pop.EmailDk, pop.EmailYx, pop.CreateName });
            Assert.Null(Email_PopService.GetEmail_Pop(NewId()));

            string title = NewId();
            Email_SendLogService.AddEmail_SendLog(new Model.Email_SendLog { EmailTile = title, EmailURL = "old", EmailStatus = "发送成功", CreateTime = new DateTime(2001, 1, 1) });
            Email_SendLogService.AddEmail_SendLog(new Model.Email_SendLog { EmailTile = title, EmailURL = "new", EmailStatus = "发送失败", ErrorMsg = "refused", CreateTime = new DateTime(2001, 1, 2) });
            List<Model.Email_SendLog> logs = Email_SendLogService.GetEmail_SendLogList().Where(x => x.EmailTile == title).ToList();
            // The later-added, later-dated log comes first in the list.
            Assert.Equal(new[] { "new", "old" }, logs.Select(x => x.EmailURL));
            NewRequest();
            Assert.Equal("refused", Email_SendLogService.GetEmail_SendLog(logs[0].EmailId).ErrorMsg);

            string templateId = NewId();
            using (var db = Db())
            {
                // Type "0" rows are returned by the sender list and type "1" rows by the CC list.
                db.Email_ToPeople.InsertAllOnSubmit(new[] {
                    new Model.Email_ToPeople { EmtempID = templateId, EmuserID = "u1", EMPeopleType = "0" },
                    new Model.Email_ToPeople { EmtempID = templateId, EmuserID = "u2", EMPeopleType = "0" },
                    new Model.Email_ToPeople { EmtempID = templateId, EmuserID = "u3", EMPeopleType = "1" } });
                db.SubmitChanges();
            }
            // Sorted because the service's order is not relied on.
            Assert.Equal(new[] { "u1", "u2" }, Email_ToPeopleService.GetSenderTopeopleList(templateId).Select(x => x.EmuserID).OrderBy(x => x));
            Assert.Equal("u3", Email_ToPeopleService.GetCCTopeopleList(templateId).Single().EmuserID);
        }

        [Fact]
        public void TemplateIsAddedAloneUpdatedListedAndDeletedAndGivesPostedUsersAddresses()
        {
            string paramsId = NewId(), tag = NewId();
            // As with the parameters, the given EmailId is replaced, but this CreateTime is kept
            // and survives the later update.
            Email_SendTemplateService.AddSendEmail(new Model.Email_SendTemplate { EmailId = "x", EmailParamsID = paramsId, EmailTitle = tag, EmailContext = "c1", CreateTime = new DateTime(2002, 1, 1) });
            Email_SendTemplateService.AddSendEmail(new Model.Email_SendTemplate { EmailParamsID = paramsId, EmailTitle = tag + "b", CreateTime = new DateTime(2002, 1, 2) });
            // Both templates of the params id come back, the one created later first.
            Assert.Equal(new[] { tag + "b", tag }, Email_SendTemplateService.GetEmailNotifierList(paramsId).Select(x => x.EmailTitle));
            Model.Email_SendTemplate t = Email_SendTemplateService.GetEmail_SendTemplateList().Single(x => x.EmailTitle == tag);
            Assert.NotEqual("x", t.EmailId);
            Assert.Equal(paramsId, Email_SendTemplateService.GetEmailNotifier(paramsId).EmailParamsID);
            // CreateTime is left unset here, and the read-back still holds the original date.
            Email_SendTemplateService.UpdateEmail_SendTemplate(new Model.Email_SendTemplate { EmailId = t.EmailId, EmailParamsID = paramsId, EmailTitle = tag, EmailContext = "c2", EailTiaoJian = "条件", UpdateName = "u" });
            NewRequest();
            Model.Email_SendTemplate got = Email_SendTemplateService.GetEmail_SendTemplate(t.EmailId);
            Assert.Equal(new[] { "c2", "条件", "u" }, new[] { got.EmailContext, got.EailTiaoJian, got.UpdateName });
            Assert.Equal(new DateTime(2002, 1, 1), got.CreateTime);

            // Four "0" users and one "1" user; only a posted user with a non-empty address should
            // yield an address, and each type is listed separately.
            AddUser(t.EmailId, "0", true, "to@test.local");
            AddUser(t.EmailId, "0", false, "unposted@test.local");
            AddUser(t.EmailId, "0", true, "");
            AddUser(t.EmailId, "0", true, null);
            AddUser(t.EmailId, "1", true, "cc@test.local");
            Assert.Equal(new[] { "to@test.local" }, Email_SendTemplateService.GetEmailByTemplateId(t.EmailId, "0"));
            Assert.Equal(new[] { "cc@test.local" }, Email_SendTemplateService.GetEmailByTemplateId(t.EmailId, "1"));

            // A missing id is accepted without an exception.
            Email_SendTemplateService.DeleteEproejctById(t.EmailId);
            Email_SendTemplateService.DeleteEproejctById(NewId());
            NewRequest();
            Assert.Null(Email_SendTemplateService.GetEmail_SendTemplate(t.EmailId));
            // All five recipient links remain: this delete removes the template row only, unlike
            // Delete in the next test.
            Assert.Equal(5, Email_ToPeopleService.GetSenderTopeopleList(t.EmailId).Count + Email_ToPeopleService.GetCCTopeopleList(t.EmailId).Count);
        }

        [Fact]
        public void TemplateWithRecipientsIsWrittenInOneTransactionAndRolledBackOnFailure()
        {
            string id = NewId(), other = NewId();
            Assert.True(Email_SendTemplateService.Add(new Model.Email_SendTemplate { EmailId = id, EmailParamsID = "p", EmailTitle = "t1" }, People(id, "0:a", "1:b")));
            NewRequest();
            // The other template gets the same "0:a" recipient, which the failing Add below
            // duplicates.
            Assert.True(Email_SendTemplateService.Add(new Model.Email_SendTemplate { EmailId = other }, People(other, "0:a")));
            NewRequest();
            Assert.Equal(new[] { "0:a", "1:b" }, Stored(id));

            // Update replaces the whole recipient set: "1:b" is dropped and "0:c" appears.
            Assert.True(Email_SendTemplateService.Update(new Model.Email_SendTemplate { EmailId = id, EmailParamsID = "p", EmailTitle = "t2" }, People(id, "0:b", "0:c")));
            NewRequest();
            Assert.Equal(new[] { "0:b", "0:c" }, Stored(id));
            Assert.Equal("t2", Email_SendTemplateService.GetEmail_SendTemplate(id).EmailTitle);

            // Failures: an unknown id for Update and Delete; a recipient row that already exists
            // for another template makes the insert fail after the template row was written.
            string unknown = NewId(), failing = NewId();
            Assert.False(Email_SendTemplateService.Update(new Model.Email_SendTemplate { EmailId = unknown }, People(unknown, "0:a")));
            NewRequest();
            Assert.False(Email_SendTemplateService.Delete(unknown));
            NewRequest();
            Assert.False(Email_SendTemplateService.Add(new Model.Email_SendTemplate { EmailId = failing }, People(failing, "0:a").Concat(People(other, "0:a")).ToList()));
            NewRequest();
            // Null template, recipients or id return false rather than throwing.
            Assert.False(Email_SendTemplateService.Add(null, null));
            Assert.False(Email_SendTemplateService.Delete(null));
            using (var db = Db())
            {
                // Nothing of either failed call remains, so a failure leaves no partial rows.
                Assert.Empty(db.Email_SendTemplate.Where(x => x.EmailId == unknown || x.EmailId == failing));
                Assert.Empty(db.Email_ToPeople.Where(x => x.EmtempID == unknown || x.EmtempID == failing));
            }

            // Delete removes the template and its recipients but leaves the other template's
            // identical recipient row.
            Assert.True(Email_SendTemplateService.Delete(id));
            NewRequest();
            Assert.Null(Email_SendTemplateService.GetEmail_SendTemplate(id));
            Assert.Empty(Stored(id));
            Assert.Equal(new[] { "0:a" }, Stored(other));
        }

        [Fact]
        public void MailIsSentOverSmtpAndLoggedPerRecipientOrFailureLogged()
        {
            using (var log = new TempRoot())
            using (var smtp = new SmtpServer())
            {
                string tag = NewId().Substring(0, 8), subject = "焊口提醒 " + tag;
                // The server row must exist before getEmailPop reads it.
                SetMailServer(smtp.Port);
                Model.Email_Pop pop = MailHelper.getEmailPop();
                string message;
                // Though a second address is passed, the From header checked below is the server
                // row's EmailYx.
                Assert.True(MailHelper.SendNetMail(pop, "other@test.local", new[] { "to1@test.local", "to2@test.local" }, subject, "<p>body " + tag + "</p>", "", "", "", new[] { "cc@test.local" }, out message));
                Assert.Equal("", message);
                // Blocks until the server has printed the whole message holding the tag.
                string received = smtp.WaitFor(tag);
                Assert.Contains("From: <sender@test.local>", received);
                // The pattern lets the second address sit on a separate printed line, each line
                // shown wrapped in b'...'.
                Assert.Matches(@"To: <to1@test.local>,'\s+b'\s+<to2@test.local>", received);
                Assert.Contains("Cc: <cc@test.local>", received);
                // The non-ASCII subject arrives as encoded words, so it is decoded before
                // matching.
                Assert.Contains(subject, Decode(received));
                // One success log per recipient, sorted by address.
                Assert.Equal(new[] { "to1@test.local", "to2@test.local" }, Logs(subject, "发送成功").Select(x => x.EmailURL));
                Assert.Contains("开始发送邮件", log.Text);

                // Stopping the server makes the next send fail; the second Dispose at the end of
                // the using block only waits on the exited process.
                smtp.Dispose();
                subject += " 失败";
                // The empty address in the list gets no log: two failure rows are expected, each
                // with the returned message.
                Assert.False(MailHelper.SendNetMail(pop, "", new[] { "to1@test.local", "", "to2@test.local" }, subject, "body", "", "", "", null, out message));
                Assert.NotEqual("", message);
                List<Model.Email_SendLog> failed = Logs(subject, "发送失败");
                Assert.Equal(2, failed.Count);
                Assert.All(failed, x => Assert.Equal(message, x.ErrorMsg));
                Assert.Contains("发送邮件失败", log.Text);

                subject += " 无邮箱";
                // With no sender address the call fails with a fixed message before anything is
                // logged.
                pop.EmailYx = "";
                Assert.False(MailHelper.SendNetMail(pop, "a@test.local", new[] { "to1@test.local" }, subject, "body", "", "", "", null, out message));
                Assert.Equal("Please Fill Email Addresser Or Addressee . ", message);
                Assert.Empty(Logs(subject, null));
            }
        }

        [Fact]
        public void NdeAuditReminderCountsPendingPointsAndMailsTheTemplate()
        {
            // Totals are taken first because the shared table may already hold rows.
            int before1 = TaskScheduleService.NDEWeldPointNotAuditStatusTotal(1), before2 = TaskScheduleService.NDEWeldPointNotAuditStatusTotal(2);
            using (var db = Db())
            {
                // Rows mix PointState and IsAudit values, so the totals below fix which
                // combinations each argument counts: two of these four for 1 and also for 2.
                db.Batch_PointBatchItem.InsertAllOnSubmit(new[] {
                    new Model.Batch_PointBatchItem { PointBatchItemId = NewId(), PointState = "1", IsAudit = false },
                    new Model.Batch_PointBatchItem { PointBatchItemId = NewId(), PointState = "2" },
                    new Model.Batch_PointBatchItem { PointBatchItemId = NewId(), PointState = "1", IsAudit = true },
                    new Model.Batch_PointBatchItem { PointBatchItemId = NewId(), IsAudit = false } });
                db.SubmitChanges();
            }
            int count = TaskScheduleService.NDEWeldPointNotAuditStatusTotal(1);
            Assert.Equal(before1 + 2, count);
            Assert.Equal(before2 + 2, TaskScheduleService.NDEWeldPointNotAuditStatusTotal(2));
            // Argument 0 gives zero whatever the table holds.
            Assert.Equal(0, TaskScheduleService.NDEWeldPointNotAuditStatusTotal(0));

            using (var log = new TempRoot())
            using (var smtp = new SmtpServer())
            {
                using (var db = Db())
                {
                    // Removing every server and every template with the reminder's params id makes
                    // the first call stop at the missing-server message and the second at the
                    // missing-template one.
                    db.Email_Pop.DeleteAllOnSubmit(db.Email_Pop.ToList());
                    db.Email_SendTemplate.DeleteAllOnSubmit(db.Email_SendTemplate.Where(x => x.EmailParamsID == "监理").ToList());
                    db.SubmitChanges();
                }
                TaskScheduleService.GetNDEAuditEmailTemplate(1);
                Assert.Contains("未配置邮件服务器", log.Text);
                SetMailServer(smtp.Port);
                // A fresh context so the service sees the new server row.
                NewRequest();
                TaskScheduleService.GetNDEAuditEmailTemplate(1);
                Assert.Contains("不存在此邮件模版", log.Text);

                string id = NewId(), tag = NewId().Substring(0, 8);
                // The subject is built as the params id, a dash and EailTiaoJian; the
                // {{totalCount}} placeholder in the body is replaced by the count.
                Model.Email_SendTemplate template = new Model.Email_SendTemplate { EmailId = id, EmailParamsID = "监理", EailTiaoJian = "待审核 " + tag, EmailContext = "pending {{totalCount}} points " + tag };
                Assert.True(Email_SendTemplateService.Add(template, new List<Model.Email_ToPeople>()));
                NewRequest();
                // A CC recipient alone gives no To address, so nothing is sent or logged.
                AddUser(id, "1", true, "cc@test.local");
                TaskScheduleService.GetNDEAuditEmailTemplate(1);
                Assert.Contains("未检测到发送人邮箱", log.Text);
                Assert.Empty(Logs("监理—待审核 " + tag, null));

                AddUser(id, "0", true, "jl@test.local");
                TaskScheduleService.GetNDEAuditEmailTemplate(1);
                string received = smtp.WaitFor(tag);
                Assert.Contains("To: <jl@test.local>", received);
                Assert.Contains("Cc: <cc@test.local>", received);
                // The placeholder became the same total that argument 1 returned above.
                Assert.Contains("pending " + count + " points " + tag, received);
                Assert.Contains("监理—待审核 " + tag, Decode(received));
                Assert.Equal("pending " + count + " points " + tag, Logs("监理—待审核 " + tag, "发送成功").Single().EmailContent);
            }
        }

        /// <summary>
        /// Adds a user and links it to the template in one submit, so each call gives one more
        /// recipient.
        /// </summary>
        private static void AddUser(string templateId, string type, bool isPost, string email)
        {
            using (var db = Db())
            {
                string userId = NewId();
                db.Sys_User.InsertOnSubmit(new Model.Sys_User { UserId = userId, UserName = "u", IsPost = isPost, Email = email });
                db.Email_ToPeople.InsertOnSubmit(new Model.Email_ToPeople { EmtempID = templateId, EmuserID = userId, EMPeopleType = type });
                db.SubmitChanges();
            }
        }

        private static List<Model.Email_ToPeople> People(string templateId, params string[] typeAndUser)
        {
            // Each "type:user" string gives EMPeopleType then EmuserID; a string without a colon
            // throws.
            return typeAndUser.Select(x => new Model.Email_ToPeople { EmtempID = templateId, EMPeopleType = x.Split(':')[0], EmuserID = x.Split(':')[1] }).ToList();
        }

        private static string[] Stored(string templateId)
        {
            using (var db = Db())
            {
                // ToList first, so the concatenation runs in memory, then sorting makes the result
                // independent of database order.
                return db.Email_ToPeople.Where(x => x.EmtempID == templateId).ToList().Select(x => x.EMPeopleType + ":" + x.EmuserID).OrderBy(x => x).ToArray();
            }
        }

        private static List<Model.Email_SendLog> Logs(string subject, string status)
        {
            using (var db = Db())
            {
                // A null status turns off the status filter; results are sorted by address.
                return db.Email_SendLog.Where(x => x.EmailTile == subject && (status == null || x.EmailStatus == status)).ToList().OrderBy(x => x.EmailURL).ToList();
            }
        }

        /// <summary>The only Email_Pop row: the test SMTP server.</summary>
        private static void SetMailServer(int port)
        {
            using (var db = Db())
            {
                // Every server row is removed, so the mail code can only find the one added next.
                db.Email_Pop.DeleteAllOnSubmit(db.Email_Pop.ToList());
                db.SubmitChanges();
            }
            Email_PopService.AddEmail_Pop(new Model.Email_Pop { EmailID = NewId(), EmailFwq = "127.0.0.1", EmailDk = port.ToString(), EmailYx = "sender@test.local", EmailPass = "pw" });
        }

        /// <summary>Decodes base64 MIME encoded words (=?charset?B?...?=), as Mono writes the subject.</summary>
        private static string Decode(string text)
        {
            // The charset in each word picks the Encoding used on the Base64 bytes; text outside
            // encoded words is left as is.
            return Regex.Replace(text, @"=\?([^?]+)\?[Bb]\?([^?]*)\?=", m => Encoding.GetEncoding(m.Groups[1].Value).GetString(Convert.FromBase64String(m.Groups[2].Value)));
        }

        /// <summary>Funs.RootPath pointed at a temp folder for ErrLog.txt, restored afterwards.</summary>
        private sealed class TempRoot : IDisposable
        {
            /// <summary>
            /// Captured at construction and put back on Dispose.
            /// </summary>
            private readonly string old = Funs.RootPath;
            private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            public TempRoot()
            {
                // The folder exists before RootPath points at it, so a log can be written there.
                Directory.CreateDirectory(path);
                Funs.RootPath = path;
            }

            public string Text
            {
                // Empty until something has been logged.
                get { string file = Path.Combine(path, "ErrLog.txt"); return File.Exists(file) ? File.ReadAllText(file) : ""; }
            }

            public void Dispose()
            {
                Funs.RootPath = old;
                Directory.Delete(path, true);
            }
        }

        /// <summary>python3 -m smtpd DebuggingServer on a free port; prints what it receives.</summary>
        private sealed class SmtpServer : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();
            public readonly int Port;

            public SmtpServer()
            {
                // Port 0 makes the system pick a free port, and the listener is stopped so python3
                // can bind it.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // -u makes python3 print unbuffered, so lines arrive as the server writes them.
                process = new Process { StartInfo = new ProcessStartInfo("python3", "-u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:" + Port) { UseShellExecute = false, RedirectStandardOutput = true } };
                // The handler runs on another thread, so every access to output is locked.
                process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                process.Start();
                process.BeginOutputReadLine();
                // Polls until a connection succeeds, up to about 100 tries 100 ms apart, then
                // kills the server and rethrows.
                for (int i = 0; ; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) break; }
                    catch (SocketException) { if (i > 100) { Dispose(); throw; } Thread.Sleep(100); }
                }
            }

            /// <summary>What the server printed, once a message holding text has ended.</summary>
            public string WaitFor(string text)
            {
                // Waits up to about ten seconds; an "END MESSAGE" after the text means the whole
                // message has been printed.
                for (int i = 0; i < 100; i++)
                {
                    lock (output)
                    {
                        string s = output.ToString();
                        int at = s.IndexOf(text);
                        if (at >= 0 && s.IndexOf("END MESSAGE", at) >= 0) return s;
                    }
                    Thread.Sleep(100);
                }
                // On timeout returns what arrived, so the caller's assertions show it.
                lock (output) return output.ToString();
            }

            public void Dispose()
            {
                // Kills only a running server; WaitForExit then returns once it has exited.
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
            }
        }
    }
}
