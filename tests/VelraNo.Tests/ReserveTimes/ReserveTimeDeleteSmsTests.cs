/*
 * Checks the cancel texts and reminder cancellations that follow the assistant, device and service
 * reserve-time deletes. Each test starts a loopback SMS server, derives a web factory whose
 * Setting:BaseSmsApiUrl points at it, and saves a scenario with bookings. It then runs the deletes
 * in a scenario scope moved onto that factory. The first test reads the Sms table of the office,
 * and the second reads the calls the server recorded.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;
using static VelraNo.Tests.ReserveTimes.ReserveTimeDeleteScenario;

namespace VelraNo.Tests.ReserveTimes;

/// <summary>
/// The cancel texts of the reserve-time deletes (texts go to a loopback SMS server and are kept in the Sms table).
/// </summary>
[Collection("ReserveTimes")]
public class ReserveTimeDeleteSmsTests(ReserveTimesFixture fx)
{
    [Fact]
    public async Task The_deletes_text_the_patient_and_the_assistants_day_the_doctor_of_its_booking_on_his_own_mobile_when_the_center_cancels_by_sms()
    {
        await using var sms = new Loopback();
        await sms.StartAsync();
        // The login path answers with a token body before any text is sent.
        sms.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        sms.Answer(200, """{"statusCode":200}""");
        // Scope(start) moves the request context into a scope of this derived factory, so the
        // services resolved there read the loopback URL.
        await using var start = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:BaseSmsApiUrl", sms.Url));
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        // Cancel texts are switched on for the office.
        await fx.SaveAsync(new CenterSetting { OfficeId = s.Office.Id, SendSmsCancelQueue = true });
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", Expertise = new Expertise { Title = "e" }, User = new User { FirstName = "Dr", LastName = "Nik", Mobile = "09125551111", UniqueId = Guid.NewGuid() } });
        // The assistant's booking also names a doctor who has his own mobile number.
        await s.ReserveAsync(x => { s.Assistants(x); x.DoctorId = doctor.Id; });
        var device = await s.ReserveAsync(s.Devices);
        var service = await s.ReserveAsync(s.Services);
        using var scope = s.Scope(start);

        // Day comes from the scenario; all three bookings fall on it at 08:00.
        await scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>().DeleteAssistantReserveTimes(Day);
        await scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>().DeleteAsync(device.Id);
        await scope.ServiceProvider.GetRequiredService<ICenterServiceReserveTimeService>().DeleteReserveTimeAsync(service.Id);

        var sent = await fx.Context(scope).Sms.AsNoTracking().Where(x => x.OfficeId == s.Office.Id).OrderBy(x => x.Id).Select(x => new { x.Type, x.Receiver }).ToListAsync();
        // Ordered by id: the day delete sends CancelAllReserveTime twice, and then the device and
        // service deletes each send CancelReserveTime.
        Assert.Equal([SmsPatternType.CancelAllReserveTime, SmsPatternType.CancelAllReserveTime, SmsPatternType.CancelReserveTime, SmsPatternType.CancelReserveTime], sent.Select(x => x.Type));
        // The day delete texts the patient's SmsPhone and the doctor's mobile; the two single
        // deletes text the patient only.
        Assert.Equal(["09125550000", "09125551111", "09125550000", "09125550000"], sent.Select(x => x.Receiver));
    }

    [Fact]
    public async Task Deleting_the_devices_day_cancels_its_scheduled_reminders_though_the_center_sends_no_cancel_texts()
    {
        await using var sms = new Loopback();
        await sms.StartAsync();
        sms.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        await using var start = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:BaseSmsApiUrl", sms.Url));
        var s = await ReserveTimeDeleteScenario.SaveAsync(fx);
        // Cancel texts are off for this office.
        await fx.SaveAsync(new CenterSetting { OfficeId = s.Office.Id, SendSmsCancelQueue = false });
        // Each booking carries a scheduled reminder id that the deletes must cancel.
        await s.ReserveAsync(x => { s.Devices(x); x.ReminderSmsId = 77; });
        await s.ReserveAsync(x => { s.Assistants(x); x.ReminderSmsId = 78; });
        using var scope = s.Scope(start);

        await scope.ServiceProvider.GetRequiredService<IServiceDeviceReserveTimeService>().DeleteReserveTime(Day);
        await scope.ServiceProvider.GetRequiredService<IAssistantReserveTimeService>().DeleteAssistantReserveTimes(Day);

        // The reminders are cancelled by a call whose path ends in the reminder id, even though no
        // cancel texts are sent.
        Assert.Contains(sms.Calls, x => x.Path == "/api/sms/DeleteScheduledSms/77");
        Assert.Contains(sms.Calls, x => x.Path == "/api/sms/DeleteScheduledSms/78");
    }
}
