/*
 * Reads the recipient rows of one template, split by EMPeopleType into "1" rows and "0" rows. Rows
 * with any other type value appear in neither list.
 */
using System.Collections.Generic;
using System.Linq;

namespace BLL.Email_Send
{
    //邮件发送人                                  
    public static class Email_ToPeopleService
    {
        /// <summary>
        /// 抄送人接口
        /// </summary>
        /// <param name="EmtempID"></param>
        /// <returns></returns>
        public static List<Model.Email_ToPeople> GetCCTopeopleList(string EmtempID)
        {
            // Matches EmtempID exactly; a template with no such rows yields an empty list.
            return (from x in Funs.DB.Email_ToPeople
                   where x.EmtempID == EmtempID && x.EMPeopleType == "1"
                   select x).ToList();
        }
        /// <summary>
        /// 发送人接口
        /// </summary>
        /// <param name="EmtempID"></param>
        /// <returns></returns>
        public static List<Model.Email_ToPeople> GetSenderTopeopleList(string EmtempID)
        {
            // Same query as above, restricted to type "0".
            return (from x in Funs.DB.Email_ToPeople
                   where x.EmtempID == EmtempID && x.EMPeopleType == "0"
                   select x).ToList();
        }
    }

}
