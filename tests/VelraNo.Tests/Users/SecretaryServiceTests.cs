/*
 * Checks the secretary service against a real database through the shared UsersFixture. Each test
 * saves its rows through the fixture, opens a service scope with a clinic id, resolves services
 * from that scope, and asserts on what they return or on rows read back. The tests cover three
 * cases: adding an existing user as a secretary once, with a wallet; a refused state toggle that
 * leaves the department link unchanged; and deleting the secretary and assistant types while
 * another type stays.
 */
using VelraNo.Domain.Entities.Departments;
using VelraNo.Application.DTOs.Requests.Center;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

/// <summary>
/// xUnit runs the test classes of the Users collection one at a time and hands them one shared
/// UsersFixture instance.
/// </summary>
[Collection("Users")]
public class SecretaryServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task An_existing_user_becomes_the_centers_secretary_once_with_a_wallet_and_leaves_it_on_delete()
    {
        var clinic = await fixture.ClinicAsync("secretaries");
        var user = await fixture.SaveAsync(new User { UserName = "sec", NationalCode = "7770001111", FirstName = "s" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISecretaryService>();

        // Only the national code is sent, and the returned Id equals the saved user's, so the
        // service adopts the existing user rather than creating a new one.
        var added = await service.AddAsync(new UserForCreateDto { NationalCode = user.NationalCode }, useTransaction: false);

        Assert.Equal(user.Id, added.Id);
        Assert.Equal(user.Id, (await service.GetAsync(user.Id)).Id);
        // The add must also leave a wallet for the user, checked through the wallet service
        // resolved from the same scope.
        Assert.True(await scope.ServiceProvider.GetRequiredService<IWalletService>().UserHasWalletAsync(user.Id));
        // A second add with the same national code must fail with BadRequestException, which keeps
        // the user from becoming the secretary twice.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new UserForCreateDto { NationalCode = user.NationalCode }, false));

        await service.DeleteAsync(user.Id);
        // After DeleteAsync, the lookup that succeeded above is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetAsync(user.Id));
    }

    [Fact]
    public async Task Without_a_licence_a_secretary_cannot_be_toggled_and_stays_as_it_was()
    {
        var clinic = await fixture.ClinicAsync("secretary-toggle");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var secretary = await fixture.SaveAsync(new User { FirstName = "toggled" });
        var link = await fixture.SaveAsync(new SecretaryDepartment { SecretaryId = secretary.Id, DepartmentId = department.Id });
        // The using block disposes this clinic scope before the check below, and the toggle is
        // expected to throw BadRequestException.
        using (var scope = fixture.Scope(clinicId: clinic.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<ISecretaryService>()
                .ToggleSecretaryStateAsync(new DeleteCenterObject { Id = secretary.Id }));

        using var check = fixture.Scope();
        // A fresh scope without a clinic reads the link with AsNoTracking, so the value comes from
        // the database; IsDelete still false shows that the refused toggle stored no change.
        Assert.False((await fixture.Context(check).SecretaryDepartments.AsNoTracking().SingleAsync(x => x.Id == link.Id)).IsDelete);
    }

    [Fact]
    public async Task Deleting_a_secretary_or_an_assistant_keeps_the_users_other_types_in_the_center()
    {
        var clinic = await fixture.ClinicAsync("staff-delete");
        var user = await fixture.SaveAsync(new User { FirstName = "two-types", UserTypes =
            [new UserType { UserTypeId = AppUserType.Secretary, ClinicId = clinic.Id }, new UserType { UserTypeId = AppUserType.Assistant, ClinicId = clinic.Id }, new UserType { UserTypeId = AppUserType.Doctor, ClinicId = clinic.Id }] });
        using var scope = fixture.Scope(clinicId: clinic.Id);

        // The user carries three types in the same clinic, and removing the secretary and the
        // assistant through their own services must leave only the Doctor type.
        await scope.ServiceProvider.GetRequiredService<ISecretaryService>().DeleteAsync(user.Id);
        await scope.ServiceProvider.GetRequiredService<IAssistantService>().DeleteAsync(user.Id);

        Assert.Equal([AppUserType.Doctor], await fixture.Context(scope).UserType.AsNoTracking().Where(x => x.UserId == user.Id).Select(x => x.UserTypeId).ToListAsync());
    }
}
