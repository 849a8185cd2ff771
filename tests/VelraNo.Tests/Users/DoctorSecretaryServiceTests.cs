/*
 * Checks the doctor-secretary service: linking users to a doctor as secretaries within a clinic,
 * listing them per clinic, and removing links one or several at a time. It also checks that
 * unknown doctor or secretary ids are refused. Links are made in one clinic's scope and compared
 * with a scope for a second clinic, which sees none of them.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class DoctorSecretaryServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// Every call saves a doctor with the same code "ds" but a new user and expertise.
    /// </summary>
    private Task<Doctor> DoctorAsync() => fixture.SaveAsync(new Doctor { MedicalSystemCode = "ds", User = new User(), Expertise = new Expertise { Title = "e" } });

    [Fact]
    public async Task A_doctors_secretaries_are_added_once_each_in_the_center_listed_and_removed_one_or_several_at_a_time()
    {
        var clinic = await fixture.ClinicAsync("doctor-secretaries");
        var doctor = await DoctorAsync();
        var first = await fixture.SaveAsync(new User { FirstName = "s1" });
        var second = await fixture.SaveAsync(new User { FirstName = "s2" });
        var third = await fixture.SaveAsync(new User { FirstName = "s3" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSecretaryService>();

        await service.AddDoctorSecretaryAsync(new AddDoctorSecretaryDto { DoctorId = doctor.Id, SecretaryIds = [first.Id, second.Id] });
        // The second call repeats `first` without an exception. The listing still shows three
        // secretaries, so the repeated user is not linked twice.
        await service.AddDoctorSecretaryAsync(new AddDoctorSecretaryDto { DoctorId = doctor.Id, SecretaryIds = [first.Id, third.Id] });
        var listed = (await service.GetDoctorSecretariesAsync(new GetDoctorSecretariesDto { DrId = doctor.Id })).OrderBy(x => x.FirstName).ToList();
        Assert.Equal(["s1", "s2", "s3"], listed.Select(x => x.FirstName));
        // The listed Id values are the link ids, which the delete calls below take.
        var links = listed.Select(x => x.Id).ToList();
        // For the same doctor, a scope of another clinic lists no secretaries.
        using (var other = fixture.Scope(clinicId: (await fixture.ClinicAsync("doctor-secretaries-other")).Id))
            Assert.Empty(await other.ServiceProvider.GetRequiredService<IDoctorSecretaryService>().GetDoctorSecretariesAsync(new GetDoctorSecretariesDto { DrId = doctor.Id }));
        using var again = fixture.Scope(clinicId: clinic.Id);
        service = again.ServiceProvider.GetRequiredService<IDoctorSecretaryService>();

        await service.DeleteDoctorSecretaryAsync(links[0]);
        // Deleting the same link a second time is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteDoctorSecretaryAsync(links[0]));
        // The two remaining links are removed in one call, after which the doctor has no
        // secretaries.
        await service.DeleteDoctorsSecretariesAsync([links[1], links[2]]);
        Assert.Empty(await service.GetDoctorSecretariesAsync(new GetDoctorSecretariesDto { DrId = doctor.Id }));
    }

    [Fact]
    public async Task An_unknown_doctor_or_secretary_is_refused()
    {
        var doctor = await DoctorAsync();
        var user = await fixture.SaveAsync(new User { FirstName = "s" });
        using var scope = fixture.Scope(clinicId: (await fixture.ClinicAsync("doctor-secretaries-refused")).Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorSecretaryService>();

        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDoctorSecretaryAsync(new AddDoctorSecretaryDto { DoctorId = int.MaxValue, SecretaryIds = [user.Id] }));
        // The error message names the unknown secretary id.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.AddDoctorSecretaryAsync(new AddDoctorSecretaryDto { DoctorId = doctor.Id, SecretaryIds = [user.Id, int.MaxValue] }));
        Assert.Contains(int.MaxValue.ToString(), error.Message);
        // The valid user in the refused request was not linked either, so a failed request adds no
        // links.
        Assert.Empty(await service.GetDoctorSecretariesAsync(new GetDoctorSecretariesDto { DrId = doctor.Id }));
    }
}
