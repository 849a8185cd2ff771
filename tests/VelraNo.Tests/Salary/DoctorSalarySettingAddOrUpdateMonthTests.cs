/*
 * Tests AddOrUpdate of a doctor's monthly salary setting for year 1403, each test in its own new
 * office. Month builds one complete month request, and the tests vary only the doctor, the month,
 * the salary item and the deduction. The first test creates a missing month and reads it back
 * through GetDoctorSalarySetting. The second pre-saves month 7 and deductions for months 7 and 8,
 * then checks that an update keeps the stored shift count and replaces only month 7's deduction.
 * The third passes an unknown salary item and expects an error naming it, with nothing saved.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class DoctorSalarySettingAddOrUpdateMonthTests(SalaryFixture fx)
{
    private Task<Doctor> NewDoctorAsync(string name) =>
        fx.SaveAsync(new Doctor { User = SalaryFixture.NewUser(name), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });

    /// <summary>
    /// The request carries a daily amount of 110,000, one salary item of 700,000, an evening rate
    /// of 55,000 for 9 shifts, a 30% morning share, one 5,000 deduction and no surplusages.
    /// </summary>
    private static UpdateDoctorSalarySettingDto Month(int doctorId, int month, int itemId, int deductionId) => new()
    {
        DoctorId = doctorId, Year = 1403, Month = month, FixedDailyAmount = 110_000,
        MonthlySalary = [new() { MonthlySalaryItemId = itemId, Amount = 700_000 }],
        WorkedShift = new WorkedShiftModel { EveningAmount = 55_000, EveningShiftCount = 9 },
        ShareParticipation = new SalaryShareParticipation { PercentagePerMorningShift = 30 },
        Deductions = [new() { DeductionId = deductionId, DeductionAmount = 5_000 }], Surplusages = []
    };

    [Fact]
    public async Task AddOrUpdate_creates_the_missing_month_with_its_share_participation_and_deductions()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Hadi");
        var item = await fx.SaveAsync(new MonthlySalaryItem { Title = "housing" });
        var tax = await fx.SaveAsync(new Deduction { Name = "tax" });

        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        // The doctor has no setting for month 7 yet, so this call creates it.
        await service.AddOrUpdate(Month(doctor.Id, 7, item.Id, tax.Id));

        var setting = await service.GetDoctorSalarySetting(new() { DoctorId = doctor.Id, Year = 1403, Month = 7 });
        // The daily amount, the evening rate and the morning share percent all come back as they
        // were sent.
        Assert.Equal((110_000L, 55_000L, 30), (setting.FixedDailyAmount, setting.WorkedShift.EveningAmount, setting.ShareParticipation.PercentagePerMorningShift));
        Assert.Equal(700_000, setting.MonthlySalary.Single(x => x.MonthlySalaryItemId == item.Id).Amount);
        // The month's only deduction is the 5,000 one from the request.
        Assert.Equal(5_000, Assert.Single(setting.Deductions).DeductionAmount);
    }

    [Fact]
    public async Task AddOrUpdate_of_a_saved_month_keeps_its_shift_counts_and_replaces_only_that_month_deductions()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Aria");
        var item = await fx.SaveAsync(new MonthlySalaryItem { Title = "food" });
        var tax = await fx.SaveAsync(new Deduction { Name = "tax" });
        // The stored month holds an evening shift count of 4 and no evening amount.
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, OfficeId = office.Id, WorkedShift = new WorkedShiftModel { EveningShiftCount = 4 } });
        // Deductions of 1 are saved for months 7 and 8, so the test can see which month the update
        // touches.
        foreach (var month in new[] { 7, 8 })
            await fx.SaveAsync(new DoctorDeduction { DoctorId = doctor.Id, DeductionId = tax.Id, Year = 1403, Month = month, DeductionAmount = 1, OfficeId = office.Id });

        using var scope = fx.Scope(officeId: office.Id);
        await scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>().AddOrUpdate(Month(doctor.Id, 7, item.Id, tax.Id));

        var context = fx.Context(scope);
        var saved = await context.DoctorSalarySettings.AsNoTracking().SingleAsync(x => x.DoctorId == doctor.Id);
        // The shift count stays 4 although the request sends 9, while the evening amount and share
        // percent come from the request. SingleAsync also shows that no second setting row was
        // added.
        Assert.Equal((4, 55_000L, 30), (saved.WorkedShift.EveningShiftCount, saved.WorkedShift.EveningAmount, saved.ShareParticipation.PercentagePerMorningShift));
        var deductions = await context.DoctorDeductions.Where(x => x.DoctorId == doctor.Id).OrderBy(x => x.Month).ToListAsync();
        // Month 7's deduction becomes the request's 5,000, and month 8's keeps its 1.
        Assert.Equal([(7, 5_000L), (8, 1L)], deductions.Select(x => (x.Month, x.DeductionAmount)));
    }

    [Fact]
    public async Task AddOrUpdate_with_an_unknown_salary_item_names_it_and_saves_nothing()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Mani");
        var tax = await fx.SaveAsync(new Deduction { Name = "tax" });

        using var scope = fx.Scope(officeId: office.Id);
        var error = await Assert.ThrowsAsync<BadRequestException>(() =>
            scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>().AddOrUpdate(Month(doctor.Id, 7, 987_654, tax.Id)));
        // The error message contains the unknown item id written without digit separators.
        Assert.Contains("987654", error.Message);
        // No setting row exists for the doctor after the refused call.
        Assert.False(await fx.Context(scope).DoctorSalarySettings.AnyAsync(x => x.DoctorId == doctor.Id));
    }
}
