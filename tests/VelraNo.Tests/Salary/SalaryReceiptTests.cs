/*
 * Builds salary receipts for a secretary and an assistant from settings saved straight into the
 * database, then checks the amounts each receipt lists, in order. The secretary cases also cover
 * the monthly work and deduction totals, and a month with no setting at all.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class SalaryReceiptTests(SalaryFixture fx)
{
    [Fact]
    public async Task Secretary_receipt_lists_the_month_work_and_takes_deductions_from_its_total()
    {
        var secretary = SalaryFixture.NewUser("Mina");
        await fx.SaveAsync(new SecretaryDepartment { Secretary = secretary, Department = new() { Title = "front desk" } });
        await fx.SaveAsync(new SecretarySalarySetting
        {
            SecretaryId = secretary.Id, Year = 1403, Month = 7, TotalWorkedDays = 20, FixedDailyAmount = 100_000,
            TotalWorkedHours = 10.5m, AmountPerHour = 100_000,
            MonthSalary = [new() { MonthlySalaryItem = new() { Title = "base" }, Amount = 3_000_000 }],
            Deductions =
            [
                new() { Deduction = new() { Name = "insurance" }, DeductionPercent = 10 },
                new() { Deduction = new() { Name = "loan" }, DeductionPercent = 50, DeductionAmount = 70_000 }
            ]
        });

        using var scope = fx.Scope();
        var receipt = await scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>().GetReceiptAsync(secretary.Id, 1403, 7);

        Assert.Equal("Mina Test", receipt.Header.FullName);
        // Items follow the setting. The base item is 3,000,000, then 20 days at 100,000 =
        // 2,000,000, then 10.5 hours at 100,000 = 1,050,000. Insurance is 10% of 6,050,000 =
        // 605,000. The loan has both 50% and 70,000, and it shows the fixed 70,000.
        Assert.Equal([3_000_000, 2_000_000, 1_050_000, 605_000, 70_000], receipt.Items.Select(x => x.Amount));
        Assert.Equal(6_050_000, receipt.TotalSummary.MonthlyWork);
        // 605,000 + 70,000. The loan's 50% would have given 3,025,000, so this total also shows
        // the fixed amount is taken over the percentage.
        Assert.Equal(675_000, receipt.TotalSummary.Deduction);
    }

    [Fact]
    public async Task Secretary_without_a_setting_for_the_month_gets_an_empty_receipt()
    {
        var secretary = SalaryFixture.NewUser("Sima");
        await fx.SaveAsync(new SecretaryDepartment { Secretary = secretary, Department = new() { Title = "front desk" } });

        using var scope = fx.Scope();
        var receipt = await scope.ServiceProvider.GetRequiredService<ISecretarySalaryService>().GetReceiptAsync(secretary.Id, 1403, 7);

        // With no setting for 1403/7, the service returns a receipt with no items rather than
        // failing.
        Assert.Empty(receipt.Items);
    }

    [Fact]
    public async Task Assistant_receipt_pays_shifts_and_the_night_hours_with_the_night_shifts()
    {
        var assistant = SalaryFixture.NewUser("Neda");
        await fx.SaveAsync(new AssistantSalarySetting
        {
            Assistant = assistant, Year = 1403, Month = 7, TotalOvertimeWorkedHours = 2, OvertimeAmountPerHour = 150_000,
            WorkedShift = new WorkedShiftModel
            {
                MorningShiftCount = 3, MorningAmount = 200_000, NightShiftCount = 2, NightAmount = 300_000,
                NightShiftHour = 1.5m, NightAmountPerHour = 100_000
            }
        });

        using var scope = fx.Scope();
        var receipt = await scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>().GetSalaryReceiptAsync(assistant.Id, 1403, 7);

        // 3 morning shifts at 200,000 = 600,000. The night line joins 2 shifts at 300,000 with 1.5
        // hours at 100,000, so 600,000 + 150,000 = 750,000. Overtime is 2 hours at 150,000 =
        // 300,000.
        Assert.Equal([600_000, 750_000, 300_000], receipt.Items.Select(x => x.Amount));
        Assert.All(receipt.Items, x => Assert.True(x.IsMonthlyWork));
    }
}
