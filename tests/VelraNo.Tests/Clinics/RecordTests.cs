/*
 * Tests three services that keep a clinic's own lists: a center's contacts and contact groups, a
 * patient's allergies, and special diseases with optional parents. Each test opens one request
 * scope and drives its service through add, update, search and delete. Unknown ids and a second
 * delete are expected to end in BadRequestException. Allergy group, sign and disease names carry a
 * fresh Guid so that name searches and Contains checks pick out this test's rows among any others
 * saved.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Allergies;
using VelraNo.Application.DTOs.Requests.Contact;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Disease;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Lists a center keeps by hand: contacts and their groups, a patient's allergies and the special diseases.
/// </summary>
[Collection("Clinics")]
public class RecordTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_contacts_are_found_by_name_and_custom_id_edited_and_deleted()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var service = scope.Get<IContactService>();
        // The group and its contact belong to a new office, so every later search filtered by this
        // office sees only them.
        var group = await service.AddContactGroupAsync(new CreateContactGroupDto { Title = "Labs", OfficeId = office.Id });
        var contact = await service.AddContactAsync(new CreateContactDto { GroupId = group.Id, Name = "Razi lab", Mobile = "0912" });

        await service.UpdateContactGroupAsync(new ContactGroupDto { Id = group.Id, Title = "Laboratories", OfficeId = office.Id });
        Assert.Equal("Laboratories", (await service.GetContactGroupByIdAsync(group.Id)).Title);
        // "Labor" is part of the new title "Laboratories" but not of the old "Labs". A match here
        // therefore also proves the rename was saved, and shows the group search matches part of a
        // name.
        Assert.Equal([group.Id], (await service.GetContactGroupsAsync(new GetContactGroupsDto { OfficeId = office.Id, Name = "Labor" })).Select(x => x.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetContactGroupByIdAsync(int.MaxValue));
        // An update of an id that no group has must throw rather than create anything.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateContactGroupAsync(new ContactGroupDto { Id = int.MaxValue }));

        await service.UpdateContactAsync(new EditContactDto { Id = contact.Id, GroupId = group.Id, Name = "Razi", Mobile = "0913" });
        // "Raz" is part of the new name "Razi", so exactly one contact is expected. Its GroupTitle
        // must show the group's renamed title.
        var found = Assert.Single(await service.GetContactsAsync(new GetContactsDto { OfficeId = office.Id, Name = "Raz" }));
        Assert.Equal(("Razi", "0913", "Laboratories"), (found.Name, found.Mobile, found.GroupTitle));
        // The office holds one contact, so one past its custom id matches nothing. This shows the
        // custom id filter is an exact match.
        Assert.Empty(await service.GetContactsAsync(new GetContactsDto { OfficeId = office.Id, CustomId = found.CustomId + 1 }));
        // CustomId is nullable on the listed item, hence .Value when building the lookup by custom
        // id.
        Assert.Equal(contact.Id, (await service.GetContactByCustomIdAsync(new GetByCustomIdParams { OfficeId = office.Id, CustomId = found.CustomId.Value })).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateContactAsync(new EditContactDto { Id = int.MaxValue }));

        await service.DeleteContactAsync(contact.Id);
        Assert.Empty(await service.GetContactsAsync(new GetContactsDto { OfficeId = office.Id }));
        // A second delete of the same contact throws, so a deleted contact is no longer found by
        // its id.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteContactAsync(contact.Id));
    }

    [Fact]
    public async Task A_patients_allergies_are_kept_per_reception_with_their_group_and_sign()
    {
        var patient = await fx.Patient();
        var group = await fx.SaveAsync(new AllergiesGroup { Title = "Drug " + Guid.NewGuid() });
        var sign = await fx.SaveAsync(new AllergiesSign { Title = "Rash " + Guid.NewGuid() });
        var reception = await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now });
        using var scope = fx.Request(null);
        var service = scope.Get<IAllergiesService>();

        Assert.Contains(await service.GetAllergiesGroupAsync(), x => x.Id == group.Id && x.Title == group.Title);
        Assert.Contains(await service.GetAllergiesSignsAsync(), x => x.Id == sign.Id && x.Title == sign.Title);
        // The first allergy is tied to the reception and has a sign, while the second has neither.
        // A null reception filter should therefore list both, and the reception filter only the
        // first.
        await service.AddPatientAllergyAsync(new AddPatientAllergyDto { PatientId = patient.Id, AllergiesGroupId = group.Id, AllergiesSignId = sign.Id, ReceptionId = reception.Id });
        await service.AddPatientAllergyAsync(new AddPatientAllergyDto { PatientId = patient.Id, AllergiesGroupId = group.Id });
        Assert.Equal(2, (await service.GetPatientAllergiesAsync(patient.Id, null)).Count());
        var allergy = Assert.Single(await service.GetPatientAllergiesAsync(patient.Id, reception.Id));
        // The titles show that the group and the sign are joined into the listed allergy.
        Assert.Equal((group.Title, sign.Title), (allergy.AllergiesGroupTitle, allergy.AllergiesSignTitle));

        await service.RemovePatientAllergyAsync(allergy.Id);
        Assert.Empty(await service.GetPatientAllergiesAsync(patient.Id, reception.Id));
        // Removing the same allergy again must throw.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemovePatientAllergyAsync(allergy.Id));
    }

    [Fact]
    public async Task A_special_disease_needs_a_known_parent_is_found_by_name_and_is_kept_while_a_patient_has_it()
    {
        using var scope = fx.Request(null);
        var service = scope.Get<IDiseaseService>();
        var name = "Thalassemia " + Guid.NewGuid();

        // If this refused add had saved a row anyway, the Single search below would find two
        // diseases with this name.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDiseaseAsync(new AddDiseaseDto { Name = name, ParentId = int.MaxValue }));
        await service.AddDiseaseAsync(new AddDiseaseDto { Name = name });
        var disease = Assert.Single(await service.GetDiseasesAsync(name));
        Assert.Equal(name, disease.Title);
        // The child's name starts with the parent's Guid-tagged name, so later searches by that
        // name find both of them.
        await service.AddDiseaseAsync(new AddDiseaseDto { Name = name + " minor", ParentId = disease.Id });

        await service.UpdateDiseaseAsync(new UpdateDiseaseDto { Id = disease.Id, Name = name + " major" });
        // After the rename, the search by the shared stem finds the parent under its new title and
        // the child. The titles are sorted so the list order is not relied on.
        Assert.Equal([name + " major", name + " minor"], (await service.GetDiseasesAsync(name)).Select(x => x.Title).Order());
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateDiseaseAsync(new UpdateDiseaseDto { Id = int.MaxValue, Name = "x" }));
        // An existing disease given an unknown parent is refused as well, just as on add.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateDiseaseAsync(new UpdateDiseaseDto { Id = disease.Id, Name = "x", ParentId = int.MaxValue }));

        var child = (await service.GetDiseasesAsync(name + " minor")).Single();
        // A patient row pointing at the child makes its delete refused. A fresh disease with no
        // patients is then deleted and no longer found.
        await fx.SaveAsync(new PatientDisease { DiseaseId = child.Id, PatientId = (await fx.Patient()).Id });
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteDiseaseAsync(child.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteDiseaseAsync(int.MaxValue));
        await service.AddDiseaseAsync(new AddDiseaseDto { Name = name + " gone" });
        await service.DeleteDiseaseAsync((await service.GetDiseasesAsync(name + " gone")).Single().Id);
        Assert.Empty(await service.GetDiseasesAsync(name + " gone"));
    }
}
