/*
 * Two existence checks against the shared Users fixture: an area saved with its city and a saved
 * job must both be reported as existing, while an id 1000 higher must not.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class IranCityAreaServiceTests(UsersFixture fx)
{
    [Fact]
    public async Task IsExist_is_true_for_a_saved_area_only()
    {
        // The area is saved through its city, so its id is read from city.Areas after the save.
        var city = await fx.SaveAsync(new IranCity { Name = "Tabriz", Areas = [new IranCityArea { Name = "Area 2" }] });
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IIranCityAreaService>();

        Assert.True(await service.IsExistAsync(city.Areas.Single().Id));
        Assert.False(await service.IsExistAsync(city.Areas.Single().Id + 1000));
    }
}

[Collection("Users")]
public class JobServiceTests(UsersFixture fx)
{
    [Fact]
    public async Task IsExist_is_true_for_a_saved_job_only()
    {
        var job = await fx.SaveAsync(new Job { Title = "Teacher" });
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IJobService>();

        Assert.True(await service.IsExist(job.Id));
        Assert.False(await service.IsExist(job.Id + 1000));
    }
}
