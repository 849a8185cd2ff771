/*
 * Lists one patient's appointments through IIxlaLixService within a date window and checks which
 * dates come back and in what order.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Domain.Entities;
using Microsoft.Extensions.DependencyInjection;

namespace VelraNo.Tests.Users;

/// <summary>
/// IxlaLix's appointment lists through the start's container on a database of its own.
/// </summary>
[Collection("IxlaLixAppointments")]
public class IxlaLixAppointmentTests(IxlaLixAppointmentsFixture fixture)
{
    [Fact]
    public async Task A_patients_appointments_are_listed_from_and_up_to_the_dates_asked_for()
    {
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Ahmadi" } });
        // Four appointments on consecutive days, 1 to 4 March 2031, so that both bounds of the
        // window can be tested.
        foreach (var day in new[] { 1, 2, 3, 4 })
            await fixture.SaveAsync(new DoctorReserveTime { PatientId = patient.Id, Date = new DateTime(2031, 3, day) });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IIxlaLixService>();

        var appointments = await service.GetPatientAppointmentsAsync(new IxlaLixGetPatientAppointmentParams { PatientId = patient.Id, From = new DateTime(2031, 3, 2), UpTo = new DateTime(2031, 3, 3) });

        // Asking for 2 to 3 March returns exactly those two days, so both bounds are inclusive,
        // and the later date comes first.
        Assert.Equal([new DateOnly(2031, 3, 3), new DateOnly(2031, 3, 2)], appointments.List.Select(x => x.Date));
    }
}
