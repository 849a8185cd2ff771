/*
 * Tests for a doctor's favourite para-clinic services and a prescription group's para-clinic
 * services, each kept in a Tamin and a Salamat list. Every test saves a fresh doctor through
 * NewDoctor and opens a request with no office. It then adds entries, reads them back by doctor
 * and removes them by id, checking the refused cases through BadRequestException.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Application.DTOs.Requests.Favorites;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A doctor's favourite para-clinic services and those of his prescription groups, of both insurers.
/// </summary>
[Collection("Clinics")]
public class ParaclinicTests(ClinicsFixture fx)
{
    /// <summary>
    /// Each call saves a new doctor with a new doctor-type user and a fresh expertise, so the tests
    /// do not share favourites.
    /// </summary>
    private Task<Doctor> NewDoctor() => fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });

    [Fact]
    public async Task A_doctors_favourite_para_clinics_are_stored_listed_and_removed_only_by_him()
    {
        var doctor = await NewDoctor();
        using var scope = fx.Request(null);
        var service = scope.Get<IFavoritePraClinicService>();
        // Adding an empty list and adding for an unknown doctor are both refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddTaminParaClinicAsync(new AddTaminFavoriteParaclinicDto { DoctorId = doctor.Id, Paraclinics = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddSalamatParaClinicAsync(new AddSalamatFavoriteParaclinicDto { DoctorId = int.MaxValue, Paraclinics = [new() { Name = "MRI" }] }));

        await service.AddTaminParaClinicAsync(new AddTaminFavoriteParaclinicDto { DoctorId = doctor.Id, Paraclinics = [new() { SrvId = "S1", SrvName = "CBC", DoseCode = "1", ParGrpDesc = "lab" }] });
        await service.AddSalamatParaClinicAsync(new AddSalamatFavoriteParaclinicDto { DoctorId = doctor.Id, Paraclinics = [new() { Name = "MRI", NationalNumber = "N1", ServiceType = "imaging" }] });
        var tamin = Assert.Single(await service.GetTaminParaClinicsAsync(doctor.Id));
        var salamat = Assert.Single(await service.GetSalamatParaClinicsAsync(doctor.Id));
        Assert.Equal(("CBC", "MRI"), (tamin.SrvName, salamat.Name));

        var other = await NewDoctor();
        // A second doctor cannot remove the first doctor's Tamin entry; the owner's own removal
        // then succeeds.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveTaminParaClincAsync(tamin.Id.Value, other.Id));
        await service.RemoveTaminParaClincAsync(tamin.Id.Value, doctor.Id);
        await service.RemoveSalamatParaClinicsAsync(salamat.Id.Value, doctor.Id);
        Assert.Empty(await service.GetTaminParaClinicsAsync(doctor.Id));
        Assert.Empty(await service.GetSalamatParaClinicsAsync(doctor.Id));
    }

    [Fact]
    public async Task A_prescription_groups_para_clinics_replace_the_earlier_ones_and_are_removed_one_by_one()
    {
        var doctor = await NewDoctor();
        using var scope = fx.Request(null);
        var service = scope.Get<IPrescribeGroupParaClinicService>();

        await service.AddTaminParaClinicAsync(new CreateTaminPrescribeGroupParaClinicDto { DoctorId = doctor.Id, Paraclinics = [new() { SrvId = "S1", SrvName = "CBC", DoseCode = "1", ParGrpDesc = "lab" }] });
        // A second Tamin add for the same doctor replaces the first, so only one entry remains
        // after the two calls.
        await service.AddTaminParaClinicAsync(new CreateTaminPrescribeGroupParaClinicDto { DoctorId = doctor.Id, Paraclinics = [new() { SrvId = "S2", SrvName = "FBS", DoseCode = "1", ParGrpDesc = "lab" }] });
        await service.AddSalamatParaClinicAsync(new CreateSalamatPrescribeGroupParaClinicDto { DoctorId = doctor.Id, Paraclinics = [new() { Name = "MRI", NationalNumber = "N1", ServiceType = "imaging" }] });
        var tamin = Assert.Single(await service.GetTaminParaClinicsAsync(doctor.Id, null, null));
        var salamat = Assert.Single(await service.GetSalamatParaClinicsAsync(doctor.Id, null, null));
        // Beyond the count, the Tamin group entry must carry a TaminParaClinicRepoId.
        Assert.NotNull(tamin.TaminParaClinicRepoId);

        // Group entries are removed by their own id alone, without a doctor id; removing a Salamat
        // entry a second time throws.
        await service.RemoveTaminParaClincAsync(tamin.Id);
        await service.RemoveSalamatParaClinicsAsync(salamat.Id);
        Assert.Empty(await service.GetTaminParaClinicsAsync(doctor.Id, null, null));
        Assert.Empty(await service.GetSalamatParaClinicsAsync(doctor.Id, null, null));
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveSalamatParaClinicsAsync(salamat.Id));
    }
}
