/*
 * Tests a patient's clinical records in one office, each through its service resolved from a
 * request scope built on a fresh office and patient from the fixture. Medical certificates and
 * consents are added, listed per office and patient, edited and deleted. Related image groups are
 * renamed and listed for a doctor and patient, and groups of the general health questions are
 * nested under a category and a parent. The tests also check that unknown ids are refused with
 * BadRequestException. A group is refused for deletion while it still holds images, child groups
 * or questions.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup;
using VelraNo.Application.DTOs.Requests.MedicalCertificate;
using VelraNo.Application.DTOs.Requests.MedicalConsent;
using VelraNo.Application.DTOs.Requests.RelatedImageGroup;
using VelraNo.Application.DTOs.Responses.RelatedImageGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A patient's medical certificates and consents, the related image groups and the groups of the health questions.
/// </summary>
[Collection("Clinics")]
public class ClinicalRecordsTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_medical_certificates_are_listed_per_patient_edited_and_deleted()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        using var scope = fx.Request(office.Id);
        var certificates = scope.Get<IMedicalCertificateService>();

        await certificates.AddAsync(new AddMedicalCertificateRequestDto { PatientId = patient.Id, Disease = "Flu", From = DateTime.Today, UpTo = DateTime.Today.AddDays(3), OfficeId = office.Id });
        // The list is filtered to the office and patient and holds exactly the one certificate.
        var listed = Assert.Single((await certificates.GetAsync(new GetMedicalCertificateRequestParams { OfficeId = office.Id, PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List);
        // The edit changes the disease and dates, and the certificate keeps its patient.
        await certificates.UpdateAsync(new UpdateMedicalCertificateRequestDto { Id = listed.Id, Disease = "Cold", From = DateTime.Today, UpTo = DateTime.Today.AddDays(2) });
        Assert.Equal(("Cold", patient.Id), (await certificates.GetByIdAsync(listed.Id)) is var c ? (c.Disease, c.PatientId) : default);
        // Another patient id lists nothing.
        Assert.Empty((await certificates.GetAsync(new GetMedicalCertificateRequestParams { OfficeId = office.Id, PatientId = patient.Id + 1, PageNumber = 1, PageSize = 10 })).List);
        await Assert.ThrowsAsync<BadRequestException>(() => certificates.UpdateAsync(new UpdateMedicalCertificateRequestDto { Id = int.MaxValue }));

        // Once deleted, the certificate can't be read or deleted again.
        await certificates.DeleteAsync(listed.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => certificates.GetByIdAsync(listed.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => certificates.DeleteAsync(listed.Id));
    }

    [Fact]
    public async Task A_consent_needs_a_known_patient_and_template_and_is_listed_for_its_center_edited_and_deleted()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var template = await fx.SaveAsync(new MedicalConsentTemplate { Name = "Surgery", Text = "I agree" });
        using var scope = fx.Request(office.Id);
        var consents = scope.Get<IMedicalConsentsService>();
        // An unknown patient or an unknown template is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => consents.AddAsync(new AddMedicalConsentDto { PatientId = int.MaxValue, MedicalConsentTemplateId = template.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => consents.AddAsync(new AddMedicalConsentDto { PatientId = patient.Id, MedicalConsentTemplateId = int.MaxValue }));

        var consent = await consents.AddAsync(new AddMedicalConsentDto { PatientId = patient.Id, MedicalConsentTemplateId = template.Id, Name = "Surgery", Text = "I agree", OfficeId = office.Id });
        // This consent has no OfficeId, so the office's list leaves it out. The list shows only
        // the first consent, with the patient's first and last names joined by a space.
        await consents.AddAsync(new AddMedicalConsentDto { PatientId = patient.Id, MedicalConsentTemplateId = template.Id, Name = "Anesthesia", Text = "Informed" });
        var listed = (await consents.GetAsync(new GetGetMedicalConsentParams { OfficeId = office.Id, PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List;
        Assert.Equal([(consent.Id, "Surgery", "I agree", template.Id, patient.User.FirstName + " " + patient.User.LastName)], listed.Select(x => (x.Id, x.Name, x.Text, x.MedicalConsentTemplateId, x.PatientFullName)));
        // The update's new text is stored on the same row.
        await consents.UpdateAsync(new UpdateMedicalConsentDto { Id = consent.Id, PatientId = patient.Id, MedicalConsentTemplateId = template.Id, Name = "Surgery", Text = "I agree, signed" });
        Assert.Equal("I agree, signed", (await fx.Context(scope).MedicalConsents.AsNoTracking().SingleAsync(x => x.Id == consent.Id)).Text);
        await Assert.ThrowsAsync<BadRequestException>(() => consents.UpdateAsync(new UpdateMedicalConsentDto { Id = int.MaxValue, PatientId = patient.Id, MedicalConsentTemplateId = template.Id }));

        // After the delete the context finds no consent with that id, and a second delete is
        // refused.
        await consents.DeleteAsync(consent.Id);
        Assert.False(await fx.Context(scope).MedicalConsents.AnyAsync(x => x.Id == consent.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => consents.DeleteAsync(consent.Id));
    }

    [Fact]
    public async Task A_related_image_group_is_renamed_listed_and_kept_while_it_holds_images()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Skin" } });
        using var scope = fx.Request(office.Id);
        var groups = scope.Get<IRelatedImageGroupService>();

        // The group is made for a doctor and patient, renamed, and then listed for that pair under
        // its new name.
        var group = await groups.AddAsync(new AddRelatedImageGroupDto { Name = "Acne", DoctorId = doctor.Id, PatientId = patient.Id });
        await groups.UpdateAsync(new UpdateRelatedImageGroupDto { Id = group.Id, Name = "Acne therapy" });
        Assert.Contains(await groups.GetAsync(new GetRelatedImageGroupsParams { DoctorId = doctor.Id, PatientId = patient.Id }), x => x.Id == group.Id && x.Name == "Acne therapy");
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateRelatedImageGroupDto { Id = int.MaxValue }));

        // Linking a gallery image to the group keeps it from being deleted. A fresh, empty group
        // can be deleted, but only once.
        var gallery = await fx.SaveAsync(new Gallery { PatientId = patient.Id, OfficeId = office.Id, ImageType = new GalleryImageType { Title = "Face" }, FileName = "b.jpg" });
        await fx.SaveAsync(new RelatedImage { GroupId = group.Id, GalleryId = gallery.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(group.Id));
        var empty = await groups.AddAsync(new AddRelatedImageGroupDto { Name = "Empty", DoctorId = doctor.Id, PatientId = patient.Id });
        await groups.DeleteAsync(empty.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(empty.Id));
    }

    [Fact]
    public async Task A_health_question_group_needs_its_centers_category_and_parent_and_is_kept_while_it_has_questions()
    {
        var office = await fx.Office();
        var category = await fx.SaveAsync(new GeneralHealthInfoCategory { Name = "History", OfficeId = office.Id });
        using var scope = fx.Request(office.Id);
        var groups = scope.Get<IGeneralHealthInfoGroupService>();
        // A category id that doesn't exist is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => groups.AddAsync(new CreateGeneralHealthInfoGroupDto { Name = "x", CategoryId = int.MaxValue }));

        var life = await groups.AddAsync(new CreateGeneralHealthInfoGroupDto { Name = "Life", CategoryId = category.Id });
        // Sleep sits under Life, and an unknown parent is refused.
        var sleep = await groups.AddAsync(new CreateGeneralHealthInfoGroupDto { Name = "Sleep", CategoryId = category.Id, ParentId = life.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => groups.AddAsync(new CreateGeneralHealthInfoGroupDto { Name = "x", CategoryId = category.Id, ParentId = int.MaxValue }));
        await groups.UpdateAsync(new UpdateGeneralHealthInfoGroupDto { Id = sleep.Id, Name = "Sleeping", CategoryId = category.Id, ParentId = life.Id });
        // The list shows Life alone at the top level, with the renamed Sleeping as its one child.
        var listed = Assert.Single(await groups.GetAsync(category.Id));
        Assert.Equal(("Life", "Sleeping"), (listed.Name, Assert.Single(listed.Children).Name));
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateGeneralHealthInfoGroupDto { Id = int.MaxValue, CategoryId = category.Id }));

        // Life can't be deleted while Sleep is under it, and Sleep can't be deleted once a
        // question attribute belongs to it.
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(life.Id));
        await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Hours", GroupId = sleep.Id, OfficeId = office.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(sleep.Id));
        // A group with no children or questions is deleted, and a second delete is refused.
        var spare = await groups.AddAsync(new CreateGeneralHealthInfoGroupDto { Name = "Spare", CategoryId = category.Id });
        await groups.DeleteAsync(spare.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(spare.Id));
    }
}
