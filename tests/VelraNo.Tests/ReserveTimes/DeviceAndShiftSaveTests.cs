/*
 * Each test makes its own department or search tag with a random suffix, so rows from other tests
 * in the shared collection can't match its queries. A test writes through one scope, updates
 * through a fresh one and reads back through another, then compares tuples of the fields that
 * should survive. Updates are checked to replace saved ranges and people, not to add to them.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterAssistantShift;
using VelraNo.Application.DTOs.Requests.CenterSecretaryShift;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Requests.ServiceDeviceShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

/// <summary>
/// Devices, device shifts, assistant and secretary shifts and the online doctor search: what is
/// saved through the services is read back through them.
/// </summary>
[Collection("ReserveTimes")]
public class DeviceAndShiftSaveTests(ReserveTimesFixture fx)
{
    private static readonly DateTime Day = new(2032, 1, 10);
    /// <summary>
    /// Morning and Evening are (start, end) pairs, 08:00 to 12:00 and 14:00 to 18:00, used both as
    /// range times and as expected values.
    /// </summary>
    private static readonly (TimeSpan, TimeSpan) Morning = (new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0));
    private static readonly (TimeSpan, TimeSpan) Evening = (new TimeSpan(14, 0, 0), new TimeSpan(18, 0, 0));

    private static T Get<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();
    /// <summary>
    /// The random six-character suffix keeps each department's title distinct; these departments
    /// are saved without an office.
    /// </summary>
    private Task<Department> DepartmentAsync() => fx.SaveAsync(new Department { Title = "physio " + Guid.NewGuid().ToString("N")[..6] });
    private Task<User> UserAsync(string name) => fx.SaveAsync(new User { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });

    [Fact]
    public async Task Devices_are_added_updated_and_listed_with_their_department()
    {
        var department = await DepartmentAsync();
        using var scope = fx.Scope();
        var devices = Get<IServiceDeviceService>(scope);
        // The laser is a center device with a 20-minute delivery and no price. The walker is a
        // rental priced at 5 000 per hour with no delivery duration.
        var laser = await devices.AddAsync(new AddServiceDeviceDto { Name = "laser", Description = "low level", DepartmentId = department.Id, ConsumptionUnitType = ServiceDeviceConsumptionUnitType.Minute, DeviceType = ServiceDeviceType.Center, DeliveryDurationInMinutes = 20 });
        await devices.AddAsync(new AddServiceDeviceDto { Name = "walker", Description = "rent", DepartmentId = department.Id, ConsumptionUnitType = ServiceDeviceConsumptionUnitType.Hour, DeviceType = ServiceDeviceType.Rental, Price = 5_000, CalculationType = RentalDeviceCalculationType.PerHour });
        // The update changes every compared field of the laser, so the listing shows only the new
        // name, description, unit and 30-minute duration.
        await devices.UpdateAsync(new UpdateServiceDeviceDto { Id = laser.Id, Name = "laser 2", Description = "high level", DepartmentId = department.Id, ConsumptionUnitType = ServiceDeviceConsumptionUnitType.Shot, DeviceType = ServiceDeviceType.Center, DeliveryDurationInMinutes = 30 });

        var listed = (await devices.GetAsync(new GetServiceDeviceParams { DepartmentId = department.Id })).OrderBy(x => x.Name).ToList();
        // The center device reads back with a null price and calculation type, and the rental one
        // with 0 minutes because none was set. The casts give the nulls the tuple's nullable
        // types.
        Assert.Equal([("laser 2", "high level", ServiceDeviceConsumptionUnitType.Shot, 30, (long?)null, (RentalDeviceCalculationType?)null),
            ("walker", "rent", ServiceDeviceConsumptionUnitType.Hour, 0, 5_000, RentalDeviceCalculationType.PerHour)],
            listed.Select(x => (x.Name, x.Description, x.ConsumptionUnitType, x.DeliveryDurationInMinutes, x.Price, x.CalculationType)));
        Assert.All(listed, x => Assert.Equal((department.Id, department.Title), (x.DepartmentId, x.DepartmentName)));
    }

    [Fact]
    public async Task A_device_shift_is_saved_with_its_ranges_and_devices_and_updated_range_by_range()
    {
        var department = await DepartmentAsync();
        var (laser, walker) = (await fx.SaveAsync(new ServiceDevice { Name = "laser", DepartmentId = department.Id }), await fx.SaveAsync(new ServiceDevice { Name = "walker", DepartmentId = department.Id }));
        // Builds one range on Day with the given times and shift type, holding the given devices.
        ServiceDeviceShiftRangeDto Range((TimeSpan Start, TimeSpan End) time, ShiftType type, params ServiceDevice[] on) =>
            new() { Date = Day, StartTime = time.Start, EndTime = time.End, ShiftType = type, Devices = on.Select(d => new ServiceDeviceShiftRangeDeviceDto { ServiceDeviceId = d.Id }).ToList() };
        using var scope = fx.Scope();
        var shifts = Get<IServiceDeviceShiftService>(scope);
        // The shift starts with two ranges: a morning range with both devices and an evening range
        // with the laser only.
        var shift = await shifts.AddAsync(new CreateServiceDeviceShiftDto { Name = "January", DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(20),
            Ranges = [Range(Morning, ShiftType.Morning, laser, walker), Range(Evening, ShiftType.Evening, laser)] });
        // Updating with a single on-call morning range holding the walker replaces both saved
        // ranges, as the single range read back shows.
        using (var next = fx.Scope())
            await Get<IServiceDeviceShiftService>(next).UpdateAsync(new UpdateServiceDeviceShiftDto { Id = shift.Id, Ranges = [Range(Morning, ShiftType.OnCall, walker)] });

        using var read = fx.Scope();
        // The read covers the shift's whole date span, and Assert.Single shows this department has
        // exactly one shift.
        var saved = Assert.Single(await Get<IServiceDeviceShiftService>(read).GetAsync(new GetCenterServiceShiftParams { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(20) }));
        Assert.Equal(("January", department.Id), (saved.Name, saved.DepartmentId));
        var range = Assert.Single(saved.Ranges);
        Assert.Equal((Day, Morning.Item1, Morning.Item2, ShiftType.OnCall), (range.Date, range.StartTime, range.EndTime, range.ShiftType));
        // Devices read back with their names joined in.
        Assert.Equal([(walker.Id, "walker")], range.Devices.Select(x => (x.ServiceDeviceId, x.ServiceDeviceName)));
    }

    [Fact]
    public async Task An_assistant_shift_is_saved_with_its_ranges_and_people_updated_and_read_back()
    {
        var department = await DepartmentAsync();
        var (first, second) = (await UserAsync("Nava"), await UserAsync("Mina"));
        // Every range built here is typed Morning, even the one using Evening times; the test
        // compares only start times and people.
        CenterAssistantShiftRangeDto Range((TimeSpan Start, TimeSpan End) time, params User[] people) =>
            new() { Date = Day, StartTime = time.Start, EndTime = time.End, ShiftType = ShiftType.Morning, Persons = people.Select(p => new CenterAssistantShiftRangePeronDto { AssistantId = p.Id }).ToList() };
        int id;
        using (var scope = fx.Scope())
            id = (await Get<ICenterAssistantShiftService>(scope).AddAsync(new AddCenterAssistantShiftDto { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(5), Ranges = [Range(Morning, first, second)] })).Id;
        // The update swaps people between ranges: the second user alone in the morning, and the
        // first alone in a new evening range.
        using (var scope = fx.Scope())
            await Get<ICenterAssistantShiftService>(scope).UpdateAsync(new UpdateCenterAssistantShiftDto { Id = id, DepartmentId = department.Id, Ranges = [Range(Morning, second), Range(Evening, first)] });

        using var read = fx.Scope();
        var saved = Assert.Single(await Get<ICenterAssistantShiftService>(read).GetAsync(new GetCenterAssistantShiftParams { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(5) }));
        // Ordering by start time pairs each range with exactly one person, shown as first and last
        // name joined by a space.
        Assert.Equal([(Morning.Item1, "Mina Test"), (Evening.Item1, "Nava Test")],
            saved.Ranges.OrderBy(x => x.StartTime).Select(x => (x.StartTime, Assert.Single(x.Persons).AssistantFullName)));
    }

    [Fact]
    public async Task A_secretary_shift_is_saved_for_its_department_replaced_on_update_and_read_back()
    {
        var department = await DepartmentAsync();
        var (first, second) = (await UserAsync("Shadi"), await UserAsync("Leila"));
        CenterSecretaryShiftRangeDto Range((TimeSpan Start, TimeSpan End) time, ShiftType type, params User[] people) =>
            new() { Date = Day, StartTime = time.Start, EndTime = time.End, ShiftType = type, Persons = people.Select(p => new CenterSecretaryShiftRangePeronDto { SecretaryId = p.Id }).ToList() };
        int id;
        using (var scope = fx.Scope())
            id = (await Get<ICenterSecretaryShiftService>(scope).AddAsync(new AddCenterSecretaryShiftDto { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(5), Ranges = [Range(Morning, ShiftType.Morning, first)] })).Id;
        // The secretary update passes no DepartmentId, yet the shift is still found under its
        // department with the same id. Its read takes GetCenterAssistantShiftParams.
        using (var scope = fx.Scope())
            await Get<ICenterSecretaryShiftService>(scope).UpdateAsync(new UpdateSecretaryCenterShiftDto { Id = id, Ranges = [Range(Evening, ShiftType.Evening, first, second)] });

        using var read = fx.Scope();
        var saved = Assert.Single(await Get<ICenterSecretaryShiftService>(read).GetAsync(new GetCenterAssistantShiftParams { DepartmentId = department.Id, StartDate = Day, EndDate = Day.AddDays(5) }));
        // The morning range is gone, and the single evening range holds both secretaries.
        var range = Assert.Single(saved.Ranges);
        Assert.Equal((id, Evening.Item1, Evening.Item2, ShiftType.Evening), (saved.Id, range.StartTime, range.EndTime, range.ShiftType));
        // Ordering by SecretaryId expects the first user before the second, which holds when ids
        // rise in save order.
        Assert.Equal([(first.Id, "Shadi Test"), (second.Id, "Leila Test")], range.Persons.OrderBy(x => x.SecretaryId).Select(x => (x.SecretaryId, x.SecretaryFullName)));
    }

    [Fact]
    public async Task The_online_search_finds_shown_doctors_by_name_or_expertise()
    {
        // The random tag in the names and the expertise title keeps these searches from matching
        // doctors saved by other tests or runs.
        var tag = Guid.NewGuid().ToString("N")[..8];
        var expertise = new Expertise { Title = "Heart " + tag };
        // The first doctor saves its Expertise along with it, and the next two reuse that
        // expertise by id.
        var shown = await fx.SaveAsync(new Doctor { MedicalSystemCode = "m1", ShowInOnlineReserveTime = true, Bio = "20 years", Expertise = expertise, UserId = (await UserAsync("Arash" + tag)).Id });
        await fx.SaveAsync(new Doctor { MedicalSystemCode = "m2", ShowInOnlineReserveTime = true, ExpertiseId = expertise.Id, UserId = (await UserAsync("Babak" + tag)).Id });
        // This doctor leaves ShowInOnlineReserveTime unset and must not be found by either search.
        await fx.SaveAsync(new Doctor { MedicalSystemCode = "m3", ExpertiseId = expertise.Id, UserId = (await UserAsync("Hidden" + tag)).Id });
        using var scope = fx.Scope();
        var online = Get<IOnlineReserveTimeService>(scope);

        // A name search finds the one matching shown doctor with its user, expertise and profile
        // fields. An expertise-title search finds both shown doctors, m1 and m2.
        var found = Assert.Single(await online.GetDoctorsAsync("Arash" + tag));
        Assert.Equal((shown.Id, "Arash" + tag, "Test", expertise.Id, "Heart " + tag, "m1", "20 years"),
            (found.Id, found.UserFirstName, found.UserLastName, found.ExpertiseId, found.ExpertiseTitle, found.MedicalSystemCode, found.Bio));
        Assert.Equal(["m1", "m2"], (await online.GetDoctorsAsync("Heart " + tag)).Select(x => x.MedicalSystemCode).Order());
    }
}
