using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AssistantDepartment;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class AssistantDepartmentServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task An_assistant_joins_a_department_of_the_center_once_and_keeps_at_least_one()
    {
        var assistant = await fixture.SaveAsync(new User { FirstName = "assistant" });
        var department = await fixture.SaveAsync(new Department { Title = "assistants" });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAssistantDepartmentService>();
        var request = new UpdateAssistantDepartmentDto { AssistantId = assistant.Id, DepartmentId = department.Id, PersonnelNumber = "12" };

        await service.CreateAsync(request);

        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(request));
        var link = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantDepartments
            .AsNoTracking().SingleAsync(x => x.AssistantId == assistant.Id);
        Assert.Equal("12", link.PersonnelNumber);
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(link.Id));
    }

    [Fact]
    public async Task A_department_of_another_center_is_refused()
    {
        var assistant = await fixture.SaveAsync(new User { FirstName = "assistant" });
        using var scope = fixture.Scope();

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

        Assert.True(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantDepartments
            .IgnoreQueryFilters().Where(x => x.Id == link.Id).Select(x => x.IsDelete).SingleAsync());
    }
}
