/*
 * Runs the center notifications through INotificationService in one pass. Two notifications are
 * added under a fresh title, and their ids are found through the database context, ordered by id.
 * The second is edited to span today, and then they are read back by id, from the public list and
 * from a center user's list. Finally the first is removed.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Notification;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ExternalServices;

/// <summary>INotificationService, which the center notifications' service answers.</summary>
[Collection("ExternalServices")]
public class NotificationContractTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task Notifications_are_added_edited_read_and_removed_and_a_centers_users_see_the_current_ones()
    {
        var notifications = fx.Get<INotificationService>();
        // A new random title, so the lookups below pick only this run's notifications out of the
        // shared database.
        var title = Guid.NewGuid().ToString("N");
        await notifications.AddNotificationAsync(new() { Title = title, Text = "now", Type = CenterNotificationType.Warning, IsPublic = true, BeginningDate = DateTime.Today, EndingDate = DateTime.Today.AddDays(2) });
        // Starts five days out, so before the edit it isn't current.
        await notifications.AddNotificationAsync(new() { Title = title + "-later", Text = "later", BeginningDate = DateTime.Today.AddDays(5), EndingDate = DateTime.Today.AddDays(9) });
        var ids = await fx.Get<ApplicationDbContext>().CenterNotifications.Where(x => x.Title.StartsWith(title)).OrderBy(x => x.Id).Select(x => x.Id).ToListAsync();

        // Moved to span yesterday to tomorrow, after which it appears in the user's list next to
        // the first.
        await notifications.EditNotificationAsync(new() { Id = ids[1], Title = title + "-later", Text = "moved", Type = CenterNotificationType.Information, BeginningDate = DateTime.Today.AddDays(-1), EndingDate = DateTime.Today.AddDays(1) });
        var single = await notifications.GetNotificationByIdAsync(ids[1]);
        Assert.Equal(("moved", CenterNotificationType.Information), (single.Text, single.Type));
        Assert.Contains(ids[0], (await notifications.GetNotificationsAsync(new() { IsPublic = true })).Select(x => x.Id));
        // The titles are sorted before comparing, since the list's own order isn't checked.
        Assert.Equal([title, title + "-later"], (await notifications.GetUserNotificationsAsync(new BaseCenterDto(null, 1))).Where(x => ids.Contains(x.Id)).Select(x => x.Title).Order());

        await notifications.RemoveNotificationAsync(ids[0]);
        // Checked straight in the database with a new context, so removal means the row is gone.
        Assert.False(await fx.Get<ApplicationDbContext>().CenterNotifications.AnyAsync(x => x.Id == ids[0]));
    }
}
