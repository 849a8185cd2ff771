/*
 * Tests the reagent service within one office: adding reagents by national code, refusing a
 * repeated code, listing, updating, deleting, and the user made for an unknown code. Each test
 * saves a new office and uses random national codes, so rows left by other tests in the shared
 * database do not collide with its own. Users saved before the add supply the first and last names
 * the reagents are expected to carry. The service is resolved from a scope opened for the test's
 * office.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Reagent;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class ReagentServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// NextInt64's upper bound is exclusive, so the code is a ten-digit number from 1000000000 to
    /// 9999999998.
    /// </summary>
    private static string Code() => Random.Shared.NextInt64(1_000_000_000, 9_999_999_999).ToString();

    private async Task<Office> NewOfficeAsync() => await fx.SaveAsync(new Office
    {
        Title = "Reagents", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } }
    });

    [Fact]
    public async Task A_reagent_of_a_known_user_is_saved_in_the_center_with_the_next_custom_id_and_the_users_names_and_a_second_of_the_same_code_refused()
    {
        var office = await NewOfficeAsync();
        var (code, code2) = (Code(), Code());
        // Saving users with these codes first lets the added reagents take their names from
        // existing users.
        await fx.SaveAsync(new User { FirstName = "Sara", LastName = "Amini", NationalCode = code, UniqueId = Guid.NewGuid() });
        await fx.SaveAsync(new User { FirstName = "Ali", LastName = "Rad", NationalCode = code2, UniqueId = Guid.NewGuid() });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IReagentService>();

        var first = await service.AddAsync(new AddReagentDto { OfficeId = office.Id, NationalCode = code, PhoneNumber = "0912" });
        var second = await service.AddAsync(new AddReagentDto { OfficeId = office.Id, NationalCode = code2, PhoneNumber = "0913" });

        // CustomId counts within the office from 1, so the first two reagents of a new office get
        // 1 and 2.
        Assert.Equal([1, 2], new[] { first.CustomId, second.CustomId });
        Assert.True(await service.IsExistsAsync(first.Id));
        // The same national code in the same office is refused even with another phone number.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new AddReagentDto { OfficeId = office.Id, NationalCode = code, PhoneNumber = "0914" }));
        var listed = await service.GetAsync(new BaseCenterDto(null, office.Id));
        // The listing is sorted by id before comparing, because the service's own order is not
        // part of the check.
        Assert.Equal([(code, "Sara", "Amini"), (code2, "Ali", "Rad")], listed.OrderBy(x => x.Id).Select(x => (x.NationalCode, x.FirstName, x.LastName)));
    }

    [Fact]
    public async Task Update_renames_a_reagent_of_the_center_and_delete_removes_it_once()
    {
        var office = await NewOfficeAsync();
        var code = Code();
        await fx.SaveAsync(new User { FirstName = "Ali", LastName = "Rad", NationalCode = code, UniqueId = Guid.NewGuid() });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IReagentService>();
        var reagent = await service.AddAsync(new AddReagentDto { OfficeId = office.Id, NationalCode = code, PhoneNumber = "0912" });

        // The update sends the same first name and national code, changing only the last name and
        // phone.
        await service.UpdateAsync(new UpdateReagentDto { Id = reagent.Id, NationalCode = code, FirstName = "Ali", LastName = "Radi", Phone = "0935" });
        // AsNoTracking reads the stored row rather than an entity the scope may already hold.
        var saved = await fx.Context(scope).Reagents.AsNoTracking().SingleAsync(x => x.Id == reagent.Id);
        Assert.Equal(("Radi", "0935"), (saved.LastName, saved.PhoneNumber));

        await service.DeleteAsync(reagent.Id);
        Assert.False(await service.IsExistsAsync(reagent.Id));
        // After the delete, a second delete and an update of the same id are both refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(reagent.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new UpdateReagentDto { Id = reagent.Id }));
    }

    [Fact]
    public async Task The_user_made_for_a_reagent_of_a_new_national_code_does_not_take_the_phone_number_as_password()
    {
        var office = await NewOfficeAsync();
        var code = Code();
        using var scope = fx.Scope(officeId: office.Id);

        // The user is saved before the reagent; its password is checked whatever the call ends in.
        await Record.ExceptionAsync(() => scope.ServiceProvider.GetRequiredService<IReagentService>()
            .AddAsync(new AddReagentDto { OfficeId = office.Id, NationalCode = code, FirstName = "Nima", PhoneNumber = "09121234567" }));

        // SingleAsync also fails the test if the add made no user, or more than one, for the new
        // code.
        var user = await fx.Context(scope).Users.AsNoTracking().SingleAsync(x => x.NationalCode == code);
        // VerifyPassword checks the phone number against the user's stored password and must find
        // no match.
        Assert.False("09121234567".VerifyPassword(user.Password));
    }
}
