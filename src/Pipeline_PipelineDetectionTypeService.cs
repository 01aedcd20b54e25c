/*
 * Reads, inserts, updates and deletes the detection-type rows that belong to a pipeline, each row
 * holding a weld type, detection type, detection rate, qualification level and thickness and
 * diameter ranges. Every write reads Funs.DB, queues its change and calls SubmitChanges before
 * returning, so each call commits on its own. Lookups by id return null when nothing matches, and
 * the update and single delete then do nothing. Rows are grouped by PipelineId, which
 * Pipeline_PipelineService.DeletePipeline uses to clear every row of a pipeline it removes. The
 * list read goes through a view rather than the table.
 */
using Model;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    public static class Pipeline_PipelineDetectionTypeService
    {
        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="pipelineDetectionTypeId"></param>
        /// <returns></returns>
        public static Model.Pipeline_PipelineDetectionType GetPipelineDetectionTypeByPipelineDetectionTypeId(string pipelineDetectionTypeId)
        {
            // Returns null when no row has this id, so callers must check the result before using
            // it.
            return Funs.DB.Pipeline_PipelineDetectionType.FirstOrDefault(e => e.PipelineDetectionTypeId == pipelineDetectionTypeId);
        }

        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="pipelineDetectionType"></param>
        public static void AddPipelineDetectionType(Model.Pipeline_PipelineDetectionType pipelineDetectionType)
        {
            Model.HJGLDB db = Funs.DB;
            // The argument is copied into a new entity rather than inserted itself, so this call
            // does not attach the caller's object to db. Nothing here generates
            // PipelineDetectionTypeId, so the caller must supply it.
            Model.Pipeline_PipelineDetectionType newPipelineDetectionType = new Model.Pipeline_PipelineDetectionType
            {
                PipelineDetectionTypeId = pipelineDetectionType.PipelineDetectionTypeId,
                PipelineId = pipelineDetectionType.PipelineId,
                WeldTypeId = pipelineDetectionType.WeldTypeId,
                DetectionTypeId = pipelineDetectionType.DetectionTypeId,
                DetectionRateId = pipelineDetectionType.DetectionRateId,
                QualificationLevel = pipelineDetectionType.QualificationLevel,
                MinThickness = pipelineDetectionType.MinThickness,
                MaxThickness = pipelineDetectionType.MaxThickness,
                MinDia = pipelineDetectionType.MinDia,
                MaxDia = pipelineDetectionType.MaxDia
            };

            // InsertOnSubmit only queues the row; nothing reaches the database until SubmitChanges
            // on the next line.
            db.Pipeline_PipelineDetectionType.InsertOnSubmit(newPipelineDetectionType);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="pipelineDetectionType"></param>
        public static void UpdatePipelineDetectionType(Model.Pipeline_PipelineDetectionType pipelineDetectionType)
        {
            Model.HJGLDB db = Funs.DB;
            // The stored row is fetched through the same db that submits later, so the assignments
            // below are tracked and written. PipelineId is not copied, so an update cannot move a
            // row to another pipeline. An unknown id makes the whole call a silent no-op.
            Model.Pipeline_PipelineDetectionType newPipelineDetectionType = db.Pipeline_PipelineDetectionType.FirstOrDefault(e => e.PipelineDetectionTypeId == pipelineDetectionType.PipelineDetectionTypeId);
            if (newPipelineDetectionType != null)
            {
                newPipelineDetectionType.WeldTypeId = pipelineDetectionType.WeldTypeId;
                newPipelineDetectionType.DetectionTypeId = pipelineDetectionType.DetectionTypeId;
                newPipelineDetectionType.DetectionRateId = pipelineDetectionType.DetectionRateId;
                newPipelineDetectionType.QualificationLevel = pipelineDetectionType.QualificationLevel;
                newPipelineDetectionType.MinThickness = pipelineDetectionType.MinThickness;
                newPipelineDetectionType.MaxThickness = pipelineDetectionType.MaxThickness;
                newPipelineDetectionType.MinDia = pipelineDetectionType.MinDia;
                newPipelineDetectionType.MaxDia = pipelineDetectionType.MaxDia;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据主键删除实体
        /// </summary>
        /// <param name="pipelineDetectionTypeId"></param>
        public static void DeletePipelineDetectionTypeById(string pipelineDetectionTypeId)
        {
            Model.HJGLDB db = Funs.DB;
            // A missing id is ignored rather than reported.
            Model.Pipeline_PipelineDetectionType pipelineDetectionType = db.Pipeline_PipelineDetectionType.FirstOrDefault(e => e.PipelineDetectionTypeId == pipelineDetectionTypeId);
            if (pipelineDetectionType != null)
            {
                db.Pipeline_PipelineDetectionType.DeleteOnSubmit(pipelineDetectionType);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据管线Id删除记录
        /// </summary>
        /// <param name="pipelineId"></param>
        public static void DeletePipelineDetectionTypeByPipelineId(string pipelineId)
        {
            // The query is deferred. Count() runs it once as a count, and DeleteAllOnSubmit runs
            // it again to load the rows it queues.
            var q = Funs.DB.Pipeline_PipelineDetectionType.Where(x => x.PipelineId == pipelineId);
            // When no rows match, both the delete and the submit are skipped, so a pipeline
            // without detection types costs a single query.
            if (q.Count() > 0)
            {
                Funs.DB.Pipeline_PipelineDetectionType.DeleteAllOnSubmit(q);
                Funs.DB.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据管线ID获取管线无损检测信息列表
        /// </summary>
        /// <param name="pipelineId"></param>
        /// <returns></returns>
        public static List<View_Pipeline_PipelineDetectionType> GetPipelineDetectionTypeList(string pipelineId)
        {
            // Reads the view, not the table, and applies no ordering, so items come back in
            // whatever order the database returns. A pipeline id with no rows gives an empty list.
            return Funs.DB.View_Pipeline_PipelineDetectionType.Where(x => x.PipelineId == pipelineId).ToList();
        }
    }
}
