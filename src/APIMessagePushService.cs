/*
 * Builds push-notification lists from SQL Server queries: pending heat-treatment trusts and
 * pending NDT trusts for the projects tied to a user, and welders and units whose first-pass rate
 * in a project area is at or below 96%. Each public method builds a parameterized SQL text, runs
 * it through SQLHelper.GetDataTableRunText, and maps each result row into a Model.BaseInfoItem.
 * The project code goes in BaseInfoId, the record's identifier in BaseInfoCode, and a date or rate
 * text in BaseInfoName. The methods share no state and can be called in any order, and an empty
 * result table yields an empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BLL
{
    /// <summary>
    /// 消息推送服务
    /// </summary>
    public static class APIMessagePushService
    {
        #region 热处理任务委托单

        /// <summary>
        /// 推送热处理任务委托单
        /// </summary>
        /// <returns></returns>
        public static List<Model.BaseInfoItem> GetPushHotTrust(string userId)
        {
            // The project id string comes from Base_ProjectService for this user. The query
            // filters with CHARINDEX, so a trust is kept when its ProjectId occurs anywhere as a
            // substring of this string.
            var projectId = Base_ProjectService.GetStrProjectIds(userId, "1");
            // A trust is pending when its item count differs from its count of items with IsPass
            // set, which means at least one item still has IsPass NULL. For example, 5 items with
            // 3 set gives 5 != 3, so the trust is returned, while a trust with no items gives 0 =
            // 0 and is left out. The LEFT JOIN keeps trusts that have no matching project, and
            // their ProjectCode then reads as an empty string below.
            string strSql = @"SELECT pro.ProjectCode,t.HotProessTrustNo,t.ProessDate FROM dbo.HotProess_Trust t
                                    LEFT JOIN dbo.Base_Project pro ON pro.ProjectId = t.ProjectId
                              WHERE CHARINDEX(t.ProjectId,@ProjectId)>0 AND 
                                   (SELECT COUNT(*) FROM dbo.HotProess_TrustItem item WHERE item.HotProessTrustId=t.HotProessTrustId )!=
                                   (SELECT COUNT(*) FROM dbo.HotProess_TrustItem item WHERE item.HotProessTrustId=t.HotProessTrustId AND item.IsPass IS NOT NULL)";
            // The id string is passed as the @ProjectId parameter value rather than being pasted
            // into the SQL text.
            List<SqlParameter> parameter = new List<SqlParameter>
            {
                new SqlParameter("@ProjectId", projectId )
            };
            DataTable dt = SQLHelper.GetDataTableRunText(strSql, parameter.ToArray());
            List<Model.BaseInfoItem> items = new List<Model.BaseInfoItem>();
            // A DBNull column value becomes an empty string through ToString, so a missing project
            // or date gives empty text instead of an exception.
            foreach (DataRow row in dt.Rows)
            {
                Model.BaseInfoItem item = new Model.BaseInfoItem();
                item.BaseInfoId = row["ProjectCode"].ToString();      // 项目编号
                item.BaseInfoCode = row["HotProessTrustNo"].ToString();      // 热处理编号
                item.BaseInfoName = row["ProessDate"].ToString(); //热处理日期
                items.Add(item);
            }

            return items;
        }

        #endregion

        #region 无损检测任务委托单

        /// <summary>
        /// 推送无损检测任务委托单
        /// </summary>
        /// <returns></returns>
        public static List<Model.BaseInfoItem> GetPushNDTTrust(string userId)
        {
            var projectId = Base_ProjectService.GetStrProjectIds(userId, "1");
            // A batch counts as pending while no Batch_NDE row references its TrustBatchId. The
            // project filter is the same CHARINDEX substring test used for heat-treatment trusts.
            string strSql = @"SELECT pro.ProjectCode,batch.TrustBatchCode,batch.TrustDate FROM dbo.Batch_BatchTrust batch
                                    LEFT JOIN dbo.Base_Project pro ON pro.ProjectId = batch.ProjectId
                              WHERE batch.TrustBatchId NOT IN (SELECT TrustBatchId FROM dbo.Batch_NDE )
                                    AND CHARINDEX(batch.ProjectId,@ProjectId)>0";
            List<SqlParameter> parameter = new List<SqlParameter>
            {
                new SqlParameter("@ProjectId", projectId )
            };
            DataTable dt = SQLHelper.GetDataTableRunText(strSql, parameter.ToArray());
            List<Model.BaseInfoItem> items = new List<Model.BaseInfoItem>();
            foreach (DataRow row in dt.Rows)
            {
                Model.BaseInfoItem item = new Model.BaseInfoItem();
                item.BaseInfoId = row["ProjectCode"].ToString();      // 项目编号
                item.BaseInfoCode = row["TrustBatchCode"].ToString();      // 委托单编号
                item.BaseInfoName = row["TrustDate"].ToString(); //委托日期
                items.Add(item);
            }

            return items;
        }

        #endregion

        #region 一次合格率预警

        /// <summary>
        /// 焊工一次合格率预警
        /// </summary>
        /// <param name="projectArea">项目区域</param>
        /// <returns></returns>
        public static List<Model.BaseInfoItem> GetWelderOnePassRateWarning(string projectArea)
        {
            // For each welder assigned to a project, oneCheck counts first-time NDE items on the
            // joints that welder covered. These are items with a point item that has a PointDate
            // and PointState 1, and a trust item with no RepairRecordId. oneCheckRepair counts the
            // subset with CheckResult '2'. The rate is 100 * (checked - repaired) / checked,
            // rounded to one decimal by DECIMAL(8,1) and suffixed with '%'. For example, 50
            // checked and 3 repaired gives 94.0%. The CASE yields 0 instead of dividing by zero.
            // The WHERE drops welders with an empty code, no checked items, or a rate above 96, so
            // 2 of 50 (96.0) is kept and 1 of 50 (98.0) is not.
            string strSql = @"SELECT  (w.WelderCode+'('+w.WelderName+')') AS Welder,pro.ProjectCode,
	                                 CONVERT(NVARCHAR(10),(CAST((CASE ISNULL(oneCheck.OneCheckJotNum,0) WHEN 0 THEN 0 
		                             ELSE 100.0 * (ISNULL(oneCheck.OneCheckJotNum,0)-ISNULL(oneCheckRepair.oneCheckRepairJotNum,0))/(1.0 * oneCheck.OneCheckJotNum) END) AS DECIMAL(8,1))))+'%' AS passRate
                              FROM dbo.Welder_ProjectWelder AS welder 
							  LEFT JOIN dbo.Welder_Welder w ON w.WelderId = welder.WelderId
							  LEFT JOIN dbo.Base_Project pro ON pro.ProjectId = welder.ProjectId

                              LEFT JOIN (SELECT jot.CoverWelderId,jot.ProjectId,COUNT(ndeItem.NDEItemID) AS OneCheckJotNum
			                             FROM dbo.Batch_NDEItem ndeItem
				                         LEFT JOIN dbo.Batch_BatchTrustItem trustItem ON trustItem.TrustBatchItemId = ndeItem.TrustBatchItemId
				                         LEFT JOIN dbo.Pipeline_WeldJoint jot ON jot.WeldJointId = trustItem.WeldJointId
					                     LEFT JOIN dbo.Pipeline_WeldingDaily daily ON  daily.WeldingDailyId = jot.WeldingDailyId 	
					                     LEFT JOIN dbo.Batch_PointBatchItem pointItem ON pointItem.PointBatchItemId = trustItem.PointBatchItemId
				                         LEFT JOIN dbo.Batch_PointBatch point ON point.PointBatchId = pointItem.PointBatchId
			                             WHERE pointItem.PointDate IS NOT NULL AND pointItem.PointState=1 AND trustItem.RepairRecordId IS NULL	
			                            GROUP BY jot.ProjectId, jot.CoverWelderId) AS oneCheck ON oneCheck.CoverWelderId = welder.WelderId AND oneCheck.ProjectId=welder.ProjectId

                              LEFT JOIN (SELECT jot.CoverWelderId,jot.ProjectId,COUNT(ndeItem.NDEItemID) AS OneCheckRepairJotNum --一次检测返修焊口数
		                                 FROM dbo.Batch_NDEItem ndeItem
				                         LEFT JOIN dbo.Batch_BatchTrustItem trustItem ON trustItem.TrustBatchItemId = ndeItem.TrustBatchItemId
				                         LEFT JOIN dbo.Pipeline_WeldJoint jot ON jot.WeldJointId = trustItem.WeldJointId
					                     LEFT JOIN dbo.Pipeline_WeldingDaily daily ON  daily.WeldingDailyId = jot.WeldingDailyId 	
					                     LEFT JOIN dbo.Batch_PointBatchItem pointItem ON pointItem.PointBatchItemId = trustItem.PointBatchItemId
				                         LEFT JOIN dbo.Batch_PointBatch point ON point.PointBatchId = pointItem.PointBatchId  
			                             WHERE pointItem.PointDate IS NOT NULL AND pointItem.PointState=1 AND trustItem.RepairRecordId IS NULL
				                               AND ndeItem.CheckResult='2' 	
			                             GROUP BY jot.ProjectId, jot.CoverWelderId) AS oneCheckRepair 
										 ON oneCheckRepair.CoverWelderId = welder.WelderId AND oneCheckRepair.ProjectId=welder.ProjectId

                             WHERE (w.WelderCode IS NOT NULL AND w.WelderCode!='') 
							        AND pro.ProjectArea=@ProjectArea
	                                AND ISNULL(oneCheck.OneCheckJotNum,0)>0
	                                AND (CAST((CASE ISNULL(oneCheck.OneCheckJotNum,0) WHEN 0 THEN 0 
		                            ELSE 100.0 * (ISNULL(oneCheck.OneCheckJotNum,0)-ISNULL(oneCheckRepair.oneCheckRepairJotNum,0))/(1.0 * oneCheck.OneCheckJotNum) END) AS DECIMAL(8,1)))<=96";
            // Unlike the trust methods, rows are filtered by exact equality between
            // pro.ProjectArea and this value, not by the user's projects. Welders whose project
            // row is missing or lies in another area produce no rows.
            List<SqlParameter> parameter = new List<SqlParameter>
            {
                new SqlParameter("@ProjectArea", projectArea )
            };
            DataTable dt = SQLHelper.GetDataTableRunText(strSql, parameter.ToArray());
            List<Model.BaseInfoItem> items = new List<Model.BaseInfoItem>();
            foreach (DataRow row in dt.Rows)
            {
                Model.BaseInfoItem item = new Model.BaseInfoItem();
                item.BaseInfoId = row["ProjectCode"].ToString();  //项目编码
                item.BaseInfoCode = row["Welder"].ToString();     //焊工
                // passRate already carries the percent sign from the SQL, so only the label is
                // prepended here.
                item.BaseInfoName = "一次合格率：" + row["passRate"].ToString(); //一次合格率

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// 单位一次合格率预警
        /// </summary>
        /// <param name="projectArea">项目区域</param>
        /// <returns></returns>
        public static List<Model.BaseInfoItem> GetUnitOnePassRateWarning(string projectArea)
        {
            // This uses the same first-pass rate formula and 96 threshold as the welder warning.
            // Here, checked and repaired items are grouped by the point batch's UnitId and
            // ProjectId and matched to Project_Unit rows. Only project units whose UnitType
            // contains the character '5' are considered. For example, 200 checked and 10 repaired
            // gives 190 / 200 = 95.0%, so that unit is returned.
            string strSql = @"SELECT  unit.UnitName,pro.ProjectCode,
	                                 CONVERT(NVARCHAR(10),(CAST((CASE ISNULL(oneCheck.OneCheckJotNum,0) WHEN 0 THEN 0 
		                             ELSE 100.0 * (ISNULL(oneCheck.OneCheckJotNum,0)-ISNULL(oneCheckRepair.oneCheckRepairJotNum,0))/(1.0 * oneCheck.OneCheckJotNum) END) AS DECIMAL(8,1))))+'%' AS passRate
                              FROM dbo.Project_Unit AS pUnit 
							  LEFT JOIN dbo.Base_Unit unit ON unit.UnitId = pUnit.UnitId
							  LEFT JOIN dbo.Base_Project pro ON pro.ProjectId = pUnit.ProjectId

                              LEFT JOIN (SELECT point.UnitId,jot.ProjectId,COUNT(ndeItem.NDEItemID) AS OneCheckJotNum
			                             FROM dbo.Batch_NDEItem ndeItem
				                         LEFT JOIN dbo.Batch_BatchTrustItem trustItem ON trustItem.TrustBatchItemId = ndeItem.TrustBatchItemId
				                         LEFT JOIN dbo.Pipeline_WeldJoint jot ON jot.WeldJointId = trustItem.WeldJointId
					                     LEFT JOIN dbo.Pipeline_WeldingDaily daily ON  daily.WeldingDailyId = jot.WeldingDailyId 	
					                     LEFT JOIN dbo.Batch_PointBatchItem pointItem ON pointItem.PointBatchItemId = trustItem.PointBatchItemId
				                         LEFT JOIN dbo.Batch_PointBatch point ON point.PointBatchId = pointItem.PointBatchId
			                             WHERE pointItem.PointDate IS NOT NULL AND pointItem.PointState=1 AND trustItem.RepairRecordId IS NULL	
			                            GROUP BY jot.ProjectId, point.UnitId) AS oneCheck ON oneCheck.UnitId = pUnit.UnitId AND oneCheck.ProjectId=pUnit.ProjectId

                              LEFT JOIN (SELECT point.UnitId,jot.ProjectId,COUNT(ndeItem.NDEItemID) AS OneCheckRepairJotNum --一次检测返修焊口数
		                                 FROM dbo.Batch_NDEItem ndeItem
				                         LEFT JOIN dbo.Batch_BatchTrustItem trustItem ON trustItem.TrustBatchItemId = ndeItem.TrustBatchItemId
				                         LEFT JOIN dbo.Pipeline_WeldJoint jot ON jot.WeldJointId = trustItem.WeldJointId
					                     LEFT JOIN dbo.Pipeline_WeldingDaily daily ON  daily.WeldingDailyId = jot.WeldingDailyId 	
					                     LEFT JOIN dbo.Batch_PointBatchItem pointItem ON pointItem.PointBatchItemId = trustItem.PointBatchItemId
				                         LEFT JOIN dbo.Batch_PointBatch point ON point.PointBatchId = pointItem.PointBatchId  
			                             WHERE pointItem.PointDate IS NOT NULL AND pointItem.PointState=1 AND trustItem.RepairRecordId IS NULL
				                               AND ndeItem.CheckResult='2' 	
			                             GROUP BY jot.ProjectId, point.UnitId) AS oneCheckRepair 
										 ON oneCheckRepair.UnitId = pUnit.UnitId AND oneCheckRepair.ProjectId=pUnit.ProjectId

                             WHERE  CHARINDEX('5',pUnit.UnitType)>0
							        AND ISNULL(oneCheck.OneCheckJotNum,0)>0
									AND pro.ProjectArea=@ProjectArea
	                                AND (CAST((CASE ISNULL(oneCheck.OneCheckJotNum,0) WHEN 0 THEN 0 
		                            ELSE 100.0 * (ISNULL(oneCheck.OneCheckJotNum,0)-ISNULL(oneCheckRepair.oneCheckRepairJotNum,0))/(1.0 * oneCheck.OneCheckJotNum) END) AS DECIMAL(8,1)))<=96";
            List<SqlParameter> parameter = new List<SqlParameter>
            {
                new SqlParameter("@ProjectArea", projectArea )
            };
            DataTable dt = SQLHelper.GetDataTableRunText(strSql, parameter.ToArray());
            // One item is produced per matching Project_Unit row, so a unit can appear once for
            // each project in the area where its rate is at or below the threshold.
            List<Model.BaseInfoItem> items = new List<Model.BaseInfoItem>();
            foreach (DataRow row in dt.Rows)
            {
                Model.BaseInfoItem item = new Model.BaseInfoItem();
                item.BaseInfoId = row["ProjectCode"].ToString();  //项目编码
                item.BaseInfoCode = row["UnitName"].ToString();   //施工单位
                item.BaseInfoName = "一次合格率：" + row["passRate"].ToString(); //一次合格率

                items.Add(item);
            }

            return items;
        }

        #endregion
    }
}
