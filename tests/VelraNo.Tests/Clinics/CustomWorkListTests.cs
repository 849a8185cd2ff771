/*
 * Tests one center's custom lab work list through ICustomLabWorkListService, from creation to
 * deletion, in request scopes for one office. The list is created, read, updated in a second
 * scope, listed, looked up from another office, toggled and deleted. Each later call is checked
 * against what the earlier ones left.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A center's custom lab work lists: their ordered tests, renames, listing, toggling and deletion.
/// </summary>
[Collection("Clinics")]
public class CustomWorkListTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_custom_work_list_keeps_its_tests_in_order_and_an_update_replaces_them()
    {
        var office = await fx.Office();
        var cbc = await fx.SaveAsync(new ServiceDetail { Title = "CBC" });
        var fbs = await fx.SaveAsync(new ServiceDetail { Title = "FBS" });
        using var scope = fx.Request(office.Id);
        var lists = scope.Get<ICustomLabWorkListService>();

        // The tests are given out of order, Order 2 before Order 1.
        var list = await lists.CreateAsync(new CreateCustomLabWorkListRequestDto { Name = "Morning", ServiceDetails = [new() { ServiceDetailId = fbs.Id, Order = 2 }, new() { ServiceDetailId = cbc.Id, Order = 1 }] });
        var read = await lists.GetByIdAsync(list.Id);
        Assert.Equal("Morning", read.Name);
        // They are read back sorted by Order: CBC (1), then FBS (2).
        Assert.Equal(["CBC", "FBS"], read.ServiceDetails.Select(x => x.Title));
        using (var next = fx.Request(office.Id))
        {
            // The update renames the list and sends only FBS, which replaces the two earlier tests
            // instead of adding to them.
            await next.Get<ICustomLabWorkListService>().UpdateAsync(new UpdateCustomLabWorkListRequestDto { Id = list.Id, Name = "Evening", ServiceDetails = [new() { ServiceDetailId = fbs.Id, Order = 1 }] });
            Assert.Equal(["FBS"], (await next.Get<ICustomLabWorkListService>().GetByIdAsync(list.Id)).ServiceDetails.Select(x => x.Title));
        }
        // An exact match, so the office is expected to have no other list.
        Assert.Equal(["Evening"], (await lists.GetAsync()).Select(x => x.Name));
        Assert.Equal([list.Id], (await lists.GetSelectListAsync()).Select(x => x.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => lists.UpdateAsync(new UpdateCustomLabWorkListRequestDto { Id = int.MaxValue, ServiceDetails = [] }));
        using (var other = fx.Request((await fx.Office()).Id))
            await Assert.ThrowsAsync<BadRequestException>(() => other.Get<ICustomLabWorkListService>().GetByIdAsync(list.Id));

        using var last = fx.Request(office.Id);
        var service = last.Get<ICustomLabWorkListService>();
        await service.ToggleAsync(list.Id);
        // Toggle marks the row IsDelete, which is checked on the row itself through the scope's
        // DbContext.
        Assert.True(fx.Context(last).CustomLabWorkLists.Single(x => x.Id == list.Id).IsDelete);
        var empty = await service.CreateAsync(new CreateCustomLabWorkListRequestDto { Name = "Empty", ServiceDetails = [] });
        await service.DeleteAsync(empty.Id);
        // Once the list is deleted, both a second delete and a toggle throw BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(empty.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.ToggleAsync(empty.Id));
    }
}
