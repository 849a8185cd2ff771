/*
 * Checks that a shift time belongs to the office named in the request scope. The shift is created
 * in one office and found by part of its name. A delete from a second office is refused with
 * BadRequestException. A delete from its own office removes it, so an unfiltered listing comes
 * back empty. Each office gets a unique title, so the assertions do not pick up rows saved by
 * other tests using the same fixture.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ShiftTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class ShiftTimeTests(SalaryFixture fx)
{
    /// <summary>
    /// Saves a new office with its own city, state and organization chain; the Guid in the title
    /// keeps every office distinct across tests and runs.
    /// </summary>
    private Task<Office> NewOffice() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } });

    [Fact]
    public async Task A_shift_is_kept_in_its_center_listed_by_name_and_only_its_center_deletes_it()
    {
        var office = await NewOffice();
        var other = await NewOffice();
        int id;
        using (var scope = fx.Scope(officeId: office.Id))
        {
            var service = scope.ServiceProvider.GetRequiredService<IShiftTimeService>();
            id = (await service.CreateAsync(new CreateShiftTimeDto { Name = "Morning", From = TimeSpan.FromHours(8), UpTo = TimeSpan.FromHours(14) })).Id;
            Assert.Equal(id, Assert.Single(await service.GetAsync(new GetShiftTimeRequestDto { Q = "Morn" })).Id);
            // A shift created without setting DisplayInReception is not listed when the filter
            // asks for DisplayInReception false.
            Assert.Empty(await service.GetAsync(new GetShiftTimeRequestDto { DisplayInReception = false }));
        }
        using (var scope = fx.Scope(officeId: other.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IShiftTimeService>().DeleteAsync(id));
        using (var scope = fx.Scope(officeId: office.Id))
        {
            var service = scope.ServiceProvider.GetRequiredService<IShiftTimeService>();
            await service.DeleteAsync(id);
            // After the owning office deletes the shift, a request with no filters finds nothing
            // for that office.
            Assert.Empty(await service.GetAsync(new GetShiftTimeRequestDto()));
        }
    }
}
