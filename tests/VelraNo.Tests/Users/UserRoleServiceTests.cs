/*
 * Runs the user role service against the users database. Each test seeds a fresh clinic, a user
 * who holds a user type there, and roles or role groups. It then opens a scope through
 * UsersFixture.Scope with the clinic id as a claim, so the service works inside that center. The
 * tests check which roles are read for a type, that a role group replaces the user's roles and
 * group of that type, that only a manager gets default roles and never twice, and that a refused
 * role update leaves the user's role group in place.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Requests.UserRoles;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class UserRoleServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// Builds the common start for every test: a clinic named after the test, a user with that
    /// first name, and a UserType row that gives the user the requested type in that clinic. It
    /// returns the user together with the clinic id, which the tests then pass to Scope as the
    /// center.
    /// </summary>
    private async Task<(User user, int clinicId)> UserOfTypeAsync(string name, AppUserType type)
    {
        var clinic = await fixture.ClinicAsync(name);
        var user = await fixture.SaveAsync(new User { FirstName = name });
        await fixture.SaveAsync(new UserType { UserId = user.Id, UserTypeId = type, ClinicId = clinic.Id });
        return (user, clinic.Id);
    }

    [Fact]
    public async Task A_users_roles_of_a_type_are_read_in_the_center_with_the_shared_ones_and_an_admin_reads_every_role()
    {
        var (user, clinicId) = await UserOfTypeAsync("user-roles", AppUserType.Secretary);
        // The Admin type row carries no ClinicId, and it gives the later Admin read a type the
        // user actually holds.
        await fixture.SaveAsync(new UserType { UserId = user.Id, UserTypeId = AppUserType.Admin });
        var own = await fixture.SaveAsync(new Role { Id = 880101, Name = "own", DisplayName = "Own" });
        var shared = await fixture.SaveAsync(new Role { Id = 880102, Name = "shared" });
        var doctors = await fixture.SaveAsync(new Role { Id = 880103, Name = "doctors" });
        // Three role links in the same clinic: one marked Secretary, one with no user type, and
        // one marked Doctor. The Secretary read is expected to return the first two and leave out
        // the Doctor one.
        await fixture.SaveAsync(new UserRole { UserId = user.Id, RoleId = own.Id, UserType = AppUserType.Secretary, ClinicId = clinicId });
        await fixture.SaveAsync(new UserRole { UserId = user.Id, RoleId = shared.Id, ClinicId = clinicId });
        await fixture.SaveAsync(new UserRole { UserId = user.Id, RoleId = doctors.Id, UserType = AppUserType.Doctor, ClinicId = clinicId });
        using var scope = fixture.Scope(clinicId: clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IUserRoleService>();

        var roles = await service.GetUserRolesAsync(new GetUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary });
        // Order() sorts the returned ids, so the assertion does not depend on the order the
        // service returns the roles in.
        Assert.Equal([own.Id, shared.Id], roles.Select(x => x.Id).Order());
        Assert.Contains(roles, x => x.Name == "own" && x.DisplayName == "Own");
        // Read as Admin, the user also gets roles of other types, so the Doctor-only role appears.
        var all = await service.GetUserRolesAsync(new GetUserRolesDto { UserId = user.Id, UserType = AppUserType.Admin });
        Assert.Contains(all, x => x.Id == doctors.Id);
        // The user was never given the Nurse type, so reading Nurse roles is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetUserRolesAsync(new GetUserRolesDto { UserId = user.Id, UserType = AppUserType.Nurse }));
        // This clinic claim names no seeded clinic. The same Secretary read that succeeded above
        // is refused here, because the user's type and roles are tied to the other clinic.
        using var nowhere = fixture.Scope(clinicId: int.MaxValue);
        await Assert.ThrowsAsync<BadRequestException>(() => nowhere.ServiceProvider.GetRequiredService<IUserRoleService>()
            .GetUserRolesAsync(new GetUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary }));
    }

    [Fact]
    public async Task A_role_group_replaces_the_users_roles_and_group_of_that_type_and_is_listed()
    {
        var (user, clinicId) = await UserOfTypeAsync("user-role-group", AppUserType.Nurse);
        var role = await fixture.SaveAsync(new Role { Id = 880104, Name = "nurse-role" });
        var oldGroup = await fixture.SaveAsync(new RoleGroup { Name = "old" });
        var group = await fixture.SaveAsync(new RoleGroup { Name = "nurses" });
        // The user starts with a direct Nurse role and an old Nurse role group, and the update is
        // expected to clear both.
        await fixture.SaveAsync(new UserRole { UserId = user.Id, RoleId = role.Id, UserType = AppUserType.Nurse, ClinicId = clinicId });
        await fixture.SaveAsync(new UserRoleGroup { UserId = user.Id, RoleGroupId = oldGroup.Id, UserType = AppUserType.Nurse, ClinicId = clinicId });
        using var scope = fixture.Scope(clinicId: clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IUserRoleService>();

        await service.UpdateUserRoleGroupAsync(new UpdateUserRoleGroupDto { UserId = user.Id, UserType = AppUserType.Nurse, RoleGroupId = group.Id });

        // Assert.Single shows that the new group replaced the old one rather than being added
        // beside it, and it returns the one entry that remains.
        var listed = Assert.Single(await service.GetUserRoleGroupsAsync(user.Id));
        Assert.Equal((group.Id, "nurses", AppUserType.Nurse), (listed.RoleGroupId, listed.Name, listed.UserType));
        // The direct role link is checked straight from the context, and none remain for the user
        // after the group is assigned.
        Assert.False(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().UserRoles.AnyAsync(x => x.UserId == user.Id));
        // Three refusals follow: a group id that matches no group, and then the Admin and Doctor
        // types, neither of which this user holds.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRoleGroupAsync(new UpdateUserRoleGroupDto { UserId = user.Id, UserType = AppUserType.Nurse, RoleGroupId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRoleGroupAsync(new UpdateUserRoleGroupDto { UserId = user.Id, UserType = AppUserType.Admin, RoleGroupId = group.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRoleGroupAsync(new UpdateUserRoleGroupDto { UserId = user.Id, UserType = AppUserType.Doctor, RoleGroupId = group.Id }));
    }

    [Fact]
    public async Task Only_a_manager_is_given_every_role_by_default()
    {
        var (user, clinicId) = await UserOfTypeAsync("default-roles", AppUserType.Manager);
        await fixture.SaveAsync(new Role { Id = 880105, Name = "any" });
        var center = new BaseCenterDto(clinicId, null);
        using var scope = fixture.Scope(clinicId: clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IUserRoleService>();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

        // A Nurse gets no roles by default.
        await service.AssignDefaultRolesAsync(user.Id, AppUserType.Nurse, center);
        Assert.False(await context.UserRoles.AnyAsync(x => x.UserId == user.Id));
        // The Manager assignment runs twice, and the count check below shows that the second call
        // adds no duplicates.
        await service.AssignDefaultRolesAsync(user.Id, AppUserType.Manager, center);
        await service.AssignDefaultRolesAsync(user.Id, AppUserType.Manager, center);

        // Every role in the table is expected to be linked to the user as Manager in this clinic,
        // not only role 880105. That is why the link count must equal the whole role count.
        Assert.Equal(await context.Roles.CountAsync(), await context.UserRoles.CountAsync(x => x.UserId == user.Id && x.ClinicId == clinicId && x.UserType == AppUserType.Manager));
    }

    [Fact]
    public async Task A_role_update_refused_for_an_unknown_role_keeps_the_users_role_group()
    {
        var (user, clinicId) = await UserOfTypeAsync("user-roles-refused", AppUserType.Nurse);
        var group = await fixture.SaveAsync(new RoleGroup { Name = "kept" });
        await fixture.SaveAsync(new UserRoleGroup { UserId = user.Id, RoleGroupId = group.Id, UserType = AppUserType.Nurse, ClinicId = clinicId });
        using var scope = fixture.Scope(clinicId: clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IUserRoleService>();

        // A role id of int.MaxValue matches no role, so the update is refused. The check after it
        // shows that the refusal came before the existing role group was removed.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRolesAsync(new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Nurse, UserRoles = [int.MaxValue] }));

        Assert.Equal(group.Id, Assert.Single(await service.GetUserRoleGroupsAsync(user.Id)).RoleGroupId);
    }
}
