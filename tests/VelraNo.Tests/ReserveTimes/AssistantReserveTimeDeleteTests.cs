/*
 * Tests for the assistant reserve-time service's deletions. Each test starts from a fresh
 * ReserveTimeDeleteScenario. It saves assistant bookings alongside bookings of other kinds or of
 * another center through ReserveAsync, resolves the service in a scope, deletes by day or by id,
 * and asks LeftAsync which of the given bookings still exist. The cases check that only the
 * center's assistant bookings go and that a group is deleted together. They also check that a
 * received or treatment-period booking blocks both the day deletion and the id deletion, and that
 * each deletion writes its log entry.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Shared.AppEnums;
using static VelraNo.Tests.ReserveTimes.ReserveTimeDeleteScenario;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class AssistantReserveTimeDeleteTests(ReserveTimesFixture fx)
{
    [Fact]
    public async Task Deleting_the_assistants_day_removes_only_the_centers_assistant_bookings_and_logs_it()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var mine = await s.ReserveAsync(s.Assistants);
        // A guest booking without a patient, which the day deletion removes as well.
        var guest = await s.ReserveAsync(x => { s.Assistants(x); x.PatientId = null; x.GuestFirstName = "Guest"; });
        var device = await s.ReserveAsync(s.Devices);
        var otherCenter = await s.ReserveAsync(s.Assistants, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>();

        // A time on the day is passed, yet every assistant booking of the center on that day goes,
        // whatever its hour.
        await reserves.DeleteAssistantReserveTimes(Day.AddHours(10));

        Assert.Equal([device.Id, otherCenter.Id], await s.LeftAsync(scope, mine, guest, device, otherCenter));
        Assert.True(await s.LoggedAsync(scope, PrilalorLogType.AssistantDeleteAllReserveTime));
        // Once the day holds none of the center's assistant bookings, a second call is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAssistantReserveTimes(Day));
    }

    [Fact]
    public async Task A_received_or_treatment_period_booking_keeps_the_assistants_day_and_itself()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        Guid receivedGroup = Guid.NewGuid(), plannedGroup = Guid.NewGuid();
        var received = await s.ReserveAsync(s.Assistants, group: receivedGroup);
        // The mate shares the group but sits on the next day. Receiving the first booking keeps
        // the whole group, whether deletion is by the day or by either id.
        var receivedMate = await s.ReserveAsync(x => { s.Assistants(x); x.Date = Day.AddDays(1); }, group: receivedGroup);
        await s.ReceiveAsync(received);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>();

        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteAssistantReserveTimes(Day));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteDoctorReserveTimeAsync(received.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteDoctorReserveTimeAsync(receivedMate.Id));
        var period = await s.PeriodAsync();
        // A treatment-period booking with a mate on the next day. Deleting by either id is
        // refused, just as for the received group.
        var planned = await s.ReserveAsync(x => { s.Assistants(x); x.TreatmentPeriodId = period; x.Time = new TimeSpan(9, 0, 0); }, group: plannedGroup);
        var plannedMate = await s.ReserveAsync(x => { s.Assistants(x); x.Date = Day.AddDays(1); x.Time = new TimeSpan(9, 0, 0); }, group: plannedGroup);
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteDoctorReserveTimeAsync(planned.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteDoctorReserveTimeAsync(plannedMate.Id));

        Assert.Equal([received.Id, receivedMate.Id, planned.Id, plannedMate.Id], await s.LeftAsync(scope, received, receivedMate, planned, plannedMate));
    }

    [Fact]
    public async Task Deleting_an_assistant_booking_takes_its_group_and_refuses_other_kinds_and_other_centers()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var group = Guid.NewGuid();
        var first = await s.ReserveAsync(s.Assistants, group: group);
        var second = await s.ReserveAsync(x => { s.Assistants(x); x.Time = new TimeSpan(8, 20, 0); }, group: group);
        var device = await s.ReserveAsync(s.Devices);
        var otherCenter = await s.ReserveAsync(s.Assistants, s.Other);
        using var scope = s.Scope();
        var reserves = scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>();

        // Deleting one booking of a group also removes its mate at 8:20. A device booking and
        // another center's booking are refused by id.
        await reserves.DeleteDoctorReserveTimeAsync(first.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteDoctorReserveTimeAsync(device.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => reserves.DeleteDoctorReserveTimeAsync(otherCenter.Id));

        Assert.Equal([device.Id, otherCenter.Id], await s.LeftAsync(scope, first, second, device, otherCenter));
        Assert.True(await s.LoggedAsync(scope, PrilalorLogType.AssistantDeleteReserveTime));
    }

    [Fact]
    public async Task Deleting_all_reserved_times_of_a_day_leaves_the_bookings_of_other_kinds()
    {
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        var mine = await s.ReserveAsync(s.Assistants);
        var service = await s.ReserveAsync(s.Services);
        using var scope = s.Scope();

        // The day-wide delete in this service removes only the assistant booking and leaves the
        // service booking.
        await scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>().DeleteAllReservedTimeAsync(Day);

        Assert.Equal([service.Id], await s.LeftAsync(scope, mine, service));
    }
}
