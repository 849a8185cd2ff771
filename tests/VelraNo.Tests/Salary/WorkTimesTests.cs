/*
 * Checks that writing shift data into a month's salary settings leaves the stored holiday values
 * untouched. The first test seeds an assistant and a secretary in one department, with settings
 * for month 7 of 1403 that hold only HolidaysAmountPerHour. It registers their work times through
 * ISalaryService and reads back both the new morning count and the seeded hourly amount. The
 * second test seeds doctor and assistant settings holding HolidayHour and an evening count, then
 * saves new month settings through each one's own service. Reads use AsNoTracking, so they return
 * database values rather than instances the scope already tracks.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Tests.Salary;

[Collection("SalaryEdits")]
public class WorkTimesTests(SalaryEditsFixture fx)
{
    [Fact]
    public async Task Registering_an_assistants_and_a_secretarys_work_times_keeps_their_holiday_hour_amount()
    {
        var office = await fx.NewOfficeAsync();
        var department = await fx.SaveAsync(new Department { Title = "dental", OfficeId = office.Id });
        var assistant = SalaryEditsFixture.NewUser("Aram");
        await fx.SaveAsync(new AssistantDepartment { Assistant = assistant, DepartmentId = department.Id, PersonnelNumber = "A-" + office.Id });
        var secretary = SalaryEditsFixture.NewUser("Mina");
        await fx.SaveAsync(new SecretaryDepartment { Secretary = secretary, DepartmentId = department.Id, PersonnelNumber = "S-" + office.Id });
        // The seed sets only the holiday hourly amount: 30,000 for the assistant and 20,000 for
        // the secretary. The work times registered below carry no such amount, so the later
        // assertions show the seeded value was kept.
        await fx.SaveAsync(new AssistantSalarySetting { AssistantId = assistant.Id, Year = 1403, Month = 7, OfficeId = office.Id, WorkedShift = new() { HolidaysAmountPerHour = 30_000 } });
        await fx.SaveAsync(new SecretarySalarySetting { SecretaryId = secretary.Id, Year = 1403, Month = 7, OfficeId = office.Id, WorkedShift = new() { HolidaysAmountPerHour = 20_000 } });

        using var scope = fx.Scope(officeId: office.Id);
        await scope.ServiceProvider.GetRequiredService<ISalaryService>().RegisterWorkTimesAsync(new()
        {
            Year = 1403, Month = 7,
            AssistantWorkTimes = [new(assistant.Id, 8, 64, 2, new() { MorningShiftCount = 2 })],
            SecretaryWorkTimes = [new(secretary.Id, 6, 48, 1, new() { MorningShiftCount = 1 })]
        });

        var context = fx.Context(scope);
        // SingleAsync also fails if the registration added a second setting row for this assistant
        // instead of writing into the seeded one.
        var assistantShift = await context.AssistantSalarySetting.AsNoTracking().Where(x => x.AssistantId == assistant.Id).Select(x => x.WorkedShift).SingleAsync();
        var secretaryShift = await context.SecretarySalarySettings.AsNoTracking().Where(x => x.SecretaryId == secretary.Id).Select(x => x.WorkedShift).SingleAsync();
        // The tuple checks two values in one assertion: the registered morning count 2 and the
        // seeded 30,000. The amount is cast to decimal so both sides have the same tuple type.
        Assert.Equal((2, 30_000m), (assistantShift.MorningShiftCount, (decimal)assistantShift.HolidaysAmountPerHour));
        Assert.Equal((1, 20_000m), (secretaryShift.MorningShiftCount, (decimal)secretaryShift.HolidaysAmountPerHour));
    }

    [Fact]
    public async Task Saving_a_doctors_and_an_assistants_month_setting_keeps_the_holiday_hours_registered_for_it()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryEditsFixture.NewUser("Hadi"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        var assistant = await fx.SaveAsync(SalaryEditsFixture.NewUser("Aram"));
        // The doctor's seed holds HolidayHour 5 and EveningShiftCount 4, and the assistant's holds
        // 3 and 2; the saves below send only EveningAmount 9 inside WorkedShift.
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, OfficeId = office.Id, WorkedShift = new() { HolidayHour = 5, EveningShiftCount = 4 } });
        await fx.SaveAsync(new AssistantSalarySetting { AssistantId = assistant.Id, Year = 1403, Month = 7, OfficeId = office.Id, WorkedShift = new() { HolidayHour = 3, EveningShiftCount = 2 } });

        using var scope = fx.Scope(officeId: office.Id);
        // Empty lists mean the request carries no salary lines; the SingleAsync below shows the
        // save changed the seeded row for doctor, 1403 and month 7 rather than adding one.
        await scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>().AddOrUpdate(new()
        {
            DoctorId = doctor.Id, Year = 1403, Month = 7, FixedDailyAmount = 1, WorkedShift = new() { EveningAmount = 9 }, MonthlySalary = [], CenterServices = [], Deductions = [], Surplusages = []
        });
        await scope.ServiceProvider.GetRequiredService<IAssistantSalaryService>().UpdateAssistantSalarySettingAsync(new UpdateAssistantSalarySettingDto
        {
            AssistantId = assistant.Id, Year = 1403, Month = 7, FixedDailyAmount = 1, WorkedShift = new() { EveningAmount = 9 }, MonthlySalary = [], Deductions = [], Surplusages = []
        });

        var context = fx.Context(scope);
        var doctorShift = await context.DoctorSalarySettings.AsNoTracking().Where(x => x.DoctorId == doctor.Id).Select(x => x.WorkedShift).SingleAsync();
        var assistantShift = await context.AssistantSalarySetting.AsNoTracking().Where(x => x.AssistantId == assistant.Id).Select(x => x.WorkedShift).SingleAsync();
        // Expected (4, 5): the saved WorkedShift set neither the evening count nor the holiday
        // hours, so both seeded values must remain.
        Assert.Equal((4, 5m), (doctorShift.EveningShiftCount, (decimal)doctorShift.HolidayHour));
        Assert.Equal((2, 3m), (assistantShift.EveningShiftCount, (decimal)assistantShift.HolidayHour));
    }
}
