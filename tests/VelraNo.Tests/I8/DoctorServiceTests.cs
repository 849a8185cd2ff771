using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class DoctorServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task A_new_doctor_joins_the_centers_department_with_its_center_info_and_is_listed_and_read_back()
    {
        var clinic = await fixture.ClinicAsync("doctors");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var expertise = await fixture.SaveAsync(new Expertise { Title = "heart" });
        var admin = await fixture.SaveAsync(new User { UserName = "dradmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorService>();
        CreateDoctorDto Request(int expertiseId) => new()
        {
            DepartmentId = department.Id,
            User = new UserForCreateDto { UserName = "drnew", NationalCode = "8880001111", FirstName = "Ali", Mobile = "0912", Password = "p" },
            Doctor = new DoctorForCreateDto { ExpertiseId = expertiseId, MedicalSystemCode = "m-1", PersonnelNumber = "P7" }
        };

        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Request(int.MaxValue), useTransaction: false));
        var doctor = await service.AddAsync(Request(expertise.Id), useTransaction: false);

        var listed = Assert.Single(await service.GetDoctorsAsync(new GetDoctorsDto()));
        Assert.Equal((doctor.Id, false), (listed.Id, listed.IsDelete));
        var read = await service.GetDoctorAsync(doctor.Id);
        Assert.Equal(("m-1", "P7"), (read.MedicalSystemCode, read.PersonnelNumber));
        Assert.Equal(doctor.Id, (await service.GetDoctorByNationalCodeAsync("8880001111")).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorAsync(int.MaxValue));
    }
}
