/*
 * Runs under the accounting-office fixture rather than the reserve-times one, opening request
 * scopes through fx.Request with the office and, where given, a user. The first test saves a
 * device, its one-range shift and a patient, then books the same device time twice through the
 * service. The second test adds a doctor shift through its service and reads the ranges back in a
 * second request scope.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.Accounting;

namespace VelraNo.Tests.ReserveTimes;

/// <summary>
/// A device slot booked once, and the visit length of a doctor's shift range.
/// </summary>
[Collection("AccountingOffice")]
public class ShiftAndDeviceBookingTests(AccountingOfficeFixture fx)
{
    [Fact]
    public async Task A_device_slot_already_booked_is_refused()
    {
        // The device's day opens at 23:59, later than now, so the day's bookings are read when a slot is taken.
        var day = new DateTime(2033, 3, 7);
        // fx.Office() supplies the fixture's office, and the device and its department are placed
        // in it.
        var office = await fx.Office();
        var device = await fx.SaveAsync(new ServiceDevice
        {
            Name = "laser", OfficeId = office.Id, DeliveryDurationInMinutes = 20, Department = new Department { Title = "physio", OfficeId = office.Id },
            HasPreSchedule = true, FromPreScheduleDate = day.Add(new TimeSpan(23, 59, 0)), ToPreScheduleDate = day.AddDays(1).Add(new TimeSpan(23, 59, 0)), MaxConcurrentCapacity = 1
        });
        // The only range runs from 23:00 to 23:59 and lists just this device. With the device's
        // capacity of one, a second booking at 23:59 has no room.
        var shift = await fx.SaveAsync(new ServiceDeviceShift { DepartmentId = device.DepartmentId, StartDate = day, EndDate = day,
            Ranges = [new ServiceDeviceShiftRange { Date = day, StartTime = new TimeSpan(23, 0, 0), EndTime = new TimeSpan(23, 59, 0), Devices = [new ServiceDeviceShiftRangeDevice { ServiceDeviceId = device.Id }] }] });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Test", UniqueId = Guid.NewGuid(), IsActive = true } });
        var booking = new ServiceDeviceReserveTimeDto { ServiceDeviceId = device.Id, DepartmentId = device.DepartmentId, ServiceDeviceShiftRangeId = shift.Ranges[0].Id, PatientId = patient.Id, RequestDate = day, RequestTimes = [new TimeSpan(23, 59, 0)] };
        using var scope = fx.Request(office, patient.UserId);
        var reserves = scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>();

        // The first booking succeeds. The identical second one must fail with the exact message
        // below, and only one row for the device may reach the store.
        await reserves.ReserveTimeAsync(booking);
        Assert.Equal("زمان انتخاب شده قبلا رزرو شده است", (await Assert.ThrowsAsync<BadRequestException>(() => reserves.ReserveTimeAsync(booking))).Message);
        Assert.Single(await fx.Context(scope).DoctorReserveTimes.Where(x => x.ServiceDeviceId == device.Id).ToListAsync());
    }

    [Fact]
    public async Task A_shift_ranges_own_visit_length_is_saved_and_read_back()
    {
        var day = new DateTime(2033, 3, 8);
        var office = await fx.Office();
        var department = await fx.SaveAsync(new Department { Title = "general", OfficeId = office.Id });
        using var scope = fx.Request(office);

        // Two ranges on the same day: the first sets 30 minutes between appointments, and the
        // second leaves it unset.
        var shift = await scope.ServiceProvider.GetRequiredService<ICenterDoctorShiftService>().AddAsync(new AddCenterDoctorShiftDto { DepartmentId = department.Id, StartDate = day, EndDate = day, Ranges =
        [
            new CenterDoctorShiftRangeDto { Date = day, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), ShiftType = ShiftType.Morning, TimeBetweenTwoAppointments = TimeSpan.FromMinutes(30) },
            new CenterDoctorShiftRangeDto { Date = day, StartTime = new TimeSpan(10, 0, 0), EndTime = new TimeSpan(11, 0, 0), ShiftType = ShiftType.Morning }
        ] });
        // The second request scope reads through its own context, so the values come from the
        // store rather than from entities the first scope still tracks.
        using var next = fx.Request(office);
        // Ordered by start time, the 08:00 range reads back 30 minutes and the 10:00 range reads
        // back null. An unset length therefore stays unset instead of taking a default.
        Assert.Equal([TimeSpan.FromMinutes(30), null], await fx.Context(next).CenterDoctorShiftRanges.Where(x => x.CenterDoctorShiftId == shift.Id).OrderBy(x => x.StartTime).Select(x => x.TimeBetweenTwoAppointments).ToListAsync());
    }
}
