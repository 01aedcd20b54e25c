/*
 * Manages pipeline records. It provides single-row lookups from the table and from a view, a
 * per-work-area check that a pipeline code is not already taken, and an insert. It also has two
 * full-field updates, three single-column updates of stored random numbers, a delete that also
 * removes dependent rows, and a list per work area sorted by code that feeds a FineUIPro
 * drop-down. Writes read Funs.DB into a local, queue changes on it and submit before returning.
 * The two full updates submit with ContinueOnConflict, and on a change conflict they keep the
 * values assigned here and submit again. Deleting a pipeline also removes its weld joints and,
 * through Pipeline_PipelineDetectionTypeService, its detection-type rows.
 */
using FineUIPro;
using Model;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// 管线表
    /// </summary>
    public static class Pipeline_PipelineService
    {
        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <returns></returns>
        public static Model.Pipeline_Pipeline GetPipelineByPipelineId(string pipelineId)
        {
            return Funs.DB.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipelineId);
        }

        /// <summary>
        /// 根据主键获取管线视图
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <returns></returns>
        public static Model.View_Pipeline_Pipeline GetViewPipelineByPipelineId(string pipelineId)
        {
            // Same lookup against the View_Pipeline_Pipeline view, for callers that need the
            // view's columns. Returns null when not found.
            return Funs.DB.View_Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipelineId);
        }

        /// <summary>
        /// 根据管线号判断是否已存在
        /// </summary>
        /// <param name="pipelineCode"></param>
        /// <param name="workAreaId"></param>
        /// <param name="PipelineId"></param>
        /// <returns></returns>
        public static bool IsExistPipelineCode(string pipelineCode, string workAreaId, string PipelineId)
        {
            Model.Pipeline_Pipeline pipeline = null;
            // A non-empty PipelineId means an existing pipeline is being edited, so its own row is
            // excluded from the match. Otherwise any row with this code in the work area counts.
            // Example: pipeline X has code P-100 in work area W. Checking (P-100, W, X) returns
            // false unless another pipeline in W also uses P-100, while checking (P-100, W, empty)
            // returns true.
            if (!string.IsNullOrEmpty(PipelineId))
            {
                pipeline = Funs.DB.Pipeline_Pipeline.FirstOrDefault(x => x.PipelineCode == pipelineCode && x.WorkAreaId == workAreaId && x.PipelineId != PipelineId);
            }
            else
            {
                // Both branches filter on WorkAreaId, so the same code in a different work area is
                // not a clash. Codes are unique only within a work area.
                pipeline = Funs.DB.Pipeline_Pipeline.FirstOrDefault(x => x.PipelineCode == pipelineCode && x.WorkAreaId == workAreaId);
            }

            if (pipeline != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 增加实体
        /// </summary>
        /// <param name="pipeline"></param>
        public static void AddPipeline(Model.Pipeline_Pipeline pipeline)
        {
            Model.HJGLDB db = Funs.DB;
            // Copied field by field into a new entity so the caller's object is not attached. The
            // id comes from the caller. RandomNum, PTRandomNum and GDRandomNum are not set here;
            // in this class they are written only by UpdatePipelineRTRandom,
            // UpdatePipelinePTRandom and UpdatePipelineGDRandom.
            Model.Pipeline_Pipeline newPipeline = new Model.Pipeline_Pipeline
            {
                PipelineId = pipeline.PipelineId,
                ProjectId = pipeline.ProjectId,
                InstallationId = pipeline.InstallationId,
                UnitId = pipeline.UnitId,
                WorkAreaId = pipeline.WorkAreaId,
                PipelineCode = pipeline.PipelineCode,
                SingleNumber = pipeline.SingleNumber,
                PipingClassId = pipeline.PipingClassId,
                PIPClassId = pipeline.PIPClassId,
                MainMaterialId = pipeline.MainMaterialId,
                MediumId = pipeline.MediumId,
                Specification = pipeline.Specification,
                SystemNumber = pipeline.SystemNumber,
                WorkPackageCode = pipeline.WorkPackageCode,
                SubSystemNumber = pipeline.SubSystemNumber,
                TestPackageCode = pipeline.TestPackageCode,
                PipelineLength = pipeline.PipelineLength,
                Sheet = pipeline.Sheet,
                PipeSegment = pipeline.PipeSegment,
                DrawingsNum = pipeline.DrawingsNum,
                PaintingCategory = pipeline.PaintingCategory,
                AdiabaticCategory = pipeline.AdiabaticCategory,
                DesignPressure = pipeline.DesignPressure,
                DesignTemperature = pipeline.DesignTemperature,
                TestPressure = pipeline.TestPressure,
                TestTemperature = pipeline.TestTemperature,
                ModifierId = pipeline.ModifierId,
                ModifyDate = pipeline.ModifyDate,
                CreatorId = pipeline.CreatorId,
                CreateDate = pipeline.CreateDate,
                PenetrationRatio = pipeline.PenetrationRatio,
                PenetrationClass = pipeline.PenetrationClass,
                IfPickling = pipeline.IfPickling,
                IfChasing = pipeline.IfChasing,
                DetectionRateId = pipeline.DetectionRateId,
                QueClass = pipeline.QueClass,
                ExecStandard = pipeline.ExecStandard,
                Remark = pipeline.Remark
            };

            // Queued, then committed at once. An error raised by SubmitChanges is not caught here
            // and reaches the caller.
            db.Pipeline_Pipeline.InsertOnSubmit(newPipeline);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="pipeline"></param>
        public static void UpdatePipeline(Model.Pipeline_Pipeline pipeline)
        {
            Model.HJGLDB db = Funs.DB;
            // Every column except PipelineId, ProjectId and the three random-number columns is
            // overwritten from the argument. That includes CreatorId and CreateDate, so callers
            // must pass the stored values for those or they are replaced. An unknown id does
            // nothing.
            Model.Pipeline_Pipeline newPipeline = db.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipeline.PipelineId);
            if (newPipeline != null)
            {
                newPipeline.InstallationId = pipeline.InstallationId;
                newPipeline.UnitId = pipeline.UnitId;
                newPipeline.WorkAreaId = pipeline.WorkAreaId;
                newPipeline.PipelineCode = pipeline.PipelineCode;
                newPipeline.SingleNumber = pipeline.SingleNumber;
                newPipeline.PipingClassId = pipeline.PipingClassId;
                newPipeline.PIPClassId = pipeline.PIPClassId;
                newPipeline.MainMaterialId = pipeline.MainMaterialId;
                newPipeline.MediumId = pipeline.MediumId;
                newPipeline.Specification = pipeline.Specification;
                newPipeline.SystemNumber = pipeline.SystemNumber;
                newPipeline.WorkPackageCode = pipeline.WorkPackageCode;
                newPipeline.SubSystemNumber = pipeline.SubSystemNumber;
                newPipeline.TestPackageCode = pipeline.TestPackageCode;
                newPipeline.PipelineLength = pipeline.PipelineLength;
                newPipeline.Sheet = pipeline.Sheet;
                newPipeline.PipeSegment = pipeline.PipeSegment;
                newPipeline.DrawingsNum = pipeline.DrawingsNum;
                newPipeline.PaintingCategory = pipeline.PaintingCategory;
                newPipeline.AdiabaticCategory = pipeline.AdiabaticCategory;
                newPipeline.DesignPressure = pipeline.DesignPressure;
                newPipeline.DesignTemperature = pipeline.DesignTemperature;
                newPipeline.TestPressure = pipeline.TestPressure;
                newPipeline.TestTemperature = pipeline.TestTemperature;
                newPipeline.ModifierId = pipeline.ModifierId;
                newPipeline.ModifyDate = pipeline.ModifyDate;
                newPipeline.CreatorId = pipeline.CreatorId;
                newPipeline.CreateDate = pipeline.CreateDate;
                newPipeline.PenetrationRatio = pipeline.PenetrationRatio;
                newPipeline.PenetrationClass = pipeline.PenetrationClass;
                newPipeline.IfPickling = pipeline.IfPickling;
                newPipeline.IfChasing = pipeline.IfChasing;
                newPipeline.DetectionRateId = pipeline.DetectionRateId;
                newPipeline.QueClass = pipeline.QueClass;
                newPipeline.ExecStandard = pipeline.ExecStandard;
                newPipeline.Remark = pipeline.Remark;
                try
                {
                    // ContinueOnConflict makes SubmitChanges attempt every pending update and
                    // collect all optimistic-concurrency conflicts before throwing, instead of
                    // stopping at the first one.
                    db.SubmitChanges(System.Data.Linq.ConflictMode.ContinueOnConflict); //解决编制单元不能修改
                }
                catch (System.Data.Linq.ChangeConflictException)
                {
                    // Each conflict is resolved with KeepCurrentValues: the values assigned above
                    // are kept and the entity's original values are refreshed from the database,
                    // so the retry no longer sees these rows as conflicting.
                    foreach (System.Data.Linq.ObjectChangeConflict occ in db.ChangeConflicts)
                    {
                        occ.Resolve(System.Data.Linq.RefreshMode.KeepCurrentValues); //refreshes entity with the client version
                    }
                    // The retry uses the default conflict mode and has no try around it, so a new
                    // conflict or any other failure here reaches the caller.
                    db.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// 探伤专用(修改实体)
        /// </summary>
        /// <param name="pipeline"></param>
        public static void UpdateDepartPipeline(Model.Pipeline_Pipeline pipeline)
        {
            Model.HJGLDB db = Funs.DB;
            // Same flow as UpdatePipeline, including the conflict retry, except that PipingClassId
            // and DetectionRateId are not copied, so the stored values of those two columns are
            // kept. Like UpdatePipeline, it leaves PipelineId, ProjectId and the random-number
            // columns untouched.
            Model.Pipeline_Pipeline newPipeline = db.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipeline.PipelineId);
            if (newPipeline != null)
            {
                newPipeline.InstallationId = pipeline.InstallationId;
                newPipeline.UnitId = pipeline.UnitId;
                newPipeline.WorkAreaId = pipeline.WorkAreaId;
                newPipeline.PipelineCode = pipeline.PipelineCode;
                newPipeline.SingleNumber = pipeline.SingleNumber;
                newPipeline.PIPClassId = pipeline.PIPClassId;
                newPipeline.MainMaterialId = pipeline.MainMaterialId;
                newPipeline.MediumId = pipeline.MediumId;
                newPipeline.Specification = pipeline.Specification;
                newPipeline.SystemNumber = pipeline.SystemNumber;
                newPipeline.WorkPackageCode = pipeline.WorkPackageCode;
                newPipeline.SubSystemNumber = pipeline.SubSystemNumber;
                newPipeline.TestPackageCode = pipeline.TestPackageCode;
                newPipeline.PipelineLength = pipeline.PipelineLength;
                newPipeline.Sheet = pipeline.Sheet;
                newPipeline.PipeSegment = pipeline.PipeSegment;
                newPipeline.DrawingsNum = pipeline.DrawingsNum;
                newPipeline.PaintingCategory = pipeline.PaintingCategory;
                newPipeline.AdiabaticCategory = pipeline.AdiabaticCategory;
                newPipeline.DesignPressure = pipeline.DesignPressure;
                newPipeline.DesignTemperature = pipeline.DesignTemperature;
                newPipeline.TestPressure = pipeline.TestPressure;
                newPipeline.TestTemperature = pipeline.TestTemperature;
                newPipeline.ModifierId = pipeline.ModifierId;
                newPipeline.ModifyDate = pipeline.ModifyDate;
                newPipeline.CreatorId = pipeline.CreatorId;
                newPipeline.CreateDate = pipeline.CreateDate;
                newPipeline.PenetrationRatio = pipeline.PenetrationRatio;
                newPipeline.PenetrationClass = pipeline.PenetrationClass;
                newPipeline.IfPickling = pipeline.IfPickling;
                newPipeline.IfChasing = pipeline.IfChasing;
                newPipeline.QueClass = pipeline.QueClass;
                newPipeline.ExecStandard = pipeline.ExecStandard;
                newPipeline.Remark = pipeline.Remark;
                try
                {
                    db.SubmitChanges(System.Data.Linq.ConflictMode.ContinueOnConflict); //解决编制单元不能修改
                }
                catch (System.Data.Linq.ChangeConflictException)
                {
                    foreach (System.Data.Linq.ObjectChangeConflict occ in db.ChangeConflicts)
                    {
                        occ.Resolve(System.Data.Linq.RefreshMode.KeepCurrentValues); //refreshes entity with the client version
                    }
                    db.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// 更改管线射线探伤随机数
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <param name="randomNum"></param>
        public static void UpdatePipelineRTRandom(string pipelineId, string randomNum)
        {
            Model.HJGLDB db = Funs.DB;
            // Writes only RandomNum and leaves every other column as stored. An unknown pipeline
            // id is ignored without error, and the string is stored as given with no format check.
            Model.Pipeline_Pipeline newPipeline = db.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipelineId);
            if (newPipeline != null)
            {
                newPipeline.RandomNum = randomNum;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 更改管线超声探伤随机数
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <param name="randomNum"></param>
        public static void UpdatePipelinePTRandom(string pipelineId, string randomNum)
        {
            Model.HJGLDB db = Funs.DB;
            // Same pattern as UpdatePipelineRTRandom, but writes PTRandomNum.
            Model.Pipeline_Pipeline newPipeline = db.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipelineId);
            if (newPipeline != null)
            {
                newPipeline.PTRandomNum = randomNum;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 更改管线硬度检测随机数
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <param name="randomNum"></param>
        public static void UpdatePipelineGDRandom(string pipelineId, string randomNum)
        {
            Model.HJGLDB db = Funs.DB;
            // Same pattern again, writing GDRandomNum.
            Model.Pipeline_Pipeline newPipeline = db.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipelineId);
            if (newPipeline != null)
            {
                newPipeline.GDRandomNum = randomNum;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="pipelineId"></param>
        public static void DeletePipeline(string pipelineId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Pipeline_Pipeline pipeline = db.Pipeline_Pipeline.FirstOrDefault(e => e.PipelineId == pipelineId);
            // The query is deferred. It runs only when DeleteAllOnSubmit enumerates it, which
            // happens only if the pipeline exists, so weld joints under an unknown pipeline id are
            // left alone.
            var weldJoints= db.Pipeline_WeldJoint.Where(e => e.PipelineId == pipelineId);
            if (pipeline != null)
            {
                // The detection-type helper calls SubmitChanges itself, so its rows are committed
                // during that call, before the SubmitChanges at the end of this method runs.
                db.Pipeline_WeldJoint.DeleteAllOnSubmit(weldJoints);
                // 删除检测类型
                Pipeline_PipelineDetectionTypeService.DeletePipelineDetectionTypeByPipelineId(pipelineId);
                // 删除管线
                db.Pipeline_Pipeline.DeleteOnSubmit(pipeline);                
                // One submit commits the queued weld-joint and pipeline deletions.
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据工作区Id获取管线列表
        /// </summary>
        /// <param name="workAreaId"></param>
        /// <returns></returns>
        public static List<Model.Pipeline_Pipeline> GetPipelineList(string workAreaId)
        {
            // Sorting by PipelineCode is done in the database, so the order follows its string
            // collation, not numeric order: P-10 sorts before P-9. An unknown work area yields an
            // empty list.
            return Funs.DB.Pipeline_Pipeline.Where(x => x.WorkAreaId == workAreaId).OrderBy(x => x.PipelineCode).ToList();
        }

        /// <summary>
        /// 管线下拉框
        /// </summary>
        /// <param name="dropName"></param>
        /// <param name="workAreaId"></param>
        public static void InitPipelineDropDownList(FineUIPro.DropDownList dropName, string workAreaId)
        {
            // Each field name must match a property of Pipeline_Pipeline, so each item's value is
            // the pipeline id and its text is the code. DataBind is called last so the fields and
            // data source set above are the ones used.
            dropName.DataValueField = "PipelineId";
            dropName.DataTextField = "PipelineCode";
            dropName.DataSource = GetPipelineList(workAreaId);
            dropName.DataBind();
        }
    }
}
