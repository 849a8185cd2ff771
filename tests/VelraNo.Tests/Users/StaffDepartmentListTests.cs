/*
 * Saves two departments in one clinic and links the same user to both, as assistant and as
 * secretary, each time with a personnel number. It also links one doctor to both, with every link
 * made through the department services resolved from one clinic scope. Each service's GetAsync is
 * then sorted by DepartmentId and compared with the department's id, title and type plus the
 * link's own fields.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AssistantDepartment;
using VelraNo.Application.DTOs.Requests.DoctorDepartment;
using VelraNo.Application.DTOs.Requests.SecretaryDepartment;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

/// <summary>
/// A staff member's department links in the center, as saved and listed back by its department service.
/// </summary>
[Collection("Users")]
public class StaffDepartmentListTests(UsersFixture fixture)
{
    [Fact]
    public async Task Assistants_secretaries_and_doctors_list_the_departments_they_joined_with_name_type_and_number()
    {
        var clinic = await fixture.ClinicAsync("staff-departments");
        var first = await fixture.SaveAsync(new Department { Title = "lab", Type = DepartmentType.Laboratory, ClinicId = clinic.Id });
        var second = await fixture.SaveAsync(new Department { Title = "clinic", Type = DepartmentType.General, ClinicId = clinic.Id });
        var user = await fixture.SaveAsync(new User { FirstName = "staff" });
        // The doctor is saved together with a new user and expertise, and its Doctor id, not a
        // user id, is what the doctor department service takes.
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "dd", User = new User(), Expertise = new Expertise { Title = "e" } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var assistants = scope.ServiceProvider.GetRequiredService<IAssistantDepartmentService>();
        var secretaries = scope.ServiceProvider.GetRequiredService<ISecretaryDepartmentService>();
        var doctors = scope.ServiceProvider.GetRequiredService<IDoctorDepartmentService>();
        foreach (var (department, number) in new[] { (first, "a1"), (second, "a2") })
        {
            await assistants.CreateAsync(new UpdateAssistantDepartmentDto { AssistantId = user.Id, DepartmentId = department.Id, PersonnelNumber = number });
            await secretaries.CreateAsync(new CreateSecretaryDepartmentDto { SecretaryId = user.Id, DepartmentId = department.Id, PersonnelNumber = number });
            // department == second compares the saved objects, so only the second department's
            // doctor link is marked as a technical assistant.
            await doctors.CreateAsync(new CreateDoctorDepartmentDto { DoctorId = doctor.Id, DepartmentId = department.Id, TechnicalAssistant = department == second });
        }
        // Both staff lists expect the same rows: title and type from the department, the number
        // given at create time, and IsDelete false for a new link.
        var expected = new[] { (first.Id, "lab", DepartmentType.Laboratory, "a1", false), (second.Id, "clinic", DepartmentType.General, "a2", false) };

        // Sorting by DepartmentId keeps the check independent of the order in which the service
        // returns the rows.
        Assert.Equal(expected, (await assistants.GetAsync(user.Id)).OrderBy(x => x.DepartmentId)
            .Select(x => (x.DepartmentId, x.DepartmentName, x.DepartmentType, x.PersonnelNumber, x.IsDelete)));
        Assert.Equal(expected, (await secretaries.GetAsync(user.Id)).OrderBy(x => x.DepartmentId)
            .Select(x => (x.DepartmentId, x.DepartmentName, x.DepartmentType, x.PersonnelNumber, x.IsDelete)));
        // The doctor list carries TechnicalAssistant instead of a personnel number: false for the
        // lab and true for the second department, as set in the loop.
        Assert.Equal([(first.Id, "lab", DepartmentType.Laboratory, false), (second.Id, "clinic", DepartmentType.General, true)], (await doctors.GetAsync(doctor.Id))
            .OrderBy(x => x.DepartmentId).Select(x => (x.DepartmentId, x.DepartmentName, x.DepartmentType, x.TechnicalAssistant)));
    }
}
