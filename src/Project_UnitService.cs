/*
 * Reads and writes the project's participating units (Project_Unit rows) through the LINQ to SQL
 * context returned by Funs.DB. Each write method calls SubmitChanges itself, so every add, update
 * or delete commits on its own and nothing is batched across calls. Adds copy chosen fields onto a
 * fresh entity with a new key, and updates change only a fixed subset of fields on the stored row.
 * Reads filter by project, unit or unit type. The list queries join Base_Unit so they can order by
 * UnitCode, which also drops rows whose UnitId has no Base_Unit match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using FineUIPro;
using Model;

namespace BLL
{
    public class Project_UnitService
    {
        /// <summary>
        /// 添加项目参建单位
        /// </summary>
        /// <param name="unit"></param>
        public static void AddProject_Unit(Model.Project_Unit unit)
        {
            HJGLDB db = Funs.DB;
            Model.Project_Unit newUnit = new Model.Project_Unit();
            // The key comes from SQLHelper.GetNewID, so any ProjectUnitId set on the incoming
            // object is ignored; callers that need the new id must look the row up again.
            newUnit.ProjectUnitId = SQLHelper.GetNewID(typeof(Model.Project_Unit));
            
            newUnit.UnitId = unit.UnitId;
            newUnit.ProjectId = unit.ProjectId;
            newUnit.UnitType = unit.UnitType;
            newUnit.WorkAreaId = unit.WorkAreaId;
            newUnit.InTime = unit.InTime;
            newUnit.OutTime = unit.OutTime;
            newUnit.ProjectRange = unit.ProjectRange;
            newUnit.Phone = unit.Phone;
            newUnit.WelderQueIsUse = unit.WelderQueIsUse;
           
            db.Project_Unit.InsertOnSubmit(newUnit);
            db.SubmitChanges();
        }

        /// <summary>
        /// 修改项目参建单位
        /// </summary>
        /// <param name="unit"></param>
        public static void UpdateProject_Unit(Model.Project_Unit unit)
        {
            HJGLDB db = Funs.DB;
            // First throws InvalidOperationException when no row has this ProjectUnitId, unlike
            // the delete methods, which quietly do nothing.
            Model.Project_Unit updateUnit = db.Project_Unit.First(e => e.ProjectUnitId == unit.ProjectUnitId);
            // Only these six fields are written back; UnitId, ProjectId and WorkAreaId keep their
            // stored values even if the caller changed them.
            updateUnit.InTime = unit.InTime;
            updateUnit.OutTime = unit.OutTime;
            updateUnit.ProjectRange = unit.ProjectRange;
            updateUnit.UnitType = unit.UnitType;
            updateUnit.Phone = unit.Phone;
            updateUnit.WelderQueIsUse = unit.WelderQueIsUse;
            db.SubmitChanges();
        }

        /// <summary>
        /// 根据ID删除项目参建单位
        /// </summary>
        /// <param name="projectUnitId"></param>
        public static void DeleteProject_UnitByProjectUnitId(string projectUnitId)
        {
            HJGLDB db = Funs.DB;
            // An unknown or null id finds no row and the method returns without submitting.
            Model.Project_Unit delUnit = db.Project_Unit.FirstOrDefault(x => x.ProjectUnitId == projectUnitId);
            if (delUnit != null)
            {
                db.Project_Unit.DeleteOnSubmit(delUnit);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据项目ID删除项目参建单位
        /// </summary>
        /// <param name="projectId"></param>
        public static void DeleteProject_UnitByProjectId(string projectId)
        {
            HJGLDB db = Funs.DB;
            // The inner join means only rows whose UnitId exists in Base_Unit are deleted; project
            // rows pointing at a missing unit stay behind.
            var delUnit = from x in db.Project_Unit join y in db.Base_Unit on x.UnitId equals y.UnitId where x.ProjectId == projectId select x;
            // Count runs one query and DeleteAllOnSubmit enumerates the same query again; with
            // zero matches nothing is submitted.
            if (delUnit.Count() > 0)
            {
                db.Project_Unit.DeleteAllOnSubmit(delUnit);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据ID获取项目参建单位
        /// </summary>
        /// <param name="projectUnitId"></param>
        /// <returns></returns>
        public static Model.Project_Unit GetProject_UnitByProjectUnitId(string projectUnitId)
        {
            return Funs.DB.Project_Unit.FirstOrDefault(x => x.ProjectUnitId == projectUnitId);
        }

        /// <summary>
        /// 根据项目ID、单位ID获取项目参建单位
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        public static Model.Project_Unit GetProject_UnitByProjectIdUnitId(string projectId, string unitId)
        {
            // If several rows share this project and unit, one of them is returned with no defined
            // order; null when none match.
            return Funs.DB.Project_Unit.FirstOrDefault(x => x.ProjectId == projectId && x.UnitId == unitId);
        }

        /// <summary>
        /// 根据项目ID获取项目参建单位
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<Model.Project_Unit> GetProjectUnitByProjectId(string projectId)
        {
            // There is no Base_Unit join here, so unlike GetProjectUnitList this also returns rows
            // whose unit is missing from Base_Unit, in no set order.
            return Funs.DB.Project_Unit.Where(x => x.ProjectId == projectId).ToList();
        }

        /// <summary>
        /// 根据项目ID获取单位列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<Model.Project_Unit> GetProjectUnitList(string projectId)
        {
            var unit = from x in Funs.DB.Project_Unit join y in Funs.DB.Base_Unit on x.UnitId equals y.UnitId where x.ProjectId == projectId orderby y.UnitCode select x;
            return unit.ToList();
        }

        /// <summary>
        /// 根据项目ID 获取建设单位集合
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<Model.Project_Unit> GetProjectUnitAndTypeList(string projectId, string type)
        {
            // type is compared for exact equality with UnitType; a null type matches no rows in
            // the generated SQL comparison.
            var unit = from x in Funs.DB.Project_Unit join y in Funs.DB.Base_Unit on x.UnitId equals y.UnitId where x.ProjectId == projectId && x.UnitType == type orderby y.UnitCode select x;
            return unit.ToList();
        }
    }
}
