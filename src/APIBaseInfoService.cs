/*
 * Read-only lookups that each open a short-lived HJGLDB context and turn database rows into
 * BaseInfoItem id/code/name entries for selection lists. The lists cover projects, work areas,
 * pipelines, weld joints and installations. They narrow step by step: project, then work area,
 * then pipeline, then weld joint. The weld-joint lookup leaves out joints that already have a
 * welding daily or a pre-welding record. Those pre-welding records are the ones
 * APIPreWeldingDailyService writes.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// Holds no state; every method builds its own query from its arguments alone.
    /// </summary>
    public static class APIBaseInfoService
    {
        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectArea"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getProjectList(string userId, string projectArea)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // The join with Project_User keeps only projects the given user is assigned to.
                // Distinct folds duplicates when the join yields the same project more than once.
                return (from x in db.Base_Project
                        join y in db.Project_User
                        on x.ProjectId equals y.ProjectId
                        where y.UserId == userId && x.ProjectArea == projectArea && x.IsClosed == false
                        select new BaseInfoItem
                        {
                            BaseInfoId = x.ProjectId,
                            BaseInfoCode = x.ProjectCode,
                            BaseInfoName = x.ProjectName
                        }).Distinct().ToList();
            }
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="projectArea"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getProjectListByArea(string projectArea)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // Filters by area only, with no user or IsClosed condition, so closed projects are
                // included.
                return (from x in db.Base_Project
                        where x.ProjectArea == projectArea
                        select new BaseInfoItem
                        {
                            BaseInfoId = x.ProjectId,
                            BaseInfoCode = x.ProjectCode,
                            BaseInfoName = x.ProjectName
                        }).Distinct().ToList();
            }
        }

        /// <summary>
        /// 获取装置区域列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getWorkAreaList(string projectId, string unitId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                return (from x in db.Project_WorkArea
                        where x.ProjectId == projectId && x.UnitId == unitId
                        select new BaseInfoItem
                        {
                            // Remark carries the work area's InstallationId, so a caller can link
                            // the area to its installation without another query.
                            BaseInfoId = x.WorkAreaId,
                            BaseInfoCode = x.WorkAreaCode,
                            BaseInfoName = x.WorkAreaName,
                            Remark=x.InstallationId
                        }).Distinct().ToList();
            }
        }

        /// <summary>
        /// 获取管线列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="wordAreaId"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getPipeLineList(string projectId, string wordAreaId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                return (from x in db.Pipeline_Pipeline
                        where x.ProjectId == projectId && x.WorkAreaId == wordAreaId
                        select new BaseInfoItem
                        {
                            // The code is used as both code and name. The list is sorted by code
                            // after Distinct.
                            BaseInfoId = x.PipelineId,
                            BaseInfoCode = x.PipelineCode,
                            BaseInfoName = x.PipelineCode,
                        }).Distinct().OrderBy(x => x.BaseInfoCode).ToList();
            }
        }

        /// <summary>
        /// 获取焊口列表
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getWeldJointList(string pipelineId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // This stays an unexecuted query. It is evaluated through the Contains call below,
                // once for each candidate joint.
                var preWeldList = (from x in db.Pipeline_PreWeldingDaily
                                   join y in db.Pipeline_WeldJoint
                                   on x.WeldJointId equals y.WeldJointId
                                   where y.PipelineId == pipelineId
                                   select x.WeldJointId).Distinct();
                // Candidates are joints on this pipeline with no WeldingDailyId that are not
                // cancelled. A null IsCancel counts as not cancelled.
                var weldJointList = Funs.DB.Pipeline_WeldJoint.Where(x => x.PipelineId == pipelineId && x.WeldingDailyId == null && (x.IsCancel == null || x.IsCancel == false))
                    .Select(x => new { x.WeldJointId, x.WeldJointCode }).ToList();
                List<BaseInfoItem> weldJoints = new List<BaseInfoItem>();
                if (weldJointList.Count() > 0)
                {
                    foreach (var item in weldJointList)
                    {
                        // Drops joints that already have a pre-welding record. Example: a pipeline
                        // has joints A, B and C. B has a WeldingDailyId and C has a
                        // Pipeline_PreWeldingDaily row, so only A is returned.
                        if (!preWeldList.Contains(item.WeldJointId))
                        {
                            BaseInfoItem newItem = new BaseInfoItem();
                            newItem.BaseInfoId = item.WeldJointId;
                            newItem.BaseInfoCode = item.WeldJointCode;
                            weldJoints.Add(newItem);
                        }
                    }
                }
                // BaseInfoName is left unset for weld joints; only id and code are filled.
                return weldJoints.OrderBy(x => x.BaseInfoCode).ToList();
            }
        }

        /// <summary>
        /// 获取装置分区
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<BaseInfoItem> getInstallationList(string projectId)
        {
            using (HJGLDB db = new HJGLDB(Funs.ConnString))
            {
                // Returns every installation of the project, ordered by code.
                return Funs.DB.Project_Installation.Where(x => x.ProjectId == projectId).Select(x => new BaseInfoItem
                {
                    BaseInfoId = x.InstallationId,
                    BaseInfoCode = x.InstallationCode,
                    BaseInfoName = x.InstallationName
                }).Distinct().OrderBy(x => x.BaseInfoCode).ToList();
            }
        }
    }
}
