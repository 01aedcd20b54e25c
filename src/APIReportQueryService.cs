/*
 * Answers three welding report queries for a project and shapes each result into Model items for
 * callers. The welder performance lookup reads one row from a database view through a short-lived
 * HJGLDB context. The pipeline query runs the stored procedure sp_rpt_IsoCmprehensive, and the
 * workload and film queries run inline SQL through SQLHelper. The two SQL-text methods build the
 * query text and its parameter list together, adding a project condition only when a projectId is
 * given, so the text and the parameters must change in step. Every numeric result is handed back
 * as a string.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Model;

namespace BLL
{
    public static class APIReportQueryService
    {
        /// <summary>
        /// 获取焊工质量业绩信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static WelderPerformanceItem GetWelderPerformanceByWelderCode(string projectId, string welderCode)
        {
            // A new context is opened for each call and disposed by the using block;
            // FirstOrDefault runs the query inside it, so the item is fully built before the
            // connection closes.
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // Matches on both project and welder code; FirstOrDefault yields null when the
                // view has no such row, and the caller receives that null unchanged.
                var q = (from x in db.View_WelderPerformance
                         where x.ProjectId == projectId
                        && x.WelderCode == welderCode
                         select new WelderPerformanceItem
                         {
                             // TotalJotDin joins the current joint count and the diameter-inch
                             // total with a slash, so 12 joints and 30 inches become "12/30"; the
                             // pass counts and rates are copied as the view supplies them.
                             WelderCode = x.WelderCode,
                             WelderName = x.WelderName,
                             UnitName = x.UnitName,
                             WelderLevel = x.WelderLevel,
                             TotalJotDin=x.Nowtotal_jot.ToString()+"/"+x.Nowtotal_din.ToString(),
                             OneCheckJotNum=x.OneCheckJotNum.ToString(),
                             OneCheckPassJotNum=x.OneCheckPassJotNum,
                             OnePassRate=x.PassRate,
                             OneCheckTotalFilm=x.OneCheckTotalFilm.ToString(),
                             OneCheckPassFilm=x.OneCheckPassFilm.ToString(),
                             PassfilmRate=x.Passfilmrate,
                             RepairJotNum=x.OneCheckRepairJotNum.ToString(),
                             ExpandJotNum=x.ExpandJotNum.ToString()
                         }).FirstOrDefault();
                return q;
            }
        }


        /// <summary>
        /// 管线综合查询
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="workAreaId"></param>
        /// <param name="pipelineCode"></param>
        /// <returns></returns>
        public static List<PipeLineQueryItem>  GetPipeLineInfo(string projectId, string workAreaId, string pipelineCode)
        {
            // Parameters are collected in a list and then turned into the array that SQLHelper
            // expects; the procedure receives unitId, pipelineCode, workAreaId, materialId and
            // projectId.
            List<SqlParameter> listStr = new List<SqlParameter>();
            // unitId and materialId are always sent with a null value, so this method never
            // narrows the result by unit or material.
            listStr.Add(new SqlParameter("@unitId", null));
            // A null or empty pipeline code, like a null or empty work area below, is sent as null
            // rather than as an empty string, so the procedure decides whether to filter on it.
            if (!string.IsNullOrEmpty(pipelineCode))
            {
                listStr.Add(new SqlParameter("@pipelineCode", pipelineCode));
            }
            else
            {
                listStr.Add(new SqlParameter("@pipelineCode", null));
            }

            if (!string.IsNullOrEmpty(workAreaId))
            {
                listStr.Add(new SqlParameter("@workAreaId", workAreaId));
            }
            else
            {
                listStr.Add(new SqlParameter("@workAreaId", null));
            }
            listStr.Add(new SqlParameter("@materialId", null));
            listStr.Add(new SqlParameter("@projectId", projectId));
            SqlParameter[] parameter = listStr.ToArray();
            // The procedure's result columns must keep the names read below, because the DataRow
            // indexer throws when a requested column is missing.
            DataTable data = SQLHelper.GetDataTableRunProc("sp_rpt_IsoCmprehensive", parameter);
            List<PipeLineQueryItem> reportItemList = new List<PipeLineQueryItem>();
            foreach (DataRow row in data.Rows)
            {
                PipeLineQueryItem rpi = new PipeLineQueryItem();
                // Each row becomes one item with every value converted to a string; a DBNull cell
                // becomes an empty string.
                rpi.UnitName = row["UnitName"].ToString();
                rpi.WorkAreaCode = row["WorkAreaCode"].ToString();
                rpi.PipelineCode = row["PipelineCode"].ToString();
                rpi.Maxdate = row["maxdate"].ToString();
                rpi.TotalJot = row["total_jot"].ToString();
                rpi.FinishedJot = row["finished_total_jot"].ToString();
                rpi.FinisedRate = row["finisedrate"].ToString();
                rpi.TotalDI = row["total_din"].ToString();
                rpi.FinishedDin = row["finished_total_din"].ToString();
                rpi.FinishedDinRate = row["finisedrate_din"].ToString();
                rpi.TotalFilm = row["total_film"].ToString();
                rpi.PassFilm = row["pass_film"].ToString();
                rpi.PassRate = row["passreate"].ToString();
                rpi.TrustJot = row["trust_total_jot"].ToString();
                rpi.TrustRate = row["trustrate"].ToString();
                rpi.ExtJot = row["ext_jot"].ToString();
                rpi.RepairJot = row["total_repairjot"].ToString();
                rpi.CutJot = row["cut_total_jot"].ToString();
                reportItemList.Add(rpi);
            }

            // When the procedure yields no rows, the list comes back empty.
            return reportItemList;
        }


        /// <summary>
        /// 焊接工作量统计
        /// </summary>
        /// <param name="projectArea"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<WorkloadItem> GetWeldWorkload(string projectArea,string projectId)
        {
            // Sums weld joint Size per project in three ways: v totals every joint, v1 totals
            // joints with no WeldingDailyId, and v2 totals joints whose daily report date falls
            // within the last week, after GETDATE() minus one week and up to now. The finished
            // amount is the total minus the remainder, so a total of 100 with 30 unassigned gives
            // 70 finished and 30 remaining. Projects without v1 or v2 rows get 0 through ISNULL,
            // and only projects in the requested area are kept.
            string strSql = @"SELECT pro.ProjectCode, CAST(v.totalDin AS DECIMAL(9,2)) AS '预估',
                                     CAST((v.totalDin-ISNULL(v1.LastDin,0)) AS DECIMAL(9,2)) AS '完成', 
                                     CAST(ISNULL(v1.LastDin,0) AS DECIMAL(9,2)) AS '剩余',
	                                 CAST(ISNULL(v2.LastWeekDin,0) AS DECIMAL(9,2)) AS '近一周'
                                FROM
                                   (SELECT ProjectId, ISNULL(SUM(ISNULL(Size,0)),0) AS totalDin 
                                      FROM dbo.Pipeline_WeldJoint GROUP BY ProjectId) v
                                    LEFT JOIN
                                   (SELECT ProjectId, ISNULL(SUM(ISNULL(Size,0)),0) AS LastDin 
                                    FROM dbo.Pipeline_WeldJoint 
                                    WHERE WeldingDailyId IS NULL GROUP BY ProjectId) v1 ON v1.ProjectId = v.ProjectId
                                   
                                    LEFT JOIN
                                   (SELECT jot.ProjectId, ISNULL(SUM(ISNULL(jot.Size,0)),0) AS LastWeekDin 
                                    FROM dbo.Pipeline_WeldJoint jot
                                    
                                    LEFT JOIN dbo.Pipeline_WeldingDaily report ON report.WeldingDailyId = jot.WeldingDailyId
                                    WHERE jot.WeldingDailyId IS NOT NULL AND report.WeldingDate<=GETDATE() AND report.WeldingDate>DATEADD(ww,-1,GETDATE())
                                    GROUP BY jot.ProjectId) v2 ON v2.ProjectId = v.ProjectId
									LEFT JOIN dbo.Base_Project pro ON pro.ProjectId = v.ProjectId
                                WHERE pro.ProjectArea=@projectArea ";

            // The area parameter is always sent; the project parameter is added only together with
            // its condition below.
            List<SqlParameter> listStr = new List<SqlParameter>();
            listStr.Add(new SqlParameter("@ProjectArea", projectArea));
            if (!string.IsNullOrEmpty(projectId))
            {
                // The base text already ends with a WHERE condition, so this appends an AND term
                // that limits the result to one project.
                strSql += " AND  v.ProjectId=@ProjectId";
                listStr.Add(new SqlParameter("@ProjectId", projectId));
            }

            SqlParameter[] parameter = listStr.ToArray();
            DataTable data = SQLHelper.GetDataTableRunText(strSql, parameter);
            List<WorkloadItem> weldWorkloadItemList = new List<WorkloadItem>();
            foreach (DataRow row in data.Rows)
            {
                WorkloadItem wi = new WorkloadItem();
                wi.ProjectCode = row["ProjectCode"].ToString();
                // The SQL column aliases are the keys read here; the total, finished, remaining
                // and last-week columns fill TotalNum, FinishedNum, RemainNum and LateOneWeekNum
                // in that order.
                wi.TotalNum = row["预估"].ToString();
                wi.FinishedNum = row["完成"].ToString();
                wi.RemainNum = row["剩余"].ToString();              
                wi.LateOneWeekNum = row["近一周"].ToString();
                weldWorkloadItemList.Add(wi);
            }
            return weldWorkloadItemList;
        }


        /// <summary>
        /// 无损检测-射线检测统计
        /// </summary>
        /// <param name="projectArea"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<WorkloadItem> GetWeldNdtFilm(string projectArea, string projectId)
        {
            // Counts, per project, trust batch items (v1), submitted NDE items (v2) and NDE items
            // submitted within the last week (v3), each limited to the same detection-type SysType
            // value. The backlog column is the trusted count minus the checked count, so 50
            // trusted and 42 checked give 8. Because v1 drives the joins and the final condition
            // requires a positive BatchTrustNum, projects with no trusted items do not appear.
            string strSql = @"SELECT pro.ProjectCode, ISNULL(v1.BatchTrustNum,0) AS '委托数',ISNULL(v2.NdtCheckNum,0) AS '拍片焊口',
                                     (ISNULL(v1.BatchTrustNum,0)-ISNULL(v2.NdtCheckNum,0)) AS '积压焊口' ,
                                     ISNULL(v3.LastWeekCheckNum,0) AS '近一周检测'
                                FROM 
                                   (SELECT trust.ProjectId, COUNT(d.TrustBatchItemId) AS BatchTrustNum 
                                    FROM dbo.Batch_BatchTrustItem  d
                                    LEFT JOIN dbo.Batch_BatchTrust trust ON  trust.TrustBatchId = d.TrustBatchId
                                    LEFT JOIN dbo.Base_DetectionType ndt ON ndt.DetectionTypeId = trust.DetectionTypeId
                                    WHERE ndt.SysType='射线检测' GROUP BY trust.ProjectId) v1
                               LEFT JOIN 
                                   (SELECT ndt.ProjectId,COUNT(ndtItme.NDEItemID) AS NdtCheckNum 
                                      FROM dbo.Batch_NDEItem ndtItme 
                                      LEFT JOIN dbo.Batch_NDE ndt ON ndt.NDEID = ndtItme.NDEID
                                      LEFT JOIN dbo.Base_DetectionType ndtType ON ndtType.DetectionTypeId = ndtItme.DetectionTypeId
                                    WHERE ndtType.SysType ='射线检测' AND SubmitDate IS NOT NULL
                                    GROUP BY ndt.ProjectId ) v2 ON v2.ProjectId = v1.ProjectId   
                              LEFT JOIN 
                                   (SELECT ndt.ProjectId,COUNT(ndtItme.NDEItemID) AS LastWeekCheckNum 
                                      FROM dbo.Batch_NDEItem ndtItme 
                                      LEFT JOIN dbo.Batch_NDE ndt ON ndt.NDEID = ndtItme.NDEID
                                      LEFT JOIN dbo.Base_DetectionType ndtType ON ndtType.DetectionTypeId = ndtItme.DetectionTypeId
                                     WHERE ndtType.SysType ='射线检测' AND SubmitDate IS NOT NULL
                                           AND ndtItme.SubmitDate<=GETDATE() AND ndtItme.SubmitDate>DATEADD(ww,-1,GETDATE())
                                          GROUP BY ndt.ProjectId ) v3 ON v3.ProjectId = v1.ProjectId
							  LEFT JOIN dbo.Base_Project pro ON pro.ProjectId = v1.ProjectId		     
                              WHERE pro.ProjectArea=@projectArea  AND ISNULL(v1.BatchTrustNum,0)>0 ";
            List<SqlParameter> listStr = new List<SqlParameter>();
            listStr.Add(new SqlParameter("@ProjectArea", projectArea));
            // As in the workload query, the project condition and its parameter are added
            // together, and only when projectId is non-empty.
            if (!string.IsNullOrEmpty(projectId))
            {
                strSql += " AND  v1.ProjectId=@ProjectId";
                listStr.Add(new SqlParameter("@ProjectId", projectId));
            }
            SqlParameter[] parameter = listStr.ToArray();
            DataTable data = SQLHelper.GetDataTableRunText(strSql, parameter);
            List<WorkloadItem> weldWorkloadItemList = new List<WorkloadItem>();
            foreach (DataRow row in data.Rows)
            {
                // WorkloadItem is reused here: the trusted count goes to TotalNum, the checked
                // count to FinishedNum, the backlog to RemainNum and the last-week checks to
                // LateOneWeekNum.
                WorkloadItem wi = new WorkloadItem();
                wi.ProjectCode = row["ProjectCode"].ToString();
                wi.TotalNum = row["委托数"].ToString();
                wi.FinishedNum = row["拍片焊口"].ToString();
                wi.RemainNum = row["积压焊口"].ToString();
                wi.LateOneWeekNum = row["近一周检测"].ToString();
                weldWorkloadItemList.Add(wi);
            }
            return weldWorkloadItemList;
        }
    }
}
