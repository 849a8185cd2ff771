/*
 * Exercises these jobs on the shared fixture database, except the week SMS test, which gets a
 * fresh database because the job reads across all centers. The two SMS tests run on a derived host
 * whose SMS base URL points at a loopback that answers success. Their request scopes are built by
 * hand with an office claim, so the services see a signed-in user of that office.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Enums;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Common;
using VelraNo.Stubs.PostgreSql;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.ReserveTimes;

/// <summary>
/// The jobs of ReserveTimeService.GroupsAndWeekSms: a center's shift days, the bookings between two dates, dissolving a booking
/// group and the weekly schedule SMS (texts go to a loopback SMS server and are kept in the Sms table).
/// </summary>
[Collection("ReserveTimes")]
public class ReserveTimeGroupsAndWeekSmsTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Each call makes a new office with its own city chain, so no two tests share an office.
    /// </summary>
    private static Office NewOffice() =>
        new() { Title = "Week", SmsApiUsername = "u", SmsApiPassword = "p", City = new City { Name = "Rasht", State = new State { Name = "Gilan", Organization = new Organization { Name = "Health" } } } };

    private static Doctor NewDoctor() =>
        new() { MedicalSystemCode = "5", User = new User { FirstName = "Dr", LastName = "Amini", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } };

    /// <summary>The start on the given database (the fixture's when none) with the SMS server pointed at a loopback that accepts every send.</summary>
    private static async Task<(Loopback Sms, WebApplicationFactory<Program> Factory)> StartAsync(WebApplicationFactory<Program> start, string database = null)
    {
        // The loopback is started before its Url is read. The login path returns a fixed token and
        // every other path gets the default 200 answer.
        var sms = new Loopback();
        await sms.StartAsync();
        sms.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        sms.Answer(200, """{"statusCode":200}""");
        // The returned factory is a derived host; the caller owns both it and the loopback and
        // disposes them.
        return (sms, start.WithWebHostBuilder(b =>
        {
            b.UseSetting("Setting:BaseSmsApiUrl", sms.Url);
            if (database != null) b.UseSetting("ConnectionStrings:VelraNoConnection", database);
        }));
    }

    /// <summary>
    /// The identity carries user id "0" and the office claim, and its authentication type makes it
    /// count as authenticated.
    /// </summary>
    private static IServiceScope Scope(WebApplicationFactory<Program> factory, int officeId)
    {
        var scope = factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "0"), new Claim(CustomClaimTypes.OfficeId, officeId.ToString())], "Bearer"))
        };
        return scope;
    }

    [Fact]
    public async Task A_centers_shift_days_are_the_dates_of_its_doctor_shift_ranges_in_order()
    {
        var office = await fx.SaveAsync(NewOffice());
        var other = await fx.SaveAsync(NewOffice());
        var (first, second) = (new DateTime(2033, 3, 1), new DateTime(2033, 3, 9));
        // The ranges are saved with the later date first, so the assertion proves that the service
        // sorts them.
        await fx.SaveAsync(new CenterDoctorShift { Department = new Department { Title = "general", OfficeId = office.Id }, StartDate = first, EndDate = second, Ranges = [new CenterDoctorShiftRange { Date = second }, new CenterDoctorShiftRange { Date = first }] });
        // Another office's shift on the day after the first date must not show up.
        await fx.SaveAsync(new CenterDoctorShift { Department = new Department { Title = "general", OfficeId = other.Id }, StartDate = first, EndDate = first, Ranges = [new CenterDoctorShiftRange { Date = first.AddDays(1) }] });
        using var scope = fx.Scope(0, office.Id);

        Assert.Equal([first, second], await scope.ServiceProvider.GetRequiredService<IReserveTimeService>().GetCenterShiftDays(new BaseCenterDto(null, office.Id), default));
    }

    [Fact]
    public async Task The_bookings_from_one_date_up_to_another_are_listed_with_both_ends()
    {
        var office = await fx.SaveAsync(NewOffice());
        var day = new DateTime(2033, 4, 1);
        var from = await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, Date = day });
        var to = await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, Date = day.AddDays(2) });
        // A booking three days after the start lies past the end date and must be left out.
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, Date = day.AddDays(3) });
        using var scope = fx.Scope(0, office.Id);

        var listed = await scope.ServiceProvider.GetRequiredService<IReserveTimeService>().GetReserveTimesForDate(day, day.AddDays(2), default);
        // Both ends are inclusive: day and day+2 are listed, day+3 is not. Narrowing to this
        // office ignores rows that other tests keep in the same database.
        Assert.Equal([from.Id, to.Id], listed.Where(x => x.OfficeId == office.Id).Select(x => x.Id).Order());
    }

    [Fact]
    public async Task A_group_passes_to_its_creators_patient_who_is_texted_per_booking_and_a_group_without_a_creator_is_refused()
    {
        // The loopback must be running, since dissolving the group texts the creator.
        var (sms, factory) = await StartAsync(fx.Factory);
        // These are disposed in reverse order: the factory first, then the loopback.
        await using var _ = sms;
        await using var __ = factory;
        var office = await fx.SaveAsync(NewOffice());
        var creator = await fx.SaveAsync(new Patient { SmsPhone = "09127654321", User = new User { FirstName = "Nima", LastName = "Test", UniqueId = Guid.NewGuid() } });
        var group = Guid.NewGuid();
        // Two bookings, at 09:00 and 10:00, share one group created by the patient's user, and
        // each carries a guest name.
        foreach (var hour in new[] { 9, 10 })
            await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, Date = new DateTime(2033, 5, 1), Time = new TimeSpan(hour, 0, 0), GroupId = group, GroupName = "family", GroupCreatorUserId = creator.UserId, GuestFirstName = "Kid" });
        using var scope = Scope(factory, office.Id);
        var reserves = scope.ServiceProvider.GetRequiredService<IReserveTimeService>();

        // After dissolving, each booking has lost its group fields and guest name and belongs to
        // the creator's patient record.
        await reserves.DeleteAllReserveTimeGroups(group, null, default);

        var times = await fx.Context(scope).DoctorReserveTimes.AsNoTracking().Where(x => x.OfficeId == office.Id).ToListAsync();
        Assert.All(times, x => Assert.Equal(((Guid?)null, (string)null, (int?)null, creator.Id, (string)null), (x.GroupId, x.GroupName, x.GroupCreatorUserId, x.PatientId.Value, x.GuestFirstName)));
        // One SMS goes to the creator's phone per booking, counted on the pattern-send path.
        Assert.Equal(2, sms.Calls.Count(x => x.Path == "/api/sms/SendWithPattern" && x.Body.Contains("09127654321")));

        var orphan = Guid.NewGuid();
        // Bookings whose group names no creator are refused with NotFoundException.
        await fx.SaveAsync(new DoctorReserveTime { OfficeId = office.Id, Date = new DateTime(2033, 5, 2), GroupId = orphan });
        await Assert.ThrowsAsync<NotFoundException>(() => reserves.DeleteAllReserveTimeGroups(orphan, null, default));
    }

    [Fact]
    public async Task The_week_schedule_texts_each_phone_its_latest_booking_in_the_centers_text_and_stamps_the_send()
    {
        // The job reads the first center setting and every center's bookings, so it runs on a database of its own.
        var database = $"Host=127.0.0.1;Port=5432;Database=velrano_reserve_times_week{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";
        // Dropping any leftover database of this name ensures that the job reads only this test's
        // rows.
        using (var context = new ApplicationDbContext(new DbContextOptionsBuilder<ApplicationDbContext>().UsePostgreSqlStandIn(database).Options))
            context.Database.EnsureDeleted();
        var (sms, factory) = await StartAsync(fx.Factory, database);
        await using var _ = sms;
        await using var __ = factory;
        var day = new DateTime(2033, 6, 4);
        var panel = new SenderPanelSetting { Name = "main", Line = "3000", UserName = "panel", Pwd = "x", Domain = "d" };
        var office = NewOffice();
        var doctor = NewDoctor();
        var patient = new Patient { SmsPhone = "09121234567", User = new User { FirstName = "Omid", LastName = "Test", UniqueId = Guid.NewGuid() } };
        var sender = new User { FirstName = "Sara", LastName = "Desk", UniqueId = Guid.NewGuid() };
        using (var scope = factory.Services.CreateScope())
        {
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            // Saving these first gives them ids, which the center setting and the bookings below
            // refer to.
            context.AddRange(panel, office, doctor, patient, sender);
            await context.SaveChangesAsync();
            // The center's week template joins the patient name, reception id, reception time and
            // doctor name with bars.
            context.Add(new CenterSetting { OfficeId = office.Id, DefaultSmsPanel = panel.Id, SmsDoctorSacheText = true, SmsTextWeekSchedule = "[PatientName]|[ReceptionId]|[ReceptionTime]|@DoctorName" });
            // Six bookings are saved: two for the patient on the day, a guest at 11:00, a doctor
            // note, a guest with a five-digit mobile and a guest eight days later.
            context.AddRange(
                new DoctorReserveTime { OfficeId = office.Id, Doctor = doctor, Patient = patient, Date = day, Time = new TimeSpan(9, 0, 0), CreateDate = day.AddDays(-2) },
                new DoctorReserveTime { OfficeId = office.Id, Doctor = doctor, Patient = patient, Date = day, Time = new TimeSpan(10, 0, 0), CreateDate = day.AddDays(-1) },
                new DoctorReserveTime { OfficeId = office.Id, Doctor = doctor, Date = day, Time = new TimeSpan(11, 0, 0), GuestFirstName = "Guest", GuestMobile = "09351112233" },
                new DoctorReserveTime { OfficeId = office.Id, Doctor = doctor, Date = day, GuestMobile = "09350000000", ReceptionType = ReceptionType.DoctorNote },
                new DoctorReserveTime { OfficeId = office.Id, Doctor = doctor, Date = day, GuestFirstName = "Short", GuestMobile = "12345" },
                new DoctorReserveTime { OfficeId = office.Id, Doctor = doctor, Date = day.AddDays(8), GuestFirstName = "Later", GuestMobile = "09359999999" });
            await context.SaveChangesAsync();
        }
        using var request = Scope(factory, office.Id);

        // The window runs from day to day+6, so the booking on day+8 falls outside it.
        await request.ServiceProvider.GetRequiredService<IReserveTimeService>().RunWeekScheduleSms(day, day.AddDays(6), null, default, sender.Id);

        var sent = await fx.Context(request).Sms.AsNoTracking().OrderBy(x => x.Receiver).Select(x => new { x.Receiver, x.Text }).ToListAsync();
        // Only two texts go out. The patient gets the 10:00 booking, which is the later one by
        // both time and creation date, and the guest gets 11:00. The doctor note, the short mobile
        // and the out-of-window booking send nothing, and the reception id renders as "-".
        Assert.Equal([("09121234567", "Omid Test|-|10:00|Dr Amini"), ("09351112233", "Guest|-|11:00|Dr Amini")], sent.Select(x => (x.Receiver, x.Text)));
        // The send time is stamped on the center setting; SingleAsync holds because this database
        // has one center.
        Assert.NotNull((await fx.Context(request).CenterSettings.AsNoTracking().SingleAsync()).LastSmsSendDateWeekSchedule);
    }
}
