/*
 * Exercises the salary service across a whole center: registering and listing work times, the
 * insured and tax lists, finding staff by personnel number, the monthly salary items and the Excel
 * import. Most tests build their staff with StaffAsync, which puts a doctor, an assistant and a
 * secretary into one department of a new office. They then open a scope for that office, so each
 * single-row assertion can rely on only those three being listed.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Infrastructure.Services;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class SalaryServiceTests(SalaryFixture fx)
{
    /// <summary>
    /// A doctor, an assistant and a secretary in one department of a new office.
    /// </summary>
    private async Task<(int office, Doctor doctor, User assistant, User secretary)> StaffAsync()
    {
        var office = await fx.NewOfficeAsync();
        var department = new Department { Title = "dental", OfficeId = office.Id };
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryFixture.NewUser("Nima"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        // The department is saved through the doctor's link. The assistant and secretary rows then
        // use department.Id, so this save has to come before them.
        await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, Department = department });
        var assistant = SalaryFixture.NewUser("Aram");
        // Personnel numbers carry the office Id, so codes from different offices in the shared
        // database never match.
        await fx.SaveAsync(new AssistantDepartment { Assistant = assistant, DepartmentId = department.Id, PersonnelNumber = "A-" + office.Id });
        var secretary = SalaryFixture.NewUser("Mina");
        await fx.SaveAsync(new SecretaryDepartment { Secretary = secretary, DepartmentId = department.Id, PersonnelNumber = "S-" + office.Id });
        return (office.Id, doctor, assistant, secretary);
    }

    /// <summary>
    /// Only the morning count is set, and the other shift fields keep their defaults.
    /// </summary>
    private static WorkedShiftCountDto Shifts(int morning) => new() { MorningShiftCount = morning };

    [Fact]
    public async Task Work_times_are_registered_per_staff_member_and_listed_for_the_center_month()
    {
        var (office, doctor, assistant, secretary) = await StaffAsync();
        // The doctor's month exists already, with a shift amount that the re-entry keeps.
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, OfficeId = office, TotalWorkedDays = 1, WorkedShift = new() { MorningAmount = 400_000 } });

        using var scope = fx.Scope(officeId: office);
        var service = scope.ServiceProvider.GetRequiredService<ISalaryService>();
        // One call registers all three kinds of staff for 1403/7. Each row gives the person's Id,
        // worked days and worked hours, and ends with the shift counts.
        await service.RegisterWorkTimesAsync(new()
        {
            Year = 1403, Month = 7,
            DoctorWorkTimes = [new(doctor.Id, 10, 80, 5, Shifts(3))],
            AssistantWorkTimes = [new(assistant.Id, 8, 64, 2, Shifts(2))],
            SecretaryWorkTimes = [new(secretary.Id, 6, 48, 1, Shifts(1))]
        });

        // GetWorkTimesAsync reads GetDoctorListAsWorkTimeAsync, GetAssistantWorkTime and GetSecretaryWorkTime.
        var times = await service.GetWorkTimesAsync(new() { Year = 1403, Month = 7 });
        var d = Assert.Single(times.Doctors);
        // The doctor's worked hours come back as the decimal 80, and the morning count is the 3
        // just registered, not the seeded row's value.
        Assert.Equal((doctor.Id, 10, 80m, 3), (d.DoctorId, d.TotalWorkedDays, d.TotalWorkedHours, d.WorkedShift.MorningShiftCount));
        var a = Assert.Single(times.Assistants);
        Assert.Equal((assistant.Id, 8, 2), (a.AssistantId, a.TotalWorkedDays, a.WorkedShift.MorningShiftCount));
        var s = Assert.Single(times.Secretaries);
        Assert.Equal((secretary.Id, 6, 1), (s.SecretaryId, s.TotalWorkedDays, s.WorkedShift.MorningShiftCount));

        var setting = await fx.Context(scope).DoctorSalarySettings.Include(x => x.WorkedShift).SingleAsync(x => x.DoctorId == doctor.Id);
        // The registered 10 days replace the seeded 1. The 400,000 morning amount from the seeded
        // row survives the re-entry, and SingleAsync shows no second row was added.
        Assert.Equal((10, 400_000L), (setting.TotalWorkedDays, setting.WorkedShift.MorningAmount));
        // Nothing was registered for month 8, so no doctor there shows worked days.
        Assert.DoesNotContain((await service.GetWorkTimesAsync(new() { Year = 1403, Month = 8 })).Doctors, x => x.TotalWorkedDays > 0);
    }

    [Fact]
    public async Task Insured_and_tax_lists_give_each_staff_member_the_fixed_deduction_of_that_type()
    {
        var (office, doctor, assistant, secretary) = await StaffAsync();
        var insurance = await fx.SaveAsync(new Deduction { Name = "insurance", Type = DeductionType.Insurance });
        await fx.SaveAsync(new DoctorDeduction { DoctorId = doctor.Id, DeductionId = insurance.Id, Year = 1403, Month = 7, DeductionAmount = 100_000, OfficeId = office });
        await fx.SaveAsync(new AssistantDeduction { AssistantId = assistant.Id, DeductionId = insurance.Id, Year = 1403, Month = 7, DeductionAmount = 50_000, OfficeId = office });
        // The secretary's deduction sits inside her salary setting, while the doctor's and the
        // assistant's are separate deduction rows. The insured list has to read both forms.
        await fx.SaveAsync(new SecretarySalarySetting { SecretaryId = secretary.Id, Year = 1403, Month = 7, OfficeId = office, Deductions = [new() { DeductionId = insurance.Id, DeductionAmount = 30_000 }] });

        using var scope = fx.Scope(officeId: office);
        var service = scope.ServiceProvider.GetRequiredService<ISalaryService>();
        // Rows come from GetDoctorDataByDeductionAsync, GetInsuredAndTaxListDetailAsync and GetInsuredAndTaxListAsync.
        var insured = await service.GetInsuredListAsync(new() { Year = 1403, Month = 7 });
        Assert.Equal((doctor.Id, 100_000L), (insured.Doctors.Single().Id, insured.Doctors.Single().Amount));
        Assert.Equal((assistant.Id, 50_000L), (insured.Assistants.Single().Id, insured.Assistants.Single().Amount));
        // Each list holds exactly one person, with that person's fixed insurance amount.
        Assert.Equal((secretary.Id, 30_000L), (insured.Secretaries.Single().Id, insured.Secretaries.Single().Amount));

        var tax = await service.GetTaxListAsync(new() { Year = 1403, Month = 7 });
        // No tax-type deduction was saved, yet each staff member still gets a row, valued 0.
        Assert.All(tax.Doctors.Concat(tax.Assistants).Concat(tax.Secretaries), x => Assert.Equal(0, x.Amount));
        // One row per staff member, three in all.
        Assert.Equal(3, tax.Doctors.Count + tax.Assistants.Count + tax.Secretaries.Count);
    }

    [Fact]
    public async Task Secretary_without_a_fixed_deduction_gets_its_percentage_of_the_month_receipt()
    {
        var (office, _, _, secretary) = await StaffAsync();
        var insurance = await fx.SaveAsync(new Deduction { Name = "insurance", Type = DeductionType.Insurance });
        // 10 days at 100,000: a monthly work of 1,000,000, of which 7% is insured.
        await fx.SaveAsync(new SecretarySalarySetting { SecretaryId = secretary.Id, Year = 1403, Month = 7, OfficeId = office, TotalWorkedDays = 10, FixedDailyAmount = 100_000, Deductions = [new() { DeductionId = insurance.Id, DeductionPercent = 7 }] });

        using var scope = fx.Scope(officeId: office);
        var service = scope.ServiceProvider.GetRequiredService<ISalaryService>();
        // The setting has no fixed amount, so 7% of 10 × 100,000 = 1,000,000 gives 70,000. The tax
        // list still lists her, at 0.
        Assert.Equal(70_000, (await service.GetInsuredListAsync(new() { Year = 1403, Month = 7 })).Secretaries.Single().Amount);
        Assert.Equal(0, (await service.GetTaxListAsync(new() { Year = 1403, Month = 7 })).Secretaries.Single().Amount);
    }

    [Fact]
    public async Task Doctor_and_assistant_without_a_fixed_deduction_get_their_percentage_of_the_month_receipt()
    {
        var (office, doctor, assistant, _) = await StaffAsync();
        var insurance = await fx.SaveAsync(new Deduction { Name = "insurance", Type = DeductionType.Insurance });
        // 10 days at 100,000 each: a monthly work of 1,000,000, of which 7% is insured.
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, OfficeId = office, TotalWorkedDays = 10, FixedDailyAmount = 100_000 });
        await fx.SaveAsync(new DoctorDeduction { DoctorId = doctor.Id, DeductionId = insurance.Id, Year = 1403, Month = 7, DeductionPercent = 7, OfficeId = office });
        // The assistant's setting mirrors the doctor's, so both percentages apply to the same
        // 1,000,000.
        await fx.SaveAsync(new AssistantSalarySetting { AssistantId = assistant.Id, Year = 1403, Month = 7, OfficeId = office, TotalWorkedDays = 10, FixedDailyAmount = 100_000 });
        await fx.SaveAsync(new AssistantDeduction { AssistantId = assistant.Id, DeductionId = insurance.Id, Year = 1403, Month = 7, DeductionPercent = 7, OfficeId = office });

        using var scope = fx.Scope(officeId: office);
        var service = scope.ServiceProvider.GetRequiredService<ISalaryService>();
        var insured = await service.GetInsuredListAsync(new() { Year = 1403, Month = 7 });
        // Both reach 70,000 the same way the secretary does, from deduction rows that have only a
        // percentage.
        Assert.Equal((70_000L, 70_000L), (insured.Doctors.Single().Amount, insured.Assistants.Single().Amount));
    }

    [Fact]
    public async Task Staff_are_found_by_personnel_number_in_the_center_only()
    {
        var (office, doctor, assistant, secretary) = await StaffAsync();
        // The doctor's and assistant's numbers are stored in per-office rows. The secretary's
        // comes from her department link made in StaffAsync.
        await fx.SaveAsync(new DoctorCenterInfo { DoctorId = doctor.Id, PersonnelNumber = "D-" + office, OfficeId = office });
        await fx.SaveAsync(new AssistantDetail { AssistantId = assistant.Id, PersonnelNumber = "A-" + office, OfficeId = office });

        using var scope = fx.Scope(officeId: office);
        // The lookups are called on the concrete SalaryService, so the resolved service is cast to
        // it.
        var service = (SalaryService)scope.ServiceProvider.GetRequiredService<ISalaryService>();
        Assert.Equal(doctor.Id, (await service.GetDoctorByPersonCodeAsync("D-" + office)).Id);
        Assert.Equal(assistant.Id, (await service.GetAssistantByPersonCodeAsync("A-" + office)).AssistantId);
        Assert.Equal(secretary.Id, (await service.GetSecretaryByPersonCodeAsync("S-" + office)).SecretaryId);
        // An assistant's code does not resolve to a doctor, and a miss raises BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorByPersonCodeAsync("A-" + office));

        // A scope for a second office cannot find this office's secretary, even with her exact
        // code.
        using var other = fx.Scope(officeId: (await fx.NewOfficeAsync()).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => ((SalaryService)other.ServiceProvider.GetRequiredService<ISalaryService>()).GetSecretaryByPersonCodeAsync("S-" + office));
    }

    [Fact]
    public async Task Monthly_salary_items_are_listed_and_an_empty_import_file_is_refused()
    {
        var item = await fx.SaveAsync(new MonthlySalaryItem { Title = "housing" });

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ISalaryService>();
        Assert.Contains(await service.GetMonthlySalaryItemsAsync(), x => x.Id == item.Id && x.Title == "housing");

        // A zero-length upload is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => service.ImportSalaryFromExcelAsync(new FormFile(Stream.Null, 0, 0, "file", "salary.xlsx"), 1403, 7));
        using var package = new ExcelPackage();
        package.Workbook.Worksheets.Add("salary").Cells[1, 1].Value = "header";
        // A workbook holding one sheet with only a header cell makes a readable file with no staff
        // rows, and the returned message reports a count of 0.
        var file = new MemoryStream(package.GetAsByteArray());
        // No staff row from row 9 on: nothing is read.
        Assert.Contains(" 0 ", await service.ImportSalaryFromExcelAsync(new FormFile(file, 0, file.Length, "file", "salary.xlsx"), 1403, 7));
    }
}
