/*
 * Appends timestamped lines to ErrLog.txt under Funs.RootPath. Both overloads feed one private
 * method, which serializes writes through a shared lock.
 */
using System;
using System.IO;

namespace BLL
{
    /// <summary>
    /// 错误日志：写入网站根目录下的 ErrLog.txt
    /// </summary>
    public static class ErrLogInfo
    {
        private static readonly object locker = new object();

        public static void WriteLog(string message)
        {
            Append(message);
        }

        public static void WriteLog(Exception ex, string[] messages)
        {
            Append(string.Join(" ", messages) + " " + ex);
        }

        private static void Append(string text)
        {
            lock (locker)
            {
                // AppendAllText creates the file when it is missing; the lock only orders writers
                // inside this process.
                File.AppendAllText(Path.Combine(Funs.RootPath, "ErrLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
        }
    }
}
