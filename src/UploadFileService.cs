/*
 * Deletes an attachment's file under a root folder, and silently skips a file that does not exist.
 */
using System.IO;

namespace BLL
{
    /// <summary>
    /// 附件文件
    /// </summary>
    public static class UploadFileService
    {
        /// <summary>
        /// 删除根目录下附件地址所指的文件
        /// </summary>
        public static void DeleteFile(string rootPath, string attachUrl)
        {
            // For example, "~/Upload/a.doc" becomes "Upload/a.doc", so Path.Combine keeps rootPath
            // instead of treating the URL as rooted.
            string relative = attachUrl.TrimStart('~', '/', '\\').Replace('\\', '/');
            string path = Path.Combine(rootPath, relative);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
