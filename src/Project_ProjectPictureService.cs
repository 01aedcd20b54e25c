/*
 * Stores and removes project picture records, each of which can point to an uploaded file through
 * AttachUrl. Add copies the listed fields into a new entity, and update overwrites those fields on
 * the stored row. Delete removes the uploaded file before removing the row, and both changes
 * happen only when the id is found.
 */
using System.Linq;
using Model;

namespace BLL
{
    /// <summary>
    /// Project_ProjectPictureService
    /// </summary>
    public static class Project_ProjectPictureService
    {
        /// <summary>
        /// 根据主键查找对象
        /// </summary>
        /// <param name="projectPictureId"></param>
        /// <returns></returns>
        public static Model.Project_ProjectPicture GetProjectPictureById(string projectPictureId)
        {
            // Returns null when no picture has this id.
            return Funs.DB.Project_ProjectPicture.FirstOrDefault(x => x.ProjectPictureId == projectPictureId);
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="projectPicture"></param>
        public static void AddProjectPicture(Model.Project_ProjectPicture projectPicture)
        {
            Model.HJGLDB db = Funs.DB;
            // Only the fields copied below are saved, so the caller must set ProjectPictureId.
            Model.Project_ProjectPicture newProjectPicture = new Model.Project_ProjectPicture();
            newProjectPicture.ProjectPictureId = projectPicture.ProjectPictureId;
            newProjectPicture.ProjectPictureCode = projectPicture.ProjectPictureCode;
            newProjectPicture.ProjectPictureName = projectPicture.ProjectPictureName;
            newProjectPicture.AttachUrl = projectPicture.AttachUrl;
            newProjectPicture.Remark = projectPicture.Remark;
            newProjectPicture.CreateDate = projectPicture.CreateDate;
            newProjectPicture.IsShow = projectPicture.IsShow;
            
            db.Project_ProjectPicture.InsertOnSubmit(newProjectPicture);
            db.SubmitChanges();
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="projectPicture"></param>
        public static void UpdateProjectPicture(Model.Project_ProjectPicture projectPicture)
        {
            Model.HJGLDB db = Funs.DB;
            // Every copied field is overwritten, including AttachUrl and CreateDate. An unknown id
            // leaves the table unchanged.
            Model.Project_ProjectPicture newProjectPicture = db.Project_ProjectPicture.FirstOrDefault(x => x.ProjectPictureId == projectPicture.ProjectPictureId);
            if (newProjectPicture != null)
            {
                newProjectPicture.ProjectPictureCode = projectPicture.ProjectPictureCode;
                newProjectPicture.ProjectPictureName = projectPicture.ProjectPictureName;
                newProjectPicture.AttachUrl = projectPicture.AttachUrl;
                newProjectPicture.Remark = projectPicture.Remark;
                newProjectPicture.CreateDate = projectPicture.CreateDate;
                newProjectPicture.IsShow = projectPicture.IsShow;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="projectPictureId"></param>
        public static void DeleteProjectPictureById(string projectPictureId)
        {
            Model.HJGLDB db = Funs.DB;
            Model.Project_ProjectPicture projectPicture = db.Project_ProjectPicture.FirstOrDefault(x => x.ProjectPictureId == projectPictureId);
            if (projectPicture != null)
            {
                // The file step is skipped when AttachUrl is null or empty, so a record without a
                // file is still deleted below.
                if (!string.IsNullOrEmpty(projectPicture.AttachUrl))
                {
                    UploadFileService.DeleteFile(Funs.RootPath, projectPicture.AttachUrl);
                }

                // The row removal comes after the file step and is committed with a single
                // SubmitChanges.
                db.Project_ProjectPicture.DeleteOnSubmit(projectPicture);
                db.SubmitChanges();
            }
        }
    }
}
