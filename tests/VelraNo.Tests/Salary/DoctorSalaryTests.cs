/*
 * Checks the doctor salary service on a shared database: monthly settings saved, copied and read;
 * monthly reports and receipts built from done services; doctors' shares of assistant services;
 * and changes to a doctor's share of a service. Most tests seed one 1,000,000 service through
 * DoneServiceAsync with a stored doctor share of 300,000 and a center share of 700,000. They then
 * set a percentage on the doctor's service setting, so the reports show a stored share next to a
 * computed amount. The reports are requested for Year 1403, Month 7, the month in which the seeded
 * date falls.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using DoctorSalarySettingService = VelraNo.Infrastructure.Services.DoctorSalarySettingService;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class DoctorSalaryTests(SalaryFixture fx)
{
    /// <summary>
    /// Reception and service date of every seeded done service. Reports for Year 1403, Month 7 find
    /// it, and the Month 8 report does not.
    /// </summary>
    private static readonly DateTime InMehr1403 = new(2024, 10, 1, 10, 0, 0);

    private Task<Doctor> NewDoctorAsync(string name) =>
        fx.SaveAsync(new Doctor { User = SalaryFixture.NewUser(name), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });

    /// <summary>
    /// One done service of 1,000,000 in Mehr 1403 by the doctor (share 300,000 stored on it), with
    /// the assistant on the reception when one is given.
    /// </summary>
    private async Task<CenterServiceDetail> DoneServiceAsync(Doctor doctor, User assistant = null, int? officeId = null)
    {
        // The patient's user is also the reception's creator, so the creator name read back later
        // is the patient's.
        var patient = SalaryFixture.NewUser("Kaveh");
        var detail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "dressing" }, ServiceCost = 1_000_000, OfficeId = officeId };
        await fx.SaveAsync(new DoneService
        {
            Reception = new Reception { Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = InMehr1403, DoctorId = doctor.Id, AssistantId = assistant?.Id, OfficeId = officeId },
            CenterServiceDetail = detail, ServiceCost = 1_000_000, Count = 1, CreateDate = InMehr1403,
            DoneServiceUsers = [new DoneServiceUsers { DoctorId = doctor.Id, UserShareAmount = 300_000, CenterShareAmount = 700_000 },
                ..(assistant is null ? [] : new[] { new DoneServiceUsers { AssistantId = assistant.Id, UserShareAmount = 50_000, CenterShareAmount = 20_000 } })]
        });
        return detail;
    }

    [Fact]
    public async Task Doctor_setting_is_updated_read_and_copied_to_a_doctor_and_to_other_months()
    {
        var doctor = await NewDoctorAsync("Sina");
        var target = await NewDoctorAsync("Omid");
        var bonus = await fx.SaveAsync(new Surplusage { Name = "bonus" });
        // Both doctors need a saved month 7 row, which the update and the copy to another doctor
        // then fill.
        foreach (var d in new[] { doctor, target })
            await fx.SaveAsync(new DoctorSalarySetting { DoctorId = d.Id, Year = 1403, Month = 7 });
        // One month's setting for the first doctor: a fixed daily amount, a morning shift amount
        // and a 90,000 bonus.
        UpdateDoctorSalarySettingDto Month() => new()
        {
            DoctorId = doctor.Id, Year = 1403, Month = 7, FixedDailyAmount = 150_000, MonthlySalary = [], CenterServices = [],
            WorkedShift = new WorkedShiftModel { MorningAmount = 400_000 }, Deductions = [],
            Surplusages = [new() { SurplusageId = bonus.Id, SurplusageAmount = 90_000 }]
        };

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        await service.UpdateDoctorSalarySettingAsync(Month());
        // Copies the month's data to the target doctor by way of that doctor's saved month 7 row.
        await service.CopySettingsToAnotherDoctor(target.Id, new() { Data = [Month()] });
        // Copies the first doctor's month 7 to month 8, for which no row was saved.
        await service.CopySalarySettingAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = 7, TargetMonths = [8] });

        // The two copies and the source month must all read back the same fixed daily and morning
        // amounts.
        foreach (var (id, m) in new[] { (doctor.Id, 7), (target.Id, 7), (doctor.Id, 8) })
        {
            var setting = await service.GetDoctorSalarySettingAsync(new() { DoctorId = id, Year = 1403, Month = m });
            Assert.Equal((150_000L, 400_000L), (setting.FixedDailyAmount, setting.WorkedShift.MorningAmount));
        }
        // The bonus travels with the copy and lands as exactly one surplusage of the target
        // doctor.
        Assert.Equal(90_000, (await fx.Context(scope).DoctorSurplusages.SingleAsync(x => x.DoctorId == target.Id)).SurplusageAmount);
        // Month 9 has no saved row, so the update throws NotFoundException instead of creating
        // one.
        await Assert.ThrowsAsync<NotFoundException>(() => service.UpdateDoctorSalarySettingAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = 9, CenterServices = [] }));
    }

    [Fact]
    public async Task Doctor_month_of_services_gives_the_daily_list_the_summary_and_the_receipt()
    {
        var doctor = await NewDoctorAsync("Reza");
        var detail = await DoneServiceAsync(doctor);
        // A 20% rate on the 1,000,000 service gives the computed 200,000 checked below.
        await fx.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = detail.ServiceDetailId, PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, DoctorFinancialPercent = 20 });
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, TotalWorkedDays = 10, FixedDailyAmount = 100_000 });
        await fx.SaveAsync(new DoctorDeduction { DoctorId = doctor.Id, Year = 1403, Month = 7, Deduction = new() { Name = "tax" }, DeductionPercent = 10 });

        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        var day = Assert.Single((await service.GetDoctorSalaryAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = 7 })).Days);
        // The computed amount is the percentage's 200,000, while the final amount is the 300,000
        // share stored on the done service.
        Assert.Equal((200_000L, 300_000L), (Assert.Single(day.DoneServices).DoctorCalculatedServiceAmount, day.DoneServices[0].DoctorFinalAmount));

        // The summary spans just the seeded service's day.
        var summary = new GetDoctorSalarySummaryRequest { DoctorId = doctor.Id, StartDate = InMehr1403.Date, EndDate = InMehr1403.Date, Page = 1 };
        var row = Assert.Single((await service.GetDoctorSalarySummaryAsync(summary)).List);
        // The summary row shows the patient's full name and the stored 300,000 share.
        Assert.Equal(("Kaveh Test", 300_000L), (row.PatientFullName, row.DoctorShare));
        Assert.True((await service.GetDoctorSalarySummaryExportToExcelAsync(summary)).Length > 0);

        var receipt = await service.GetSalaryReceiptAsync(doctor.Id, 1403, 7);
        Assert.Equal("Reza Test", receipt.Header.FullName);
        // The receipt lists exactly two items, with these amounts in this order.
        Assert.Equal([1_000_000, 100_000], receipt.Items.Select(x => x.Amount));
    }

    [Fact]
    public async Task Doctor_daily_final_amount_leaves_out_the_assistants_row_of_a_shared_service()
    {
        var doctor = await NewDoctorAsync("Babak");
        var assistant = await fx.SaveAsync(SalaryFixture.NewUser("Tara"));
        var detail = await DoneServiceAsync(doctor, assistant);
        await fx.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = detail.ServiceDetailId, PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, DoctorFinancialPercent = 20 });

        using var scope = fx.Scope();
        // The cast reaches GetDoctorSalaryV2Async on the concrete class.
        var service = (DoctorSalarySettingService)scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        var day = Assert.Single((await service.GetDoctorSalaryAsync(new() { DoctorId = doctor.Id, Year = 1403, Month = 7 })).Days);
        // Only the doctor's own 300,000 row counts; the assistant's 50,000 on the same service is
        // left out.
        Assert.Equal(300_000, Assert.Single(day.DoneServices).DoctorFinalAmount);
        var v2 = Assert.Single((await service.GetDoctorSalaryV2Async(new() { DoctorId = doctor.Id, Year = 1403, Month = 7 })).Days);
        // The V2 center share is the doctor row's 700,000, without the assistant row's 20,000.
        Assert.Equal(700_000, Assert.Single(v2.DoneServices).CenterShareAmount);
    }

    [Fact]
    public async Task Doctor_share_of_assistant_services_is_set_then_reported_per_service_and_per_row()
    {
        var doctor = await NewDoctorAsync("Kian");
        var assistant = await fx.SaveAsync(SalaryFixture.NewUser("Yas"));
        var office = await fx.NewOfficeAsync();
        // A department of the new office joins the doctor and the assistant.
        var department = new Department { Title = "ward", OfficeId = office.Id };
        await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, Department = department });
        await fx.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = department.Id, PersonnelNumber = "7" });
        // The done service is saved in the same office that the scope below is bound to.
        var detail = await DoneServiceAsync(doctor, assistant, office.Id);

        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        // Gives the doctor 15% of the assistant's services of this detail.
        await service.UpdateDoctorShareOfAssistantServicesSettingAsync(new() { DoctorId = doctor.Id, AssistantId = assistant.Id, Services = [new() { ServiceDetailId = detail.ServiceDetailId, Percentage = 15 }] });
        Assert.Equal(15, Assert.Single(await service.GetDoctorShareOfAssistantServicesSettingAsync(doctor.Id, null)).Percentage);

        var group = new GetDoctorShareAmountOfAssistantsServicesGroupReportParams { DoctorId = doctor.Id };
        // 15% of the 1,000,000 service is the 150,000 the doctor's group row reports.
        Assert.Equal(150_000, Assert.Single((await service.GetDoctorShareOfAssistantServicesGroupAsync(group)).List).DoctorAmount);
        Assert.True((await service.GetDoctorShareOfAssistantServicesGroupExportToExcelAsync(group)).Length > 0);

        // The row report is requested with the assistant's Id as DoctorId and returns the
        // assistant's row.
        var rows = await service.GetDoctorShareOfAssistantServicesAsync(new() { DoctorId = assistant.Id, From = InMehr1403.Date, UpTo = InMehr1403.Date, Page = 1, PageSize = 10 });
        // 50,000 is the assistant row's stored share, and the creator is the patient user saved as
        // the reception's creator.
        Assert.Equal(("Yas Test", 50_000L, "Kaveh Test"), (Assert.Single(rows.List).AssistantDoctorName, rows.List[0].DoctorShareAmount, rows.List[0].CreatedBy));
        Assert.Equal(await fx.Context(scope).Receptions.Where(x => x.DoctorId == doctor.Id).Select(x => (int?)x.CreatorId).SingleAsync(), rows.List[0].CreatedById);
    }
    [Fact]
    public async Task Doctor_month_V2_pays_the_service_percentage_plus_the_holiday_percentage_on_a_holiday()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Arash");
        var detail = await DoneServiceAsync(doctor, officeId: office.Id);
        // A 20% ordinary rate and a 5% holiday rate on this service in this office.
        await fx.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = detail.ServiceDetailId, OfficeId = office.Id, PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, DoctorFinancialPercent = 20, HolidayDoctorFinancialPercent = 5 });
        await fx.SaveAsync(new DoctorSalarySetting { DoctorId = doctor.Id, Year = 1403, Month = 7, FixedDailyAmount = 80_000, OfficeId = office.Id });
        // Marks the seeded service's date as a holiday of the office.
        await fx.SaveAsync(new Holiday { Title = "holiday", Date = InMehr1403.Date, OfficeId = office.Id });

        using var scope = fx.Scope(officeId: office.Id);
        var service = (DoctorSalarySettingService)scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        var day = Assert.Single((await service.GetDoctorSalaryV2Async(new() { DoctorId = doctor.Id, Year = 1403, Month = 7 })).Days);
        var done = Assert.Single(day.DoneServices);
        // 20% and 5% of 1,000,000 are 200,000 and 50,000, which add up to a final 250,000. The day
        // also reports the 80,000 fixed daily amount, and the center keeps the stored 700,000.
        Assert.Equal((80_000L, 200_000L, 50_000L, 250_000L, 700_000L), (day.FixedDailyAmount, done.DoctorCalculatedServiceAmount, done.DoctorHolidayCalculatedAmount, done.DoctorFinalAmount, done.CenterShareAmount));
        // Month 8 has no services, so V2 returns no days for it.
        Assert.Empty((await service.GetDoctorSalaryV2Async(new() { DoctorId = doctor.Id, Year = 1403, Month = 8 })).Days);
    }

    [Fact]
    public async Task Changing_the_doctor_share_amount_stores_its_percentage_and_books_each_manual_commission()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await NewDoctorAsync("Babak");
        // The detail is saved first so that its ServiceDetailId is set before the doctor's service
        // row refers to it.
        var detail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "dressing" }, ServiceCost = 1_000_000, OfficeId = office.Id };
        await fx.SaveAsync(detail);
        var doctorService = await fx.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = detail.ServiceDetailId, OfficeId = office.Id });
        // A 20,000 commission of the doctor's office that the share changes below book.
        await fx.SaveAsync(new DoctorManualCommission { DoctorId = doctor.Id, SalaryAddition = 20_000, Title = "lab", OfficeId = office.Id });

        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSalaryService>();
        var context = fx.Context(scope);
        // 300,000 out of the 1,000,000 cost is stored as 30%.
        await service.ChangeDoctorShareAmountAsync(new() { DoctorServiceId = doctorService.Id, NewInomAmount = 300_000, IsSign = true });
        Assert.Equal(30, (await context.DoctorCenterServices.AsNoTracking().SingleAsync(x => x.Id == doctorService.Id)).DoctorFinancialPercent);
        // An amount of 0 stores 0%, and IsSign false books the commission the other way.
        await service.ChangeDoctorShareAmountAsync(new() { DoctorServiceId = doctorService.Id, NewInomAmount = 0, IsSign = false });
        Assert.Equal(0, (await context.DoctorCenterServices.AsNoTracking().SingleAsync(x => x.Id == doctorService.Id)).DoctorFinancialPercent);
        // Each commission is booked once, in the doctor's center: a deduction when signed, else a surplusage.
        Assert.Equal((20_000L, office.Id), await context.DoctorDeductions.Where(x => x.DoctorId == doctor.Id).Select(x => new ValueTuple<long, int?>(x.DeductionAmount, x.OfficeId)).SingleAsync());
        Assert.Equal((20_000L, office.Id), await context.DoctorSurplusages.Where(x => x.DoctorId == doctor.Id).Select(x => new ValueTuple<long, int?>(x.SurplusageAmount, x.OfficeId)).SingleAsync());
        // An Id matching no doctor service ends in NullReferenceException.
        await Assert.ThrowsAsync<NullReferenceException>(() => service.ChangeDoctorShareAmountAsync(new() { DoctorServiceId = int.MaxValue, NewInomAmount = 1 }));
    }
}
