/*
 * Reads and writes participating unit records and unit types through the shared Funs.DB data
 * context, and fills FineUIPro drop-down lists from them. Lookups return null or an empty string
 * when no row matches. Updates and deletes load the stored row first and call SubmitChanges only
 * when it exists, so an unknown id changes nothing. The two IsExist checks are meant to run before
 * AddUnit or updateUnit. GetUnitsByProjectUnitType feeds InitUnitDropDownList, while
 * InitProjectUnitDropDownList narrows units to those linked to a project through Project_Unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// 参建单位（项目中）
    /// </summary>
    public static class Base_UnitService
    {
        /// <summary>
        /// 获取单位
        /// </summary>
        /// <param name="unitId">参建单位主键</param>
        /// <returns></returns>
        public static Model.Base_Unit GetUnit(string unitId)
        {
            // Returns null when no unit has this id, so callers must check the result before
            // reading its properties.
            return Funs.DB.Base_Unit.FirstOrDefault(x =>x.UnitId==unitId);
        }

        /// <summary>
        /// 根据单位ID获取单位名称
        /// </summary>
        /// <param name="unitId">单位Id</param>
        /// <returns></returns>
        public static string GetUnitNameByUnitId(string unitId)
        {
            // Starting from an empty string means a missing unit yields "" rather than null, so
            // callers can bind or compare the result directly.
            string unitName = string.Empty;
            Model.Base_Unit unit = Funs.DB.Base_Unit.FirstOrDefault(x =>x.UnitId==unitId);
            if (unit != null)
            {
                unitName = unit.UnitName;
            }

            return unitName;
        }

        /// <summary>
        /// 单位编码是否存在
        /// </summary>
        /// <param name="unitId"></param>
        /// <param name="unitCode"></param>
        /// <returns></returns>
        public static bool IsExistUnitCode(string unitId, string unitCode)
        {
            bool isExist = false;
            // The unit being checked is excluded by its id, so editing a unit without changing its
            // code is not a clash. Example: unit A holds code "U01"; checking A with "U01" gives
            // false, while checking unit B with "U01" gives true.
            if (Funs.DB.Base_Unit.Where(x =>x.UnitCode == unitCode && x.UnitId != unitId).Count() > 0)
            {
                isExist = true;
            }

            return isExist;
        }

        /// <summary>
        /// 单位名称是否存在
        /// </summary>
        /// <param name="unitId"></param>
        /// <param name="unitName"></param>
        /// <returns></returns>
        public static bool IsExistUnitName(string unitId, string unitName)
        {
            bool isExist = false;
            // The same rule as IsExistUnitCode applies to the name: a row with the same id is
            // ignored, so only another unit holding this exact name counts as a duplicate.
            if (Funs.DB.Base_Unit.Where(x =>x.UnitName == unitName && x.UnitId != unitId).Count() > 0)
            {
                isExist = true;
            }

            return isExist;
        }

        /// <summary>
        /// 增加单位
        /// </summary>
        /// <param name="newUnit"></param>
        public static void AddUnit(Model.Base_Unit newUnit)
        {
            Model.HJGLDB db = Funs.DB;
            // The passed entity itself is attached and inserted, so the caller must set its UnitId
            // beforehand.
            db.Base_Unit.InsertOnSubmit(newUnit);
            db.SubmitChanges();
        }

        /// <summary>
        /// 按主键修改单位
        /// </summary>
        /// <param name="unit"></param>
        public static void updateUnit(Model.Base_Unit unit)
        {
            Model.HJGLDB db = Funs.DB;
            // Only the fields copied below are changed on the stored row. An id that matches no
            // unit leaves the database untouched and raises no error.
            Model.Base_Unit newUnit = db.Base_Unit.FirstOrDefault(e => e.UnitId == unit.UnitId);
            if (newUnit != null)
            {
                newUnit.UnitCode = unit.UnitCode;
                newUnit.UnitName = unit.UnitName;
                newUnit.Corporate = unit.Corporate;
                newUnit.Address = unit.Address;
                newUnit.Telephone = unit.Telephone;
                newUnit.Fax = unit.Fax;
                newUnit.ProjectRange = unit.ProjectRange;
                newUnit.UnitTypeId = unit.UnitTypeId;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 按主键删除单位
        /// </summary>
        /// <param name="unitId"></param>
        public static void DeleteUnitByUnitId(string unitId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Base_Unit unit = db.Base_Unit.FirstOrDefault(e => e.UnitId == unitId);
            if (unit != null)
            {
                // The delete is queued and committed only when the row exists, so an unknown id
                // does nothing.
                db.Base_Unit.DeleteOnSubmit(unit);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 根据参建单位类型获取单位列表，类型为空时获取全部
        /// </summary>
        /// <param name="unitTypeId"></param>
        /// <returns></returns>
        public static List<Model.Base_Unit> GetUnitsByProjectUnitType(string unitTypeId)
        {
            // All units are loaded sorted by UnitCode before filtering, so the type filter runs in
            // memory and keeps that order. A null or empty type returns every unit.
            var q = Funs.DB.Base_Unit.OrderBy(x => x.UnitCode).ToList();
            if (!string.IsNullOrEmpty(unitTypeId))
            {
                q = q.Where(e => e.UnitTypeId == unitTypeId).ToList();
            }
            return q;
        }

        /// <summary>
        /// 转换参建单位类型得到名称
        /// </summary>
        /// <param name="unitType"></param>
        /// <returns></returns>
        public static string ConvertUnitTypeStr(object unitType)
        {
            string unitTypeStr = string.Empty;
            if (unitType != null)
            {
                // The argument is an object, such as a bound grid value, so it is turned into a
                // string id first. A null argument, or an id with no matching type, gives an empty
                // string.
                string unitTypeId = unitType.ToString();
                var getUnitType = Funs.DB.Base_UnitType.FirstOrDefault(x => x.UnitTypeId == unitTypeId);
                if (getUnitType != null)
                {
                    unitTypeStr = getUnitType.UnitTypeName;
                }
            }
            return unitTypeStr;
        }

        /// <summary>
        /// 初始化单位DropDownList
        /// </summary>
        /// <param name="dropName"></param>
        /// <param name="isShowPlease">显示选择项</param>
        /// <param name="unitTypeId">参建单位类型，如果是空，则显示全部</param>
        /// <param name="itemText">选择项显示的文本</param>
        /// <returns></returns>
        public static void InitUnitDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string unitTypeId, string itemText)
        {
            dropName.DataValueField = "UnitId";
            dropName.DataTextField = "UnitName";
            // The value field is UnitId and the text field is UnitName, so the selected value
            // posted back is the unit key.
            dropName.DataSource = GetUnitsByProjectUnitType(unitTypeId);
            dropName.DataBind();
            if (isShowPlease)
            {
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }

        /// <summary>
        /// 初始化单位DropDownList
        /// </summary>
        /// <param name="dropName"></param>
        /// <param name="isShowPlease">显示选择项</param>
        /// <param name="projectId">项目Id</param>
        /// <param name="unitTypeId">参建单位类型</param>
        /// <param name="itemText">选择项显示的文本</param>
        /// <returns></returns>
        public static void InitProjectUnitDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string projectId, string unitTypeId, string itemText)
        {
            dropName.DataValueField = "UnitId";
            dropName.DataTextField = "UnitName";
            // Units are joined to the Project_Unit rows of the project. A row matches when its
            // UnitType text contains unitTypeId as a substring, not only when the two are equal.
            // The query is assigned unexecuted and runs when DataBind enumerates it.
            dropName.DataSource = (from x in Funs.DB.Base_Unit
                                   join y in Funs.DB.Project_Unit on x.UnitId equals y.UnitId 
                                   where y.ProjectId == projectId && y.UnitType.Contains(unitTypeId)
                                   select x);
            dropName.DataBind();
            if (isShowPlease)
            {
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }

        /// <summary>
        /// 参建单位类型
        /// </summary>
        /// <param name="dropName"></param>
        /// <param name="isShowPlease"></param>
        /// <param name="itemText"></param>
        public static void UnitTypeDropDownList(FineUIPro.DropDownList dropName, bool isShowPlease, string itemText)
        {
            dropName.DataValueField = "UnitTypeId";
            dropName.DataTextField = "UnitTypeName";
            // Every unit type is listed with no ordering applied, using UnitTypeId as the value
            // and UnitTypeName as the text.
            dropName.DataSource = Funs.DB.Base_UnitType.Select(x => x).ToList();
            dropName.DataBind();
            if (isShowPlease)
            {
                BLL.Funs.FineUIPleaseSelect(dropName, itemText);
            }
        }
    }
}
