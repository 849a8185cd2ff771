/*
 * Tests the lab report of a reception and the done-service operations: result entry, status
 * changes, comments and retreatment. NewReception saves a fresh office's reception with a chosen
 * balance and one done service per tuple of test, status and result. Each test acts through a
 * scope opened with the reception's creator and office. Read then reloads a done service with its
 * status logs from a new scope, so the checks see what reached the database.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The lab's done services (status, result, comment, retreatment) and the lab report of a reception.
/// </summary>
[Collection("Clinics")]
public class LabTests(ClinicsFixture fx)
{
    /// <summary>
    /// Patient and doctor both get the name "Lab User", which the print check relies on. The
    /// national code is 10 hex characters of a fresh Guid.
    /// </summary>
    private static User NewUser(AppUserType type) => new()
    {
        FirstName = "Lab", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    /// <summary>
    /// A lab reception of a new office with one done service per test, owing the given balance.
    /// </summary>
    private async Task<Reception> NewReception(long balance, params (ServiceDetail Test, LabTestStatus? Status, decimal? Result)[] tests)
    {
        var office = await fx.SaveAsync(new Office { Title = "Lab " + Guid.NewGuid(),
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        var patient = NewUser(AppUserType.Patient);
        // The ServiceDetail objects are saved along with the reception, so callers may pass new,
        // unsaved tests and profiles.
        return await fx.SaveAsync(new Reception { OfficeId = office.Id, Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            Balance = balance, Doctor = new Doctor { MedicalSystemCode = "9", User = NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Lab" } },
            Department = new Department { Title = "Lab", Type = DepartmentType.Laboratory, OfficeId = office.Id },
            DoneServices = tests.Select(t => new DoneService { StatusId = t.Status, NumericResult = t.Result,
                CenterServiceDetail = new CenterServiceDetail { ServiceDetail = t.Test, OfficeId = office.Id } }).ToList() });
    }

    private async Task<DoneService> Read(int id)
    {
        // A separate scope avoids the entities already tracked by the test's scope; SingleAsync
        // throws if the id is missing.
        using var scope = fx.Factory.Services.CreateScope();
        return await fx.Context(scope).DoneServices.Include(x => x.StatusLogs).SingleAsync(x => x.Id == id);
    }

    [Fact]
    public async Task The_report_of_a_settled_reception_lists_reads_prints_and_counts_its_prints()
    {
        // Balance 0 with one answered test valued 95 in a Biochemistry group.
        var reception = await NewReception(0, (new ServiceDetail { Title = "FBS", ShowInLabReport = true, ServiceDetailGroup = new() { Name = "Biochemistry" } }, LabTestStatus.Answered, 95));
        using var scope = fx.Scope(reception.CreatorId, reception.OfficeId);
        var service = scope.ServiceProvider.GetRequiredService<ILaboratoryReportService>();

        var waiting = await service.GetWaitingForReportAsync(new GetPatientWaitingForLabParams { PatientId = reception.PatientId, PageNumber = 1, PageSize = 10 });
        Assert.Equal(reception.Id, Assert.Single(waiting.List).Id);
        var test = Assert.Single(Assert.Single((await service.GetDetailAsync(reception.Id)).Groups).Tests);
        Assert.Equal(("FBS", 95m, LabTestStatus.Answered), (test.Name, test.NumericResult.Value, test.StatusId.Value));
        var print = await service.GetForPrintAsync(reception.Id);
        // Dates are compared by .Date only; both names are "Lab User" because NewUser gives every
        // user the same name.
        Assert.Equal(("Lab User", "Lab User", reception.ReceptionDate.Date), (print.Info.PatientFullName, print.Info.DoctorFullName, print.Info.ReceptionDate.Date));
        // The decimal 95 is printed as the string "95".
        Assert.Equal(("Biochemistry", "FBS", "95"), (Assert.Single(print.Groups).Name, Assert.Single(print.Groups[0].Tests).Name, print.Groups[0].Tests[0].Result));
        await service.PrintReportAsync(reception.Id);
        // On a new reception, one print call leaves LabReportPrintCount at 1.
        Assert.Equal(1, (await fx.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == reception.Id)).LabReportPrintCount);
        Assert.NotEmpty(service.GetStatus());
    }

    [Fact]
    public async Task A_result_answers_the_sample_of_a_settled_reception_and_an_owing_reception_takes_none()
    {
        // Both receptions are sampled; only the second owes a balance of 100.
        var reception = await NewReception(0, (new ServiceDetail { Title = "HIV" }, LabTestStatus.Sampled, null));
        var owing = await NewReception(100, (new ServiceDetail { Title = "HCV" }, LabTestStatus.Sampled, null));
        using var scope = fx.Scope(reception.CreatorId, reception.OfficeId);
        var service = scope.ServiceProvider.GetRequiredService<ILaboratoryReportService>();
        var sample = reception.DoneServices.Single().Id;

        // No Results list is sent; Result = true alone answers the sample and flags it abnormal.
        await service.UpdateAsync(new UpdateDoneServiceResultDto { SampleId = sample, Result = true, IsAbnormal = true });
        var saved = await Read(sample);
        // The submitter is the scope's user, the reception's creator, and exactly one status log
        // records Answered.
        Assert.Equal((LabTestStatus.Answered, reception.CreatorId, true), (saved.StatusId.Value, saved.ResultSubmitterUserId.Value, saved.IsAbnormal));
        Assert.Equal(LabTestStatus.Answered, Assert.Single(saved.StatusLogs).Status);

        using var owingScope = fx.Scope(owing.CreatorId, owing.OfficeId);
        // The owing reception's sample is refused with BadRequestException, even in its own office
        // and creator scope.
        await Assert.ThrowsAsync<BadRequestException>(() => owingScope.ServiceProvider.GetRequiredService<ILaboratoryReportService>()
            .UpdateAsync(new UpdateDoneServiceResultDto { SampleId = owing.DoneServices.Single().Id, Result = true }));
    }

    [Fact]
    public async Task A_status_on_an_answered_profile_goes_to_its_children_and_a_sampled_test_is_not_cancelled()
    {
        var profile = new ServiceDetail { Title = "CBC" };
        // WBC is a child of the CBC profile; ESR stands alone and is only sampled.
        var reception = await NewReception(0, (profile, LabTestStatus.Answered, null),
            (new ServiceDetail { Title = "WBC", Parent = profile }, LabTestStatus.Answered, null),
            (new ServiceDetail { Title = "ESR" }, LabTestStatus.Sampled, null));
        // ElementAt follows the tuple order given to NewReception.
        var (parent, child, sampled) = (reception.DoneServices.ElementAt(0).Id, reception.DoneServices.ElementAt(1).Id, reception.DoneServices.ElementAt(2).Id);
        using var scope = fx.Scope(reception.CreatorId, reception.OfficeId);
        var service = scope.ServiceProvider.GetRequiredService<IDoneServiceService>();
        GetMedicalTestPatientItemRequestDto Item(int id, LabTestStatus status, int serviceId) => new() { DoneServiceId = id, StatusId = status, ServiceId = serviceId, ReceptionId = reception.Id };

        // The new status is sent only for the parent item. The child takes LabHeadConfirmation
        // while the profile itself stays Answered.
        await service.UpdateStausAsync(new UpdateDoneServiceStausDto { StatusId = LabTestStatus.LabHeadConfirmation, Items = [Item(parent, LabTestStatus.Answered, profile.Id)] });
        Assert.Equal(LabTestStatus.LabHeadConfirmation, (await Read(child)).StatusId);
        Assert.Equal(LabTestStatus.Answered, (await Read(parent)).StatusId);

        var esr = reception.DoneServices.ElementAt(2).CenterServiceDetail.ServiceDetailId;
        // Cancelling a sampled test leaves it Sampled and does not throw.
        await service.UpdateStausAsync(new UpdateDoneServiceStausDto { StatusId = LabTestStatus.Canceled, Items = [Item(sampled, LabTestStatus.Sampled, esr)] });
        Assert.Equal(LabTestStatus.Sampled, (await Read(sampled)).StatusId);
    }

    [Fact]
    public async Task A_comment_is_saved_and_a_paid_doctor_share_is_booked_back_once_as_a_debt()
    {
        var reception = await NewReception(0, (new ServiceDetail { Title = "Visit" }, null, null));
        // The doctor's share on the done service is recorded as already paid, 500.
        var share = await fx.SaveAsync(new DoneServiceUsers { DoneServiceId = reception.DoneServices.Single().Id, DoctorId = reception.DoctorId, PaidToUserAmount = 500 });
        using var scope = fx.Scope(reception.CreatorId, reception.OfficeId);
        var service = scope.ServiceProvider.GetRequiredService<IDoneServiceService>();

        // The comment request takes the done service's id, read from the share.
        await service.UpdateCommentAsync(new UpdateDoneServiceCommentDto { Id = share.DoneServiceId, Comment = "fasting" });
        Assert.Equal("fasting", (await Read(share.DoneServiceId)).Comment);

        // Retreatment is passed share.Id and books the paid 500 back as a doctor fee of -500.
        await service.RetreatmentAsync(new RetreatmentRequestDto { DoneServiceId = share.Id, DoctorId = reception.DoctorId.Value });
        Assert.Equal(-500, (await fx.Context(scope).DoctorFees.SingleAsync(x => x.DoctorId == reception.DoctorId)).PaidAmount);
        // A second retreatment of the same share throws BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RetreatmentAsync(new RetreatmentRequestDto { DoneServiceId = share.Id, DoctorId = reception.DoctorId.Value }));
    }
}
