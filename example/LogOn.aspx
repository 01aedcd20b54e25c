<%@ Page Language="C#" %>
<%@ Import Namespace="System.Linq" %>
<script runat="server">
    // 登录：account, password, projectArea, rememberMe=1 取自请求
    protected void Page_Load(object sender, EventArgs e)
    {
        string account = Request["account"];
        bool isSuccess = BLL.Sys_UserService.UserLogOn(account, Request["password"], Request["projectArea"], Request["rememberMe"] == "1", this);
        Response.Write("LogOn: " + isSuccess + "\n");
        Model.Sys_User user = Session["CurrUser"] as Model.Sys_User;
        if (user != null)
        {
            Response.Write("Session user: " + user.UserName + ", LoginProjectArea: " + user.LoginProjectArea + "\n");
        }
        foreach (string name in Response.Cookies.AllKeys)
        {
            HttpCookie cookie = Response.Cookies[name];
            Response.Write("Cookie " + name + ": " + cookie.Value + ", expires " + cookie.Expires.ToString("yyyy-MM-dd") + "\n");
        }
        Model.Sys_User stored = BLL.Funs.DB.Sys_User.FirstOrDefault(x => x.Account == account);
        if (stored != null)
        {
            Response.Write("ErrorNum: " + stored.ErrorNum + ", LockTime: " + stored.LockTime + "\n");
        }
    }
</script>
