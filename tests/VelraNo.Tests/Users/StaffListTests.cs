/*
 * Builds staff users of a center and saves their department links, detail rows, custom ids and
 * center links directly through UsersFixture. It then reads them back through the assistant,
 * secretary, doctor-assistant and employee services in a clinic scope. Each list is sorted by
 * first name before its tuples are compared. A deleted mark on a staff member's department link
 * shows up as that member's IsDelete and is what the IsDelete filter selects on.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.DoctorAssistant;
using VelraNo.Application.DTOs.Requests.Secretary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

/// <summary>
/// The staff lists of a center (assistants, secretaries, a doctor's assistants, employees) read back
/// each member's user fields and the fields of its link in the center.
/// </summary>
[Collection("Users")]
public class StaffListTests(UsersFixture fixture)
{
    /// <summary>
    /// Makes an unsaved user with LastName set to name plus -last, Mobile 0912 and one UserType in
    /// the given clinic. The NationalCode is the first 10 of the 32 hex digits of a new GUID in N
    /// format, so each call gets a different code.
    /// </summary>
    private static User Staff(string name, AppUserType type, int clinicId) => new()
    {
        FirstName = name, LastName = name + "-last", NationalCode = Guid.NewGuid().ToString("N")[..10], Mobile = "0912",
        UserTypes = [new UserType { UserTypeId = type, ClinicId = clinicId }]
    };

    [Fact]
    public async Task The_centers_assistants_are_listed_with_their_names_details_custom_ids_and_rooms()
    {
        var clinic = await fixture.ClinicAsync("assistant-list");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var room = await fixture.SaveAsync(new Room { Name = "r", DepartmentId = department.Id });
        var first = await fixture.SaveAsync(Staff("ast1", AppUserType.Assistant, clinic.Id));
        var second = await fixture.SaveAsync(Staff("ast2", AppUserType.Assistant, clinic.Id));
        await fixture.SaveAsync(new AssistantDepartment { AssistantId = first.Id, DepartmentId = department.Id, DefaultRoomId = room.Id });
        // The second assistant has only a link marked deleted, with no detail row and no custom
        // id, which sets up the values checked for it below.
        await fixture.SaveAsync(new AssistantDepartment { AssistantId = second.Id, DepartmentId = department.Id, IsDelete = true });
        await fixture.SaveAsync(new AssistantDetail { AssistantId = first.Id, ClinicId = clinic.Id, ServiceDeliveryDurationInMinutes = 15, WithoutLogin = false });
        await fixture.SaveAsync(new CustomAssistantId { AssistantId = first.Id, ClinicId = clinic.Id, CustomId = 7 });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAssistantService>();

        var listed = (await service.GetAsync(new GetAssistantDto())).OrderBy(x => x.FirstName).ToList();

        // With no rows behind it, the second assistant reads CustomId and DefaultRoomId as null,
        // WithoutLogin as true and a duration of 0. The first assistant's values come from its
        // detail row (15 minutes), its custom id 7 and the default room of its link.
        Assert.Equal([(first.Id, "ast1", "ast1-last", first.NationalCode, (int?)7, (int?)room.Id, false, 15, false), (second.Id, "ast2", "ast2-last", second.NationalCode, (int?)null, (int?)null, true, 0, true)],
            listed.Select(x => (x.Id, x.FirstName, x.LastName, x.NationalCode, x.CustomId, x.DefaultRoomId, x.WithoutLogin, x.ServiceDeliveryDurationInMinutes, x.IsDelete)));
        // With IsDelete set to true, the list holds just the assistant whose link is marked
        // deleted, while the unfiltered call above returned both.
        Assert.Equal(second.Id, Assert.Single(await service.GetAsync(new GetAssistantDto { IsDelete = true })).Id);
    }

    [Fact]
    public async Task The_centers_secretaries_are_listed_with_their_names_and_custom_ids_and_filtered_by_their_deleted_mark()
    {
        var clinic = await fixture.ClinicAsync("secretary-list");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var first = await fixture.SaveAsync(Staff("sec1", AppUserType.Secretary, clinic.Id));
        var second = await fixture.SaveAsync(Staff("sec2", AppUserType.Secretary, clinic.Id));
        await fixture.SaveAsync(new SecretaryDepartment { SecretaryId = first.Id, DepartmentId = department.Id });
        await fixture.SaveAsync(new SecretaryDepartment { SecretaryId = second.Id, DepartmentId = department.Id, IsDelete = true });
        await fixture.SaveAsync(new CustomSecretaryId { SecretaryId = first.Id, ClinicId = clinic.Id, CustomId = 3 });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISecretaryService>();

        var listed = (await service.GetAsync(new GetSecretaryDto())).OrderBy(x => x.FirstName).ToList();

        // Only the first secretary has a custom id, 3; the second reads IsDelete true from its
        // deleted department link.
        Assert.Equal([(first.Id, "sec1", "0912", (int?)3, false), (second.Id, "sec2", "0912", (int?)null, true)],
            listed.Select(x => (x.Id, x.FirstName, x.Mobile, x.CustomId, x.IsDelete)));
        // The IsDelete false filter leaves just the secretary whose link is active.
        Assert.Equal(first.Id, Assert.Single(await service.GetAsync(new GetSecretaryDto { IsDelete = false })).Id);
        // Lookup by national code still finds the second secretary, although its department link
        // is marked deleted.
        Assert.Equal("sec2-last", (await service.GetByNationalCodeAsync(second.NationalCode)).LastName);
    }

    [Fact]
    public async Task A_doctors_assistants_are_listed_by_their_links_with_the_assistants_names()
    {
        var clinic = await fixture.ClinicAsync("doctor-assistant-list");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "da", User = new User(), Expertise = new Expertise { Title = "e" } });
        var first = await fixture.SaveAsync(Staff("da1", AppUserType.Assistant, clinic.Id));
        var second = await fixture.SaveAsync(Staff("da2", AppUserType.Assistant, clinic.Id));
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorAssistantService>();
        // One request links both assistants to the doctor, and the list then has one row for each,
        // carrying the assistant's names.
        await service.CreateAsync(new CreateDoctorAssistantRequest { DoctorId = doctor.Id, AssistantIds = [first.Id, second.Id] });

        var listed = (await service.GetAsync(doctor.Id)).OrderBy(x => x.FirstName).ToList();

        Assert.Equal([("da1", "da1-last"), ("da2", "da2-last")], listed.Select(x => (x.FirstName, x.LastName)));
        // DeleteAsync takes the Id of a listed row, and removing da1's row leaves da2 as the
        // doctor's single assistant.
        await service.DeleteAsync(listed[0].Id);
        Assert.Equal("da2", Assert.Single(await service.GetAsync(doctor.Id)).FirstName);
    }

    [Fact]
    public async Task The_centers_employees_are_listed_by_their_center_links_with_their_names()
    {
        var clinic = await fixture.ClinicAsync("employee-list");
        var first = await fixture.SaveAsync(Staff("emp1", AppUserType.Secretary, clinic.Id));
        var second = await fixture.SaveAsync(Staff("emp2", AppUserType.Secretary, clinic.Id));
        // Both users carry the Secretary type, and these EmployeeCenter rows tie them to the
        // clinic as employees.
        var firstLink = await fixture.SaveAsync(new EmployeeCenter { EmployeeId = first.Id, ClinicId = clinic.Id });
        var secondLink = await fixture.SaveAsync(new EmployeeCenter { EmployeeId = second.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IEmployeeService>();

        var listed = (await service.GetAsync()).OrderBy(x => x.FirstName).ToList();

        // The Id of each listed employee is the EmployeeCenter row's id, not the user's, and
        // GetAsync by id below takes that same link id.
        Assert.Equal([(firstLink.Id, "emp1", "emp1-last", first.NationalCode), (secondLink.Id, "emp2", "emp2-last", second.NationalCode)],
            listed.Select(x => (x.Id, x.FirstName, x.LastName, x.NationalCode)));
        Assert.Equal("emp2", (await service.GetAsync(secondLink.Id)).FirstName);
    }
}
