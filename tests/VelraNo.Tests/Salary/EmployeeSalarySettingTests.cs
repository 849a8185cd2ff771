/*
 * Tests an employee's monthly salary setting in one office. The local Month builds the whole
 * request, differing only in the daily amount. The setting is saved twice for the same month and
 * read back. The test then checks that the second save changed the first row in place, that every
 * salary item is listed, and that an unknown salary item is refused.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.EmployeeSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class EmployeeSalarySettingTests(SalaryFixture fx)
{
    [Fact]
    public async Task An_employees_month_setting_is_saved_in_its_center_read_back_with_every_month_item_and_changed_in_place()
    {
        var office = await fx.NewOfficeAsync();
        var employee = await fx.SaveAsync(SalaryFixture.NewUser("Sara"));
        var housing = await fx.SaveAsync(new MonthlySalaryItem { Title = "housing" });
        var food = await fx.SaveAsync(new MonthlySalaryItem { Title = "food" });
        // The deduction and the surplusage belong to this test's office.
        var tax = await fx.SaveAsync(new Deduction { Name = "tax", OfficeId = office.Id });
        var bonus = await fx.SaveAsync(new Surplusage { Name = "bonus", OfficeId = office.Id });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IEmployeeSalaryService>();
        UpdateEmployeeSalarySettingRequest Month(long daily) => new()
        {
            OfficeId = office.Id, EmployeeId = employee.Id, Year = 1403, Month = 7, FixedDailyAmount = daily, TotalWorkedDays = 20, AmountPerHour = 9,
            MonthlySalary = [new() { MonthlySalaryItemId = housing.Id, Amount = 400 }],
            Deductions = [new() { DeductionId = tax.Id, DeductionPercent = 10 }], Surplusages = [new() { SurplusageId = bonus.Id, SurplusageAmount = 70 }],
            WorkedShift = new WorkedShiftModel { MorningShiftCount = 3, MorningAmount = 50 }
        };

        await service.UpdateSettingAsync(Month(100));
        // The second save for the same employee, year and month overwrites the first: the read
        // below shows a daily amount of 200 and one deduction and one surplusage, not two of each.
        await service.UpdateSettingAsync(Month(200));

        var read = await service.GetSettingAsync(new GetEmployeeSalarySettingRequest { EmployeeId = employee.Id, Year = 1403, Month = 7 });
        Assert.Equal((200L, 20, 9L, 3, 50L), (read.FixedDailyAmount, read.TotalWorkedDays, read.AmountPerHour, read.WorkedShift.MorningShiftCount, read.WorkedShift.MorningAmount));
        // Housing returns its 400, and food, never sent, is listed at 0.
        Assert.Equal([400L, 0L], new[] { housing.Id, food.Id }.Select(id => read.MonthlySalary.Single(x => x.MonthlySalaryItemId == id).Amount));
        // The deduction keeps its percent (10) and the surplusage its fixed amount (70).
        Assert.Equal((tax.Id, 10f, bonus.Id, 70L), (read.Deductions.Single().DeductionId, read.Deductions[0].DeductionPercent, read.Surplusages.Single().SurplusageId, read.Surplusages[0].SurplusageAmount));
        var month = Month(1);
        // int.MaxValue is used as a salary item id that is not saved.
        month.MonthlySalary[0].MonthlySalaryItemId = int.MaxValue;
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateSettingAsync(month));
    }
}
