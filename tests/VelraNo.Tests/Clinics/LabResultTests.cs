/*
 * Tests lab result entry through ILaboratoryReportService.UpdateAsync in the LabResults
 * collection, which has its own fixture. Tests saves a group's ServiceDetail rows. NewReception
 * wraps them in a new office's reception, with one sampled done service each and an optional
 * formula on the last test. Each test opens a scope with the reception's creator and office and
 * submits results. It then checks the printed report or reads rows with AsNoTracking, so the check
 * sees the database and not the tracker.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A lab's results written onto the reception's done services through ILaboratoryReportService.UpdateAsync.
/// </summary>
[Collection("LabResults")]
public class LabResultTests(LabResultsFixture fx)
{
    /// <summary>
    /// Saved tests of one group, shown in the lab report.
    /// </summary>
    private async Task<List<ServiceDetail>> Tests(ServiceDetailGroup group, bool differential, params string[] titles)
    {
        var tests = new List<ServiceDetail>();
        // The group object goes only on the first test. Later tests copy the first test's GroupId,
        // which is set once it is saved, so the group is inserted once. On the first pass
        // FirstOrDefault() is null, so GroupId starts null.
        foreach (var title in titles)
            tests.Add(await fx.SaveAsync(new ServiceDetail { Title = title, ShowInLabReport = true, IsDifferential = differential,
                ServiceDetailGroup = tests.Count == 0 ? group : null, GroupId = tests.FirstOrDefault()?.GroupId }));
        return tests;
    }

    /// <summary>
    /// A settled lab reception of a new office with one sampled done service per test; the formula, if any, is the last test's.
    /// </summary>
    private async Task<Reception> NewReception(List<ServiceDetail> tests, params FormulaNode[] formula)
    {
        var office = await fx.SaveAsync(new Office { Title = "Lab " + Guid.NewGuid(),
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        var patient = Seed.NewUser(AppUserType.Patient);
        // The formula is saved only when nodes are given, and it belongs to the last test within
        // this office.
        if (formula.Length > 0)
            await fx.SaveAsync(new ServiceDetailFormula { ServiceDetailId = tests[^1].Id, OfficeId = office.Id, Nodes = [.. formula] });
        // The patient's user is also the creator. HasFormula is true only on the last test's
        // center service detail, and only when a formula exists.
        return await fx.SaveAsync(new Reception { OfficeId = office.Id, Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Lab" } },
            Department = new Department { Title = "Lab", Type = DepartmentType.Laboratory, OfficeId = office.Id },
            DoneServices = tests.Select(t => new DoneService { StatusId = LabTestStatus.Sampled,
                CenterServiceDetail = new CenterServiceDetail { ServiceDetailId = t.Id, OfficeId = office.Id, HasFormula = formula.Length > 0 && t == tests[^1] } }).ToList() });
    }

    [Fact]
    public async Task The_results_of_two_tests_are_printed_with_the_formula_result_worked_out_from_them()
    {
        var tests = await Tests(new ServiceDetailGroup { Name = "Biochemistry" }, false, "Cholesterol", "HDL", "Ratio");
        // The nodes read in Order 1 to 3: Cholesterol / HDL, which is the Ratio test's formula.
        var reception = await NewReception(tests, new OperandNode { ServiceDetailId = tests[0].Id, Order = 1 },
            new OperatorNode { Operator = "/", Order = 2 }, new OperandNode { ServiceDetailId = tests[1].Id, Order = 3 });
        using var scope = fx.Scope(reception.CreatorId, reception.OfficeId);
        var service = scope.ServiceProvider.GetRequiredService<ILaboratoryReportService>();
        // The ids follow the order of tests, since DoneServices is built from tests.Select.
        var ids = reception.DoneServices.Select(x => x.Id).ToList();

        // Only the first two tests get results; Ratio is left out so that its value must be
        // computed, here 200 / 50 = 4.
        await service.UpdateAsync(new UpdateDoneServiceResultDto { SampleId = ids[0], Result = true,
            Results = [new() { DoneServiceId = ids[0], NumericResult = 200 }, new() { DoneServiceId = ids[1], NumericResult = 50, ResultText = "fasting" }] });
        // All three tests share one group, so the report has a single group.
        var print = Assert.Single((await service.GetForPrintAsync(reception.Id)).Groups).Tests.ToDictionary(x => x.Name, x => x.Result);
        Assert.Equal(new Dictionary<string, string> { ["Cholesterol"] = "200", ["HDL"] = "50", ["Ratio"] = "4" }, print);
        // The free text sent with HDL's numeric result is stored on its done service.
        Assert.Equal("fasting", (await fx.Context(scope).DoneServices.AsNoTracking().SingleAsync(x => x.Id == ids[1])).ResultText);
    }

    [Fact]
    public async Task A_differential_group_that_misses_its_sum_is_refused_before_anything_is_written()
    {
        // Both tests are differential, and their group requires the values to add up to 100.
        var reception = await NewReception(await Tests(new ServiceDetailGroup { Name = "Differential", DifferentialSum = 100 }, true, "Neutrophils", "Lymphocytes"));
        using var scope = fx.Scope(reception.CreatorId, reception.OfficeId);
        var ids = reception.DoneServices.Select(x => x.Id).ToList();

        // 60 + 30 = 90, which misses the group's sum of 100, so the update is refused.
        var refused = await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<ILaboratoryReportService>().UpdateAsync(new UpdateDoneServiceResultDto
            { SampleId = ids[0], Result = true, Results = [new() { DoneServiceId = ids[0], NumericResult = 60 }, new() { DoneServiceId = ids[1], NumericResult = 30 }] }));
        // The message lists the test titles joined by a comma and formats the sum from 100.0000m
        // with the current culture.
        Assert.Equal($"جمع تست های Neutrophils,Lymphocytes می بایست برابر با {100.0000m} باشد", refused.Message);
        var saved = await fx.Context(scope).DoneServices.AsNoTracking().Where(x => ids.Contains(x.Id)).ToListAsync();
        // Nothing was written: both rows keep status Sampled and a null NumericResult.
        Assert.All(saved, x => Assert.Equal((LabTestStatus.Sampled, null), (x.StatusId.Value, x.NumericResult)));
    }
}
