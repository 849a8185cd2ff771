/*
 * Tests the secretary and assistant salary settings: saving and reading them back, refusing bad
 * input, and copying to another person. It also covers the monthly summaries, exports, daily
 * service lists and receipts built from done services. Each test saves its own users and entities,
 * then resolves the service from a fresh scope. A few assertions read ApplicationDbContext
 * directly to see what was stored.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Requests.SecretarySalary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class SalarySettingTests(SalaryFixture fx)
{
    /// <summary>
    /// A time inside Mehr, month 7 of 1403, set on receptions and done services so the 1403/7
    /// queries pick them up.
    /// </summary>
    private static readonly DateTime InMehr1403 = new(2024, 10, 1, 10, 0, 0);

    /// <summary>
    /// A secretary's 1403/7 setting: 10 days at 100,000, one monthly salary item with the given
    /// amount, and empty deduction and surplusage lists.
    /// </summary>
    private static UpdateSecretarySalarySettingRequest SecretaryMonth(int secretaryId, int itemId, long amount) => new()
    {
        SecretaryId = secretaryId, Year = 1403, Month = 7, FixedDailyAmount = 100_000, TotalWorkedDays = 10,
        MonthlySalary = [new() { MonthlySalaryItemId = itemId, Amount = amount }], Deductions = [], Surplusages = []
    };

    /// <summary>
    /// Reads the setting back through GetSettingAsync and returns the amount of the given item.
    /// Single throws if the item is missing or repeated.
    /// </summary>
    private async Task<long> SecretaryItemAmountAsync(IServiceScope scope, int secretaryId, int itemId) =>
        (await scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>()
            .GetSettingAsync(new() { SecretaryId = secretaryId, Year = 1403, Month = 7 }))
        .MonthlySalary.Single(x => x.MonthlySalaryItemId == itemId).Amount;

    [Fact]
    public async Task Secretary_setting_is_saved_once_per_month_and_read_back()
    {
        var secretary = await fx.SaveAsync(SalaryFixture.NewUser("Leila"));
        var item = await fx.SaveAsync(new MonthlySalaryItem { Title = "housing" });

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>();
        await service.UpdateSettingAsync(SecretaryMonth(secretary.Id, item.Id, 400_000));
        // A second save for the same month has to replace the first, which the 500,000 read and
        // the row count of 1 check below.
        await service.UpdateSettingAsync(SecretaryMonth(secretary.Id, item.Id, 500_000));

        Assert.Equal(500_000, await SecretaryItemAmountAsync(scope, secretary.Id, item.Id));
        Assert.Equal(1, await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().SecretarySalarySettings.CountAsync(x => x.SecretaryId == secretary.Id));
        var tax = await fx.SaveAsync(new Deduction { Name = "tax" });
        var service2 = await fx.SaveAsync(new ServiceDetail { Title = "Dressing" });
        var month = SecretaryMonth(secretary.Id, item.Id, 500_000);
        // The third save adds a deduction, a service share and a night shift count to the same
        // month.
        month.Deductions = [new() { DeductionId = tax.Id, DeductionAmount = 30 }];
        month.Services = [new() { ServiceDetailId = service2.Id, FixedAmount = 40, Percentage = 5 }];
        month.WorkedShift = new WorkedShiftModel { NightShiftCount = 2 };
        await service.UpdateSettingAsync(month);
        var read = await scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>().GetSettingAsync(new() { SecretaryId = secretary.Id, Year = 1403, Month = 7 });
        Assert.Equal((100_000L, 10, 30L, 2), (read.FixedDailyAmount, read.TotalWorkedDays, read.Deductions.Single().DeductionAmount, read.WorkedShift.NightShiftCount));
        // The title "Dressing" is not in the request, so the read must join it from the
        // ServiceDetail row.
        Assert.Equal((service2.Id, 40L, 5f, "Dressing"), (read.Services.Single().ServiceDetailId, read.Services[0].FixedAmount, read.Services[0].Percentage, read.Services[0].Title));
    }

    [Fact]
    public async Task Secretary_setting_with_an_unknown_salary_item_is_refused_and_not_saved()
    {
        var secretary = await fx.SaveAsync(SalaryFixture.NewUser("Hoda"));

        using var scope = fx.Scope();
        await Assert.ThrowsAsync<BadRequestException>(() =>
            scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>().UpdateSettingAsync(SecretaryMonth(secretary.Id, int.MaxValue, 1)));
        // The refusal leaves no setting row behind for this secretary.
        Assert.False(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().SecretarySalarySettings.AnyAsync(x => x.SecretaryId == secretary.Id));
    }

    [Fact]
    public async Task Secretary_settings_are_copied_to_another_secretary()
    {
        var target = await fx.SaveAsync(SalaryFixture.NewUser("Tara"));
        var item = await fx.SaveAsync(new MonthlySalaryItem { Title = "food" });

        using var scope = fx.Scope();
        await scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>()
            .CopySettingToAnotherSecretary(target.Id, new() { Data = [SecretaryMonth(0, item.Id, 250_000)] });

        Assert.Equal(250_000, await SecretaryItemAmountAsync(scope, target.Id, item.Id));
    }

    [Fact]
    public async Task Secretary_summary_lists_the_secretaries_of_the_center_with_their_month_and_exports()
    {
        var secretary = SalaryFixture.NewUser("Azar");
        // The user gets the secretary user type and a department link before the summary is asked
        // for her.
        secretary.UserTypes = [new UserType { UserTypeId = AppUserType.Secretary }];
        await fx.SaveAsync(new SecretaryDepartment { Secretary = secretary, Department = new() { Title = "desk" } });
        await fx.SaveAsync(new SecretarySalarySetting { SecretaryId = secretary.Id, Year = 1403, Month = 7, TotalWorkedDays = 3, FixedDailyAmount = 100_000 });

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>();
        var request = new GetSecretarySalarySummaryRequest { Year = 1403, Month = 7, SecretaryIds = [secretary.Id] };
        var row = Assert.Single((await service.GetSummaryAsync(request)).List);

        // 3 days at 100,000 give the 300,000 monthly work.
        Assert.Equal(("Azar Test", 300_000L), (row.SecretaryFullName, row.MonthlyWork));
        Assert.True((await service.GetSecretarySalarySummaryExportToExcelAsync(request)).Length > 0);
    }

    [Fact]
    public async Task Assistant_setting_is_saved_with_its_shifts_and_deductions_and_copied()
    {
        var assistant = await fx.SaveAsync(SalaryFixture.NewUser("Nazi"));
        var target = await fx.SaveAsync(SalaryFixture.NewUser("Shiva"));
        var deduction = await fx.SaveAsync(new Deduction { Name = "tax" });
        var month = new UpdateAssistantSalarySettingDto
        {
            AssistantId = assistant.Id, Year = 1403, Month = 7, FixedDailyAmount = 120_000, MonthlySalary = [],
            WorkedShift = new WorkedShiftModel { MorningAmount = 200_000 },
            ShareParticipation = new AssistantSalaryShareParticipation { PercentagePerMorningShift = 10, SecondPercentagePerMorningShift = 5 },
            Deductions = [new GetAssistantDeductionResponse { DeductionId = deduction.Id, DeductionPercent = 7 }], Surplusages = []
        };

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>();
        await service.UpdateAssistantSalarySettingAsync(month);
        // The same DTO that was just saved for the source assistant is copied to the target.
        await service.CopySettingsToAnotherAssistant(target.Id, new() { Data = [month] });

        foreach (var id in new[] { assistant.Id, target.Id })
        {
            var setting = await service.GetAssistantSalarySettingAsync(new() { AssistantId = id, Year = 1403, Month = 7 });
            Assert.Equal((120_000L, 200_000L), (setting.FixedDailyAmount, setting.WorkedShift.MorningAmount));
            // The source and the copy both come back with the 120,000 daily amount, the 200,000
            // morning amount and a single 7% deduction.
            Assert.Equal(7, Assert.Single(setting.Deductions).DeductionPercent);
        }
        var own = await service.GetAssistantSalarySettingAsync(new() { AssistantId = assistant.Id, Year = 1403, Month = 7 });
        // The second morning percentage is checked on the source assistant only.
        Assert.Equal(5, own.ShareParticipation.SecondPercentagePerMorningShift);
    }

    [Fact]
    public async Task Assistant_month_of_services_gives_the_daily_list_the_summary_and_the_receipt_share()
    {
        var assistant = await fx.SaveAsync(SalaryFixture.NewUser("Roya"));
        var patientUser = SalaryFixture.NewUser("Kaveh");
        var detail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "dressing" } };
        // One done service of 1,000,000 in Mehr 1403, with the assistant as its only provider,
        // split 300,000 to her and 700,000 to the center.
        await fx.SaveAsync(new DoneService
        {
            Reception = new Reception { Patient = new Patient { User = patientUser }, Creator = patientUser, ReceptionDate = InMehr1403 },
            CenterServiceDetail = detail, ServiceCost = 1_000_000, Count = 1, CreateDate = InMehr1403,
            DoneServiceUsers = [new DoneServiceUsers { AssistantId = assistant.Id, UserShareAmount = 300_000, CenterShareAmount = 700_000 }]
        });
        // The assistant's rule for this service pays 20% of the cost.
        await fx.SaveAsync(new AssistantCenterService
        {
            AssistantId = assistant.Id, ServiceDetailId = detail.ServiceDetailId,
            PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, AssistantFinancialPercent = 20
        });

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>();
        var day = Assert.Single((await service.GetAssistantSalaryAsync(new() { AssistantId = assistant.Id, Year = 1403, Month = 7 })).Days);
        // The daily list applies the 20% rule to the 1,000,000 cost and gives 200,000, not the
        // stored 300,000 share.
        Assert.Equal(200_000, Assert.Single(day.DoneServices).AssistantFinalAmount);

        var row = Assert.Single((await service.GetAssistantSalarySummaryAsync(new() { Year = 1403, Month = 7, AssistantIds = [assistant.Id] })).List);
        // The summary sums the stored shares instead: cost 1,000,000, assistant 300,000, center
        // 700,000, and no benefits.
        Assert.Equal((1_000_000L, 300_000L, 700_000L, 0L), (row.ServiceCost, row.AssistantShareAmount, row.CenterShareAmount, row.Benefits));
        // The export's last row is the summary's row of the assistant.
        using var export = new OfficeOpenXml.ExcelPackage(await service.GetAssistantSalarySummaryExportToExcelAsync(new() { Year = 1403, Month = 7, AssistantIds = [assistant.Id] }));
        var sheet = export.Workbook.Worksheets.First();
        // The last row of the first sheet's used range must hold a cell with her full name.
        Assert.Contains(sheet.Cells[sheet.Dimension.End.Row, 1, sheet.Dimension.End.Row, sheet.Dimension.End.Column], c => c.Text == "Roya Test");

        var receipt = await service.GetSalaryReceiptAsync(assistant.Id, 1403, 7);
        // The receipt's one benefit item is the stored 300,000 share, not the 200,000 from the
        // rule.
        Assert.Equal(300_000, Assert.Single(receipt.Items, x => x.IsBenefit).Amount);
    }

    [Fact]
    public async Task Assistant_summary_and_daily_list_leave_out_the_doctors_row_of_a_shared_service()
    {
        var assistant = await fx.SaveAsync(SalaryFixture.NewUser("Nazi"));
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryFixture.NewUser("Hadi"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        var patientUser = SalaryFixture.NewUser("Kaveh");
        var detail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "dressing" } };
        // The same service now has two providers: the doctor's row at 300,000/700,000 and the
        // assistant's at 100,000/900,000.
        await fx.SaveAsync(new DoneService
        {
            Reception = new Reception { Patient = new Patient { User = patientUser }, Creator = patientUser, ReceptionDate = InMehr1403 },
            CenterServiceDetail = detail, ServiceCost = 1_000_000, Count = 1, CreateDate = InMehr1403,
            DoneServiceUsers = [new DoneServiceUsers { DoctorId = doctor.Id, UserShareAmount = 300_000, CenterShareAmount = 700_000 },
                new DoneServiceUsers { AssistantId = assistant.Id, UserShareAmount = 100_000, CenterShareAmount = 900_000 }]
        });
        await fx.SaveAsync(new AssistantCenterService
        {
            AssistantId = assistant.Id, ServiceDetailId = detail.ServiceDetailId,
            PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, AssistantFinancialPercent = 10
        });

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>();
        var row = Assert.Single((await service.GetAssistantSalarySummaryAsync(new() { Year = 1403, Month = 7, AssistantIds = [assistant.Id] })).List);
        // Only the assistant's row counts, 100,000 and 900,000, with no sums across both rows.
        Assert.Equal((100_000L, 900_000L), (row.AssistantShareAmount, row.CenterShareAmount));
        var day = Assert.Single((await service.GetAssistantSalaryAsync(new() { AssistantId = assistant.Id, Year = 1403, Month = 7 })).Days);
        // The daily list likewise holds one done service, carrying the assistant's 900,000 center
        // share.
        Assert.Equal(900_000, Assert.Single(day.DoneServices).CenterShareAmount);
    }

    [Fact]
    public async Task Assistant_service_share_keeps_only_the_chosen_method_and_a_fixed_amount_cannot_pass_the_cost()
    {
        var assistant = await fx.SaveAsync(SalaryFixture.NewUser("Parisa"));
        // The 500,000 cost is the ceiling a fixed amount is checked against.
        var detail = await fx.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "suture" }, ServiceCost = 500_000 });
        // Builds a 1403/7 setting with one service rule carrying both a 30% percentage and the
        // given fixed amount, so each call differs only in method and amount.
        UpdateAssistantSalarySettingDto Month(CenterServicePaymentMethodForProvider method, long amount) => new()
        {
            AssistantId = assistant.Id, Year = 1403, Month = 7, MonthlySalary = [], WorkedShift = new(),
            CenterServices = [new() { ServiceDetailId = detail.ServiceDetailId, PaymentMethod = method, AssistantFinancialPercent = 30, AssistantFinancialAmount = amount }]
        };

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>();
        // A fixed 600,000 is above the 500,000 cost and is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAssistantSalarySettingAsync(Month(CenterServicePaymentMethodForProvider.Amount, 600_000)));
        // With the percentage method chosen, the 99 amount is sent but not kept.
        await service.UpdateAssistantSalarySettingAsync(Month(CenterServicePaymentMethodForProvider.Percentage, 99));

        var rule = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantCenterServices.SingleAsync(x => x.AssistantId == assistant.Id);
        // What is stored is the 30 percent, a null amount, and a calculation basis percent of 100
        // that the request never set.
        Assert.Equal((30m, (long?)null, 100m), (rule.AssistantFinancialPercent, rule.AssistantFinancialAmount, rule.CalculationBasisPercent));
    }
}
