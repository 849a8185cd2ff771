/*
 * Checks that salary settings copied by the doctor and assistant salary services can be read back
 * under their targets. The doctor test seeds a month-7 setting in a fresh office and copies it
 * inside a scope for that office. It then reads months 8 and 9 back through the same service. The
 * assistant test copies one month's DTO to two new users and reads back each one's share
 * participation percentages.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Tests.Salary;

[Collection("SalaryEdits")]
public class SalaryCopyTests(SalaryEditsFixture fx)
{
    [Fact]
    public async Task A_doctor_setting_copied_to_other_months_is_read_back_in_the_office()
    {
        // The setting below is saved with this office's Id, and the scope is opened for the same
        // office, so the copy reads and writes inside one office.
        var office = await fx.NewOfficeAsync();
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryEditsFixture.NewUser("Sina"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, FixedDailyAmount = 150_000, OfficeId = office.Id });

        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        // Only the doctor and the source year and month are given. The copies land in months 8 and
        // 9 of the same year, and reading 150,000 from each shows the fixed daily amount went
        // along.
        await service.CopySalarySettingAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = 7, TargetMonths = [8, 9] });

        foreach (var month in new[] { 8, 9 })
            Assert.Equal(150_000, (await service.GetDoctorSalarySettingAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = month })).FixedDailyAmount);
    }

    [Fact]
    public async Task An_assistant_setting_copied_to_two_assistants_keeps_its_share_participation()
    {
        var assistant = await fx.SaveAsync(SalaryEditsFixture.NewUser("Nazi"));
        var targets = new[] { await fx.SaveAsync(SalaryEditsFixture.NewUser("Shiva")), await fx.SaveAsync(SalaryEditsFixture.NewUser("Mina")) };
        var month = new UpdateAssistantSalarySettingDto
        {
            AssistantId = assistant.Id, Year = 1403, Month = 7, FixedDailyAmount = 120_000, MonthlySalary = [], Deductions = [], Surplusages = [],
            WorkedShift = new WorkedShiftModel { MorningAmount = 200_000 },
            ShareParticipation = new AssistantSalaryShareParticipation { PercentagePerMorningShift = 10, SecondPercentagePerMorningShift = 5 }
        };

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>();
        foreach (var target in targets)
            await service.CopySettingsToAnotherAssistant(target.Id, new() { Data = [month] });

        foreach (var target in targets)
        {
            var setting = await service.GetAssistantSalarySettingAsync(new() { AssistantId = target.Id, Year = 1403, Month = 7 });
            // Both percentages are nullable ints, so the tuple type is given explicitly to compare
            // (10, 5) with what was read.
            Assert.Equal<(int?, int?)>((10, 5), (setting.ShareParticipation.PercentagePerMorningShift, setting.ShareParticipation.SecondPercentagePerMorningShift));
        }
    }
}
