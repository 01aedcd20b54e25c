/*
 * Manages welder records in Welder_Welder: lookup, insert, update, delete, a code-uniqueness
 * check, and project-and-unit filtered lists that fill FineUIPro drop-downs. Project membership
 * comes from joining Welder_ProjectWelder on WelderId, while the unit filter uses the welder's own
 * UnitId. Each write submits at once, and an update or delete whose id matches nothing does
 * nothing.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

namespace BLL
{
    public static class WelderService
    {
        /// <summary>
        /// Returns null when no welder has this id.
        /// </summary>
        public static Model.Welder_Welder GetWelderById(string welderId)
        {
            return Funs.DB.Welder_Welder.FirstOrDefault(e => e.WelderId == welderId);
        }

        public static void AddWelder(Welder_Welder welder)
        {
            HJGLDB db = Funs.DB;
            // Copies each field into a new entity rather than inserting the caller's object.
            // WelderId is taken as given, so the caller must supply it.
            Welder_Welder newWelder = new Welder_Welder
            {
                WelderId = welder.WelderId,
                WelderCode = welder.WelderCode,
                WelderName = welder.WelderName,
                ProjectId = welder.ProjectId,
                ProjectTypeId = welder.ProjectTypeId,
                UnitId = welder.UnitId,
                Sex = welder.Sex,
                Birthday = welder.Birthday,
                IdentityCard = welder.IdentityCard,
                CertificateNum = welder.CertificateNum,
                CertificateValidity = welder.CertificateValidity,
                WelderLevel = welder.WelderLevel,
                IsOnDuty = welder.IsOnDuty,
                SignatureUrl = welder.SignatureUrl,
                Remark = welder.Remark,
                PhotoUrl = welder.PhotoUrl
            };
            db.Welder_Welder.InsertOnSubmit(newWelder);
            db.SubmitChanges();
        }

        public static void UpdateWelder(Welder_Welder welder)
        {
            HJGLDB db = Funs.DB;
            // The lookup is by WelderId, which is never changed here. Every other field is
            // overwritten, so nulls on the input clear the stored values.
            Welder_Welder newWelder = db.Welder_Welder.FirstOrDefault(e => e.WelderId == welder.WelderId);
            if (newWelder != null)
            {
                newWelder.WelderCode = welder.WelderCode;
                newWelder.WelderName = welder.WelderName;
                newWelder.ProjectId = welder.ProjectId;
                newWelder.ProjectTypeId = welder.ProjectTypeId;
                newWelder.UnitId = welder.UnitId;
                newWelder.Sex = welder.Sex;
                newWelder.Birthday = welder.Birthday;
                newWelder.IdentityCard = welder.IdentityCard;
                newWelder.CertificateNum = welder.CertificateNum;
                newWelder.CertificateValidity = welder.CertificateValidity;
                newWelder.WelderLevel = welder.WelderLevel;
                newWelder.IsOnDuty = welder.IsOnDuty;
                newWelder.SignatureUrl = welder.SignatureUrl;
                newWelder.Remark = welder.Remark;
                newWelder.PhotoUrl = welder.PhotoUrl;
                db.SubmitChanges();
            }
        }

        public static void DeleteWelderById(string welderId)
        {
            HJGLDB db = Funs.DB;
            // Removes just the Welder_Welder row. The welder's qualification rows are deleted by
            // WelderQualifiedService.DeleteWelderQualifiedProjectByWED_ID, which is a separate
            // call.
            Welder_Welder welder = db.Welder_Welder.FirstOrDefault(e => e.WelderId == welderId);
            if (welder != null)
            {
                db.Welder_Welder.DeleteOnSubmit(welder);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// The welder's own id is excluded so that saving an unchanged code is not treated as a
        /// clash. For example, if welder A already holds code W01 and is edited, the query skips A
        /// and returns true only if another welder also uses W01.
        /// </summary>
        public static bool IsExisWelderCode(string welderId, string welderCode)
        {
            bool result = false;
            var q = Funs.DB.Welder_Welder.Where(x => x.WelderCode == welderCode && x.WelderId != welderId);
            if (q.Count() > 0)
            {
                result = true;
            }
            return result;
        }

        public static List<Model.Welder_Welder> GetWelderByProjectIdAndUnitId(string projectId, string unitId)
        {
            // The join yields one row per matching Welder_ProjectWelder entry. A welder linked to
            // the same project more than once therefore appears more than once.
            var q = from x in Funs.DB.Welder_Welder
                    join y in Funs.DB.Welder_ProjectWelder on x.WelderId equals y.WelderId
                    where y.ProjectId == projectId && x.UnitId == unitId
                    select x;
            return q.ToList();
        }

        /// <summary>
        /// Items use WelderId as the value and WelderCode as the text. The query runs only when
        /// DataBind enumerates it.
        /// </summary>
        public static void InitProjectWelderDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string projectId, string unitId, string itemText)
        {
            dropName.DataValueField = "WelderId";
            dropName.DataTextField = "WelderCode";
            dropName.DataSource = from x in Funs.DB.Welder_Welder
                                  join y in Funs.DB.Welder_ProjectWelder on x.WelderId equals y.WelderId
                                  where y.ProjectId == projectId && x.UnitId == unitId
                                  select x;
            dropName.DataBind();
            // With isShowPlease the prompt item comes from Funs.FineUIPleaseSelect using itemText.
            // Otherwise the first welder in the list is preselected.
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
            else
            {
                dropName.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Same list as InitProjectWelderDropDownList, but the item value is the code instead of
        /// the id. The selected value is therefore a WelderCode.
        /// </summary>
        public static void InitProjectWelderCodeDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string projectId, string unitId, string itemText)
        {
            dropName.DataValueField = "WelderCode";
            dropName.DataTextField = "WelderCode";
            dropName.DataSource = from x in Funs.DB.Welder_Welder
                                  join y in Funs.DB.Welder_ProjectWelder on x.WelderId equals y.WelderId
                                  where y.ProjectId == projectId && x.UnitId == unitId
                                  select x;
            dropName.DataBind();
            if (isShowPlease)
            {
                Funs.FineUIPleaseSelect(dropName, itemText);
            }
            else
            {
                dropName.SelectedIndex = 0;
            }
        }
    }
}
