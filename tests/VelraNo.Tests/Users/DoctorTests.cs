/*
 * Checks that the municipality doctor group given at creation is stored and then returned by
 * GetDoctorAsync, using a clinic-bound scope with an acting admin user.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("ClinicStaff")]
public class DoctorTests(ClinicStaffFixture fixture)
{
    [Fact]
    public async Task A_doctors_municipality_group_is_saved_and_read_back()
    {
        var clinic = await fixture.ClinicAsync("municipality groups");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var expertise = await fixture.SaveAsync(new Expertise { Title = "teeth" });
        var admin = await fixture.SaveAsync(new User { UserName = "s2-admin" });
        using var scope = fixture.ClinicScope(clinic.Id, admin.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorService>();
        // Adds a doctor in the test department and uses the code as national code, medical system
        // code and user name suffix, so each call makes a distinct user. The group is the only
        // other field that varies.
        Task<Doctor> Add(string code, MunicipalityDoctorGroup group) => service.AddAsync(new CreateDoctorDto
        {
            DepartmentId = department.Id,
            User = new UserForCreateDto { UserName = "s2-" + code, NationalCode = code, FirstName = "Dr", Mobile = "0912", Password = "p" },
            Doctor = new DoctorForCreateDto { ExpertiseId = expertise.Id, MedicalSystemCode = code, MunicipalityDoctorCode = group }
        }, useTransaction: false);

        var dentist = await Add("1700000021", MunicipalityDoctorGroup.Dentist);
        var midwife = await Add("1700000022", MunicipalityDoctorGroup.Midwife);

        // Two different groups are saved, so a value stuck on a default or copied from one doctor
        // to the other would fail the pair comparison.
        Assert.Equal([MunicipalityDoctorGroup.Dentist, MunicipalityDoctorGroup.Midwife],
            [(await service.GetDoctorAsync(dentist.Id)).MunicipalityDoctorCode, (await service.GetDoctorAsync(midwife.Id)).MunicipalityDoctorCode]);
    }
}
