/*
 * Checks that a center's consent and para-clinic report templates, a doctor's visit image
 * templates, a patient's vital signs and a center's shared folders can be created, changed, read
 * and deleted. Each test saves its starting rows through the shared fixture. It then resolves one
 * service from a scope that the fixture opens for an office, or with no office, and drives that
 * service. The tests expect BadRequestException for ids that no row has, for links to data of
 * another center, and for deletes of rows that other records still use. Tests in the Clinics
 * collection share one fixture, and xUnit runs them one after another.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;
using VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;
using VelraNo.Application.DTOs.Requests.SharedFolder;
using VelraNo.Application.DTOs.Requests.VisitImageTemplate;
using VelraNo.Application.DTOs.Requests.VitalSign;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Templates (consents, para-clinic reports, visit images), a patient's vital signs and the center's shared folders.
/// </summary>
[Collection("Clinics")]
public class TemplatesAndVisitTests(ClinicsFixture fx)
{
    /// <summary>
    /// Saves a new doctor with a fresh doctor user and an expertise, so each test that needs a
    /// doctor has its own.
    /// </summary>
    private Task<Doctor> NewDoctor() => fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });

    [Fact]
    public async Task A_centers_consent_templates_are_added_edited_listed_and_deleted()
    {
        var office = await fx.Office();
        // The scope carries the office id, so the template service works inside that center; the
        // scope is disposed when the test ends.
        using var scope = fx.Request(office.Id);
        var templates = scope.Get<IMedicalConsentTemplateService>();

        var template = await templates.AddAsync(new AddMedicalConsentTemplateDto { Name = "Surgery", Text = "I agree", OfficeId = office.Id });
        await templates.UpdateAsync(new UpdateMedicalConsentTemplateDto { Id = template.Id, Name = "Surgery", Text = "I, #PATIENTNAME#, agree" });
        // Exactly one template is expected for the office, and it holds the edited text, which
        // shows the update replaced the text rather than adding a row.
        Assert.Equal(["I, #PATIENTNAME#, agree"], (await templates.GetAsync(new BaseCenterDto(null, office.Id))).Select(x => x.Text));
        // int.MaxValue stands for an id that no row has, so an update of a missing template must
        // fail instead of doing nothing.
        await Assert.ThrowsAsync<BadRequestException>(() => templates.UpdateAsync(new UpdateMedicalConsentTemplateDto { Id = int.MaxValue }));
        await templates.DeleteAsync(template.Id);
        Assert.Empty(await templates.GetAsync(new BaseCenterDto(null, office.Id)));
        // Deleting the same id a second time fails, because the first delete left nothing to find.
        await Assert.ThrowsAsync<BadRequestException>(() => templates.DeleteAsync(template.Id));
    }

    [Fact]
    public async Task A_report_template_needs_its_centers_report_type_is_searched_and_kept_while_a_report_uses_it()
    {
        var office = await fx.Office();
        var type = await fx.SaveAsync(new ParaClinicReportType { Name = "Sono", OfficeId = office.Id });
        // This report type has no OfficeId, so it is not the office's own type; adding a template
        // with it must be rejected.
        var foreign = await fx.SaveAsync(new ParaClinicReportType { Name = "CT" });
        using var scope = fx.Request(office.Id);
        var templates = scope.Get<IParaClinicReportTemplateService>();
        await Assert.ThrowsAsync<BadRequestException>(() => templates.AddAsync(new AddParaClinicReportTemplateDto { ReportType = foreign.Id, Title = "x" }));

        var template = await templates.AddAsync(new AddParaClinicReportTemplateDto { ReportType = type.Id, Title = "Liver", Text = "<p>ok</p>", CustomCode = "L1" });
        await templates.UpdateAsync(new UpdateParaClinicReportTemplateDto { Id = template.Id, ReportType = type.Id, Title = "Liver", Text = "<p>normal</p>", CustomCode = "L2" });
        // An update that moves the template to the foreign type is rejected, just as the add was.
        await Assert.ThrowsAsync<BadRequestException>(() => templates.UpdateAsync(new UpdateParaClinicReportTemplateDto { Id = template.Id, ReportType = foreign.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => templates.UpdateAsync(new UpdateParaClinicReportTemplateDto { Id = int.MaxValue, ReportType = type.Id }));
        Assert.Equal("<p>normal</p>", (await templates.GetByIdAsync(template.Id)).Text);
        Assert.Equal([template.Id], (await templates.GetAsync(new GetParaClinicReportTemplateParams { CustomCode = "L2" })).Select(x => x.Id));
        Assert.Empty(await templates.GetAsync(new GetParaClinicReportTemplateParams { ReportType = foreign.Id }));
        // The select-list title joins the template's Title and CustomCode with a hyphen, so
        // "Liver" and "L2" give "Liver-L2"; the text "Liv" only has to match part of the title.
        Assert.Equal(["Liver-L2"], (await templates.GetSelectListAsync("Liv", type.Id)).Select(x => x.Title));

        var patient = await fx.Patient();
        // A saved report that points at the template, with the done service and reception it
        // needs, keeps the template in use, so the delete below must fail.
        await fx.SaveAsync(new ParaClinicReport { ReportType = type.Id, TemplateId = template.Id, OfficeId = office.Id, CreatorId = patient.UserId, Text = "",
            DoneService = new DoneService { Count = 1, Reception = new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now },
                CenterServiceDetail = new VelraNo.Domain.Entities.CenterService.CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Sono" }, OfficeId = office.Id } } });
        await Assert.ThrowsAsync<BadRequestException>(() => templates.DeleteAsync(template.Id));
        // A template that no report uses can be deleted, and after that reading it by id fails.
        var spare = await templates.AddAsync(new AddParaClinicReportTemplateDto { ReportType = type.Id, Title = "Spare", Text = "" });
        await templates.DeleteAsync(spare.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => templates.GetByIdAsync(spare.Id));
    }

    [Fact]
    public async Task A_doctors_visit_image_must_be_base64_and_is_read_back_and_replaced()
    {
        var doctor = await NewDoctor();
        // No office is passed, because visit image templates belong to a doctor rather than to a
        // center.
        using var scope = fx.Request(null);
        var templates = scope.Get<IVisitImageTemplateService>();
        // Text that is not valid base64 is rejected before anything is saved.
        await Assert.ThrowsAsync<BadRequestException>(() => templates.AddAsync(new AddVisitImageTemplateDto { DoctorId = doctor.Id, Image = "not base64!" }));

        var template = await templates.AddAsync(new AddVisitImageTemplateDto { DoctorId = doctor.Id, Image = Convert.ToBase64String([1, 2, 3]) });
        await templates.UpdateAsync(new UpdateVisitImageTemplateDto { Id = template.Id, Image = Convert.ToBase64String([4, 5]) });
        // The stored image is the base64 text from the update, so the update replaced the image.
        Assert.Equal(Convert.ToBase64String([4, 5]), (await templates.GetByIdAsync(template.Id)).Image);
        Assert.Equal([template.Id], (await templates.GetAsync(doctor.Id)).Select(x => x.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => templates.UpdateAsync(new UpdateVisitImageTemplateDto { Id = int.MaxValue, Image = Convert.ToBase64String([1]) }));
    }

    [Fact]
    public async Task A_patients_vital_signs_are_recorded_dated_edited_and_read_newest_first()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var doctor = await NewDoctor();
        // This scope also carries a user id, in addition to the office, for the vital sign
        // service.
        using var scope = fx.Request(office.Id, (await fx.User()).Id);
        var signs = scope.Get<IVitalSignService>();

        var older = await signs.AddAsync(new AddVitalSignDto { PatientId = patient.Id, DoctorId = doctor.Id, OfficeId = office.Id, Pulse = 70, VitalSignDate = DateTime.Today.AddDays(-1) });
        // No VitalSignDate is given, so the service fills in a date; the next line expects today.
        var today = await signs.AddAsync(new AddVitalSignDto { PatientId = patient.Id, DoctorId = doctor.Id, OfficeId = office.Id, Pulse = 80 });
        Assert.Equal(DateTime.Today, today.VitalSignDate.Date);
        // The date is passed back unchanged, so only the pulse changes from 70 to 75.
        await signs.UpdateAsync(new UpdateVitalSignDto { Id = older.Id, PatientId = patient.Id, DrId = doctor.Id, OfficeId = office.Id, Pulse = 75, VitalSignDate = older.VitalSignDate });
        // The is var pattern reads one result and pairs its pulse with the doctor's full name,
        // which is built as first name, a space, then last name.
        Assert.Equal((75, doctor.User.FirstName + " " + doctor.User.LastName), (await signs.GetByIdAsync(older.Id)) is var v ? (v.Pulse, v.DoctorFullName) : default);
        // The result is newest first: the reading from today comes before the one dated yesterday.
        Assert.Equal([today.Id, older.Id], (await signs.GetAsync(patient.Id)).Select(x => x.Id));
        // Filtering by a doctor id that has no readings gives an empty list, so the doctor
        // argument narrows the patient's readings.
        Assert.Empty(await signs.GetAsync(patient.Id, doctor.Id + 1));
        await Assert.ThrowsAsync<BadRequestException>(() => signs.UpdateAsync(new UpdateVitalSignDto { Id = int.MaxValue }));
    }

    [Fact]
    public async Task A_shared_folder_takes_only_the_centers_assistants_and_is_kept_while_a_reception_uses_it()
    {
        var office = await fx.Office();
        var assistant = await fx.User(AppUserType.Assistant);
        var stranger = await fx.User(AppUserType.Assistant);
        // The assistant gets a department in the office, which makes them one of the center's
        // assistants; the stranger gets no department there.
        await fx.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, PersonnelNumber = "1", Department = new Department { Title = "Nursing", Type = DepartmentType.General, OfficeId = office.Id } });
        using var scope = fx.Request(office.Id);
        var folders = scope.Get<ISharedFolderService>();
        // A folder that lists the stranger is rejected, because that assistant has no department
        // in this center.
        await Assert.ThrowsAsync<BadRequestException>(() => folders.CreateAsync(new CreateSharedFolderDto { Name = "x", Users = [new() { AssistantId = stranger.Id }] }));

        var id = await folders.CreateAsync(new CreateSharedFolderDto { Name = "Nurses", Users = [new() { AssistantId = assistant.Id }] });
        await folders.UpdateAsync(new UpdateSharedFolderDto { Id = id, Name = "Night nurses", Users = [new() { AssistantId = assistant.Id }] });
        // Searching "Night" finds the renamed folder, and it holds exactly one user, so the update
        // did not duplicate the assistant.
        var folder = Assert.Single(await folders.GetAsync("Night"));
        Assert.Equal((id, 1), (folder.Id, folder.Users.Count));
        await Assert.ThrowsAsync<BadRequestException>(() => folders.UpdateAsync(new UpdateSharedFolderDto { Id = int.MaxValue, Name = "x" }));

        var patient = await fx.Patient();
        // A reception that points at the folder keeps it in use, so the delete below must fail.
        await fx.SaveAsync(new Reception { OfficeId = office.Id, SharedFolderId = id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now });
        await Assert.ThrowsAsync<BadRequestException>(() => folders.DeleteAsync(id));
        // A folder can be created with no users; it is deleted, no longer found by name, and a
        // second delete fails.
        var spare = await folders.CreateAsync(new CreateSharedFolderDto { Name = "Spare" });
        await folders.DeleteAsync(spare);
        Assert.Empty(await folders.GetAsync("Spare"));
        await Assert.ThrowsAsync<BadRequestException>(() => folders.DeleteAsync(spare));
    }
}
