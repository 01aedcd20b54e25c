/*
 * Stores Email_Pop rows keyed by an EmailID that the caller supplies rather than a generated one.
 * Adding only ever inserts, and updating overwrites every field from the object passed in, each
 * saved immediately through Funs.DB.
 */
using System.Linq;

namespace BLL.Email_Send
{
    //邮件配置设置                                               
    public static class Email_PopService
    {
        public static Model.Email_Pop GetEmail_Pop(string EmailID)
        {
            return Funs.DB.Email_Pop.FirstOrDefault(x => x.EmailID == EmailID);
        }
        public static void AddEmail_Pop(Model.Email_Pop email_Pop)
        {
            // If a row with this EmailID already exists, the call does nothing: stored settings
            // stay unchanged and no error is raised, so changes must go through UpdateEmail_Pop.
            Model.Email_Pop newAction = Funs.DB.Email_Pop.FirstOrDefault(e => e.EmailID == email_Pop.EmailID);
            if (newAction==null)
            {
                newAction = new Model.Email_Pop();
                newAction.EmailID = email_Pop.EmailID;
                newAction.EmailFwq = email_Pop.EmailFwq;
                newAction.EmailDk = email_Pop.EmailDk;
                newAction.EmailUsername = email_Pop.EmailUsername;
                newAction.EmailPass = email_Pop.EmailPass;
                newAction.CreateTime = email_Pop.CreateTime;
                newAction.CreateName = email_Pop.CreateName;
                newAction.EmailYx = email_Pop.EmailYx;
                Funs.DB.Email_Pop.InsertOnSubmit(newAction);
                Funs.DB.SubmitChanges();
            }
           
        }
        public static void UpdateEmail_Pop(Model.Email_Pop email_Pop)
        {
            // Every field, including CreateTime and CreateName, is overwritten from the argument,
            // so the caller must pass the complete record. EmailID is copied back onto itself
            // because it is the lookup key.
            Model.Email_Pop newAction = Funs.DB.Email_Pop.FirstOrDefault(e => e.EmailID == email_Pop.EmailID);
            newAction.EmailID = email_Pop.EmailID;
            newAction.EmailFwq = email_Pop.EmailFwq;
            newAction.EmailDk = email_Pop.EmailDk;
            newAction.EmailUsername = email_Pop.EmailUsername;
            newAction.EmailPass = email_Pop.EmailPass;
            newAction.CreateTime = email_Pop.CreateTime;
            newAction.CreateName = email_Pop.CreateName;
            newAction.EmailYx = email_Pop.EmailYx;
            Funs.DB.SubmitChanges();
        }
    }
}
