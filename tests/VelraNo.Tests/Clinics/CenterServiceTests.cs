/*
 * Tests the center's own records, each through its service resolved from a scope made by Scope.
 * NewUser and NewOffice make fresh users and offices, so tests don't meet each other's rows. The
 * insurance contract test follows how service details with children are expanded, read back and
 * replaced. The remaining tests cover center settings made on first save, and clinics and offices
 * that get a setting of their own. They also cover contacts tied to groups, gallery lookups,
 * reasons for reference kept to one office, and Tamin drug prescriptions.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.Clinic;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.Contact;
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.InsuranceContract;
using VelraNo.Application.DTOs.Requests.Office;
using VelraNo.Application.DTOs.Requests.PrescribeDrug;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.Tamin;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The center's own records: insurance contracts, settings, clinics, offices, contacts, gallery
/// and reasons for reference.
/// </summary>
[Collection("Clinics")]
public class CenterServiceTests(ClinicsFixture fx)
{
    /// <summary>
    /// The national code is the first ten hex digits of a new Guid, and UniqueId is a new Guid, so
    /// each user differs from every other. The user carries only the one type given.
    /// </summary>
    private static User NewUser(AppUserType type) => new()
    {
        FirstName = "Test", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    /// <summary>
    /// Makes a fresh office with its own city, state and organization, titled with a Guid. This
    /// organization sets no KPrice.
    /// </summary>
    private Task<Office> NewOffice() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// A request of the office's user, from this machine (the history log reads the caller's
    /// address). The request context is the flow's own: a later scope replaces it for every scope.
    /// </summary>
    private IServiceScope Scope(int? officeId, int userId = 0)
    {
        // fx.Scope takes the user id first and the office second. The default userId of 0 is used
        // when a test has no user of its own.
        var scope = fx.Scope(userId, officeId);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_contract_adds_the_children_of_its_services_and_an_update_that_drops_the_parent_drops_them()
    {
        // parent has WBC as its child through ParentId. The tariff prices parent at 1000 and other
        // at 500, and gives child no price of its own.
        var office = await NewOffice();
        var parent = await fx.SaveAsync(new ServiceDetail { Title = "CBC" });
        var child = await fx.SaveAsync(new ServiceDetail { Title = "WBC", ParentId = parent.Id });
        var other = await fx.SaveAsync(new ServiceDetail { Title = "FBS" });
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Main", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true,
            Services = [new() { ServiceDetailId = parent.Id, Price = 1000 }, new() { ServiceDetailId = other.Id, Price = 500 }] });
        // An admin user makes the request for this office.
        using var scope = Scope(office.Id, (await fx.SaveAsync(NewUser(AppUserType.Admin))).Id);
        var service = scope.ServiceProvider.GetRequiredService<IInsuranceContractService>();
        var request = new UpdateInsuranceContractDto { Title = "Family", ContractType = InsuranceContractType.FamilyDoctor, MainCenterTariffId = tariff.Id,
            StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = parent.Id, InsurancePercent = 70 }] };
        // The request names only parent, with 70% paid by insurance.
        var contract = await service.AddInsuranceContractAsync(request);
        // Live reads through a fresh scope, so it sees the stored rows rather than what the
        // service's context holds. It lists the contract's undeleted rows, with AutoAddAsChild
        // false ordered before true.
        async Task<List<(int, bool)>> Live()
        {
            using var read = fx.Factory.Services.CreateScope();
            return (await fx.Context(read).CenterServiceDetails.Where(x => x.InsuranceContractId == contract.Id && !x.IsDelete)
                .OrderBy(x => x.AutoAddAsChild).Select(x => new { x.ServiceDetailId, x.AutoAddAsChild }).ToListAsync()).Select(x => (x.ServiceDetailId, x.AutoAddAsChild)).ToList();
        }
        // Adding parent also added child, as a row marked AutoAddAsChild.
        Assert.Equal([(parent.Id, false), (child.Id, true)], await Live());
        var read = await service.GetInsuranceContractByIdAsync(contract.Id);
        // The contract read lists one service, parent, priced 1000 from the main tariff with an
        // insurance share of 70% = 700. The auto-added child isn't among its services.
        Assert.Equal((parent.Id, (long?)1000, 700L), (read.Services.Single().ServiceDetailId, read.Services.Single().ServiceCost, read.Services.Single().InsuranceShare));
        // The new contract is offered for reception.
        Assert.Contains(await service.GetInsuranceContractsForReceptionAsync(), x => x.Id == contract.Id);

        // Updating with other in place of parent drops both parent and its auto-added child,
        // leaving only other.
        request.Id = contract.Id;
        request.Services = [new() { ServiceDetailId = other.Id, InsurancePercent = 70, Teeth = [new() { Number = '3', Location = ToothLocation.TopLeft, Type = ToothType.Permanent }, new() { Location = ToothLocation.Bottom, Type = ToothType.Bayby }] }];
        await service.UpdateInsuranceContractAsync(request);
        Assert.Equal([(other.Id, false)], await Live());
        // Teeth are stored with each service, and a tooth may have no number.
        Assert.Equal([((char?)'3', ToothLocation.TopLeft, ToothType.Permanent), (null, ToothLocation.Bottom, ToothType.Bayby)],
            (await service.GetInsuranceContractByIdAsync(contract.Id)).Services.Single(x => x.ServiceDetailId == other.Id).Teeth.OrderBy(x => x.Location).Select(x => (x.Number, x.Location, x.Type)));

        // A contract that names only the child detail is refused.
        request.Services = [new() { ServiceDetailId = child.Id }];
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateInsuranceContractAsync(request));
    }

    [Fact]
    public async Task A_center_setting_is_made_on_first_save_with_the_siam_code_on_and_later_saves_update_it()
    {
        using var scope = Scope((await NewOffice()).Id);
        var service = scope.ServiceProvider.GetRequiredService<ICenterSettingService>();

        // ElectronicPrescribe is sent empty, yet the first save creates the setting with
        // UseSiamCode on. The other values read back as sent.
        await service.UpdateCenterSettingAsync(new CenterSettingDto
        {
            ReceptionNeedApproval = true, ElectronicPrescribe = new ElectronicPrescribe(), SendSmsGetQueue = true, HoursLimitRequest = 2,
            TimeBetweenTwoVisit = TimeSpan.FromMinutes(15), SendReserveTimeReminderSmsHowManyHoursBefore = 24, CenterNationalCode = "1234"
        });
        var setting = await service.GetCenterSettingAsync();
        Assert.True(setting.ReceptionNeedApproval && setting.ElectronicPrescribe.UseSiamCode);
        Assert.Equal((true, 2, TimeSpan.FromMinutes(15), 24, "1234"), (setting.SendSmsGetQueue, setting.HoursLimitRequest, setting.TimeBetweenTwoVisit, setting.SendReserveTimeReminderSmsHowManyHoursBefore, setting.CenterNationalCode));

        // Saving the read setting again updates it, and the next read shows ReceptionNeedApproval
        // off.
        setting.ReceptionNeedApproval = false;
        await service.UpdateCenterSettingAsync(setting);
        Assert.False((await service.GetCenterSettingAsync()).ReceptionNeedApproval);
    }

    [Fact]
    public async Task A_clinic_needs_a_known_city_and_gets_its_own_center_setting()
    {
        var office = await NewOffice();
        using var scope = Scope(null);
        var service = scope.ServiceProvider.GetRequiredService<IClinicService>();
        // A CityId that matches no city is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new ClinicDto { CityId = int.MaxValue }));

        var clinic = await service.AddAsync(new ClinicDto { Name = "Sina", CityId = office.CityId });
        // Adding a clinic also creates its center setting. The clinic reads back with its city's
        // name.
        Assert.NotNull(await scope.ServiceProvider.GetRequiredService<ICenterSettingService>().GetByClinicId(clinic.Id));
        Assert.Equal(("Sina", "Qom"), ((await service.GetClinicAsync(clinic.Id)).Name, (await service.GetClinicAsync(clinic.Id)).CityName));
        // The clinic is deleted again at the end.
        await service.DeleteAsync(clinic.Id);
    }

    [Fact]
    public async Task An_office_gets_its_own_center_setting()
    {
        // Only the city of a fresh office is needed, for the new office to point at.
        var city = (await NewOffice()).CityId;
        using var scope = Scope(null);

        var service = scope.ServiceProvider.GetRequiredService<IOfficeService>();
        var office = await service.AddAsync(new OfficeDto { Title = "Dr. Office", CityId = city });
        // Adding the office through the service creates its center setting as well.
        Assert.NotNull(await scope.ServiceProvider.GetRequiredService<ICenterSettingService>().GetByOfficeId(office.Id));
        Assert.Equal("Dr. Office", (await service.GetOfficeAsync(office.Id)).Title);
    }

    [Fact]
    public async Task A_contact_of_a_group_gets_a_custom_id_and_goes_with_its_group()
    {
        using var scope = Scope(null);
        var service = scope.ServiceProvider.GetRequiredService<IContactService>();
        // A contact in a group that doesn't exist is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddContactAsync(new CreateContactDto { GroupId = int.MaxValue }));

        var group = await service.AddContactGroupAsync(new CreateContactGroupDto { Title = "Labs" });
        var contact = await service.AddContactAsync(new CreateContactDto { GroupId = group.Id, Name = "Ali" });
        // The saved contact gets a positive CustomId and reads back with its group's title.
        Assert.True(contact.CustomId > 0);
        Assert.Equal(("Ali", "Labs"), ((await service.GetContactByIdAsync(contact.Id)).Name, (await service.GetContactByIdAsync(contact.Id)).GroupTitle));

        // Deleting the group takes its contact with it, so reading the contact afterwards throws.
        await service.DeleteContactGroupAsync(group.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetContactByIdAsync(contact.Id));
    }

    [Fact]
    public async Task A_gallery_finds_the_center_file_names_already_taken_and_the_image_types_of_an_expertise()
    {
        var office = await NewOffice();
        var patient = await fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });
        var type = await fx.SaveAsync(new GalleryImageType { Title = "Face" });
        var expertise = await fx.SaveAsync(new Expertise { Title = "Skin", ExpertiseGalleryImageTypes = [new() { GalleryImageTypeId = type.Id }] });
        // The stored file name is Knee.JPG, saved for the first office.
        await fx.SaveAsync(new Gallery { PatientId = patient.Id, ImageTypeId = type.Id, FileName = "Knee.JPG", OfficeId = office.Id });
        using var scope = Scope(office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IGalleryService>();

        // The match ignores case and gives back the name as it was asked for, knee.jpg. The unused
        // hand.jpg is left out.
        Assert.Equal(["knee.jpg"], await service.CheckDuplicateFileNameAsync(new CheckDuplicateFileNameRequestDto { FileNames = ["knee.jpg", "hand.jpg"] }));
        // For the expertise, only its linked type comes back. An unknown expertise id still yields
        // a list that holds the type.
        Assert.Equal([type.Id], (await service.GetGalleryImageTypeAsync(expertise.Id)).Select(x => x.Id));
        Assert.Contains((await service.GetGalleryImageTypeAsync(int.MaxValue)), x => x.Id == type.Id);
        // Another office sees no clash for the same name, so taken names are counted per office.
        using var other = Scope((await NewOffice()).Id);
        Assert.Empty(await other.ServiceProvider.GetRequiredService<IGalleryService>().CheckDuplicateFileNameAsync(new CheckDuplicateFileNameRequestDto { FileNames = ["knee.jpg"] }));
    }

    [Fact]
    public async Task A_reason_for_reference_gets_a_custom_id_and_is_kept_to_its_center()
    {
        var office = await NewOffice();
        using var scope = Scope(office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IReasonForReferenceService>();

        var reason = await service.AddAsync(new ReasonForReferenceDto { Title = "Headache" });
        // The reason gets a positive CustomId and is found by its title.
        Assert.True(reason.CustomId > 0);
        Assert.Equal([reason.Id], (await service.GetReasonForReferencesAsync(null, "Headache")).Select(x => x.Id));
        // From another office the reason can't be read.
        using var other = Scope((await NewOffice()).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => other.ServiceProvider.GetRequiredService<IReasonForReferenceService>().GetReasonForReferenceAsync(reason.Id));

        // Opening other replaced the request context, so a new scope for the first office is
        // opened before deleting the reason there.
        using var again = Scope(office.Id);
        service = again.ServiceProvider.GetRequiredService<IReasonForReferenceService>();
        await service.DeleteAsync(reason.Id);
        // After the delete, IsExistAsync reports false.
        Assert.False(await service.IsExistAsync(reason.Id));
    }

    [Fact]
    public async Task Tamin_drugs_need_its_consumption_codes_and_an_update_replaces_the_reception_drugs()
    {
        var user = NewUser(AppUserType.Patient);
        // The patient's own user creates the reception, and later makes the request.
        var reception = await fx.SaveAsync(new Reception { Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now });
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });
        using var scope = Scope(null, user.Id);
        // Tamin uses a fixed id, so the insurance is inserted only if an earlier test hasn't
        // already saved it.
        if (!await fx.Context(scope).Insurances.AnyAsync(x => x.Id == (int)Insurances.Tamin))
            await fx.SaveAsync(new Insurance { Id = (int)Insurances.Tamin, Name = "Tamin", CenterCode = "7" });
        var service = scope.ServiceProvider.GetRequiredService<IPrescribeDrugService>();
        // Each drug is a Tamin drug with the first instruction code from
        // TaminConstants.Instructions and a consumption given as a number.
        PrescribedDrugDto Drug(int consumption) => new() { InsuranceId = (int)Insurances.Tamin, DrugTitle = "Aspirin",
            Consumption = consumption.ToString(), ConsumptionInstruction = TaminConstants.Instructions.Keys.First().ToString() };
        // The first NumberOfPeriods key serves as a consumption value that the drugs below accept.
        var period = TaminConstants.NumberOfPeriods.Keys.First();
        // A consumption of -1, sent with no doctor, is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new AddPrescribeDrugDto { ReceptionId = reception.Id, Drugs = [Drug(-1)] }));

        // Two drugs are added and the update sends one. A single drug remains, so the update
        // replaces the reception's drugs instead of adding to them.
        await service.AddAsync(new AddPrescribeDrugDto { ReceptionId = reception.Id, DoctorId = doctor.Id, Drugs = [Drug(period), Drug(period)] });
        await service.UpdateAsync(new AddPrescribeDrugDto { ReceptionId = reception.Id, DoctorId = doctor.Id, Drugs = [Drug(period)] });
        var drug = Assert.Single(await service.GetAsync(reception.Id));

        // Deleting that drug leaves the reception with none.
        await service.DeleteAsync(new DeleteCenterObject { Id = drug.Id });
        Assert.Empty(await service.GetAsync(reception.Id));
    }
}
