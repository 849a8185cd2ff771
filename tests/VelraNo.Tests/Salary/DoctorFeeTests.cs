/*
 * Checks the doctor fee calculation: each deduction and surplusage is a fixed amount plus a
 * percent of the fee amount, and the payable amount adds the surplusages and subtracts the
 * deductions.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class DoctorFeeTests(SalaryFixture fx)
{
    [Fact]
    public async Task Fee_adds_the_surplusages_and_takes_the_deductions_each_a_fixed_part_plus_a_percent()
    {
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryFixture.NewUser("Dr"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        // Tax on 1,000,000 is 10% (100,000) plus the fixed 50,000, giving 150,000.
        await fx.SaveAsync(new DoctorDeduction { DoctorId = doctor.Id, Deduction = new() { Name = "tax" }, DeductionPercent = 10, DeductionAmount = 50_000 });
        // The bonus has no fixed part, so it is 5% of 1,000,000, which is 50,000.
        await fx.SaveAsync(new DoctorSurplusage { DoctorId = doctor.Id, Surplusage = new() { Name = "bonus" }, SurplusagePercent = 5 });

        using var scope = fx.Scope();
        var fee = await scope.ServiceProvider.GetRequiredService<IDoctorFeeService>()
            .CalculateDoctorFeesAsync(new() { DoctorId = doctor.Id, Amount = 1_000_000 });

        Assert.Equal(("tax", 150_000L), (Assert.Single(fee.Deductions).Description, fee.Deductions.Single().Amount));
        Assert.Equal(50_000, Assert.Single(fee.Surplusages).Amount);
        // 1,000,000 − 150,000 + 50,000 = 900,000.
        Assert.Equal(900_000, fee.PayableAmount);
    }
}
