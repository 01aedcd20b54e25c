/*
 * Checks project records with their user and unit links, the per-project settings rows, and the
 * generator for point-batch codes. Results are read through the services, or through a separate
 * Db() context where deleted rows must be seen to be gone.
 */
using System.Linq;
using Xunit;

namespace BLL.Tests
{
    public class ProjectTests : DbTest
    {
        [Fact]
        public void ProjectIsAddedListedUpdatedAndDeletedWithItsUnitsAndUsers()
        {
            string userId = NewId(), code = "P" + NewId().Substring(0, 8);
            Model.Base_Project open = new Model.Base_Project { ProjectId = NewId(), ProjectCode = code + "-A", ProjectName = "一期", ShortName = "一期简称", IsClosed = false, ProjectArea = "华东" };
            Model.Base_Project closed = new Model.Base_Project { ProjectId = NewId(), ProjectCode = code + "-B", ProjectName = "二期", IsClosed = true, ProjectArea = "华东" };
            Base_ProjectService.AddProject(open);
            Base_ProjectService.AddProject(closed);
            Project_UserService.AddProject_User(new Model.Project_User { ProjectId = open.ProjectId, UserId = userId, RoleIds = "r1" });
            Project_UserService.AddProject_User(new Model.Project_User { ProjectId = open.ProjectId, UserId = userId, RoleIds = "r2" });
            Project_UserService.AddProject_User(new Model.Project_User { ProjectId = closed.ProjectId, UserId = userId });
            Project_UnitService.AddProject_Unit(new Model.Project_Unit { ProjectId = open.ProjectId, UnitId = NewId(), UnitType = "1" });

            Assert.Equal("一期", Base_ProjectService.GetProjectByProjectId(open.ProjectId).ProjectName);
            Assert.Equal(code + "-A", Base_ProjectService.GetProjectCode(open.ProjectId));
            Assert.Equal("一期简称", Base_ProjectService.GetProjectName(open.ProjectId));
            // An unknown project id gives an empty string, not null.
            Assert.Equal("", Base_ProjectService.GetProjectCode(NewId()));
            // The given id is left out of the check, so a project's own code does not count as
            // taken.
            Assert.False(Base_ProjectService.IsExistProjectCode(open.ProjectId, code + "-A"));
            Assert.True(Base_ProjectService.IsExistProjectCode(closed.ProjectId, code + "-A"));

            // "null" applies no state filter and lists the closed project B before A. "True"
            // returns only the closed project, and "1" returns only the open one.
            Assert.Equal(new[] { code + "-B", code + "-A" }, Base_ProjectService.GetProjectListByUserIdAndState(userId, "null").Select(x => x.ProjectCode));
            Assert.Equal(closed.ProjectId, Base_ProjectService.GetProjectListByUserIdAndState(userId, "True").Single().ProjectId);
            Assert.Equal(open.ProjectId, Base_ProjectService.GetProjectListByUserIdAndState(userId, "1").Single().ProjectId);
            // Both projects are in 华东, so filtering on 华北 leaves nothing.
            Assert.Empty(Base_ProjectService.GetProjectListByUserIdAndState(userId, "null", "华北"));
            // The ids come back joined, each followed by a comma, so one match gives "id,".
            Assert.Equal(open.ProjectId + ",", Base_ProjectService.GetStrProjectIds(userId, "False"));

            FineUIPro.DropDownList drop = new FineUIPro.DropDownList();
            Base_ProjectService.InitProjectDropDownList(drop, true, userId, "null", "请选择项目");
            Assert.Equal(new[] { "请选择项目", code + "-B", code + "-A" }, drop.Items.Select(x => x.Text));
            Assert.Equal(closed.ProjectId, drop.Items[1].Value);

            open.ProjectName = "一期改";
            open.IsClosed = true;
            // Closing the open project moves it into the "True" list, which then holds both
            // projects.
            Base_ProjectService.UpdateProject(open);
            NewRequest();
            Assert.Equal(2, Base_ProjectService.GetProjectListByUserIdAndState(userId, "True").Count);

            // Deleting a project also removes its Project_User and Project_Unit rows. The closed
            // project's user link is left alone.
            Base_ProjectService.DeleteProject(open.ProjectId);
            using (var db = Db())
            {
                Assert.Null(db.Base_Project.FirstOrDefault(x => x.ProjectId == open.ProjectId));
                Assert.Empty(db.Project_User.Where(x => x.ProjectId == open.ProjectId));
                Assert.Empty(db.Project_Unit.Where(x => x.ProjectId == open.ProjectId));
                Assert.Single(db.Project_User.Where(x => x.ProjectId == closed.ProjectId));
            }
        }

        [Fact]
        public void SettingIsAddedFoundByBothKeysAndUpdated()
        {
            string projectId = NewId();
            // A setting is keyed by SetId and ProjectId together, so the same SetId "1" exists
            // once per project.
            Sys_SetService.AddSet(new Model.Sys_Set { SetId = "1", ProjectId = projectId, SetName = "自动编号", IsAuto = true, SetValue = "A" });
            Sys_SetService.AddSet(new Model.Sys_Set { SetId = "1", ProjectId = NewId(), SetName = "自动编号", SetValue = "B" });
            // The update changes SetValue and IsAuto but keeps the stored SetName "自动编号".
            Sys_SetService.UpdateSet(new Model.Sys_Set { SetId = "1", ProjectId = projectId, SetName = "改名", IsAuto = false, SetValue = "C" });
            NewRequest();
            Model.Sys_Set set = Sys_SetService.GetSetById("1", projectId);
            Assert.Equal("C", set.SetValue);
            Assert.Equal(false, set.IsAuto);
            Assert.Equal("自动编号", set.SetName);
            Assert.Null(Sys_SetService.GetSetById("2", projectId));
        }

        [Fact]
        public void NewPointBatchCodeCountsOnFromTheHighestInTheProject()
        {
            string projectId = NewId();
            // Codes take the form prefix-type-rate followed by a four-digit number. With no
            // matching code the number is 0001, and after a stored 0001 the next is 0002.
            Assert.Equal("13345-RT-50%-0001", Batch_PointBatchService.GetNewPointBatchCode(projectId, "13345", "RT", "50%"));
            Batch_PointBatchService.AddPointBatch(new Model.Batch_PointBatch { PointBatchId = NewId(), ProjectId = projectId, PointBatchCode = "13345-RT-50%-0001" });
            Assert.Equal("13345-RT-50%-0002", Batch_PointBatchService.GetNewPointBatchCode(projectId, "13345", "RT", "50%"));
            // A null type and an empty rate drop those parts, giving 13345-0001. Another project
            // starts again at 0001.
            Assert.Equal("13345-0001", Batch_PointBatchService.GetNewPointBatchCode(projectId, "13345", null, ""));
            Assert.Equal("13345-RT-50%-0001", Batch_PointBatchService.GetNewPointBatchCode(NewId(), "13345", "RT", "50%"));
        }
    }
}
