/*
 * Walks IRoleGroupService through create, read as a role tree, update, list and toggle, using
 * roles saved with fixed ids.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.RoleGroups;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class RoleGroupServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task A_role_group_is_saved_with_its_roles_read_back_as_a_tree_updated_listed_and_left_out_of_the_select_list_once_toggled()
    {
        // A root role with two children under fixed ids, so the requests below can name them
        // directly.
        await fixture.SaveAsync(new Role { Id = 880301, Name = "rg-root", Children = [new Role { Id = 880302, Name = "rg-child" }, new Role { Id = 880303, Name = "rg-other" }] });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IRoleGroupService>();

        var desk = await service.CreateAsync(new CreateRoleGroupRequest { Name = "desk", Roles = [new() { RoleId = 880301 }, new() { RoleId = 880302 }] });
        var lab = await service.CreateAsync(new CreateRoleGroupRequest { Name = "lab", Roles = [new() { RoleId = 880301 }] });
        var read = await service.GetByIdAsync(desk.Id);
        // Read back as a tree, the root holds only the chosen child and not rg-other.
        var root = Assert.Single(read.Roles);
        Assert.Equal(("desk", 880301, "rg-child"), (read.Name, root.Id, Assert.Single(root.Children).Name));

        // The update replaces the role list, swapping rg-child for rg-other under the same root.
        await service.UpdateAsync(new UpdateRoleGroupRequest { Id = desk.Id, Name = "front desk", Roles = [new() { RoleId = 880301 }, new() { RoleId = 880303 }] });
        read = await service.GetByIdAsync(desk.Id);
        Assert.Equal(("front desk", "rg-other"), (read.Name, Assert.Single(Assert.Single(read.Roles).Children).Name));
        // Lab, which named the root alone, still reads back with no children after desk's update.
        Assert.Empty(Assert.Single((await service.GetByIdAsync(lab.Id)).Roles).Children);

        // Toggling marks lab deleted: GetAsync still lists it with IsDelete true, while the select
        // list leaves it out.
        await service.ToggleAsync(lab.Id);
        // Filtering to the two ids keeps any other role groups out of the comparison.
        var listed = (await service.GetAsync()).Where(x => x.Id == desk.Id || x.Id == lab.Id).OrderBy(x => x.Id);
        Assert.Equal([("front desk", false), ("lab", true)], listed.Select(x => (x.Name, x.IsDelete)));
        var selectable = (await service.GetSelectListAsync()).Where(x => x.Id == desk.Id || x.Id == lab.Id);
        Assert.Equal("front desk", Assert.Single(selectable).Name);
    }
}
