/*
 * Tests the delete operations of IServiceDeviceReserveTimeService on bookings built by
 * ReserveTimeDeleteScenario, whose Day the static import brings in. Each test saves three kinds of
 * booking: a device booking of the scenario's center, an assistant booking, and a device booking
 * of another center. It runs a delete and compares LeftAsync against the ids expected to remain.
 * Some tests also check through LoggedAsync that a log entry of the given type was written.
 * Bookings sharing a group are deleted or protected together, and received bookings or bookings in
 * a treatment period block deletion.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Shared.AppEnums;
using static VelraNo.Tests.ReserveTimes.ReserveTimeDeleteScenario;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ServiceDeviceReserveTimeDeleteTests(ReserveTimesFixture fx)
{
    [Fact]
    public async Task Deleting_the_devices_day_removes_only_the_centers_device_bookings_and_logs_it()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        // Three bookings on Day: one that the delete should take, one of another kind and one of
        // another center, both of which it must leave.
        var mine = await s.ReserveAsync(s.Devices);
        var assistant = await s.ReserveAsync(s.Assistants);
        var otherCenter = await s.ReserveAsync(s.Devices, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // The argument carries 10:00 as a time of day, yet the booking on Day is removed, so the
        // delete matches on the date.
        await reserves.DeleteReserveTime(Day.AddHours(10));

        Assert.Equal([assistant.Id, otherCenter.Id], await s.LeftAsync(scope, mine, assistant, otherCenter));
        Assert.True(await s.LoggedAsync(scope, PrilalorLogType.ServiceDeviceDeleteAllReserveTime));
        // With the center's device bookings for Day already gone, a second day delete is refused
        // with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReserveTime(Day));
    }

    [Fact]
    public async Task A_received_or_treatment_period_booking_keeps_the_devices_day_and_itself()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        // Two groups. The received booking and its 9:00 mate share one group on Day, and the
        // booking tied to a treatment period and its mate share the other on the next day.
        Guid receivedGroup = Guid.NewGuid(), plannedGroup = Guid.NewGuid();
        var received = await s.ReserveAsync(s.Devices, group: receivedGroup);
        var receivedMate = await s.ReserveAsync(x => { s.Devices(x); x.Time = new TimeSpan(9, 0, 0); }, group: receivedGroup);
        await s.ReceiveAsync(received);
        var period = await s.PeriodAsync();
        var planned = await s.ReserveAsync(x => { s.Devices(x); x.TreatmentPeriodId = period; x.Date = Day.AddDays(1); }, group: plannedGroup);
        var plannedMate = await s.ReserveAsync(x => { s.Devices(x); x.Date = Day.AddDays(1); x.Time = new TimeSpan(9, 0, 0); }, group: plannedGroup);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // Both day deletes are refused: Day holds a received booking and the next day a treatment
        // period booking.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReserveTime(Day));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReserveTime(Day.AddDays(1)));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAsync(received.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAsync(planned.Id));
        // The mates are neither received nor in a period, yet single deletes of them are refused
        // as well, because their group holds such a booking.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAsync(receivedMate.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAsync(plannedMate.Id));

        // All four bookings survive the six refused calls.
        Assert.Equal([received.Id, receivedMate.Id, planned.Id, plannedMate.Id], await s.LeftAsync(scope, received, receivedMate, planned, plannedMate));
    }

    [Fact]
    public async Task Deleting_a_device_booking_takes_its_group_and_refuses_other_kinds_and_other_centers()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var group = Guid.NewGuid();
        var first = await s.ReserveAsync(s.Devices, group: group);
        // Same group as the first booking, at 8:20.
        var second = await s.ReserveAsync(x => { s.Devices(x); x.Time = new TimeSpan(8, 20, 0); }, group: group);
        var assistant = await s.ReserveAsync(s.Assistants);
        var otherCenter = await s.ReserveAsync(s.Devices, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // Deleting the first booking also removes the second, which shares its group, as the
        // LeftAsync check below shows.
        await reserves.DeleteAsync(first.Id);
        // A booking of another kind and a booking of another center are both refused by the device
        // delete.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAsync(assistant.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAsync(otherCenter.Id));

        Assert.Equal([assistant.Id, otherCenter.Id], await s.LeftAsync(scope, first, second, assistant, otherCenter));
        Assert.True(await s.LoggedAsync(scope, PrilalorLogType.ServiceDeviceDeleteReserveTime));
    }

    [Fact]
    public async Task The_built_deletes_leave_other_centers_and_other_kinds_bookings()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var mine = await s.ReserveAsync(s.Devices);
        var assistant = await s.ReserveAsync(s.Assistants);
        var otherCenter = await s.ReserveAsync(s.Devices, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // The single delete by id refuses the other center's booking. The delete by day then
        // removes only the scenario center's device booking and leaves the assistant and
        // other-center bookings.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteReservedTimeAsync(otherCenter.Id));
        await reserves.DeleteAllReservedTimeAsync(Day);

        Assert.Equal([assistant.Id, otherCenter.Id], await s.LeftAsync(scope, mine, assistant, otherCenter));
    }
}
