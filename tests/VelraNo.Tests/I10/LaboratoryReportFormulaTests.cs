using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.ServiceDetailFormula;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I10;

/// <summary>
/// LaboratoryReportService.3's helpers (private; no job of the class calls them yet): a reception's
/// formula results worked out again, and again when a result of a reception with differential tests
/// changes.
/// </summary>
[Collection("I10")]
public class LaboratoryReportFormulaTests(I10Fixture fx)
{
    /// <summary>
    /// A reception of a new office with WBC 4, a differential test at 6 and a formula test (their
    /// sum) holding 99; without the differential test when told so.
    /// </summary>
    private async Task<(int OfficeId, Reception Reception)> ReceptionAsync(bool withDifferential = true)
    {
        var office = await fx.Office();
        var (wbc, neut) = (new ServiceDetail { Title = "WBC" }, new ServiceDetail { Title = "Neut", IsDifferential = withDifferential });
        var sum = new ServiceDetail { Title = "Sum" };
        DoneService Done(ServiceDetail test, decimal? result, bool formula = false) =>
            new() { NumericResult = result, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = test, OfficeId = office.Id, HasFormula = formula } };
        var patient = Seed.NewUser(AppUserType.Patient);
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            DoneServices = [Done(wbc, 4), Done(neut, 6), Done(sum, 99, formula: true)] });
        using var scope = fx.Scope(officeId: office.Id);
        FormulaNodeDto Operand(int order, ServiceDetail test) => new() { Order = order, NodeType = FormulaNodeType.Operand, ServiceDetailId = test.Id };
        await scope.ServiceProvider.GetRequiredService<IServiceDetailFormulaService>().CreateAsync(new CreateServiceDetailFormulaDto
        {
            ServiceDetailId = sum.Id, Nodes = [Operand(1, wbc), new() { Order = 2, NodeType = FormulaNodeType.Operator, Operator = "+" }, Operand(3, neut)]
        });
        return (office.Id, reception);
    }

    private async Task CallAsync(int officeId, string helper, object argument)
    {
        using var scope = fx.Scope(officeId: officeId);
        var service = scope.ServiceProvider.GetRequiredService<ILaboratoryReportService>();
        await (Task)service.GetType().GetMethod(helper, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(service, [argument])!;
    }

    private async Task<decimal?> FormulaResultAsync(Reception reception)
    {
        using var scope = fx.Factory.Services.CreateScope();
        var id = reception.DoneServices.Single(x => x.CenterServiceDetail.HasFormula).Id;
        return await fx.Context(scope).DoneServices.Where(x => x.Id == id).Select(x => x.NumericResult).SingleAsync();
    }

    [Fact]
    public async Task A_receptions_formula_results_are_worked_out_from_its_other_results()
    {
        var (officeId, reception) = await ReceptionAsync();

        await CallAsync(officeId, "UpdateFormulaDoneServicesAsync", reception.Id);

        Assert.Equal(10, await FormulaResultAsync(reception));
    }

    [Fact]
    public async Task A_changed_result_works_the_formulas_out_again_only_in_a_reception_with_differential_tests()
    {
        var (officeId, reception) = await ReceptionAsync();
        var (plainOfficeId, plain) = await ReceptionAsync(withDifferential: false);

        await CallAsync(officeId, "ValidateDifferentialResultAsync", new UpdateDoneServiceResultDto { DoneServiceId = reception.DoneServices.First().Id });
        await CallAsync(plainOfficeId, "ValidateDifferentialResultAsync", new UpdateDoneServiceResultDto { DoneServiceId = plain.DoneServices.First().Id });

        Assert.Equal(10, await FormulaResultAsync(reception));
        Assert.Equal(99, await FormulaResultAsync(plain));
    }
}
