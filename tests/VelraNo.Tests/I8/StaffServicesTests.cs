using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterPatient;
using VelraNo.Application.DTOs.Requests.DoctorSetting;
using VelraNo.Application.DTOs.Requests.ExternalDoctor;
using VelraNo.Application.DTOs.Requests.Family;
using VelraNo.Application.DTOs.Requests.PatientRecordSetting;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Requests.UserRoles;
using VelraNo.Application.DTOs.Responses.Family;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class StaffServicesTests(I8Fixture fixture)
{
    private T Get<T>(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task A_family_is_saved_with_its_members_and_read_back_and_an_unknown_member_is_refused()
    {
        var parent = await fixture.SaveAsync(new User { FirstName = "parent" });
        var child = await fixture.SaveAsync(new User { FirstName = "child" });
        using var scope = fixture.Scope();
        var service = Get<IFamilyService>(scope);

        await service.UpdateFamiliesAsync(new UpdateFamilyMemberDto
        {
            ParentId = parent.Id, Members = [new FamilyMemberResponse { MemberId = child.Id, MemberType = FamilyMemberType.Child }]
        });

        var family = await service.GetFamilyAsync(parent.Id);
        Assert.Equal("parent", family.ParentFirstName);
        var member = Assert.Single(family.Members);
        Assert.Equal(("child", FamilyMemberType.Child), (member.FirstName, member.MemberType));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateFamiliesAsync(new UpdateFamilyMemberDto
        {
            ParentId = parent.Id, Members = [new FamilyMemberResponse { MemberId = int.MaxValue }]
        }));
        Assert.Single((await service.GetFamilyAsync(parent.Id)).Members);
    }

    [Fact]
    public async Task A_doctors_record_setting_is_created_then_overwritten_and_a_doctor_without_one_reads_an_empty_one()
    {
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "2", User = new User(), Expertise = new Expertise { Title = "e" } });
        using var scope = fixture.Scope();
        var service = Get<IPatientRecordSettingService>(scope);

        Assert.Null((await service.GetAsync(doctor.Id)).VitalSignFields);
        await service.UpdateAsync(new UpdatePatientRecordSettingDto { DoctorId = doctor.Id, VitalSignFields = ["Pulse"], TextLaboratoryFields = ["A"] });
        await service.UpdateAsync(new UpdatePatientRecordSettingDto { DoctorId = doctor.Id, VitalSignFields = ["Weight", "Height"] });

        var setting = await service.GetAsync(doctor.Id);
        Assert.Equal(["Weight", "Height"], setting.VitalSignFields);
        Assert.Null(setting.TextLaboratoryFields);
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.UpdateAsync(new UpdatePatientRecordSettingDto { DoctorId = doctor.Id, LaboratoryGroupId = int.MaxValue }));
    }

    [Fact]
    public async Task A_patient_joins_a_clinic_once()
    {
        var clinic = await fixture.ClinicAsync("patients");
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "p" } });
        using var scope = fixture.Scope(patient.UserId, clinic.Id);
        var service = Get<ICenterPatientService>(scope);
        var request = new AddCenterPatientDto { PatientId = patient.Id, ClinicId = clinic.Id };

        await service.AddPatientToCenterAsync(request);
        await service.AddPatientToCenterAsync(request);

        Assert.Equal(1, await Get<ApplicationDbContext>(scope).CenterPatients.CountAsync(x => x.PatientId == patient.Id));
        Assert.Equal(clinic.Id, (await service.GetAsync(patient.Id)).ClinicId);
    }

    [Fact]
    public async Task A_users_roles_of_one_type_are_replaced_by_the_distinct_roles_given()
    {
        var user = await fixture.SaveAsync(new User { FirstName = "roles" });
        await fixture.SaveAsync(new UserType { UserId = user.Id, UserTypeId = AppUserType.Secretary });
        await fixture.SaveAsync(new Role { Id = 880001, Name = "r1" });
        await fixture.SaveAsync(new Role { Id = 880002, Name = "r2" });
        using var scope = fixture.Scope();
        var service = Get<IUserRoleService>(scope);

        await service.UpdateUserRolesAsync(new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary, UserRoles = [880001, 880001] });
        await service.UpdateUserRolesAsync(new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary, UserRoles = [880002] });

        Assert.Equal([880002], await Get<ApplicationDbContext>(scope).UserRoles.Where(x => x.UserId == user.Id).Select(x => x.RoleId).ToListAsync());
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRolesAsync(
            new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Doctor, UserRoles = [880002] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRolesAsync(
            new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary, UserRoles = [int.MaxValue] }));
    }

    [Fact]
    public async Task An_external_doctor_needs_a_known_expertise_and_a_doctor_setting_a_known_doctor()
    {
        using var scope = fixture.Scope();

        await Assert.ThrowsAsync<BadRequestException>(() =>
            Get<IExternalDoctorService>(scope).CreateAsync(new CreateExternalDoctorDto { ExpertiseId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() =>
            Get<IDoctorSettingService>(scope).UpdateDoctorSettingAsync(new UpdateDoctorSettingDto { DoctorId = int.MaxValue }));
    }

    [Fact]
    public async Task An_employee_is_a_new_secretary_user_of_the_center_and_no_other_type_is_taken()
    {
        var clinic = await fixture.ClinicAsync("employees");
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = Get<IEmployeeService>(scope);

        var user = await service.AddAsync(new UserForCreateDto { UserName = "employee", NationalCode = "4440001111", Password = "p", UserType = AppUserType.Secretary });

        var context = Get<ApplicationDbContext>(scope);
        Assert.True(await context.EmployeeCenters.AnyAsync(x => x.EmployeeId == user.Id && x.ClinicId == clinic.Id));
        Assert.True(await context.UserType.AnyAsync(x => x.UserId == user.Id && x.UserTypeId == AppUserType.Secretary && x.ClinicId == clinic.Id));
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.AddAsync(new UserForCreateDto { UserName = "employee2", NationalCode = "4440002222", UserType = AppUserType.Doctor }));
    }
}
