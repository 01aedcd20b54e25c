/*
 * Tests the setup services: project types, units, project units and users, installations and work
 * areas, pictures with stored files, users, roles, menus with button rights, logs and constants.
 * Each test creates rows under fresh ids, calls the services, and checks the results through the
 * services or a separate Db() context. Rows that no shown service adds, such as unit types, role
 * powers and constants, are seeded with raw SQL. The picture test points the shared Funs.RootPath
 * at a temporary folder and restores it in finally, even when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BLL.Tests
{
    /// <summary>Jobs 2-9, 11, 12, 14 and 15.</summary>
    public class SetupTests : DbTest
    {
        [Fact]
        public void ProjectTypeIsAddedUpdatedListedAndDeleted()
        {
            string id = NewId();
            Base_ProjectTypeService.AddProjectType(new Model.Base_ProjectType { ProjectTypeId = id, ProjectTypeName = "T" + id, Remark = "r" });
            Base_ProjectTypeService.UpdateProjectType(new Model.Base_ProjectType { ProjectTypeId = id, ProjectTypeName = "T2" + id, Remark = "r2" });
            NewRequest();
            Assert.Equal("r2", Base_ProjectTypeService.GetProjectTypeByProjectTypeId(id).Remark);
            var drop = new FineUIPro.DropDownList();
            // Passing true puts the given text first. The renamed type follows with its id as the
            // value.
            Base_ProjectTypeService.InitProjectTypeDropDownList(drop, true, "pick");
            Assert.Equal("pick", drop.Items[0].Text);
            Assert.Equal(id, drop.Items.Single(x => x.Text == "T2" + id).Value);
            Base_ProjectTypeService.DeleteProjectTypeById(id);
            Assert.Null(Db().Base_ProjectType.FirstOrDefault(x => x.ProjectTypeId == id));
        }

        [Fact]
        public void UnitIsAddedCheckedUpdatedListedBoundAndDeleted()
        {
            string typeId = NewId(), projectId = NewId(), code = NewId().Substring(0, 8);
            using (var db = Db())
            {
                db.ExecuteCommand("INSERT INTO dbo.Base_UnitType (UnitTypeId, UnitTypeName) VALUES ({0}, {1})", typeId, "T" + typeId);
            }
            var a = new Model.Base_Unit { UnitId = NewId(), UnitCode = code + "A", UnitName = "A" + code, UnitTypeId = typeId };
            var b = new Model.Base_Unit { UnitId = NewId(), UnitCode = code + "B", UnitName = "B" + code, UnitTypeId = typeId };
            Base_UnitService.AddUnit(b);
            Base_UnitService.AddUnit(a);
            // Both existence checks leave out the given unit id, so a unit's own code or name does
            // not count as taken.
            Assert.False(Base_UnitService.IsExistUnitCode(a.UnitId, code + "A"));
            Assert.True(Base_UnitService.IsExistUnitCode(b.UnitId, code + "A"));
            Assert.False(Base_UnitService.IsExistUnitName(a.UnitId, "A" + code));
            Assert.True(Base_UnitService.IsExistUnitName(NewId(), "A" + code));

            // updateUnit writes the new name and Fax, as the read-back after NewRequest shows.
            Base_UnitService.updateUnit(new Model.Base_Unit { UnitId = a.UnitId, UnitCode = code + "A", UnitName = "A2" + code, UnitTypeId = typeId, Fax = "1" });
            NewRequest();
            Assert.Equal("1", Base_UnitService.GetUnit(a.UnitId).Fax);
            Assert.Equal("A2" + code, Base_UnitService.GetUnitNameByUnitId(a.UnitId));
            Assert.Equal(new[] { a.UnitId, b.UnitId }, Base_UnitService.GetUnitsByProjectUnitType(typeId).Select(x => x.UnitId));
            Assert.Equal("T" + typeId, Base_UnitService.ConvertUnitTypeStr(typeId));
            // Both an unknown type id and null give an empty string.
            Assert.Equal("", Base_UnitService.ConvertUnitTypeStr(NewId()));
            Assert.Equal("", Base_UnitService.ConvertUnitTypeStr(null));

            var drop = new FineUIPro.DropDownList();
            // Passing true puts "请选择" first. The units of the type follow by name.
            Base_UnitService.InitUnitDropDownList(drop, true, typeId, null);
            Assert.Equal(new[] { "请选择", "A2" + code, "B" + code }, drop.Items.Select(x => x.Text));
            // The same drop-down is refilled with unit types, and its old unit items are replaced.
            Base_UnitService.UnitTypeDropDownList(drop, false, null);
            Assert.Equal(typeId, drop.Items.Single(x => x.Text == "T" + typeId).Value);

            // A project unit's UnitType may hold several types; the drop-down matches with Contains.
            Project_UnitService.AddProject_Unit(new Model.Project_Unit { ProjectId = projectId, UnitId = a.UnitId, UnitType = "1,2" });
            Project_UnitService.AddProject_Unit(new Model.Project_Unit { ProjectId = projectId, UnitId = b.UnitId, UnitType = "3" });
            Base_UnitService.InitProjectUnitDropDownList(drop, true, projectId, "2", "pick");
            // The leading item's value is "". Only unit a matches type "2".
            Assert.Equal(new[] { "", a.UnitId }, drop.Items.Select(x => x.Value));

            Base_UnitService.DeleteUnitByUnitId(b.UnitId);
            Assert.Null(Db().Base_Unit.FirstOrDefault(x => x.UnitId == b.UnitId));
        }

        [Fact]
        public void ProjectUnitGetsItsOwnIdIsUpdatedListedAndDeleted()
        {
            string projectId = NewId(), code = NewId().Substring(0, 8);
            var a = new Model.Base_Unit { UnitId = NewId(), UnitCode = code + "A" };
            var b = new Model.Base_Unit { UnitId = NewId(), UnitCode = code + "B" };
            Base_UnitService.AddUnit(a);
            Base_UnitService.AddUnit(b);
            Project_UnitService.AddProject_Unit(new Model.Project_Unit { ProjectUnitId = "ignored", ProjectId = projectId, UnitId = b.UnitId, UnitType = "1" });
            Project_UnitService.AddProject_Unit(new Model.Project_Unit { ProjectId = projectId, UnitId = a.UnitId, UnitType = "2", Phone = "110", ProjectRange = "A区" });
            Project_UnitService.AddProject_Unit(new Model.Project_Unit { ProjectId = projectId, UnitId = NewId(), UnitType = "1" });
            NewRequest();

            var pu = Project_UnitService.GetProject_UnitByProjectIdUnitId(projectId, a.UnitId);
            Assert.NotEqual("ignored", Project_UnitService.GetProject_UnitByProjectIdUnitId(projectId, b.UnitId).ProjectUnitId);
            Assert.Equal("110 A区", Project_UnitService.GetProject_UnitByProjectUnitId(pu.ProjectUnitId).Phone + " " + pu.ProjectRange);
            Assert.Equal(3, Project_UnitService.GetProjectUnitByProjectId(projectId).Count);
            Assert.Equal(new[] { a.UnitId, b.UnitId }, Project_UnitService.GetProjectUnitList(projectId).Select(x => x.UnitId));
            // Type "1" matches b and the row with no Base_Unit entry. Only b comes back, so this
            // list also needs the unit to exist.
            Assert.Equal(b.UnitId, Project_UnitService.GetProjectUnitAndTypeList(projectId, "1").Single().UnitId);

            // The update writes UnitType and WelderQueIsUse. It also sets Phone to null because
            // the new entity leaves it unset.
            Project_UnitService.UpdateProject_Unit(new Model.Project_Unit { ProjectUnitId = pu.ProjectUnitId, UnitType = "1", WelderQueIsUse = true });
            NewRequest();
            Assert.Equal(true, Project_UnitService.GetProject_UnitByProjectUnitId(pu.ProjectUnitId).WelderQueIsUse);
            Assert.Null(Project_UnitService.GetProject_UnitByProjectUnitId(pu.ProjectUnitId).Phone);
            // Updating an id that has no row throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Project_UnitService.UpdateProject_Unit(new Model.Project_Unit { ProjectUnitId = NewId() }));

            NewRequest();
            // Deleting an unknown id does not throw.
            Project_UnitService.DeleteProject_UnitByProjectUnitId(NewId());
            Project_UnitService.DeleteProject_UnitByProjectUnitId(pu.ProjectUnitId);
            Project_UnitService.DeleteProject_UnitByProjectId(projectId);
            // The row whose unit is not in Base_Unit stays.
            Assert.Single(Db().Project_Unit.Where(x => x.ProjectId == projectId));
        }

        [Fact]
        public void ProjectUserIsAddedListedBoundAndDeletedByUnitOfTheUser()
        {
            string projectId = NewId(), unitId = NewId(), name = NewId().Substring(0, 8);
            var u1 = new Model.Sys_User { UserId = NewId(), UserName = name + "B", UnitId = unitId };
            var u2 = new Model.Sys_User { UserId = NewId(), UserName = name + "A", UnitId = unitId };
            var u3 = new Model.Sys_User { UserId = NewId(), UserName = name + "C", UnitId = NewId() };
            foreach (var u in new[] { u1, u2, u3 })
            {
                Sys_UserService.AddUser(u);
                Project_UserService.AddProject_User(new Model.Project_User { ProjectUserId = "ignored", ProjectId = projectId, UserId = u.UserId, RoleIds = "r|" + u.UserName, IsPost = true });
            }

            NewRequest();
            var pu = Project_UserService.GetProject_UserByProjectIdUserId(projectId, u1.UserId);
            Assert.NotEqual("ignored", pu.ProjectUserId);
            Assert.Equal("r|" + name + "B", Project_UserService.GetProjectRoleIdByUserId(projectId, u1.UserId));
            Assert.Equal(3, Project_UserService.GetProjectUserByProjectId(projectId).Count);
            // The unit filter uses each user's own UnitId, so u1 and u2 match and u3 does not.
            Assert.Equal(2, Project_UserService.GetUserByProjectIdUnitId(projectId, unitId).Count);
            var drop = new FineUIPro.DropDownList();
            Project_UserService.InitProjectUserDropDownList(drop, true, projectId, "pick");
            // The placeholder comes first, then user names in alphabetical order rather than
            // insert order.
            Assert.Equal(new[] { "pick", name + "A", name + "B", name + "C" }, drop.Items.Select(x => x.Text));

            Project_UserService.DeleteProject_UserByProjectUserId(pu.ProjectUserId);
            // After u1's link is removed by id, deleting by unit takes u2, leaving only u3.
            Project_UserService.DeleteProject_UserByProjectId(projectId, unitId);
            Assert.Equal(u3.UserId, Db().Project_User.Single(x => x.ProjectId == projectId).UserId);
        }

        [Fact]
        public void InstallationsAndWorkAreasAreAddedFilteredBoundAndDeleted()
        {
            string projectId = NewId(), unitId = NewId(), supId = NewId();
            var i1 = new Model.Project_Installation { InstallationId = NewId(), ProjectId = projectId, InstallationCode = "I2", InstallationName = "N2" };
            var i2 = new Model.Project_Installation { InstallationId = NewId(), ProjectId = projectId, InstallationCode = "I1", InstallationName = "N1" };
            Project_InstallationService.AddProject_Installation(i1);
            Project_InstallationService.AddProject_Installation(i2);
            i1.InstallationName = "N2b";
            Project_InstallationService.UpdateProject_Installation(i1);
            Project_WorkAreaService.AddProject_WorkArea(new Model.Project_WorkArea { WorkAreaId = NewId(), ProjectId = projectId, InstallationId = i1.InstallationId, UnitId = unitId, WorkAreaCode = "W2", EnWorkAreaName = "Area 2", SupervisorUnitId = supId });
            Project_WorkAreaService.AddProject_WorkArea(new Model.Project_WorkArea { WorkAreaId = NewId(), ProjectId = projectId, InstallationId = i1.InstallationId, UnitId = unitId, WorkAreaCode = "W1" });
            var w3 = new Model.Project_WorkArea { WorkAreaId = NewId(), ProjectId = projectId, InstallationId = i2.InstallationId, UnitId = NewId(), WorkAreaCode = "W3" };
            Project_WorkAreaService.AddProject_WorkArea(w3);
            w3.EnWorkAreaName = "Area 3";
            Project_WorkAreaService.UpdateProject_WorkArea(w3);
            NewRequest();

            Assert.Equal("I2", Project_InstallationService.GetProject_InstallationByInstallationId(i1.InstallationId).InstallationCode);
            Assert.Equal("N2b", Project_InstallationService.GetProject_InstallationNameByInstallationId(i1.InstallationId));
            Assert.Equal(new[] { "I1", "I2" }, Project_InstallationService.GetProject_InstallationListByProjectId(projectId).Select(x => x.InstallationCode));
            // Only i1 has a work area of this unit, so the unit filter returns i1.
            Assert.Equal(i1.InstallationId, Project_InstallationService.GetInstallationList(projectId, unitId).Single().InstallationId);

            var drop = new FineUIPro.DropDownList();
            // A stale selection of 5 is reset to 0 when the list is refilled.
            drop.SelectedIndex = 5;
            Project_InstallationService.InitInstallationDropDownList(drop, false, projectId, null);
            // Installation names come out in installation code order, I1 before I2.
            Assert.Equal(new[] { "N1", "N2b" }, drop.Items.Select(x => x.Text));
            Assert.Equal(0, drop.SelectedIndex);
            Project_InstallationService.InitInstallationDropDownList(drop, true, projectId, unitId, "pick");
            Assert.Equal(new[] { "pick", "N2b" }, drop.Items.Select(x => x.Text));

            Assert.Equal("Area 3", Project_WorkAreaService.GetProject_WorkAreaByWorkAreaId(w3.WorkAreaId).EnWorkAreaName);
            // A null or empty installation, unit or supervisor means no filter. Work areas come
            // back by code.
            Assert.Equal(new[] { "W1", "W2", "W3" }, Project_WorkAreaService.GetProject_WorkAreaLists(projectId, null, "", null).Select(x => x.WorkAreaCode));
            Assert.Equal(new[] { "W1", "W2" }, Project_WorkAreaService.GetProject_WorkAreaLists(projectId, i1.InstallationId, unitId, null).Select(x => x.WorkAreaCode));
            // The supervisor filter matches only W2, the one area given supId.
            Assert.Equal(new[] { "W2 Area 2" }, Project_WorkAreaService.GetProject_WorkAreaLists(projectId, "", null, supId).Select(x => x.WorkAreaCode + " " + x.EnWorkAreaName));
            Project_WorkAreaService.InitWorkAreaDropDownList(drop, true, projectId, i1.InstallationId, null, null, "pick");
            Assert.Equal(new[] { "pick", "W1", "W2" }, drop.Items.Select(x => x.Text));

            Project_WorkAreaService.DeleteProject_WorkAreaByWorkAreaId(w3.WorkAreaId);
            Project_WorkAreaService.DeleteProject_WorkAreaByProjectId(i1.InstallationId);
            Project_InstallationService.DeleteProject_InstallationByInstallationId(i1.InstallationId);
            Project_InstallationService.DeleteProject_InstallationByProjectId(projectId);
            using (var db = Db())
            {
                Assert.Empty(db.Project_WorkArea.Where(x => x.ProjectId == projectId));
                Assert.Empty(db.Project_Installation.Where(x => x.ProjectId == projectId));
            }
        }

        [Fact]
        public void PictureIsAddedUpdatedAndDeletedWithItsStoredFile()
        {
            // oldRoot is captured before the change, so finally can restore it.
            string root = Path.Combine(Path.GetTempPath(), NewId()), oldRoot = Funs.RootPath, id = NewId();
            Directory.CreateDirectory(Path.Combine(root, "FileUpload"));
            string file = Path.Combine(root, "FileUpload", "p.jpg");
            File.WriteAllText(file, "jpg");
            try
            {
                Funs.RootPath = root;
                Project_ProjectPictureService.AddProjectPicture(new Model.Project_ProjectPicture { ProjectPictureId = id, ProjectPictureName = "site", IsShow = true });
                // AttachUrl is relative to RootPath. Deleting the picture removes both the file
                // under it and the row.
                Project_ProjectPictureService.UpdateProjectPicture(new Model.Project_ProjectPicture { ProjectPictureId = id, ProjectPictureName = "site2", AttachUrl = "FileUpload/p.jpg", IsShow = false });
                NewRequest();
                Assert.Equal("site2", Project_ProjectPictureService.GetProjectPictureById(id).ProjectPictureName);
                Project_ProjectPictureService.DeleteProjectPictureById(id);
                Assert.False(File.Exists(file));
                Assert.Null(Db().Project_ProjectPicture.FirstOrDefault(x => x.ProjectPictureId == id));
            }
            finally
            {
                Funs.RootPath = oldRoot;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void UserIsAddedUpdatedListedGivenAPasswordAndDeletedWithItsLog()
        {
            string unitId = NewId(), name = NewId().Substring(0, 8);
            var u = new Model.Sys_User { UserId = NewId(), Account = "a" + name, UserName = name + "B", UnitId = unitId, IsPost = true, EmailPassword = "mail" };
            var v = new Model.Sys_User { UserId = NewId(), Account = "b" + name, UserName = name + "A", UnitId = unitId, IsPost = true };
            Sys_UserService.AddUser(u);
            Sys_UserService.AddUser(v);
            Sys_UserService.AddUser(new Model.Sys_User { UserId = NewId(), UserName = name + "C", UnitId = unitId, IsPost = false });
            Sys_UserService.UpdateUser(new Model.Sys_User { UserId = u.UserId, Account = "a" + name, UserName = name + "B", UnitId = unitId, IsPost = true, Email = "u@x" });
            // The stored password equals EncryptionPassword applied to the same plain text.
            Sys_UserService.UpdatePassword(u.UserId, "123");
            Sys_LogService.AddLog("1", null, u.UserId, null, "增加", null);
            NewRequest();

            var got = Sys_UserService.GetUsersByUserId(u.UserId);
            Assert.Equal("u@x", got.Email);
            Assert.Equal("mail", got.EmailPassword);
            Assert.Equal(Sys_UserService.EncryptionPassword("123"), Sys_UserService.GetPasswordByUserId(u.UserId));
            Assert.Equal("2076C6C178E2B81B0FA7A5979F82735A", got.Password); // MD5 of "123"
            Assert.Equal(name + "B", Sys_UserService.GetUserNameByUserId(u.UserId));
            Assert.Equal(1, Sys_UserService.GetUserCount(u.UserId));
            Assert.False(Sys_UserService.IsExistUserAccount(u.UserId, "a" + name));
            Assert.True(Sys_UserService.IsExistUserAccount(v.UserId, "a" + name));
            // All three users of the unit are counted, including the one with IsPost false.
            Assert.Equal(3, Sys_UserService.GetUsersByUnitId(unitId).Count);
            // GetUserList leaves out the user with IsPost false and orders the rest by name, so A
            // comes before B.
            Assert.Equal(new[] { name + "A", name + "B" }, Sys_UserService.GetUserList().Where(x => x.UnitId == unitId).Select(x => x.UserName));

            // Deleting a user also removes the log rows written for that user.
            Sys_UserService.DeleteUser(u.UserId);
            using (var db = Db())
            {
                Assert.Null(db.Sys_User.FirstOrDefault(x => x.UserId == u.UserId));
                Assert.Empty(db.Sys_Log.Where(x => x.UserId == u.UserId));
            }
        }

        [Fact]
        public void RoleIsAddedCheckedListedBoundUpdatedAndDeleted()
        {
            string id = NewId(), name = NewId().Substring(0, 8);
            Sys_RoleService.AddRole(new Model.Sys_Role { RoleId = id, RoleName = name, SortIndex = 1 });
            // The name check leaves out the given role id.
            Assert.False(Sys_RoleService.IsExistRoleName(id, name));
            Assert.True(Sys_RoleService.IsExistRoleName(NewId(), name));
            // The update writes the new name, remark and SortIndex.
            Sys_RoleService.UpdateRole(new Model.Sys_Role { RoleId = id, RoleName = name + "2", Remark = "r", SortIndex = 2 });
            NewRequest();
            Assert.Equal(2, Sys_RoleService.GetRole(id).SortIndex);
            Assert.Equal(id, Sys_RoleService.GetAllRoleList().Single(x => x.Text == name + "2").Value);
            var drop = new FineUIPro.DropDownList();
            Sys_RoleService.GetRoleDropDownList(drop, true);
            // Passing true puts "请选择" first.
            Assert.Equal("请选择", drop.Items[0].Text);
            Assert.Equal(id, drop.Items.Single(x => x.Text == name + "2").Value);
            Sys_RoleService.DeleteRole(id);
            Assert.Null(Db().Sys_Role.FirstOrDefault(x => x.RoleId == id));
        }

        [Fact]
        public void MenusAndButtonRightsComeFromTheUsersRoles()
        {
            const string AdminId = "AF17168B-87BD-4GLY-1111-F0A0A1158F9B";
            string module = NewId(), role1 = NewId(), role2 = NewId(), btn = NewId();
            string[] menus = { NewId(), NewId(), NewId() };
            var user = new Model.Sys_User { UserId = NewId(), Account = "u", RoleIds = role1 + "|" + role2 };
            using (var db = Db())
            {
                db.Sys_Menu.InsertOnSubmit(new Model.Sys_Menu { MenuId = menus[0], MenuModule = module, SortIndex = 3, IsUse = true });
                db.Sys_Menu.InsertOnSubmit(new Model.Sys_Menu { MenuId = menus[1], SuperMenu = menus[0], MenuModule = module, SortIndex = 1, IsUse = true });
                db.Sys_Menu.InsertOnSubmit(new Model.Sys_Menu { MenuId = menus[2], MenuModule = module, SortIndex = 2, IsUse = false });
                db.Sys_ButtonToMenu.InsertOnSubmit(new Model.Sys_ButtonToMenu { ButtonToMenuId = btn, ButtonName = "保存" });
                // The fixed id row is added only when it is missing, so running the test again
                // does not insert a duplicate key.
                if (!db.Sys_User.Any(x => x.UserId == AdminId))
                {
                    db.Sys_User.InsertOnSubmit(new Model.Sys_User { UserId = AdminId, Account = "admin" });
                }
                db.SubmitChanges();
                // Both roles reach menus[0]; role2 holds the button right on it.
                db.ExecuteCommand("INSERT INTO dbo.Sys_RolePower (RoleId, MenuId, ButtonToMenus) VALUES ({0}, {1}, NULL), ({2}, {1}, {3}), ({0}, {4}, {3})", role1, menus[0], role2, NewId() + "," + btn, menus[2]);
            }
            Sys_UserService.AddUser(user);
            Sys_UserService.AddUser(new Model.Sys_User { UserId = NewId(), Account = "gly" });

            Assert.True(CommonService.IsExistMenu(menus[0]));
            Assert.False(CommonService.IsExistMenu(NewId()));
            Assert.Equal(menus[1], CommonService.GetMenuBySuperMenuId(menus[0]).MenuId);
            // For AdminId every menu in use in the module comes back. The user with two roles gets
            // only menus[0], because no role grants menus[1] and menus[2] is not in use.
            Assert.Equal(new[] { menus[1], menus[0] }, CommonService.GetMenu(AdminId, module).Select(x => x.MenuId));
            Assert.Equal(new[] { menus[0] }, CommonService.GetMenu(user.UserId, module).Select(x => x.MenuId));
            Assert.Equal(new[] { menus[1], menus[0] }, CommonService.GetDeskDesktopMenuId(module));

            Assert.True(CommonService.GetAllButtonPowerList(null, user.UserId, menus[0], "保存"));
            Assert.False(CommonService.GetAllButtonPowerList(null, user.UserId, menus[1], "保存"));
            user.RoleIds = role1;
            Sys_UserService.UpdateUser(user);
            Assert.False(CommonService.GetAllButtonPowerList(null, user.UserId, menus[0], "保存"));
            string gly = Db().Sys_User.First(x => x.Account == "gly").UserId;
            // The account "gly" has no roles, yet it gets the 删除 button on menus[1].
            Assert.True(CommonService.GetAllButtonPowerList(null, gly, menus[1], "删除"));
            // A closed project denies module 3's buttons to everyone.
            using (var db = Db())
                db.ExecuteCommand("INSERT INTO dbo.Sys_Menu (MenuId, MenuModule) VALUES ({0}, '3'); INSERT INTO dbo.Base_Project (ProjectId, IsClosed) VALUES ({0}, true)", btn);
            // The same id serves as both the closed project and a menu of module 3, so even the
            // "gly" account is refused.
            Assert.False(CommonService.GetAllButtonPowerList(btn, gly, btn, "删除"));
        }

        [Fact]
        public void LogIsAddedWithThisMachinesHostAndAddressCountedAndCleared()
        {
            string userId = NewId();
            // Each log row records this machine's host name and an IPv4 address. The count and the
            // delete are both keyed by user id.
            Sys_LogService.AddLog("1", NewId(), userId, NewId(), "增加", NewId());
            Sys_LogService.AddLog("1", NewId(), userId, NewId(), "修改", NewId());
            Assert.Equal(2, Sys_LogService.GetLogCountByUserId(userId));
            var log = Db().Sys_Log.First(x => x.UserId == userId);
            Assert.Equal(System.Net.Dns.GetHostName(), log.HostName);
            Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.IPAddress.Parse(log.Ip).AddressFamily);
            Sys_LogService.DeleteLogByUserId(userId);
            Assert.Equal(0, Sys_LogService.GetLogCountByUserId(userId));
        }

        [Fact]
        public void ConstantsOfAGroupComeInSortOrder()
        {
            string group = NewId();
            using (var db = Db())
            {
                // The rows of the group are inserted with SortIndex 2 before 1. The list returns
                // them as 1, 2, and the other group's row is left out.
                db.ExecuteCommand("INSERT INTO dbo.Sys_Const (GroupId, SortIndex) VALUES ({0}, 2), ({0}, 1), ({1}, 0)", group, NewId());
            }
            Assert.Equal(new int?[] { 1, 2 }, ConstValue.drpConstItemList(group).Select(x => x.SortIndex));
            // A group with no rows gives an empty list rather than null.
            Assert.Empty(ConstValue.drpConstItemList(NewId()));
        }
    }
}
