/*
 * Creates, reads, updates and deletes welder qualification rows in Welder_WelderQualify through
 * the Funs.DB data context. Inserts copy the caller's fields into a fresh entity. Updates copy
 * them onto the stored row. Deletes work either by entry id or by welder id. An update or delete
 * whose id matches nothing does nothing, and each write calls SubmitChanges at once.
 */
namespace BLL
{
    using Model;
    using System;
    using System.Linq;

    public class WelderQualifiedService
    {
        /// <summary>
        /// Returns true when at least one qualification row pairs this welder with this project
        /// code, regardless of pass status or expiry.
        /// </summary>
        public static bool IsInQualifiedProject(string welderId, string qualifiedProjectCode)
        {
            HJGLDB db = Funs.DB;
            bool result = false;
            if (db.Welder_WelderQualify.FirstOrDefault(x => x.WelderId == welderId && x.QualifiedProjectCode == qualifiedProjectCode) != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns null when no row has the given entry id.
        /// </summary>
        public static Welder_WelderQualify GetWelderQualifiedProjectById(string welderQualifiedProjectId)
        {
            return Funs.DB.Welder_WelderQualify.FirstOrDefault(e => e.WelderQualifiedProjectId == welderQualifiedProjectId);
        }

        // Insert logic for entities
        public static void AddWelderQualifiedProject(Welder_WelderQualify item)
        {
            // Builds a new entity from the caller's values, so the object handed in is never
            // itself attached to the context. The caller must set WelderQualifiedProjectId,
            // because it is copied as given and not generated here.
            Welder_WelderQualify welderqua = new Welder_WelderQualify
            {
                WelderQualifiedProjectId = item.WelderQualifiedProjectId,
                WelderId = item.WelderId,
                QualifiedProjectCode = item.QualifiedProjectCode,
                LimitDate = item.LimitDate,
                CertificateNo = item.CertificateNo,
                CheckDate = item.CheckDate,
                WeldingMethodId = item.WeldingMethodId,
                MaterialType = item.MaterialType,
                MaterialTypeName = item.MaterialTypeName,
                WeldingLocationId = item.WeldingLocationId,
                ThicknessMax = item.ThicknessMax,
                SizesMin = item.SizesMin,
                WeldType = item.WeldType,
                ExamProject = item.ExamProject,
                IsPass = item.IsPass,
                Remark = item.Remark
            };
            Funs.DB.Welder_WelderQualify.InsertOnSubmit(welderqua);
            Funs.DB.SubmitChanges();
        }

        /// <summary>
        /// Does nothing when the ID is not found. WelderId is overwritten too, so an entry can move
        /// to another welder.
        /// </summary>
        public static void UpdateWelderQualifiedProject(Welder_WelderQualify welderQualifiedProject)
        {
            HJGLDB db = Funs.DB;
            Welder_WelderQualify q = db.Welder_WelderQualify.FirstOrDefault(e => e.WelderQualifiedProjectId == welderQualifiedProject.WelderQualifiedProjectId);
            if (q != null)
            {
                
                // Every field except the id is overwritten, including with nulls. A partly filled
                // input therefore clears the stored values it leaves empty.
                q.QualifiedProjectCode = welderQualifiedProject.QualifiedProjectCode;
                q.WelderId = welderQualifiedProject.WelderId;
                q.CertificateNo = welderQualifiedProject.CertificateNo;
                q.WeldingMethodId = welderQualifiedProject.WeldingMethodId;
                q.MaterialType = welderQualifiedProject.MaterialType;
                q.WeldingLocationId = welderQualifiedProject.WeldingLocationId;
                q.ThicknessMax = welderQualifiedProject.ThicknessMax;
                q.SizesMin = welderQualifiedProject.SizesMin;
                q.CheckDate = welderQualifiedProject.CheckDate;
                q.LimitDate = welderQualifiedProject.LimitDate;
                q.MaterialTypeName = welderQualifiedProject.MaterialTypeName;
                q.WeldType = welderQualifiedProject.WeldType;
                q.ExamProject = welderQualifiedProject.ExamProject;
                q.IsPass = welderQualifiedProject.IsPass;
                q.Remark = welderQualifiedProject.Remark;
                
                // One SubmitChanges writes all the copied fields together as a single update.
                db.SubmitChanges();
            }
        }

        public static void DeleteWelderQualifiedProjectByWelderQualifiedProjectId(string welderQualifiedProjectId)
        {
            HJGLDB db = Funs.DB;
            // An unknown id leaves the table untouched and skips the submit.
            Welder_WelderQualify welderQualifiedProject = db.Welder_WelderQualify.Where(x => x.WelderQualifiedProjectId == welderQualifiedProjectId).FirstOrDefault();
            if (welderQualifiedProject != null)
            {
                db.Welder_WelderQualify.DeleteOnSubmit(welderQualifiedProject);
                db.SubmitChanges();
            }
        }

        public static void DeleteWelderQualifiedProjectByWED_ID(string welderId)
        {
            HJGLDB db = Funs.DB;
            // ToList fixes the set of rows before DeleteAllOnSubmit. The count check skips
            // SubmitChanges when the welder has no qualifications.
            var q = db.Welder_WelderQualify.Where(x => x.WelderId == welderId).ToList();
            if (q.Count() > 0)
            {
                db.Welder_WelderQualify.DeleteAllOnSubmit(q);
                db.SubmitChanges();
            }
        }
    }
}
