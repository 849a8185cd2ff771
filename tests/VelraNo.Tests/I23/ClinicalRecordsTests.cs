using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Allergies;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I23;

[Collection("I23")]
public class ClinicalRecordsTests(I23Fixture fx)
{
    private Task<Office> OfficeAsync() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    private Task<Patient> PatientAsync() => fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Rad",
        NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() } });

    [Fact]
    public async Task Health_answers_read_back_with_their_questions_type_group_and_options()
    {
        var office = await OfficeAsync();
        var patient = await PatientAsync();
        var group = await fx.SaveAsync(new GeneralHealthInfoGroup { Name = "Life", OfficeId = office.Id });
        GeneralHealthInfoAttribute Question(string name, GeneralHealthInfoAttributeType type, int order) => new() { Name = name, Order = order, AttributeType = type, OfficeId = office.Id,
            GroupId = group.Id, Options = [new() { Id = 1, Name = "Yes" }, new() { Id = 2, Name = "No" }] };
        var smoke = await fx.SaveAsync(Question("Smoking", GeneralHealthInfoAttributeType.Select, 1));
        var note = await fx.SaveAsync(Question("Note", GeneralHealthInfoAttributeType.Text, 2));
        using var scope = fx.Scope(0, office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IGeneralHealthInfoService>();
        await service.UpdateAsync(new GeneralHealthInfoDto { PatientId = patient.Id,
            Values = [new() { AttributeId = smoke.Id, SelectedOptionId = 2 }, new() { AttributeId = note.Id, Text = "none" }] });

        var query = new GetGeneralHealthInfoParams { PatientId = patient.Id };
        var answers = await service.GetAsync(query);
        var full = await service.GetFullDataAsync(query);

        Assert.Equal([(smoke.Id, smoke.AttributeType, 2), (note.Id, note.AttributeType, 2)], answers.Select(x => (x.AttributeId, x.AttributeType, x.Options.Count)));
        Assert.All(answers, x => Assert.Equal(group.Id, x.GroupId));
        Assert.Equal([(smoke.AttributeType, group.Id, "No"), (note.AttributeType, group.Id, "No")],
            full.Select(x => (x.AttributeType, x.GroupId.Value, x.Options[1].Name)));
    }

    [Fact]
    public async Task A_patients_allergies_read_back_with_their_comments()
    {
        var patient = await PatientAsync();
        var group = await fx.SaveAsync(new AllergiesGroup { Title = "Drugs" });
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAllergiesService>();
        await service.AddPatientAllergyAsync(new AddPatientAllergyDto { PatientId = patient.Id, AllergiesGroupId = group.Id, Comment = "Penicillin: rash" });
        await service.AddPatientAllergyAsync(new AddPatientAllergyDto { PatientId = patient.Id, AllergiesGroupId = group.Id, Comment = "Pollen" });

        Assert.Equal(["Penicillin: rash", "Pollen"], (await service.GetPatientAllergiesAsync(patient.Id, null)).OrderBy(x => x.Id).Select(x => x.Comment));
    }
}
