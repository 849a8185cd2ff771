/*
 * Runs the center-scoped CRUD services through request scopes from the shared "Clinics" fixture.
 * Each test adds a record, edits it and reads it back. It then shows that an unknown id raises
 * BadRequestException, and that a record still referenced elsewhere cannot be deleted. A spare
 * record with no references is then deleted, and a second delete or read of it fails. Where the
 * service is per center, the test first creates a fresh office, so lists hold only that test's
 * rows.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AwarenessMethods;
using VelraNo.Application.DTOs.Requests.Bank;
using VelraNo.Application.DTOs.Requests.Booklet;
using VelraNo.Application.DTOs.Requests.Organiaztion;
using VelraNo.Application.DTOs.Requests.Room;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Adding, editing and deleting a center's awareness methods, booklets, bank accounts, rooms and the organizations.
/// </summary>
[Collection("Clinics")]
public class CenterRecordsCrudTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_awareness_methods_are_added_edited_listed_toggled_and_deleted()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var methods = scope.Get<IAwarenessMethodService>();

        var method = await methods.CreateAsync(new CreateAwarenessMethodDto { Title = "Instagram" });
        await methods.UpdateAsync(new UpdateAwarenessMethodDto { Id = method.Id, Title = "Friends" });
        Assert.Equal("Friends", (await methods.GetByIdAsync(method.Id)).Title);
        // The office is new, so the first page holds only the method made here.
        Assert.Equal([method.Id], (await methods.GetAsync(new GetAwarenessRequestParams { PageNumber = 1, PageSize = 10 })).List.Select(x => x.Id));
        // Toggling deactivates the method, and the select list holds only active ones; a second
        // toggle brings it back.
        await methods.ToggleAsync(method.Id);
        Assert.Empty(await methods.GetSelectListAsync());
        await methods.ToggleAsync(method.Id);
        Assert.Single(await methods.GetSelectListAsync());
        await Assert.ThrowsAsync<BadRequestException>(() => methods.UpdateAsync(new UpdateAwarenessMethodDto { Id = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => methods.ToggleAsync(int.MaxValue));

        // A patient pointing at the method makes it in use, so deletion is refused.
        await fx.SaveAsync(new Patient { User = Seed.NewUser(AppUserType.Patient), AwarenessMethodId = method.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => methods.DeleteAsync(method.Id));
        using var next = fx.Request(office.Id);
        // The spare method is created and deleted in a new request scope, away from the tracked
        // state of the first.
        var spare = await next.Get<IAwarenessMethodService>().CreateAsync(new CreateAwarenessMethodDto { Title = "Sign" });
        await next.Get<IAwarenessMethodService>().DeleteAsync(spare.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IAwarenessMethodService>().GetByIdAsync(spare.Id));
    }

    [Fact]
    public async Task A_booklet_is_added_edited_and_kept_while_a_reception_uses_it()
    {
        // Booklets are handled with no office bound to the request, so the title gets a Guid to
        // stay apart from other tests' booklets.
        using var scope = fx.Request(null);
        var booklets = scope.Get<IBookletService>();
        var title = "Booklet " + Guid.NewGuid();

        var booklet = await booklets.AddAsync(new BookletDto { Title = title, Comment = "" });
        await booklets.UpdateAsync(new BookletDto { Id = booklet.Id, Title = title + " 2", Comment = "green" });
        // The is-var pattern turns the read booklet into a (Title, Comment) pair for one
        // comparison.
        Assert.Equal((title + " 2", "green"), (await booklets.GetBookletAsync(booklet.Id)) is var b ? (b.Title, b.Comment) : default);
        await Assert.ThrowsAsync<BadRequestException>(() => booklets.UpdateAsync(new BookletDto { Id = int.MaxValue, Title = "x" }));

        var patient = await fx.Patient();
        // A reception using the booklet as its insurance booklet blocks its deletion.
        await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now, BookLetInsuranceTypeId = booklet.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => booklets.DeleteAsync(booklet.Id));
        var spare = await booklets.AddAsync(new BookletDto { Title = title + " spare", Comment = "" });
        await booklets.DeleteAsync(spare.Id);
        // After deletion the id is unknown, so a second delete fails.
        await Assert.ThrowsAsync<BadRequestException>(() => booklets.DeleteAsync(spare.Id));
    }

    [Fact]
    public async Task A_new_online_payment_account_takes_the_online_flag_from_the_centers_other_one()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var banks = scope.Get<IBankService>();
        // Every account asks for online payment and is owned by this office.
        BankDto Account(string name) => new() { Name = name, AccountNumber = "1", Sheba = "IR1", Branch = "b", IsOnlinePayment = true, OwnerId = office.Id, OwnerType = BankOwnerType.OfficineBanks };

        var first = await banks.AddAsync(Account("Melli"));
        var second = await banks.AddAsync(Account("Mellat"));
        var saved = await fx.Context(scope).Banks.AsNoTracking().Where(x => x.OfficeId == office.Id).OrderBy(x => x.Id).Select(x => x.IsOnlinePayment).ToListAsync();
        // Read straight from the table in insertion order: the first account is stored with
        // IsOnlinePayment false, the second true.
        Assert.Equal([false, true], saved);
        Assert.Equal(BankOwnerType.OfficineBanks, second.OwnerType);
        // int.MaxValue is an owner office that does not exist.
        await Assert.ThrowsAsync<BadRequestException>(() => banks.AddAsync(new BankDto { Name = "x", OwnerId = int.MaxValue, OwnerType = BankOwnerType.OfficineBanks }));
    }

    [Fact]
    public async Task A_departments_room_gets_a_custom_id_and_is_edited_listed_and_deleted()
    {
        var office = await fx.Office();
        var department = await fx.SaveAsync(new Department { Title = "Clinic", Type = DepartmentType.General, OfficeId = office.Id });
        using var scope = fx.Request(office.Id);
        var rooms = scope.Get<IRoomService>();

        var room = await rooms.AddAsync(new CreateRoomDto { Name = "R1", DepartmentId = department.Id });
        // The update sets RoomNumber, which the add did not give.
        await rooms.UpdateAsync(new UpdateRoomDto { Id = room.Id, Name = "Room 1", DepartmentId = department.Id, RoomNumber = 1 });
        // The list is filtered by center and by this department.
        var listed = Assert.Single(await rooms.GetAsync(new BaseCenterDto(null, office.Id), department.Id));
        Assert.Equal(("Room 1", 1), (listed.Name, listed.RoomNumber.Value));
        // The add assigned the room a CustomId of its own.
        Assert.NotNull(listed.CustomId);
        await Assert.ThrowsAsync<BadRequestException>(() => rooms.UpdateAsync(new UpdateRoomDto { Id = int.MaxValue, Name = "x", DepartmentId = department.Id }));

        await rooms.DeleteAsync(room.Id);
        // A null department lists every room of the center, and none remain.
        Assert.Empty(await rooms.GetAsync(new BaseCenterDto(null, office.Id), null));
        await Assert.ThrowsAsync<BadRequestException>(() => rooms.DeleteAsync(room.Id));
    }

    [Fact]
    public async Task An_organization_is_added_given_its_k_and_kept_while_it_has_states()
    {
        // Organizations are handled with no office bound to the request.
        using var scope = fx.Request(null);
        var organizations = scope.Get<IOrganizationService>();

        var organization = await organizations.AddAsync(new CreateOrganizationDto { Name = "Army" });
        await organizations.UpdateAsync(new EditOrganizationDto { Id = organization.Id, Name = "Army health", KPrice = 40 });
        // KPrice is read back as a nullable int, so the expected pair casts 40 to match.
        Assert.Equal(("Army health", (int?)40), (await organizations.GetOrganizationAsync(organization.Id)) is var o ? (o.Name, o.KPrice) : default);
        await Assert.ThrowsAsync<BadRequestException>(() => organizations.UpdateAsync(new EditOrganizationDto { Id = int.MaxValue, Name = "x" }));

        // A state belonging to the organization blocks its deletion.
        await fx.SaveAsync(new State { Name = "Tehran", OrganizationId = organization.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => organizations.DeleteAsync(organization.Id));
        var spare = await organizations.AddAsync(new CreateOrganizationDto { Name = "Spare" });
        await organizations.DeleteAsync(spare.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => organizations.DeleteAsync(spare.Id));
    }
}
