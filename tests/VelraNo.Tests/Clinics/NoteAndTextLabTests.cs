/*
 * Exercises four areas through services resolved from a ClinicsFixture request scope: a doctor's
 * text lab panels and a patient's result rows, the notes and note templates of a visit with a
 * doctor's note colours, sharing a patient's archive with other doctors, and a doctor's own drug
 * interference pairs. Each test first saves its own rows through the fixture. GUIDs in names,
 * codes and texts keep rows left by other tests in the shared collection from matching its
 * queries. The service calls then run in order, and each test expects BadRequestException wherever
 * a rule is broken.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DrugInterference;
using VelraNo.Application.DTOs.Requests.SharedArchive;
using VelraNo.Application.DTOs.Requests.TextLaboratory;
using VelraNo.Application.DTOs.Requests.VisitNote;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A doctor's text lab panels with a patient's results, the notes and note templates of a visit,
/// a patient's archive shared with other doctors, and a doctor's own drug interferences.
/// </summary>
[Collection("Clinics")]
public class NoteAndTextLabTests(ClinicsFixture fx)
{
    /// <summary>
    /// Builds an unsaved user with one user type. The national code is the first 10 hex characters
    /// of a new GUID, so each user gets its own code.
    /// </summary>
    private static User NewUser(AppUserType type) => new()
    {
        FirstName = "Note", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    /// <summary>
    /// Saves a doctor with a new user and expertise, and returns it with its generated Id and
    /// UserId.
    /// </summary>
    private Task<Doctor> NewDoctor() => fx.SaveAsync(new Doctor { MedicalSystemCode = "5", User = NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "GP" } });

    [Fact]
    public async Task A_text_lab_panel_is_added_updated_given_results_and_deleted_only_once_its_results_are_gone()
    {
        var doctor = await NewDoctor();
        var patient = await fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });
        // The scope acts as the doctor's user, and its HTTP context gets the loopback address as
        // the caller's IP before the service is resolved.
        using var scope = fx.Scope(doctor.UserId);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        var service = scope.ServiceProvider.GetRequiredService<ITextLaboratoryService>();

        // The panel gets a label only for parameter 1 and a normal range only for parameter 30;
        // the other parameters stay unset.
        await service.AddTextLaboratoryGroupAsync(new AddTextLaboratoryGroupDto { Title = "CBC", DoctorId = doctor.Id, Labels = new() { Parameter1Label = "WBC" }, NormalRanges = new() { Parameter30Min = "1", Parameter30Max = "9" } });
        var group = Assert.Single(await service.GetTextLaboratoriesAsync(doctor.Id));
        // The update sends new labels but no normal ranges. The reads below expect the labels
        // replaced, while the ranges from the add, 1 to 9, stay as they were.
        await service.UpdateTextLaboratoryAsync(new UpdateTextLaboratoryGroupDto { Id = group.Id, Title = "Blood", Labels = new() { Parameter1Label = "RBC", Parameter30Label = "PLT" } });
        Assert.Equal("Blood", Assert.Single(await service.GetTextLaboratoriesAsync(doctor.Id)).Title);
        var labels = await service.GetTextLaboratoryLabelsAsync(group.Id);
        Assert.Equal(("RBC", "PLT"), (labels.Parameter1Label, labels.Parameter30Label));
        var ranges = await service.GetTextLaboratoryNormalValuesAsync(group.Id);
        Assert.Equal((group.Id, "1", "9"), (ranges.LaboratoryGroupId, ranges.Parameter30Min, ranges.Parameter30Max));

        await service.AddTextLaboratoryValuesAsync(new TextLaboratoryGroupValueDto { LaboratoryGroupId = group.Id, PatientId = patient.Id, DoctorId = doctor.Id, LaboratoryDate = DateTime.Today, Parameter1Value = "5", Parameter30Value = "300" });
        // The results are read by patient with no second filter. The single row returned is edited
        // and sent back as the update, so only Parameter1Value changes from 5 to 6 while
        // Parameter30Value keeps 300.
        var value = Assert.Single(await service.GetTextLaboratoryValuesAsync(patient.Id, null));
        value.Parameter1Value = "6";
        await service.UpdateTextLaboratoryValuesAsync(value);
        var read = await service.GetTextLaboratoryValuesByIdAsync(value.Id);
        Assert.Equal(("6", "300"), (read.Parameter1Value, read.Parameter30Value));

        // The panel still has a result row, so deleting it must fail. After the row is deleted,
        // the same call succeeds and the doctor has no panels left.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteTextLaboratoryAsync(group.Id));
        await service.DeleteTextLaboratoryValueAsync(value.Id);
        await service.DeleteTextLaboratoryAsync(group.Id);
        Assert.Empty(await service.GetTextLaboratoriesAsync(doctor.Id));
    }

    [Fact]
    public void A_results_values_are_named_by_the_panels_labels_and_unlabelled_ones_are_left_out()
    {
        using var scope = fx.Scope();
        // Parameter 2 has a value but no label, so the expected map holds only RBC to 6 and HB to
        // 7, keyed by each label.
        var values = scope.ServiceProvider.GetRequiredService<ITextLaboratoryService>().GetTextLaboratoryGroupValues(
            new TextLaboratoryValue { Parameter1Value = "6", Parameter2Value = "x", Parameter3Value = "7" },
            new TextLaboratoryLabel { Parameter1Label = "RBC", Parameter3Label = "HB" });
        Assert.Equal(new Dictionary<string, string> { ["RBC"] = "6", ["HB"] = "7" }, values);
    }

    [Fact]
    public async Task A_receptions_visit_notes_are_added_listed_and_deleted_and_an_unknown_id_deletes_none()
    {
        var user = NewUser(AppUserType.Patient);
        // The reception's patient and creator are the same new user.
        var reception = await fx.SaveAsync(new Reception { Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now });
        using (var scope = fx.Scope())
        {
            var service = scope.ServiceProvider.GetRequiredService<IVisitNoteService>();
            // An empty list of items is refused.
            await Assert.ThrowsAsync<BadRequestException>(() => service.AddVisitNoteAsync(new AddVisitNoteDto { Items = [] }));
            await service.AddVisitNoteAsync(new AddVisitNoteDto { Items = [new() { Text = "cough", Type = VisitNoteType.History, ReceptionId = reception.Id },
                new() { Text = "flu", Type = VisitNoteType.Diagnosis, ReceptionId = reception.Id }] });
            var first = (await service.GetVisitNotesAsync(reception.Id)).First();
            // One known id and int.MaxValue, which matches no note, are deleted together. The call
            // must fail, and the count in the next scope shows the known note was not deleted
            // either.
            await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteVisitNoteAsync(new DeleteVisitNotesDto { Ids = [first.Id, int.MaxValue] }));
        }
        // A second request scope, so the reads below don't go through the first scope's services.
        using var next = fx.Scope();
        var notes = next.ServiceProvider.GetRequiredService<IVisitNoteService>();
        var ids = (await notes.GetVisitNotesAsync(reception.Id)).Select(x => x.Id).ToList();
        // Both notes added above survive the failed delete.
        Assert.Equal(2, ids.Count);
        await notes.DeleteVisitNoteAsync(new DeleteVisitNotesDto { Ids = ids });
        Assert.Empty(await notes.GetVisitNotesAsync(reception.Id));
    }

    [Fact]
    public async Task A_doctor_lists_the_shared_templates_with_its_own_and_keeps_its_note_colours()
    {
        var doctor = await NewDoctor();
        var other = await NewDoctor();
        // The tag makes the template texts unique, and the listings below filter on it so
        // templates from other tests are left out.
        var tag = Guid.NewGuid().ToString("N");
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IVisitNoteService>();

        // A template without DoctorId is shared; the next one belongs to the doctor.
        await service.AddVisitNoteTemplateAsync(new AddVisitNoteTemplateDto { Text = "shared " + tag, Type = VisitNoteType.History });
        var own = await service.AddVisitNoteTemplateAsync(new AddVisitNoteTemplateDto { Text = "own " + tag, Type = VisitNoteType.History, DoctorId = doctor.Id });
        // The update renames the doctor's template and adds Text2 and Code. The search by the new
        // text and doctor then finds exactly that template, with DoctorId unchanged.
        await service.UpdateVisitNoteTemplateAsync(new UpdateVisitNoteTemplateDto { Id = own.Id, Text = "mine " + tag, Text2 = "second", Code = "c" + tag, Type = VisitNoteType.History });
        var edited = (await service.GetVisitNoteTemplatesAsync(new VisitNoteTemplateForRequestDto { Text = "mine " + tag, DoctorId = doctor.Id, PageNumber = 1, PageSize = 10 })).List.Single();
        Assert.Equal(("second", "c" + tag, doctor.Id), (edited.Text2, edited.Code, edited.DoctorId.Value));
        // Lists the texts of the templates matching the tag for a doctor. They are sorted so the
        // comparison doesn't rest on the service's order, and the first page of 10 holds both.
        Task<List<string>> List(int doctorId) => service.GetVisitNoteTemplatesAsync(new VisitNoteTemplateForRequestDto { Text = tag, DoctorId = doctorId, PageNumber = 1, PageSize = 10 })
            .ContinueWith(t => t.Result.List.Select(x => x.Text).Order().ToList());
        // The owner sees its own template beside the shared one, while the other doctor sees only
        // the shared one.
        Assert.Equal(["mine " + tag, "shared " + tag], await List(doctor.Id));
        Assert.Equal(["shared " + tag], await List(other.Id));
        await service.DeleteVisitNoteTemplateAsync(own.Id);
        // Deleting the already deleted template again must fail.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteVisitNoteTemplateAsync(own.Id));

        // Before any update the doctor has no colour setting, and reading it fails. The first
        // update then creates it, and the second overwrites Text1ForeColor from red to blue and
        // adds two back colours.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetVisitNoteSettingAsync(doctor.Id));
        await service.UpdateVisitNoteSettingAsync(new UpdateVisitNotSettingDto { DoctorId = doctor.Id, Text1ForeColor = "red" });
        await service.UpdateVisitNoteSettingAsync(new UpdateVisitNotSettingDto { DoctorId = doctor.Id, Text1ForeColor = "blue", Text1BackColor = "white", Text4BackColor = "grey" });
        var colours = await service.GetVisitNoteSettingAsync(doctor.Id);
        Assert.Equal(("blue", "white", "grey"), (colours.Text1ForeColor, colours.Text1BackColor, colours.Text4BackColor));
    }

    [Fact]
    public async Task A_doctor_shares_a_patients_archive_once_per_receiving_doctor_and_withdraws_it()
    {
        var (owner, first, second) = (await NewDoctor(), await NewDoctor(), await NewDoctor());
        var patient = await fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });
        // Each office needs a city, state and organization; the GUID in the title keeps it unique.
        var office = await fx.SaveAsync(new Office { Title = "Share " + Guid.NewGuid(),
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        // The scope acts as the owner doctor's user in this office.
        using var scope = fx.Scope(owner.UserId, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISharedArchiveService>();
        var share = new SharePatientArchiveDto { PatientDoctorId = owner.Id, PatientId = patient.Id, OfficeId = office.Id, ReceiverDoctorIds = [first.Id, second.Id] };

        await service.SharePatientArchiveAsync(share);
        // Sharing the same patient again with the same receiving doctors is refused as a
        // duplicate.
        await Assert.ThrowsAsync<BadRequestException>(() => service.SharePatientArchiveAsync(share));
        // One shared archive row is listed for each receiving doctor, two here.
        var shared = await service.GetSharedArchiveAsync(new GetSharedArchiveParams { PatientDoctorId = owner.Id, OfficeId = office.Id });
        Assert.Equal(2, shared.Count());
        await service.RemoveSharedArchiveAsync(shared.First().Id);
        Assert.Single(await service.GetSharedArchiveAsync(new GetSharedArchiveParams { PatientDoctorId = owner.Id, OfficeId = office.Id }));
        // Removing the row already removed must fail.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveSharedArchiveAsync(shared.First().Id));
    }

    [Fact]
    public async Task A_shared_archive_is_not_withdrawn_from_another_center()
    {
        var (owner, receiver) = (await NewDoctor(), await NewDoctor());
        var patient = await fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });
        var office = await fx.SaveAsync(new Office { Title = "Share " + Guid.NewGuid(),
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        // A second office in the same city, used below as the request's office.
        var other = await fx.SaveAsync(new Office { Title = "Other " + Guid.NewGuid(), CityId = office.CityId });
        var shared = await fx.SaveAsync(new SharedPatientArchive { PatientDoctorId = owner.Id, PatientId = patient.Id, ReceiverDoctorId = receiver.Id, OfficeId = office.Id });
        // The request runs as user 0 in the other office. Removing a share saved for the first
        // office must fail, and the row must stay in the database.
        using var scope = fx.Scope(0, other.Id);

        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<ISharedArchiveService>().RemoveSharedArchiveAsync(shared.Id));
        Assert.True(await fx.Context(scope).SharedPatientArchives.AnyAsync(x => x.Id == shared.Id));
    }

    [Fact]
    public async Task A_doctors_drug_interference_is_found_from_either_drug_and_removed()
    {
        var doctor = await NewDoctor();
        // Eight GUID characters make the national numbers unique, so the lookups below match only
        // this test's pair.
        var tag = Guid.NewGuid().ToString("N")[..8];
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IDrugInterferenceService>();
        AddSalamatInterferenceDto Pair(int doctorId) => new() { DoctorId = doctorId,
            SalamatDrug = new() { Fullname = "Warfarin", Nationalnumber = "W" + tag, Format = "tab", Genericcode = "1" },
            DrugInterference = new() { Fullname = "Aspirin", Nationalnumber = "A" + tag, Format = "tab", Genericcode = "2" } };
        // int.MaxValue is a doctor id no row has, and the add must fail.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddSalamatInterferenceAsync(Pair(int.MaxValue)));

        await service.AddSalamatInterferenceAsync(Pair(doctor.Id));
        // The pair is found from either drug's national number, and each lookup's Title is the
        // other drug's name: Warfarin's number gives Aspirin, and Aspirin's gives Warfarin.
        Assert.Equal("Aspirin", Assert.Single(await service.GetSalamatDrugInterference("W" + tag, doctor.Id)).Title);
        Assert.Equal("Warfarin", Assert.Single(await service.GetSalamatDrugInterference("A" + tag, doctor.Id)).Title);
        var pair = Assert.Single(await service.GetAllSalamatDrugInterfrence(doctor.Id));
        await service.RemoveSalamatInterferenceAsync(pair.Id);
        Assert.Empty(await service.GetAllSalamatDrugInterfrence(doctor.Id));
        // Removing the pair already removed must fail.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveSalamatInterferenceAsync(pair.Id));
    }
}
