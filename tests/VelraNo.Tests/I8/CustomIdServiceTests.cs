using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class CustomIdServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task A_patient_gets_the_next_number_of_the_center_once_and_keeps_it()
    {
        var first = await fixture.SaveAsync(new Patient { User = new User { FirstName = "first" } });
        var second = await fixture.SaveAsync(new Patient { User = new User { FirstName = "second" } });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ICustomIdService>();
        var center = new BaseCenterDto();

        var number = await service.AddNewPatientCustomIdAsync(new GetCustomIdObj(first.Id) { CenterInfo = center }, "A-1");

        Assert.Equal(number + 1, await service.AddNewPatientCustomIdAsync(new GetCustomIdObj(second.Id) { CenterInfo = center }, "A-2"));
        Assert.Equal(number, await service.AddNewPatientCustomIdAsync(new GetCustomIdObj(first.Id) { CenterInfo = center }, "A-3"));
        Assert.Equal(number + 2, await service.GetNewPatientIdAsync(new GetCustomIdObj(0) { CenterInfo = center }));
        var archiveCode = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().CustomPatientIds
            .Where(x => x.PatientId == first.Id).Select(x => x.ArchiveCode).SingleAsync();
        Assert.Equal("A-1", archiveCode);
    }

    [Fact]
    public async Task A_numbered_room_is_found_in_its_center_through_its_department_and_keeps_its_number()
    {
        var department = await fixture.SaveAsync(new Department { Title = "rooms" });
        var room = await fixture.SaveAsync(new Room { Name = "numbered", DepartmentId = department.Id, CustomId = 7 });
        using var scope = fixture.Scope();

        var number = await scope.ServiceProvider.GetRequiredService<ICustomIdService>()
            .AddNewRoomCustomIdAsync(new GetCustomIdObj(room.Id) { CenterInfo = new BaseCenterDto() });

        Assert.Equal(7, number);
    }
}
