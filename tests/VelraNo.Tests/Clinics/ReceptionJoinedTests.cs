/*
 * Drives the online consultation service and the shared folder service through ClinicsFixture
 * request scopes, checking how each ties into receptions. The first test saves everything a
 * doctor's online consultation needs in an office. It then opens one as the patient and checks the
 * reception, the messages and who may close it. The second checks that a user who is neither the
 * consultation's doctor nor its patient can't post or read its messages. The third has a folder's
 * assistant list, grab and deliver a reception's done service, then checks what that writes on the
 * reception.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.OnlineConsultant;
using VelraNo.Application.DTOs.Requests.SharedFolderService;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The services that reach the reception service: online consultations and the shared folders'
/// services.
/// </summary>
[Collection("Clinics")]
public class ReceptionJoinedTests(ClinicsFixture fx)
{
    /// <summary>
    /// Unsaved user with one user type and a 10-character national code cut from a new GUID.
    /// </summary>
    private static User NewUser(AppUserType type) => new()
    {
        FirstName = "Joined", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    /// <summary>
    /// Saves an office with a new city, state and organization; the GUID in the title keeps it
    /// unique.
    /// </summary>
    private Task<Office> NewOffice() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// A request of the user in the office, from this machine (the reception log reads the caller's address).
    /// </summary>
    private IServiceScope Scope(int userId, int officeId)
    {
        var scope = fx.Scope(userId, officeId);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    /// <summary>
    /// Unsaved doctor with a new user and expertise, saved together by the callers.
    /// </summary>
    private static Doctor NewDoctor() => new() { MedicalSystemCode = "9", User = NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } };

    /// <summary>
    /// Returns the insurance whose Id is the Insurances.Azad value, saving one only when the lookup
    /// in its own scope finds none. Tests sharing the database therefore reuse a single row.
    /// </summary>
    private async Task<Insurance> Free()
    {
        using var scope = fx.Factory.Services.CreateScope();
        return await fx.Context(scope).Insurances.FindAsync((int)Insurances.Azad)
            ?? await fx.SaveAsync(new Insurance { Id = (int)Insurances.Azad, Name = "Free", CenterCode = "1" });
    }

    [Fact]
    public async Task A_doctors_online_consultation_opens_a_reception_for_his_service_takes_messages_and_only_its_doctor_closes_it()
    {
        var office = await NewOffice();
        var doctor = await fx.SaveAsync(NewDoctor());
        // The office's center setting with an accounting setting, saved before the consultation is
        // added.
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting() });
        var department = await fx.SaveAsync(new Department { Title = "Online", Type = DepartmentType.General, OfficeId = office.Id });
        await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        // The group with Id 19 is saved only if no earlier test has saved it, since its Id is
        // fixed.
        using (var read = fx.Factory.Services.CreateScope())
            if (await fx.Context(read).ServiceDetailGroups.FindAsync(19) is null)
                await fx.SaveAsync(new ServiceDetailGroup { Id = 19, Name = "Online consultation" });
        var consult = new ServiceDetail { Title = "Consultation", GroupId = 19 };
        // The doctor offers the consultation service in the office. The center prices it at 2000
        // under a one-year contract, through insurance funds named Free.
        await fx.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetail = consult, OfficeId = office.Id });
        var contract = await fx.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Free" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), OfficeId = office.Id });
        await fx.SaveAsync(new CenterServiceDetail { ServiceDetailId = consult.Id, ServiceCost = 2000, OfficeId = office.Id, InsuranceContractId = contract.Id,
            InsuranceFunds = new InsuranceFunds { Name = "Free", InsuranceId = (await Free()).Id } });
        // An online payment bank account of the office.
        await fx.SaveAsync(new Bank { Name = "Online", AccountNumber = "1", Sheba = "IR1", Branch = "b", IsOnlinePayment = true, OfficeId = office.Id });
        var patient = await fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });

        using var scope = Scope(patient.UserId, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IOnlineConsultantService>();
        // The patient opens the consultation; the returned amount equals the 2000 service cost
        // above.
        var added = await service.AddOnlineConsultantWithDependenciesAsync(new AddOnlineConsultantWithDependenciesDto { DoctorId = doctor.Id, PatientId = patient.Id, CreatorId = patient.UserId });
        Assert.Equal(2000, added.Amount);
        // The consultation's reception is loaded with its done services, without tracking. It must
        // belong to the doctor and hold one done service whose center service detail points at the
        // consultation service.
        var reception = (await fx.Context(scope).OnlineConsultants.AsNoTracking().Include(x => x.Reception.DoneServices).SingleAsync(x => x.Id == added.ConsultantId)).Reception;
        Assert.Equal((doctor.Id, consult.Id), (reception.DoctorId.Value,
            (await fx.Context(scope).CenterServiceDetails.FindAsync(Assert.Single(reception.DoneServices).CenterServiceDetailId)).ServiceDetailId));

        // The patient posts a message, passing the temp folder as the path argument. The single
        // message read back has the patient's user as its sender.
        await service.AddOnlineConsultantMessageAsync(new AddConsultantMessageDto { OnlineConsultantId = added.ConsultantId, Message = "headache" }, Path.GetTempPath());
        Assert.Equal(("headache", patient.UserId), (Assert.Single(await service.GetConsultantMessageAsync(added.ConsultantId)) is var m ? (m.Message, m.SenderId) : default));
        // The patient's own consultations list this one, on the reception read above.
        Assert.Equal(reception.Id, Assert.Single(await service.GetUserConsultantAsync()).ReceptionId);

        var close = new CloseConsultantDto { Ids = [added.ConsultantId] };
        // The patient can't close the consultation; the doctor's own scope can, and IsClosed is
        // then set.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CloseConsultantAsync(close));
        using var doctorScope = fx.Scope(doctor.UserId, office.Id);
        await doctorScope.ServiceProvider.GetRequiredService<IOnlineConsultantService>().CloseConsultantAsync(close);
        Assert.True((await fx.Context(doctorScope).OnlineConsultants.SingleAsync(x => x.Id == added.ConsultantId)).IsClosed);
    }

    [Fact]
    public async Task Only_the_doctor_and_the_patient_of_a_consultation_post_and_read_its_messages()
    {
        var office = await NewOffice();
        var doctor = await fx.SaveAsync(NewDoctor());
        var patient = await fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });
        var stranger = await fx.SaveAsync(NewUser(AppUserType.Patient));
        // A consultation saved directly, with a reception of the office tying the doctor and the
        // patient to it.
        var consultant = await fx.SaveAsync(new OnlineConsultant { Reception = new Reception { OfficeId = office.Id, DoctorId = doctor.Id, PatientId = patient.Id, CreatorId = patient.UserId } });
        using var doctorScope = Scope(doctor.UserId, office.Id);
        // The doctor posts first, so the empty read below shows the stranger is kept from existing
        // messages, not that there are none.
        await doctorScope.ServiceProvider.GetRequiredService<IOnlineConsultantService>().AddOnlineConsultantMessageAsync(new AddConsultantMessageDto { OnlineConsultantId = consultant.Id, Message = "rest" }, Path.GetTempPath());
        using var scope = Scope(stranger.Id, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IOnlineConsultantService>();

        // The stranger, a patient user with no link to the consultation, can't post.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddOnlineConsultantMessageAsync(new AddConsultantMessageDto { OnlineConsultantId = consultant.Id, Message = "hello" }, Path.GetTempPath()));
        Assert.Empty(await service.GetConsultantMessageAsync(consultant.Id));
    }

    [Fact]
    public async Task A_folder_member_is_offered_its_services_lists_grabs_and_delivers_one_and_the_reception_is_visited()
    {
        var office = await NewOffice();
        var assistant = await fx.SaveAsync(NewUser(AppUserType.Assistant));
        // The folder has the assistant as its only member.
        var folder = await fx.SaveAsync(new SharedFolder { Name = "Nurses", OfficeId = office.Id, Users = [new SharedFolderUser { AssistantId = assistant.Id }] });
        var dressing = new ServiceDetail { Title = "Dressing" };
        var contract = await fx.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Free" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), OfficeId = office.Id });
        // Links the assistant to the dressing service in the office. The offered services below
        // are read for the folder and the contract.
        await fx.SaveAsync(new AssistantCenterService { AssistantId = assistant.Id, ServiceDetail = dressing, OfficeId = office.Id });
        var patient = NewUser(AppUserType.Patient);
        // The reception belongs to the folder and holds one done service of dressing under the
        // contract.
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, SharedFolderId = folder.Id, Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            DoneServices = [new DoneService { Count = 1, CenterServiceDetail = new CenterServiceDetail { ServiceDetailId = dressing.Id, OfficeId = office.Id, InsuranceContractId = contract.Id } }] });
        var doneService = reception.DoneServices.Single();

        using var scope = fx.Scope(assistant.Id, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISharedFolderServiceService>();
        var offered = await service.GetSharedFolderServiceForReceptionAsync(new GetSharedFolderServiceForReceptionParams { SharedFolderId = folder.Id, InsuranceContractId = contract.Id });
        Assert.Equal(dressing.Id, Assert.Single(offered).ServiceDetailId);

        // Before any grab, the folder's not-grabbed listing holds just this done service.
        Assert.Equal(doneService.Id, Assert.Single(await service.GetServicesAsync(new GetSharedFolderServiceParams { FolderId = folder.Id, IsGrabbed = false })).Id);
        // Grab comes before deliver. After both, the done service's DeliveredBy and the
        // reception's AssistantId are the assistant, and the reception is marked visited.
        await service.GrabAsync(doneService.Id);
        await service.DeliverAsync(doneService.Id);
        var saved = await fx.Context(scope).Receptions.AsNoTracking().Include(x => x.DoneServices).SingleAsync(x => x.Id == reception.Id);
        Assert.Equal((assistant.Id, assistant.Id, true), (saved.DoneServices.Single().DeliveredBy.Value, saved.AssistantId.Value, saved.IsVisited));

        // A new assistant who is not in the folder tries to grab the same done service, and the
        // call must fail.
        using var stranger = fx.Scope((await fx.SaveAsync(NewUser(AppUserType.Assistant))).Id, office.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => stranger.ServiceProvider.GetRequiredService<ISharedFolderServiceService>().GrabAsync(doneService.Id));
    }
}
