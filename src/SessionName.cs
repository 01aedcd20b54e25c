using System.Web;


namespace BLL
{    
     /// <summary>
    /// Session名称
    /// </summary>
    public static  class SessionName
     {
         /// <summary>
         /// 当前用户
         /// </summary>
         public const string CurrUser = "CurrUser";
     }
    
}
