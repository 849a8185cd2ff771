/*
 * Tests reading a doctor's salary setting for one month of 1403 through GetDoctorSalarySetting,
 * each test in its own office. DeductionsAndSurplusagesAsync saves a deduction and a surplusage
 * for both months 7 and 8, with amounts that reveal which month was returned. The first test reads
 * a saved month 7. The second reads month 8, which has no setting, and expects defaults alongside
 * that month's deductions and surplusages. It also checks that the nullable
 * GetDoctorSalarySettingAsync returns null and that month 13 is refused.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class DoctorSalarySettingMonthSettingTests(SalaryFixture fx)
{
    private Task<Doctor> NewDoctorAsync(string name) =>
        fx.SaveAsync(new Doctor { User = SalaryFixture.NewUser(name), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });

    /// <summary>
    /// A deduction and a surplusage for the doctor in months 7 and 8 of 1403 (amount = month x 1,000).
    /// </summary>
    private async Task DeductionsAndSurplusagesAsync(Doctor doctor, int officeId)
    {
        var tax = await fx.SaveAsync(new Deduction { Name = "tax" });
        var bonus = await fx.SaveAsync(new Surplusage { Name = "bonus" });
        foreach (var month in new[] { 7, 8 })
        {
            // Month 7 gets 7,000 and month 8 gets 8,000, so an amount in an assertion names the
            // month it came from.
            await fx.SaveAsync(new DoctorDeduction { DoctorId = doctor.Id, DeductionId = tax.Id, Year = 1403, Month = month, DeductionAmount = month * 1_000, OfficeId = officeId });
            await fx.SaveAsync(new DoctorSurplusage { DoctorId = doctor.Id, SurplusageId = bonus.Id, Year = 1403, Month = month, SurplusageAmount = month * 1_000, OfficeId = officeId });
        }
    }

    [Fact]
    public async Task Month_setting_gives_the_rates_the_month_deductions_and_surplusages_and_every_salary_item()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Nima");
        var housing = await fx.SaveAsync(new MonthlySalaryItem { Title = "housing" });
        var food = await fx.SaveAsync(new MonthlySalaryItem { Title = "food" });
        // Only the housing item is saved for month 7; food has no amount stored.
        await fx.SaveAsync(new DoctorSalarySetting
        {
            DoctorId = doctor.Id, Year = 1403, Month = 7, FixedDailyAmount = 120_000, OfficeId = office.Id,
            MonthSalary = [new() { MonthlySalaryItemId = housing.Id, Amount = 900_000 }],
            WorkedShift = new WorkedShiftModel { MorningAmount = 40_000, MorningShiftCount = 3 },
            ShareParticipation = new SalaryShareParticipation { PercentagePerNightShift = 12 }
        });
        await DeductionsAndSurplusagesAsync(doctor, office.Id);

        using var scope = fx.Scope(officeId: office.Id);
        var setting = await scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>()
            .GetDoctorSalarySetting(new() { DoctorId = doctor.Id, Year = 1403, Month = 7 });

        Assert.Equal((120_000L, 40_000L, 12), (setting.FixedDailyAmount, setting.WorkedShift.MorningAmount, setting.ShareParticipation.PercentagePerNightShift));
        // Items are looked up by id rather than by checking the whole list. Food, with nothing
        // saved, is still listed, at 0.
        Assert.Equal([("housing", 900_000L), ("food", 0L)],
            new[] { housing.Id, food.Id }.Select(id => setting.MonthlySalary.Single(x => x.MonthlySalaryItemId == id)).Select(x => (x.Title, x.Amount)));
        // Only month 7's 7,000 deduction is returned, not month 8's.
        Assert.Equal(7_000, Assert.Single(setting.Deductions).DeductionAmount);
        Assert.Equal(7_000, Assert.Single(setting.Surplusages).SurplusageAmount);
    }

    [Fact]
    public async Task Month_without_a_setting_still_gives_its_deductions_surplusages_and_the_items_at_zero()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Pouya");
        var item = await fx.SaveAsync(new MonthlySalaryItem { Title = "child" });
        await DeductionsAndSurplusagesAsync(doctor, office.Id);

        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        var setting = await service.GetDoctorSalarySetting(new() { DoctorId = doctor.Id, Year = 1403, Month = 8 });

        // The Async variant returns null for a month with no saved setting, while
        // GetDoctorSalarySetting still builds a result.
        Assert.Null(await service.GetDoctorSalarySettingAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = 8 }));
        // Without a saved setting the daily amount is 0 and WorkedShift is null.
        Assert.Equal((0L, null), (setting.FixedDailyAmount, setting.WorkedShift));
        Assert.Equal(0, setting.MonthlySalary.Single(x => x.MonthlySalaryItemId == item.Id).Amount);
        // Month 8's deduction and surplusage, 8,000 each, come back even without a setting.
        Assert.Equal((8_000L, 8_000L), (Assert.Single(setting.Deductions).DeductionAmount, Assert.Single(setting.Surplusages).SurplusageAmount));
        // Month 13 surfaces as ArgumentOutOfRangeException rather than BadRequestException.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => service.GetDoctorSalarySetting(new() { DoctorId = doctor.Id, Year = 1403, Month = 13 }));
    }
}
