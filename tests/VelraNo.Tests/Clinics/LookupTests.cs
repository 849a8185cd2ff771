/*
 * Integration tests that save organizations, states, cities, offices and clinics, plus an office's
 * banks, booklets, rooms and lookups, through the shared fixture. They then read these rows back
 * through application services resolved from a request scope. Each test writes its rows with
 * fx.SaveAsync, opens a scope for an office or a user, and checks search results, single reads and
 * the nested organization tree. It also checks the BadRequestException thrown for unknown ids, and
 * for a caller outside the data's office or role. The fixture is shared by the "Clinics"
 * collection, so rows from other tests may be present; searches use unique names, or check only
 * containment.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The places (organizations, states, cities, offices and clinics) and the small lookups of a center.
/// </summary>
[Collection("Clinics")]
public class LookupTests(ClinicsFixture fx)
{
    [Fact]
    public async Task Places_are_listed_by_name_read_one_by_one_and_as_a_tree_and_a_super_admin_reads_a_centers_unique_id()
    {
        // Eight hex characters of a new Guid make every name in this test unique. A search by the
        // tag therefore matches only these rows, even when other tests have already saved places.
        var tag = Guid.NewGuid().ToString("N")[..8];
        var organization = await fx.SaveAsync(new Organization { Name = "Org " + tag, KPrice = 12 });
        var state = await fx.SaveAsync(new State { Name = "State " + tag, OrganizationId = organization.Id });
        var city = await fx.SaveAsync(new City { Name = "City " + tag, StateId = state.Id });
        // The office and the clinic sit under the same city, each with one department and its own
        // unique id, so the city branch of the tree below holds exactly one of each.
        var office = await fx.SaveAsync(new Office { Title = "Office " + tag, CityId = city.Id, UniqeId = Guid.NewGuid(), Departments = [new Department { Title = "Lab", Type = DepartmentType.Laboratory }] });
        var clinic = await fx.SaveAsync(new Clinic { Name = "Clinic " + tag, CityId = city.Id, UniqeId = Guid.NewGuid(), Departments = [new Department { Title = "Ward", Type = DepartmentType.General }] });
        // No office is passed for this request, and the caller is a super-admin user, who may read
        // every place.
        using var scope = fx.Request(null, (await fx.User(AppUserType.SuperAdmin)).Id);

        // The "is var c" pattern always matches, so it only names the single city found by the tag
        // and turns it into a (name, state name) tuple; the default branch is never taken.
        Assert.Equal(("City " + tag, "State " + tag), Assert.Single(await scope.Get<ICityService>().GetCitiesAsync(tag)) is var c ? (c.Name, c.StateName) : default);
        Assert.Equal([state.Id], (await scope.Get<IStateService>().GetStatesAsync(tag)).Select(x => x.Id));
        Assert.Equal("Org " + tag, (await scope.Get<IStateService>().GetStateAsync(state.Id)).OrganizationName);
        // int.MaxValue serves as an id that no saved row has; reading an unknown state throws
        // BadRequestException rather than returning null.
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IStateService>().GetStateAsync(int.MaxValue));
        var organizations = scope.Get<IOrganizationService>();
        // Organizations are not narrowed by the tag here, so other tests' rows may appear. The
        // check is only that this organization is contained, with the KPrice of 12 saved above.
        Assert.Contains(await organizations.GetOrganizationsAsync(null), x => x.Id == organization.Id && x.KPrice == 12);
        Assert.Equal("Org " + tag, (await organizations.GetOrganizationAsync(organization.Id)).Name);
        await Assert.ThrowsAsync<BadRequestException>(() => organizations.GetOrganizationAsync(int.MaxValue));
        // The tree nests states, then cities, then offices and clinics with their departments.
        // This organization was saved with one state and one city, so each Single in the next
        // lines holds.
        var tree = (await organizations.GetOrganizationsTreeAsync()).Single(x => x.Id == organization.Id);
        var branch = tree.States.Single().Cities.Single();
        Assert.Equal(("Office " + tag, "Lab", "Clinic " + tag), (branch.Offices.Single().Title, branch.Offices[0].Departments.Single().Title, branch.Clinics.Single().Name));

        Assert.Equal(("Office " + tag, "City " + tag, "Lab"), Assert.Single(await scope.Get<IOfficeService>().GetOfficesAsync(tag)) is var o ? (o.Title, o.CityName, o.Departments.Single().Title) : default);
        Assert.Equal([(clinic.Id, "Ward")], (await scope.Get<IClinicService>().GetClinicsAsync(tag)).Select(x => (x.Id, x.Departments.Single().Title)));
        // The unique id comes back in string form, so the Guid saved on the row is compared
        // through ToString.
        Assert.Equal(office.UniqeId.ToString(), (await scope.Get<IOfficeService>().GetUniqueId(office.Id)).UniqueId);
        Assert.Equal(clinic.UniqeId.ToString(), (await scope.Get<IClinicService>().GetUniqueId(clinic.Id)).UniqueId);
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IOfficeService>().GetUniqueId(int.MaxValue));
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IClinicService>().GetUniqueId(int.MaxValue));
        // A user made with fx.User's default type is refused the same office and clinic the super
        // admin could read. The unique id is therefore guarded by role, not only by whether the
        // row exists.
        using var admin = fx.Request(null, (await fx.User()).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => admin.Get<IOfficeService>().GetUniqueId(office.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => admin.Get<IClinicService>().GetUniqueId(clinic.Id));
    }

    [Fact]
    public async Task A_centers_banks_booklets_rooms_and_lookups_are_found_and_checked()
    {
        var office = await fx.Office();
        var bank = await fx.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        // This second bank belongs to the same office but is tied to a new doctor. The listing
        // below returns only the first bank, so a bank linked to a doctor is left out of the
        // office's list.
        await fx.SaveAsync(new Bank { Name = "Doctor's", AccountNumber = "2", Sheba = "IR2", Branch = "b", OfficeId = office.Id,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } } });
        var booklet = await fx.SaveAsync(new BookLetInsuranceType { Title = "Booklet " + Guid.NewGuid(), Comment = "" });
        var room = await fx.SaveAsync(new Room { Name = "R1", QueueDisplayIp = "", Department = new Department { Title = "Clinic", Type = DepartmentType.General, OfficeId = office.Id } });
        var method = await fx.SaveAsync(new AwarenessMethod { Title = "Friends", OfficeId = office.Id });
        var education = await fx.SaveAsync(new Education { Title = "Diploma" });
        using var scope = fx.Request(office.Id);

        var banks = scope.Get<IBankService>();
        // A null search lists every bank of the office, and a name that no bank has gives an empty
        // list instead of an error.
        Assert.Equal([bank.Id], (await banks.GetBanksAsync(null)).Select(x => x.Id));
        Assert.Empty(await banks.GetBanksAsync("Saderat"));
        Assert.Equal(bank.Id, (await banks.GetBankAsync(bank.Id)).Id);
        // A scope for a newly created office cannot read this office's bank by id and gets
        // BadRequestException. The using block disposes that scope before the remaining checks.
        using (var other = fx.Request((await fx.Office()).Id))
            await Assert.ThrowsAsync<BadRequestException>(() => other.Get<IBankService>().GetBankAsync(bank.Id));
        // Each enum lookup must list every value of its enum as an Id, in the order Enum.GetValues
        // returns, so a lookup that skipped or reordered a member fails this comparison.
        Assert.Equal(Enum.GetValues<BankOwnerType>().Select(x => (int)x), banks.GetBanOwnerTypes().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<BankAccountClassification>().Select(x => (int)x), banks.GetAccountClassification().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<BankAccountType>().Select(x => (int)x), banks.GetAccountTypes().Select(x => x.Id));

        var booklets = scope.Get<IBookletService>();
        // Booklets carry no office, so the title holds a Guid to make the search match this
        // booklet alone.
        Assert.Equal([booklet.Id], (await booklets.GetBookletsAsync(booklet.Title)).Select(x => x.Id));
        Assert.Equal(booklet.Title, (await booklets.GetBookletAsync(booklet.Id)).Title);
        await Assert.ThrowsAsync<BadRequestException>(() => booklets.GetBookletAsync(int.MaxValue));

        // IsExist answers true for a saved room and false for an unknown id instead of throwing;
        // the awareness-method and education checks below follow the same pattern.
        Assert.Equal((true, false), (await scope.Get<IRoomService>().IsExist(room.Id), await scope.Get<IRoomService>().IsExist(int.MaxValue)));
        Assert.Equal(Enum.GetValues<RoomType>().Select(x => (int)x), scope.Get<IRoomService>().GetRoomTypes().Select(x => x.Id));
        Assert.Equal((true, false), (await scope.Get<IAwarenessMethodService>().AwarenessMethodIsExist(method.Id), await scope.Get<IAwarenessMethodService>().AwarenessMethodIsExist(int.MaxValue)));
        Assert.Equal((true, false), (await scope.Get<IEducationService>().IsExist(education.Id), await scope.Get<IEducationService>().IsExist(int.MaxValue)));
    }
}
