/*
 * Checks that related image groups are listed per doctor and patient. The doctor gets three
 * groups, two for one patient and one for another, and only the first patient's two may be listed.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.RelatedImageGroup;
using VelraNo.Application.DTOs.Responses.RelatedImageGroup;

namespace VelraNo.Tests.Clinics;

[Collection("MedicalRecords")]
public class RelatedImageGroupTests(MedicalRecordsFixture fx)
{
    [Fact]
    public async Task A_patients_image_groups_are_listed_for_their_doctor_only()
    {
        var doctor = await fx.Doctor();
        var patient = (await fx.Reception()).PatientId;
        var other = (await fx.Reception()).PatientId;
        using var scope = fx.Scope();
        var groups = scope.Get<IRelatedImageGroupService>();

        await groups.AddAsync(new AddRelatedImageGroupDto { Name = "Acne", DoctorId = doctor.Id, PatientId = patient });
        await groups.AddAsync(new AddRelatedImageGroupDto { Name = "Scar", DoctorId = doctor.Id, PatientId = patient });
        await groups.AddAsync(new AddRelatedImageGroupDto { Name = "Mole", DoctorId = doctor.Id, PatientId = other });

        var listed = await groups.GetAsync(new GetRelatedImageGroupsParams { DoctorId = doctor.Id, PatientId = patient });
        // Order makes the check independent of the order in which the groups are returned.
        Assert.Equal(["Acne", "Scar"], listed.Select(x => x.Name).Order());
    }
}
