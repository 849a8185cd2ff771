/*
 * Tests cover patients' general health answers, allergies, medical certificates and tooth
 * statuses. Each test first saves its own office, patient and lookup rows through fx.SaveAsync. It
 * then opens a scope with fx.Scope, resolves the service under test from that scope's provider,
 * writes through it and reads back through the same service instance. Offices and patients get
 * Guid-based values, so tests that share the collection's fixture never match each other's rows.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Allergies;
using VelraNo.Application.DTOs.Requests.DentalStatus;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.DTOs.Requests.MedicalCertificate;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

[Collection("HealthRecords")]
public class HealthRecordsTests(HealthRecordsFixture fx)
{
    /// <summary>
    /// The whole city, state and organization chain is saved with the office in one call; the Guid
    /// in the title keeps each office distinct.
    /// </summary>
    private Task<Office> OfficeAsync() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// A Guid in "N" form has 32 hex digits, so [..10] gives a fresh 10-character national code for
    /// each patient.
    /// </summary>
    private Task<Patient> PatientAsync() => fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Rad",
        NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() } });

    [Fact]
    public async Task Health_answers_read_back_with_their_questions_type_group_and_options()
    {
        var office = await OfficeAsync();
        var patient = await PatientAsync();
        var group = await fx.SaveAsync(new GeneralHealthInfoGroup { Name = "Life", OfficeId = office.Id });
        // Both questions get the same two options, Yes with id 1 and No with id 2, so option id 2
        // always means "No" below.
        GeneralHealthInfoAttribute Question(string name, GeneralHealthInfoAttributeType type, int order) => new() { Name = name, Order = order, AttributeType = type, OfficeId = office.Id,
            GroupId = group.Id, Options = [new() { Id = 1, Name = "Yes" }, new() { Id = 2, Name = "No" }] };
        var smoke = await fx.SaveAsync(Question("Smoking", GeneralHealthInfoAttributeType.Select, 1));
        var note = await fx.SaveAsync(Question("Note", GeneralHealthInfoAttributeType.Text, 2));
        // The update and both reads resolve their service from this one scope, which is opened
        // with the office's id.
        using var scope = fx.Scope(0, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IGeneralHealthInfoService>();
        // The select question is answered by option id 2 and the text question by free text.
        await service.UpdateAsync(new GeneralHealthInfoDto { PatientId = patient.Id,
            Values = [new() { AttributeId = smoke.Id, SelectedOptionId = 2 }, new() { AttributeId = note.Id, Text = "none" }] });

        // The same query object drives both reads, so they differ only in the shape of what they
        // return.
        var query = new GetGeneralHealthInfoParams { PatientId = patient.Id };
        var answers = await service.GetAsync(query);
        var full = await service.GetFullDataAsync(query);

        // Asserts the sequence in question order, smoke then note, and checks that even the text
        // question carries its two options.
        Assert.Equal([(smoke.Id, smoke.AttributeType, 2), (note.Id, note.AttributeType, 2)], answers.Select(x => (x.AttributeId, x.AttributeType, x.Options.Count)));
        Assert.All(answers, x => Assert.Equal(group.Id, x.GroupId));
        // Options[1] is the second option, "No", on both questions; GroupId is nullable here, so
        // .Value is taken.
        Assert.Equal([(smoke.AttributeType, group.Id, "No"), (note.AttributeType, group.Id, "No")],
            full.Select(x => (x.AttributeType, x.GroupId.Value, x.Options[1].Name)));
    }

    [Fact]
    public async Task A_patients_allergies_read_back_with_their_comments()
    {
        var patient = await PatientAsync();
        // The allergy group has no office, and the scope below is opened with no arguments.
        var group = await fx.SaveAsync(new AllergiesGroup { Title = "Drugs" });
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAllergiesService>();
        await service.AddPatientAllergyAsync(new AddPatientAllergyDto { PatientId = patient.Id, AllergiesGroupId = group.Id, Comment = "Penicillin: rash" });
        await service.AddPatientAllergyAsync(new AddPatientAllergyDto { PatientId = patient.Id, AllergiesGroupId = group.Id, Comment = "Pollen" });

        // Ordering by Id puts the comments in the order they were added, so both are checked
        // verbatim, including the colon in the first.
        Assert.Equal(["Penicillin: rash", "Pollen"], (await service.GetPatientAllergiesAsync(patient.Id, null)).OrderBy(x => x.Id).Select(x => x.Comment));
    }

    [Fact]
    public async Task Certificates_and_tooth_statuses_are_listed_with_their_patients_names_and_a_certificates_days()
    {
        var office = await OfficeAsync();
        var patient = await PatientAsync();
        using var scope = fx.Scope(0, office.Id);
        var certificates = scope.ServiceProvider.GetRequiredService<IMedicalCertificateService>();
        var from = new DateTime(2026, 3, 1);
        // UpTo is From plus 3 days here and plus 1 day on the next request; DiffDay is expected to
        // report exactly those counts.
        await certificates.AddAsync(new AddMedicalCertificateRequestDto { PatientId = patient.Id, OfficeId = office.Id, Disease = "Flu", From = from, UpTo = from.AddDays(3) });
        await certificates.AddAsync(new AddMedicalCertificateRequestDto { PatientId = patient.Id, OfficeId = office.Id, Disease = "Cold", From = from, UpTo = from.AddDays(1) });
        var teeth = scope.ServiceProvider.GetRequiredService<IDentalStatusService>();
        // The method name AdAsync is used as it stands; ToothNumber takes a char, not a number.
        await teeth.AdAsync(new AddDentalStatusDto { PatientId = patient.Id, ToothNumber = '6' });
        await teeth.AdAsync(new AddDentalStatusDto { PatientId = patient.Id, ToothNumber = '7' });

        var listed = (await certificates.GetAsync(new GetMedicalCertificateRequestParams { OfficeId = office.Id, PageNumber = 1, PageSize = 10 })).List;
        // Sorting by disease keeps the check independent of the service's own order. For example,
        // Cold runs 1 day and Flu 3 days, and both carry the patient's first and last name joined
        // by a space.
        Assert.Equal([("Cold", 1, "Sara Rad"), ("Flu", 3, "Sara Rad")], listed.Select(x => (x.Disease, x.DiffDay, x.PatientFullName)).OrderBy(x => x.Disease));
        Assert.Equal(["Sara Rad", "Sara Rad"], (await teeth.GetAsync(new GetDentalStatusParams { PatientId = patient.Id })).Select(x => x.PatientFullName));
    }
}
