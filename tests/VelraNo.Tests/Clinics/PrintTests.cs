/*
 * Tests two print paths: a consent template whose placeholders are filled from a saved patient,
 * and a lab reception's results gathered into report groups for one office. Each test saves its
 * rows through the fixture, opens a request scope and calls the service directly. The lab test
 * then opens a scope of a second, new office and expects the same reception to be refused there.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Infrastructure.Services;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// What is printed for a patient: a consent with his details filled in and a lab reception's results by group.
/// </summary>
[Collection("Clinics")]
public class PrintTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_consent_template_is_filled_with_the_patients_details_and_marks_what_is_missing()
    {
        var user = Seed.NewUser(AppUserType.Patient);
        user.FatherName = "Reza";
        var patient = await fx.SaveAsync(new Patient { User = user });
        // The template has four placeholders, but the patient has only a name, a father's name and
        // a national code. The birthplace placeholder therefore has no value to take.
        var template = await fx.SaveAsync(new MedicalConsentTemplate { Name = "Surgery", Text = "#PATIENTNAME# son of #FATHERNAME#, #NATIONALCODE#, born in #BIRTHPLACE#" });
        using var scope = fx.Request(null);
        var service = scope.Get<IMedicalConsentTemplateService>();

        var filled = await service.GetMedicalTemplateWithPatientInfoAsync(new GetMedicalConsentTemplateParams { TemplateId = template.Id, PatientId = patient.Id });
        // Test User is the name Seed.NewUser gives every user. The unfilled birthplace placeholder
        // is expected to become the marker text shown here.
        Assert.Equal($"Test User son of Reza, {user.NationalCode}, born in #ثبت نشده#", filled.Text);
        // An id that no saved row is expected to have, first for the patient and then for the
        // template, must each end in BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetMedicalTemplateWithPatientInfoAsync(new GetMedicalConsentTemplateParams { TemplateId = template.Id, PatientId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetMedicalTemplateWithPatientInfoAsync(new GetMedicalConsentTemplateParams { TemplateId = int.MaxValue, PatientId = patient.Id }));
    }

    [Fact]
    public async Task A_lab_receptions_results_are_grouped_for_print_with_only_the_tests_shown_in_the_report()
    {
        var office = await fx.Office();
        var group = await fx.SaveAsync(new ServiceDetailGroup { Name = "Biochemistry", Order = 2 });
        var patient = Seed.NewUser(AppUserType.Patient);
        // Builds one done service per test, each under a new service detail of this office in the
        // Biochemistry group, with a count of one.
        DoneService Done(string title, bool shown, decimal? result) => new() { Count = 1, NumericResult = result,
            CenterServiceDetail = new CenterServiceDetail { OfficeId = office.Id, ServiceDetail = new ServiceDetail { Title = title, ShowInLabReport = shown, GroupId = group.Id } } };
        // The three tests differ on purpose: Hidden is not shown in the lab report and Empty has
        // no result. Only FBS is therefore expected in the print.
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, CustomId = 12, Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Lab" } },
            DoneServices = [Done("FBS", true, 95), Done("Hidden", false, 1), Done("Empty", true, null)] });
        using var scope = fx.Request(office.Id);
        var service = (LaboratoryReportService)scope.Get<ILaboratoryReportService>();

        var result = await service.GetReceptionResultForLabAsync(reception.Id);
        Assert.Equal((12, "Test User"), (result.Info.ReceptionCustomId, result.Info.PatientFullName));
        var printed = Assert.Single(result.Groups);
        // The numeric result 95 is expected back as the text "95" under the group's name.
        Assert.Equal(("Biochemistry", "FBS", "95"), (printed.Name, Assert.Single(printed.Tests).Name, printed.Tests[0].Result));
        // A request scoped to another, freshly saved office must not read this office's reception.
        using var other = fx.Request((await fx.Office()).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => ((LaboratoryReportService)other.Get<ILaboratoryReportService>()).GetReceptionResultForLabAsync(reception.Id));
    }
}
