/*
 * Drives the real log-on page end to end: each test stores a user through Sys_UserService, starts
 * the example site's host under mono with one or more LogOn.aspx requests on its command line, and
 * checks the text the host prints about the result, session, cookies and error count. A separate
 * HJGLDB context then reads the stored row, so the checks see what was committed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace BLL.Tests
{
    /// <summary>
    /// Web log-on through the example site, hosted by ASP.NET itself in its own process.
    /// </summary>
    public class LogOnTests : DbTest
    {
        /// <summary>
        /// Returns the host's whole standard output; with times above 1 the same request is passed
        /// repeatedly, so several log-ons run in order within one process.
        /// </summary>
        private static string LogOn(string account, string password, bool rememberMe, int times = 1)
        {
            string example = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../example"));
            // Each request is one quoted argument followed by a space; only the project area is
            // escaped, so account and password must not hold quotes, spaces or ampersands.
            string request = "\"LogOn.aspx?account=" + account + "&password=" + password + "&projectArea=" + Uri.EscapeDataString("华东") + (rememberMe ? "&rememberMe=1" : "") + "\" ";
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(example, "bin/Host.exe") + "\" \"" + example + "\" " + string.Concat(Enumerable.Repeat(request, times)))
            {
                // UseShellExecute must be false for the output to be redirected, and UTF-8
                // decoding keeps the non-ASCII names comparable with the expected text.
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process host = Process.Start(start))
            {
                // Reading to the end before WaitForExit keeps the host from blocking on a full
                // output pipe.
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output;
            }
        }

        private static Model.Sys_User AddUser()
        {
            Model.Sys_User user = new Model.Sys_User { UserId = NewId(), Account = "u" + NewId().Substring(0, 8), UserName = "张工", IsPost = true, Password = Sys_UserService.EncryptionPassword("Pass123") };
            Sys_UserService.AddUser(user);
            return user;
        }

        [Fact]
        public void RightPasswordSetsSessionUserCookiesAndClearsErrors()
        {
            Model.Sys_User user = AddUser();
            // A preset count of 3 lets the test show that a right password resets it to 0.
            Sys_UserService.UpdateErrorNum(user.UserId, 3);

            string output = LogOn(user.Account, "Pass123", true);

            Assert.Contains("LogOn: True", output);
            Assert.Contains("Session user: 张工, LoginProjectArea: 华东", output);
            Assert.Contains("Cookie .HJGLAUTH: ", output);
            Assert.Contains("Cookie UserInfo: username=" + user.Account + "&projectArea=", output);
            Assert.Contains("ErrorNum: 0, LockTime: \n", output);
            Assert.Contains("LogOn: False", LogOn("nobody" + NewId(), "Pass123", false));
        }

        [Fact]
        public void TenthWrongPasswordLocksTheUser()
        {
            Model.Sys_User user = AddUser();

            string output = LogOn(user.Account, "wrong", false, 10);

            Assert.Equal(10, output.Split('\n').Count(x => x == "LogOn: False"));
            // After the ninth failure the user still has no lock time; the tenth sets ErrorNum to
            // 10 and LockTime, as the stored row shows.
            Assert.Contains("ErrorNum: 9, LockTime: \n", output);
            using (var db = Db())
            {
                Model.Sys_User stored = db.Sys_User.Single(x => x.UserId == user.UserId);
                Assert.Equal(10, stored.ErrorNum);
                Assert.NotNull(stored.LockTime);
            }
        }
    }
}
