/*
 * Drives IPatientDiseaseService end to end on one patient: two entries of the same disease are
 * added, one without a reception and one tied to a reception, then listed, filtered by reception
 * and deleted.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Disease;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class PatientDiseaseServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task A_patients_disease_is_added_listed_all_or_by_reception_and_removed()
    {
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "sick" } });
        // The parent disease supplies the ParentName read back for each entry.
        var disease = await fixture.SaveAsync(new Disease { Name = "asthma", Parent = new Disease { Name = "lungs" } });
        var reception = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IPatientDiseaseService>();

        await service.AddPatientDiseaseAsync(new AddPatientDiseaseDto { PatientId = patient.Id, DiseasesId = disease.Id, Description = "since 2020" });
        await service.AddPatientDiseaseAsync(new AddPatientDiseaseDto { PatientId = patient.Id, DiseasesId = disease.Id, ReceptionId = reception.Id });

        // A null reception id lists both entries, and each carries the disease's own name and its
        // parent's name.
        var all = (await service.GetPatientDiseasesAsync(patient.Id, null)).ToList();
        Assert.Equal(2, all.Count);
        Assert.All(all, x => Assert.Equal((disease.Id, "asthma", "lungs"), (x.DiseaseId, x.DiseaseName, x.ParentName)));
        Assert.Contains(all, x => x.Description == "since 2020");
        // Filtering by the reception returns only the entry added with that ReceptionId.
        var ofReception = Assert.Single(await service.GetPatientDiseasesAsync(patient.Id, reception.Id));
        await service.DeletePatientDiseaseAsync(ofReception.Id);
        Assert.Single(await service.GetPatientDiseasesAsync(patient.Id, null));
        // Deleting an id that is already gone throws BadRequestException rather than passing
        // silently.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeletePatientDiseaseAsync(ofReception.Id));
    }
}
