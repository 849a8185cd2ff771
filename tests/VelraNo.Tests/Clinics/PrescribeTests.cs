/*
 * Checks the laboratory prescription service end to end for one reception. Two LOINC-coded tests
 * are added in one call and read back. Deleting one of them leaves only the other.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.PrescribedLaboratory;

namespace VelraNo.Tests.Clinics;

[Collection("MedicalRecords")]
public class PrescribeTests(MedicalRecordsFixture fx)
{
    [Fact]
    public async Task A_reception_keeps_two_prescribed_laboratory_tests_and_deletes_one()
    {
        var reception = await fx.Reception();
        var doctor = await fx.Doctor();
        using var scope = fx.Request(null, doctor.UserId);
        var service = scope.Get<IPrescribeLaboratoryService>();

        await service.AddAsync(new AddPrescribedLaboratoryDto { ReceptionId = reception.Id, DoctorId = doctor.Id,
            Paraclinics = [new() { LoincCode = "2345-7" }, new() { LoincCode = "718-7" }] });
        var saved = (await service.GetAsync(reception.Id)).ToList();
        // Order sorts the codes so the check does not depend on the order GetAsync returns them
        // in.
        Assert.Equal(["2345-7", "718-7"], saved.Select(x => x.LoincCode).Order());

        await service.DeleteAsync(new DeleteCenterObject { Id = saved[0].Id });
        // Assert.Single fails if the deleted test is still listed, and the remaining id must be
        // the one that was not deleted.
        Assert.Equal(saved[1].Id, Assert.Single(await service.GetAsync(reception.Id)).Id);
    }
}
