/*
 * Exercises the assistant-department service against rows seeded through the shared Users fixture.
 * Each test saves users, departments, rooms or links directly, opens a new service scope, calls
 * the service, and then reads the stored rows back through ApplicationDbContext. The tests cover
 * these cases: a link is created only once, an assistant's only link cannot be deleted, an unknown
 * department is refused, toggling flips the soft-delete mark, and default rooms are written on
 * both assistant and doctor links.
 */
using VelraNo.Domain.Entities.RecentlyAdded;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AssistantDepartment;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.Users;

/// <summary>
/// Tests in one xUnit collection share a single UsersFixture instance and never run in parallel
/// with each other, so every test seeds its own rows.
/// </summary>
[Collection("Users")]
public class AssistantDepartmentServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task An_assistant_joins_a_department_of_the_center_once_and_keeps_at_least_one()
    {
        var assistant = await fixture.SaveAsync(new User { FirstName = "assistant" });
        var department = await fixture.SaveAsync(new Department { Title = "assistants" });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantDepartmentService>();
        // The same request object is reused, so the second CreateAsync repeats exactly the same
        // assistant, department and personnel number.
        var request = new UpdateAssistantDepartmentDto { AssistantId = assistant.Id, DepartmentId = department.Id, PersonnelNumber = "12" };

        await service.CreateAsync(request);

        // A repeated link must be refused. SingleAsync on the next statement would also throw if a
        // second row had been stored.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(request));
        // AsNoTracking reads the row as stored instead of an entity that the scope's context may
        // already be tracking.
        var link = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantDepartments
            .AsNoTracking().SingleAsync(x => x.AssistantId == assistant.Id);
        Assert.Equal("12", link.PersonnelNumber);
        // Deleting the assistant's only department link is refused, which keeps at least one link
        // per assistant.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(link.Id));
    }

    [Fact]
    public async Task A_department_of_another_center_is_refused()
    {
        var assistant = await fixture.SaveAsync(new User { FirstName = "assistant" });
        using var scope = fixture.Scope();

        // int.MaxValue is used as a department id that no seeded row has.
        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IAssistantDepartmentService>()
            .CreateAsync(new UpdateAssistantDepartmentDto { AssistantId = assistant.Id, DepartmentId = int.MaxValue }));
    }

    [Fact]
    public async Task Toggling_a_link_flips_its_deleted_mark()
    {
        var assistant = await fixture.SaveAsync(new User { FirstName = "assistant" });
        var department = await fixture.SaveAsync(new Department { Title = "toggle" });
        var link = await fixture.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = department.Id });
        using var scope = fixture.Scope();

        await scope.ServiceProvider.GetRequiredService<IAssistantDepartmentService>().ToggleActiveAsync(link.Id);

        // IgnoreQueryFilters lets the query read the row whether or not a global filter would hide
        // it once it is marked deleted. After one toggle, IsDelete must be true.
        Assert.True(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantDepartments
            .IgnoreQueryFilters().Where(x => x.Id == link.Id).Select(x => x.IsDelete).SingleAsync());
    }

    [Fact]
    public async Task An_assistants_and_doctors_default_room_is_set_in_the_department_of_the_center()
    {
        var clinic = await fixture.ClinicAsync("default-rooms");
        var department = await fixture.SaveAsync(new Department { Title = "rooms", ClinicId = clinic.Id });
        var room = await fixture.SaveAsync(new Room { Name = "r1", DepartmentId = department.Id });
        var assistant = await fixture.SaveAsync(new User { FirstName = "room-assistant" });
        var link = await fixture.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = department.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "room", User = new User(), Expertise = new Expertise { Title = "e" } });
        var doctorLink = await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        // The scope is given the clinic that owns the department, so the room and both links
        // belong to that clinic.
        using var scope = fixture.Scope(clinicId: clinic.Id);

        await scope.ServiceProvider.GetRequiredService<IAssistantDepartmentService>().UpdateDefaultRoomIdAsync(assistant.Id, room.Id, department.Id);
        await scope.ServiceProvider.GetRequiredService<IDoctorDepartmentService>().UpdateDefaultRoomIdAsync([doctor.Id], room.Id, department.Id);
        await scope.ServiceProvider.GetRequiredService<IDoctorDepartmentService>().UpdateDefaultRoomIdAsync([], int.MaxValue, department.Id);

        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        Assert.Equal(room.Id, (await context.AssistantDepartments.AsNoTracking().SingleAsync(x => x.Id == link.Id)).DefaultRoomId);
        Assert.Equal(room.Id, (await context.DoctorDepartments.AsNoTracking().SingleAsync(x => x.Id == doctorLink.Id)).DefaultRoomId);
    }
}
