/*
 * Shared data-layer helpers: the configured connection string, the error-log root, a LINQ to SQL
 * context, string keys and a drop-down placeholder. DB keeps one context per request in
 * HttpContext.Items, so every call in a request shares one change tracker.
 */
using System;
using System.Configuration;
using System.Web;

namespace BLL
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class Funs
    {
        /// <summary>
        /// One copy per thread, used only outside a request; the code here never clears it.
        /// </summary>
        [ThreadStatic]
        private static Model.HJGLDB threadDB;

        /// <summary>
        /// 数据库连接字符串（配置文件 connectionStrings 中的 HJGLDB）
        /// </summary>
        public static string ConnString
        {
            get { return ConfigurationManager.ConnectionStrings["HJGLDB"].ConnectionString; }
        }

        /// <summary>
        /// 网站根目录，由宿主设置
        /// </summary>
        public static string RootPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 数据上下文：每个请求一个，请求之外每个线程一个
        /// </summary>
        public static Model.HJGLDB DB
        {
            get
            {
                HttpContext context = HttpContext.Current;
                // Outside a request, the thread's context is created once and reused by every
                // later call on that thread.
                if (context == null)
                {
                    if (threadDB == null)
                    {
                        threadDB = new Model.HJGLDB(ConnString);
                    }
                    return threadDB;
                }
                Model.HJGLDB db = context.Items["HJGLDB"] as Model.HJGLDB;
                if (db == null)
                {
                    db = new Model.HJGLDB(ConnString);
                    context.Items["HJGLDB"] = db;
                }
                return db;
            }
        }

        /// <summary>
        /// 新主键
        /// </summary>
        public static string GetNewID()
        {
            // Default format: 36 characters, 32 lowercase hex digits grouped 8-4-4-4-12 with
            // hyphens.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 下拉框加入"请选择"项
        /// </summary>
        public static void FineUIPleaseSelect(FineUIPro.DropDownList dropName)
        {
            FineUIPleaseSelect(dropName, null);
        }

        /// <summary>
        /// 下拉框首位加入选择项
        /// </summary>
        public static void FineUIPleaseSelect(FineUIPro.DropDownList dropName, string itemText)
        {
            // Null or empty text picks the default; the item's value is empty, and each call
            // inserts one more item at index 0.
            dropName.Items.Insert(0, new FineUIPro.ListItem(string.IsNullOrEmpty(itemText) ? "请选择" : itemText, string.Empty));
        }
    }
}
