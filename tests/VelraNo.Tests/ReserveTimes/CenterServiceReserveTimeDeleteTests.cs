/*
 * Tests for the center-service reserve-time service's deletions. They are built on the same
 * ReserveTimeDeleteScenario helpers as the assistant tests: bookings are saved by kind and center,
 * deleted by day or by id, and checked through LeftAsync. Cancelling a day, deleting by id and
 * deleting a queue each touch only the center's service bookings. A received or treatment-period
 * group blocks all three. The concrete CenterServiceReserveTimeService is resolved next to the
 * interface to reach DeleteQueueAsync.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Infrastructure.Services;
using static VelraNo.Tests.ReserveTimes.ReserveTimeDeleteScenario;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class CenterServiceReserveTimeDeleteTests(ReserveTimesFixture fx)
{
    [Fact]
    public async Task Cancelling_the_services_day_removes_only_the_centers_service_bookings()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var mine = await s.ReserveAsync(s.Services);
        var assistant = await s.ReserveAsync(s.Assistants);
        var otherCenter = await s.ReserveAsync(s.Services, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();

        // A time on the day is passed; the center's service bookings of the whole day are
        // cancelled. A second call on the emptied day is refused.
        await reserves.CancelReserveTimeAsync(Day.AddHours(10));

        Assert.Equal([assistant.Id, otherCenter.Id], await s.LeftAsync(scope, mine, assistant, otherCenter));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.CancelReserveTimeAsync(Day));
    }

    [Fact]
    public async Task A_received_or_treatment_period_booking_is_kept_by_the_day_and_by_id()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        Guid receivedGroup = Guid.NewGuid(), plannedGroup = Guid.NewGuid();
        var received = await s.ReserveAsync(s.Services, group: receivedGroup);
        var receivedMate = await s.ReserveAsync(x => { s.Services(x); x.Time = new TimeSpan(9, 0, 0); }, group: receivedGroup);
        await s.ReceiveAsync(received);
        var period = await s.PeriodAsync();
        // The treatment-period group sits on the next day, so each of the two days holds one
        // protected group.
        var planned = await s.ReserveAsync(x => { s.Services(x); x.TreatmentPeriodId = period; x.Date = Day.AddDays(1); }, group: plannedGroup);
        var plannedMate = await s.ReserveAsync(x => { s.Services(x); x.Date = Day.AddDays(1); x.Time = new TimeSpan(9, 0, 0); }, group: plannedGroup);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();
        var queues = scope.ServiceProvider.GetRequiredService<CenterServiceReserveTimeService>();

        // Both days are refused. Today holds the received group and tomorrow the treatment-period
        // group.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.CancelReserveTimeAsync(Day));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.CancelReserveTimeAsync(Day.AddDays(1)));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReserveTimeAsync(received.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReserveTimeAsync(planned.Id));
        // DeleteQueueAsync on a group mate is refused just as DeleteReserveTimeAsync is on the
        // group's first booking.
        await Assert.ThrowsAsync<BadRequestException>(() => queues.DeleteQueueAsync(receivedMate.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => queues.DeleteQueueAsync(plannedMate.Id));

        Assert.Equal([received.Id, receivedMate.Id, planned.Id, plannedMate.Id], await s.LeftAsync(scope, received, receivedMate, planned, plannedMate));
    }

    [Fact]
    public async Task A_booking_is_deleted_by_id_in_its_own_center_only()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var mine = await s.ReserveAsync(s.Services);
        var otherCenter = await s.ReserveAsync(s.Services, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>();

        await reserves.DeleteReserveTimeAsync(mine.Id);
        // Another center's booking is refused by id, through both DeleteReserveTimeAsync and
        // DeleteQueueAsync.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReserveTimeAsync(otherCenter.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<CenterServiceReserveTimeService>().DeleteQueueAsync(otherCenter.Id));

        Assert.Equal([otherCenter.Id], await s.LeftAsync(scope, mine, otherCenter));
    }

    [Fact]
    public async Task Deleting_all_reserved_times_of_a_day_leaves_the_bookings_of_other_kinds()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var mine = await s.ReserveAsync(s.Services);
        var assistant = await s.ReserveAsync(s.Assistants);
        using var scope = s.Scope();

        // The day-wide delete in this service removes only the service booking and leaves the
        // assistant booking.
        await scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>().DeleteAllReservedTimeAsync(Day);

        Assert.Equal([assistant.Id], await s.LeftAsync(scope, mine, assistant));
    }
}
