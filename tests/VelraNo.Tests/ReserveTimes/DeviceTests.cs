/*
 * Checks that a service device's pre-schedule window and concurrent capacity survive a save and a
 * department listing, and that the window becomes bookable days and times. Two devices are added
 * through the service in a clinic-bound scope and read back by department. Then the laser's
 * reserve times are requested from its first day.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.Users;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ClinicStaff")]
public class DeviceTests(ClinicStaffFixture fixture)
{
    [Fact]
    public async Task A_devices_pre_schedule_is_saved_read_back_and_its_days_listed()
    {
        var clinic = await fixture.ClinicAsync("devices");
        using var scope = fixture.ClinicScope(clinic.Id);
        var department = await fixture.SaveAsync(new Department { Title = "physio", ClinicId = clinic.Id });
        var devices = scope.ServiceProvider.GetRequiredService<IServiceDeviceService>();
        var day = new DateTime(2032, 3, 10);
        // Both devices share one window, Day 08:00 to the next day 09:00, and a 30-minute
        // delivery; only the name and the capacity differ.
        AddServiceDeviceDto Device(string name, int capacity) => new()
        {
            Name = name, Description = name, DepartmentId = department.Id, ConsumptionUnitType = ServiceDeviceConsumptionUnitType.Minute, DeliveryDurationInMinutes = 30,
            HasPreSchedule = true, FromPreScheduleDate = day.AddHours(8), ToPreScheduleDate = day.AddDays(1).AddHours(9), MaxConcurrentCapacity = capacity
        };

        var laser = await devices.AddAsync(Device("laser", 1));
        await devices.AddAsync(Device("tens", 2));

        // Ordering by name keeps the comparison independent of the listing's own order.
        var listed = (await devices.GetAsync(new GetServiceDeviceParams { DepartmentId = department.Id })).OrderBy(x => x.Name);
        Assert.Equal([("laser", true, day.AddHours(8), day.AddDays(1).AddHours(9), 1), ("tens", true, day.AddHours(8), day.AddDays(1).AddHours(9), 2)],
            listed.Select(x => (x.Name, x.HasPreSchedule, x.FromPreScheduleDate, x.ToPreScheduleDate, x.MaxConcurrentCapacity)));
        var days = (await scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>()
            .GetReserveTimesAsync(new GetServiceDeviceReserveTimeParams { ServiceDeviceId = laser.Id, InputDate = day })).Days;
        // The window spans two calendar dates, so two days come back.
        Assert.Equal([day, day.AddDays(1)], days.Select(x => x.DateTime));
        // Each day is cut at 30-minute steps from 08:00 through 09:00, giving 480, 510 and 540
        // minutes, with the 09:00 end itself included.
        Assert.All(days, d => Assert.Equal([480, 510, 540], d.ReserveTimes.Select(x => (int)x.Time.TotalMinutes)));
    }
}
