/*
 * Checks that calendar events read back joined to their groups and their submitter. Two groups
 * with distinct colours are saved, and one event is added to each in a scope carrying the saved
 * user's id.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Calender;
using VelraNo.Domain.Entities;
using VelraNo.Tests.Clinics;

namespace VelraNo.Tests.ReserveTimes;

[Collection("HealthRecords")]
public class CalenderEventTests(HealthRecordsFixture fx)
{
    [Fact]
    public async Task Events_read_back_with_their_groups_colours_and_their_submitters_name()
    {
        var user = await fx.SaveAsync(new User { FirstName = "Sara", LastName = "Rad", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        var work = await fx.SaveAsync(new CalenderEventGroup { Title = "work", BackgroundColor = "#f00", BorderColor = "#a00", TextColor = "#fff" });
        var home = await fx.SaveAsync(new CalenderEventGroup { Title = "home", BackgroundColor = "#0f0", BorderColor = "#0a0", TextColor = "#000" });
        using var scope = fx.Scope(user.Id);
        var service = scope.ServiceProvider.GetRequiredService<ICalenderEventService>();
        // GroupId takes the group's id in string form.
        await service.AddCalenderEventAsync(new AddCalenderEventDto { Title = "Meeting", GroupId = work.Id.ToString(), Start = DateTime.Today, Description = "-", Url = "-", ClassNames = "-" });
        await service.AddCalenderEventAsync(new AddCalenderEventDto { Title = "Party", GroupId = home.Id.ToString(), Start = DateTime.Today, Description = "-", Url = "-", ClassNames = "-" });

        // Ordering by title pins which event pairs with which group's background, border and text
        // colours. Every event also reports the submitting user's first and last name joined by a
        // space.
        Assert.Equal([("Meeting", "#f00", "#a00", "#fff"), ("Party", "#0f0", "#0a0", "#000")],
            (await service.GetCalenderEvents()).OrderBy(x => x.Title).Select(x => (x.Title, x.BackgroundColor, x.BorderColor, x.TextColor)));
        Assert.All(await service.GetCalenderEvents(), x => Assert.Equal("Sara Rad", x.SubmitterFullName));
    }
}
