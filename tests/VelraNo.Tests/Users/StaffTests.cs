/*
 * Uses ClinicStaffFixture, whose ClinicScope opens a service scope for a given clinic id, to check
 * the center's staff. One test adds a pre-receptionist and an employee through IEmployeeService
 * and lists them. The other saves assistants, a doctor and a secretary linked to one department,
 * then reads the center users list from IUserService.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

/// <summary>
/// xUnit runs the test classes of the ClinicStaff collection one at a time and hands them one
/// shared ClinicStaffFixture instance.
/// </summary>
[Collection("ClinicStaff")]
public class StaffTests(ClinicStaffFixture fixture)
{
    [Fact]
    public async Task A_pre_receptionist_and_an_employee_are_added_as_the_centers_staff_and_listed()
    {
        using var scope = fixture.ClinicScope((await fixture.ClinicAsync("employees")).Id);
        var service = scope.ServiceProvider.GetRequiredService<IEmployeeService>();

        // Each staff member gets its type's name as FirstName, so the list can be checked by those
        // names.
        foreach (var (type, code) in new[] { (AppUserType.PreReceptionist, "1700000011"), (AppUserType.Employee, "1700000012") })
            await service.AddAsync(new UserForCreateDto { UserName = "s2-" + code, NationalCode = code, FirstName = type.ToString(), Password = "p", UserType = type });

        // Order sorts the names, so Employee comes before PreReceptionist whatever order the
        // service returns them in.
        Assert.Equal(["Employee", "PreReceptionist"], (await service.GetAsync()).Select(x => x.FirstName).Order());
    }

    [Fact]
    public async Task The_centers_users_list_tells_an_assistant_who_signs_in_from_one_who_does_not_and_gives_each_staff_id()
    {
        var clinic = await fixture.ClinicAsync("center users");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var (signsIn, noLogin) = (await fixture.SaveAsync(new User { UserName = "s2-in", FirstName = "in" }), await fixture.SaveAsync(new User { UserName = "s2-out", FirstName = "out" }));
        // Both assistants have detail rows in the clinic, one with WithoutLogin false and one with
        // it true, and the list must carry that flag.
        await fixture.SaveAsync(new AssistantDetail { AssistantId = signsIn.Id, ClinicId = clinic.Id, WithoutLogin = false });
        await fixture.SaveAsync(new AssistantDetail { AssistantId = noLogin.Id, ClinicId = clinic.Id, WithoutLogin = true });
        foreach (var assistant in new[] { signsIn, noLogin })
            await fixture.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = department.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "s2-9", User = new User { FirstName = "zdoc" }, Expertise = new Expertise { Title = "e" } });
        await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        var secretary = await fixture.SaveAsync(new User { UserName = "s2-sec", FirstName = "zsec" });
        await fixture.SaveAsync(new SecretaryDepartment { SecretaryId = secretary.Id, DepartmentId = department.Id });
        using var scope = fixture.ClinicScope(clinic.Id);

        var page = await scope.ServiceProvider.GetRequiredService<IUserService>().GetCenterUsersDetailAsync(new GetCenterUsersDetailPagedParamsRequestDto());

        // Rows are sorted by UserId, FullName is trimmed, and each row's id is the first of
        // AssistantId, DoctorId and SecretaryId that is set, else 0. The doctor's row therefore
        // carries the Doctor id, and the secretary's row is expected with WithoutLogin true
        // although it has no assistant detail.
        Assert.Equal([("in", false, signsIn.Id), ("out", true, noLogin.Id), ("zdoc", false, doctor.Id), ("zsec", true, secretary.Id)],
            page.List.OrderBy(x => x.UserId).Select(x => (x.FullName.Trim(), x.WithoutLogin, x.AssistantId ?? x.DoctorId ?? x.SecretaryId ?? 0)));
    }
}
