/*
 * Reads and writes Sys_User rows through Funs.DB and carries out the web login sequence. UserLogOn
 * looks up the account and compares the stored password with the hash from EncryptionPassword. On
 * success it writes the forms authentication cookie, the session user and an optional remember-me
 * cookie. On failure it raises the stored error count through UpdateErrorNum and UpdateLockTime.
 * Passwords are stored as the text EncryptionPassword returns, which UpdatePassword applies, so
 * both sides must use that function for a login to match. Each update method loads the row,
 * changes its fields and submits in one call.
 */
namespace BLL
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;

    /// <summary>
    /// 用户管理业务类
    /// </summary>    
    public static class Sys_UserService
    {
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="account">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="rememberMe">是否记忆</param>        
        /// <param name="page">.net页面</param>
        /// <returns>判断是否登录成功</returns>
        public static bool UserLogOn(string account, string password, string projectArea, bool rememberMe, Page page )
        {
            bool isSuccess = false;
            //检测登录信息是否存在
            var getUser = from x in Funs.DB.Sys_User where x.Account == account select x;
            List<Model.Sys_User> validUsers = null;
            // An unknown account returns false here without changing any error count, because
            // there is no row to update.
            if (getUser.Count() > 0)
            {               
                // The password is hashed before the comparison, and only rows with IsPost true can
                // log in, so a correct password on a row with IsPost false is counted as a failure
                // below.
                validUsers = (from x in Funs.DB.Sys_User
                             where x.Account == account && x.IsPost == true && x.Password == EncryptionPassword(password)
                             select x).ToList();

                //状态信息提示            
                if (validUsers.Any())
                {
                    // The forms authentication cookie is never persistent, whatever rememberMe
                    // says; rememberMe controls only the separate UserInfo cookie.
                    FormsAuthentication.SetAuthCookie(account, false);

                    Model.Sys_User user = validUsers.First();
                    // The chosen project area is set on the user object before that object is
                    // placed in the session.
                    user.LoginProjectArea = projectArea;
                    page.Session[SessionName.CurrUser] = user;          
                   
                    //写入Cookie信息
                    if (rememberMe == true)
                    {
                        // The UserInfo cookie keeps the account and project area for one year from
                        // now.
                        HttpCookie userinfo = new HttpCookie("UserInfo");
                        userinfo["username"] = account;
                        userinfo["projectArea"] = projectArea;
                        userinfo.Expires = System.DateTime.Now.AddYears(1);
                        page.Response.Cookies.Add(userinfo);
                    }
                    else
                    {
                        // Setting the expiry to yesterday makes the browser discard any UserInfo
                        // cookie it holds.
                        page.Response.Cookies["UserInfo"].Expires = System.DateTime.Now.AddDays(-1);
                        page.Response.Cookies["UserInfo"].Secure = true;
                    }
                    isSuccess = true;
                    //登录成功，错误次数清零，锁定时间为空
                    UpdateErrorNum(getUser.First().UserId, 0);
                    // Success resets the counter to 0 and clears the lock time on the first row
                    // with this account.
                    UpdateLockTime(getUser.First().UserId, null);
                }
                else
                {
                    // A null ErrorNum counts as 0. Example: a stored 9 becomes 10 and sets
                    // LockTime to now, while a stored null becomes 1.
                    int newNum = getUser.First().ErrorNum.HasValue ? getUser.First().ErrorNum.Value : 0;
                    UpdateErrorNum(getUser.First().UserId, newNum + 1);///错误次数增一
                    //错误达到10次，锁定时间改为当前时刻
                    if (newNum + 1 == 10)
                    {
                        // The lock time is set only when the count reaches exactly 10, so later
                        // failures push the count to 11 and beyond without moving the lock time.
                        UpdateLockTime(getUser.First().UserId, System.DateTime. Now);
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 更新错误次数
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="errorNum">错误次数</param>
        public static void UpdateErrorNum(string userId, int errorNum)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Sys_User user = db.Sys_User.FirstOrDefault(e => e.UserId == userId);
            user.ErrorNum = errorNum;
            db.SubmitChanges();
        }

        /// <summary>
        /// 更新锁定时间
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="lockTime">锁定时间</param>
        public static void UpdateLockTime(string userId, System.DateTime? lockTime)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Sys_User user = db.Sys_User.FirstOrDefault(e => e.UserId == userId);
            // Passing null clears the lock, which is what UserLogOn does after a good login.
            user.LockTime = lockTime;
            db.SubmitChanges();
        }

        /// <summary>
        /// 密码加密
        /// </summary>
        /// <param name="password">密码字符串</param>
        /// <returns>密文字符串</returns>
        public static string EncryptionPassword(string password)
        {
            // Returns the hash as hex text; the same input always gives the same text, which is
            // what lets the login query compare it with the stored value.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5"); //使用MD5加密方式加密密码
        }

        /// <summary>
        /// 根据用户Id取得用户的信息实体对象
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>用户信息实体对象</returns>
        public static Model.Sys_User GetUsersByUserId(string userId)
        {
            return Funs.DB.Sys_User.FirstOrDefault(e => e.UserId == userId);
        }

        /// <summary>
        ///  判断用户是否存在账号
        /// </summary>
        /// <param name="account">账号</param>
        /// <returns>是存在返回true</returns>
        public static bool IsExistUserAccount(string userId, string account)
        {
            bool isExist = false;
            // Rows carrying the given userId are ignored, so an edited user does not clash with
            // its own account; pass an id that is not in the table when checking a new account.
            var user = (from x in Funs.DB.Sys_User where x.Account == account && x.UserId != userId select x).FirstOrDefault();
            if (user != null)
            {
                isExist = true;
            }
            return isExist;
        }

        /// <summary>
        /// 根据用户Id取得用户数量
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>用户数量</returns>
        public static int GetUserCount(string userId)
        {
            // Loads the matching rows and counts them in memory; the result is 0 for an unknown
            // id.
            var getUserList = (from x in Funs.DB.Sys_User
                               where x.UserId == userId
                               select x).ToList();
            return getUserList.Count();
        }

        /// <summary>
        /// 根据用户Id取得用户密码
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>密码</returns>
        public static string GetPasswordByUserId(string userId)
        {
            return Funs.DB.Sys_User.FirstOrDefault(e => e.UserId == userId).Password;
        }

        /// <summary>
        /// 根据用户Id取得用户姓名
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns>用户姓名</returns>
        public static string GetUserNameByUserId(string userId)
        {
            // Returns an empty string rather than null when no user has this id.
            string userName = string.Empty;
            Model.Sys_User user = Funs.DB.Sys_User.FirstOrDefault(e => e.UserId == userId);
            if (user != null)
            {
                userName = user.UserName;
            }
            return userName;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="password">密码字符串</param>
        public static void UpdatePassword(string userId, string password)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Sys_User user = db.Sys_User.FirstOrDefault(e => e.UserId == userId);
            // Stores the hash, so the value UserLogOn reads compares correctly.
            user.Password = BLL.Sys_UserService.EncryptionPassword(password);
            db.SubmitChanges();
        }

        /// <summary>
        /// 新增用户
        /// </summary>
        /// <param name="user">用户实体</param>
        public static void AddUser(Model.Sys_User user)
        {
            Model.HJGLDB db = Funs.DB;
            // Only the fields listed are copied into the new row, so ErrorNum, LockTime and
            // LoginProjectArea keep their defaults; Password is stored exactly as given, with no
            // hashing here.
            Model.Sys_User newUser = new Model.Sys_User();
            newUser.UserId = user.UserId;
            newUser.Account = user.Account;
            newUser.UserCode = user.UserCode;
            newUser.Password = user.Password;
            newUser.UserName = user.UserName;
            newUser.UnitId = user.UnitId;
            newUser.Depart = user.Depart;
            newUser.RoleIds = user.RoleIds;
            newUser.IsPost = user.IsPost;
            newUser.Email = user.Email;
            newUser.EmailPassword = user.EmailPassword;
            newUser.AllowLoginSystem = user.AllowLoginSystem;
            db.Sys_User.InsertOnSubmit(newUser);
            db.SubmitChanges();
        }

        /// <summary>
        ///  更新用户
        /// </summary>
        /// <param name="user">用户实体</param>
        public static void UpdateUser(Model.Sys_User user)
        {
            Model.HJGLDB db = Funs.DB;
            // An unknown id leaves the database unchanged and raises no error.
            Model.Sys_User newUser = db.Sys_User.FirstOrDefault(e => e.UserId == user.UserId);
            if (newUser != null)
            {
                // Password is not changed here; UpdatePassword handles it separately.
                newUser.Account = user.Account;
                newUser.UserCode = user.UserCode;
                newUser.UserName = user.UserName;
                newUser.UnitId = user.UnitId;
                newUser.Depart = user.Depart;
                newUser.RoleIds = user.RoleIds;
                newUser.IsPost = user.IsPost;
                newUser.Email = user.Email;
                // An empty EmailPassword keeps the stored one, so a caller can leave it blank.
                if (!string.IsNullOrEmpty(user.EmailPassword))
                {
                    newUser.EmailPassword = user.EmailPassword;
                }
                newUser.AllowLoginSystem = user.AllowLoginSystem;
                db.SubmitChanges();
            }
        }

        /// <summary>
        ///  删除用户
        /// </summary>
        ///  <param name="userId">用户ID</param>
        public static void DeleteUser(string userId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Sys_User newUser = db.Sys_User.FirstOrDefault(e => e.UserId == userId);
            // The user's log rows are queued for deletion along with the user, and both go in one
            // SubmitChanges.
            var log = from x in Funs.DB.Sys_Log where x.UserId == userId select x;
            if (newUser != null)
            {
                if (log.Count() > 0)
                {
                    db.Sys_Log.DeleteAllOnSubmit(log);
                }
                db.Sys_User.DeleteOnSubmit(newUser);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据单位Id返回用户信息列表
        /// </summary>
        /// <param name="unitId">单位Id</param>
        /// <returns>返回用户信息列表</returns>        
        public static List<Model.Sys_User> GetUsersByUnitId(string unitId)
        {
            // Returns every user of the unit, whether on post or not, with no sort.
            return (from x in Funs.DB.Sys_User
                    where x.UnitId == unitId
                    select x).ToList();
        }

        /// <summary>
        /// 返回在岗用户列表（按姓名排序）
        /// </summary>        
        /// <returns>在岗用户列表</returns>        
        public static List<Model.Sys_User> GetUserList()
        {
            // Returns only users with IsPost true, sorted by UserName.
            return (from x in Funs.DB.Sys_User
                    where x.IsPost == true
                    orderby x.UserName
                    select x).ToList();
        }

        /// <summary>
        /// 根据用户姓名取得用户的信息实体对象
        /// </summary>
        /// <param name="userName">用户姓名</param>
        /// <returns>用户信息实体对象</returns>
        public static Model.Sys_User GetUsersByUserName(string userName)
        {
            // If several users share the name, only the first one found is returned; the result is
            // null when none match.
            return Funs.DB.Sys_User.FirstOrDefault(e => e.UserName == userName);
        }
    }
}
