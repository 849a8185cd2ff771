/*
 * Checks ISmsService against the shared loopback server, which answers the login path with a fixed
 * token and every other path with the current Answer. OfficeAsync saves an office whose SMS
 * username and password are both the given string, or both null for a center without SMS settings.
 * AsOffice sets the login token and makes the current request carry that office's OfficeId claim.
 * Sent skips the login call and reads the latest other request. Entries in Fixed survive Answer,
 * so each test sets the login answer it relies on before its clients log in. One test runs a
 * separate start against OutsideApis instead of the loopback.
 */
using System.Security.Claims;
using System.Text;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Requests.SmsApi;
using VelraNo.Application.DTOs.Responses.Sms;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The SMS jobs: a center's messages through its own login on the SMS server, confirmation codes, numbers read from a file.</summary>
[Collection("ExternalServices")]
public class SmsServiceTests(ExternalServicesFixture fx, OutsideApis outside) : IClassFixture<OutsideApis>
{
    private async Task<Office> OfficeAsync(string smsUsername)
    {
        var context = fx.Get<ApplicationDbContext>();
        // The password equals the username, so passing null leaves the office with no login at
        // all.
        var office = new Office { Title = "sms", SmsApiUsername = smsUsername, SmsApiPassword = smsUsername, City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        context.Add(office);
        await context.SaveChangesAsync();
        return office;
    }

    [Fact]
    public async Task A_centers_message_goes_out_under_its_own_login_and_is_kept_per_receiver_sent_or_not()
    {
        var office = await OfficeAsync("center-user");
        // The client logs in on the login path first, and its token must then show up as the
        // bearer of the send.
        fx.Api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        fx.Api.Answer(200, """{"statusCode":200}""");
        var sms = fx.Get<ISmsService>();

        // Two mobiles in one message should each be kept as a row, which the successful count
        // below checks.
        Assert.Equal((true, null), await sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09120000001", "09120000002"], Text = "hi" }));
        // Last is used because the login call is recorded before the send.
        var sent = fx.Api.Calls.Last();
        Assert.Equal(("/api/sms/SendSimple", "Bearer t1"), (sent.Path, sent.Headers["Authorization"]));

        fx.Api.Answer(200, """{"errors":["no credit"]}""");
        // An errors array in a 200 reply becomes a BadRequestException carrying the first error's
        // text.
        Assert.Equal("no credit", (await Assert.ThrowsAsync<BadRequestException>(() => sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09120000003"], Text = "x" }))).Message);
        // With raiseException off, the same failure comes back as (false, null) instead of a
        // throw.
        Assert.Equal((false, null), await sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09120000003"], Text = "x" }, raiseException: false));

        fx.AsRequest("");
        // The listing reads the office from the OfficeId claim, so the request carries only that
        // claim.
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())]));
        var listed = await sms.GetSendSms(new GetSendSmsRequestDto { Mobiles = ["09120000003"], PageNumber = 1, PageSize = 10 });
        // The number that failed is listed once and as not successful.
        Assert.False(Assert.Single(listed.List).IsSuccess);
        // Two successful rows come from the first message's two receivers.
        Assert.Equal(2, await fx.Get<ApplicationDbContext>().Sms.CountAsync(x => x.OfficeId == office.Id && x.IsSuccess));

        var unset = await OfficeAsync(null);
        // An office without SMS login is refused with the expected message.
        Assert.Equal("تنظیمات پیامک مرکز انجام نشده است", (await Assert.ThrowsAsync<BadRequestException>(() => sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = unset.Id, Mobiles = ["09120000004"] }))).Message);
    }

    [Fact]
    public async Task An_anonymous_code_is_sent_once_a_window_and_only_that_code_verifies_once()
    {
        fx.Api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t2"}}""");
        fx.Api.Answer(200, """{"statusCode":200}""");
        var sms = fx.Get<ISmsService>();

        var (sent, code, _) = await sms.SendAnonymousConfirmationCode("09127777777");
        Assert.True(sent);
        // A wrong code does not verify and does not use up the real one.
        Assert.False(sms.VerifyAnonymousConfirmationCode("09127777777", "0"));
        // A second request for the same number within the window is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => sms.SendAnonymousConfirmationCode("09127777777"));
        Assert.True(sms.VerifyAnonymousConfirmationCode("09127777777", code));
        // A code verifies only once.
        Assert.False(sms.VerifyAnonymousConfirmationCode("09127777777", code));
        // A number without its leading zero is refused as well.
        await Assert.ThrowsAsync<BadRequestException>(() => sms.SendAnonymousConfirmationCode("9127777777"));
    }

    [Fact]
    public async Task Numbers_read_from_a_file_are_sorted_into_valid_invalid_and_repeated()
    {
        var sms = fx.Get<ISmsService>();
        // Mixed CRLF and LF line ends; the valid number appears twice and the five-digit line is
        // invalid.
        var file = Convert.ToBase64String(Encoding.UTF8.GetBytes("09121234567\r\n12345\n09121234567\n"));

        var result = await sms.ExtractPhoneNumbersWithValidation(file);
        Assert.True(result.IsSuccess);
        Assert.Equal(["09121234567"], result.ValidNumbers);
        Assert.Equal(["12345"], result.InvalidNumbers);
        // A repeated number is listed once among the valid numbers and once among the repeats.
        Assert.Equal(["09121234567"], result.duplicateNumbers);
        // Input that is not base64 gives a failed result, not an exception.
        Assert.False((await sms.ExtractPhoneNumbersWithValidation("not base64!")).IsSuccess);
        // A "0935" number passes, while a "0941" number and a ten-digit number fail.
        Assert.Equal([true, false, false], new[] { "09351234567", "09411234567", "0912123456" }.Select(sms.IsValidPhoneNumber));
    }

    [Fact]
    public async Task A_received_messages_notes_are_listed_for_that_message_with_their_writer()
    {
        var context = fx.Get<ApplicationDbContext>();
        // A random ten-character national code and a new UniqueId keep this user apart from the
        // others in the shared database.
        var writer = new User { FirstName = "Mina", LastName = "Sadr", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        context.Add(writer);
        await context.SaveChangesAsync();
        var office = await OfficeAsync("notes");
        var sms = fx.Get<ISmsService>();

        await sms.AddReceiveMessageLogAsync(new AddReceiveMessageLogDto { OfficeId = office.Id, MessageId = 5, Text = "called back", CreatorId = writer.Id });
        await sms.AddReceiveMessageLogAsync(new AddReceiveMessageLogDto { OfficeId = office.Id, MessageId = 6, Text = "other", CreatorId = writer.Id });

        var notes = await sms.GetReceiveMessageLogAsync(new GetReceivedMessageLogsParams { OfficeId = office.Id, MessageId = 5 });
        // Only the note on message 5 is returned, and Creator is the writer's first and last name
        // joined by a space.
        Assert.Equal(("called back", "Mina Sadr"), (Assert.Single(notes).Text, notes[0].Creator));
    }

    /// <summary>The rest of the test runs as a request of this office, whose login the SMS server takes.</summary>
    private ISmsService AsOffice(Office office, string token)
    {
        // In the $$$ raw string single braces stay literal JSON and only the triple-braced token
        // is inserted.
        fx.Api.Fixed["/api/Auth/Login"] = (200, $$$"""{"data":{"token":"{{{token}}}"}}""");
        fx.AsRequest("");
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())]));
        return fx.Get<ISmsService>();
    }

    /// <summary>
    /// The login call is skipped because the client logs in before the calls checked here.
    /// </summary>
    private Loopback.Call Sent => fx.Api.Calls.Last(c => c.Path != "/api/Auth/Login");

    [Fact]
    public async Task A_pattern_message_goes_out_under_the_centers_login_and_is_kept_with_its_values()
    {
        var office = await OfficeAsync("pattern");
        var sms = AsOffice(office, "t3");
        fx.Api.Answer(200, """{"statusCode":200}""");

        // IsCenterSms becomes the CenterSms header, and the pattern type chooses the patternCode
        // checked in the body.
        Assert.True(await sms.SendWithPatternAsync(new SendSmsWithPatternDto { OfficeId = office.Id, Mobile = "09120000010", PatternType = SmsPatternType.AddReserveTime, PatternValues = ["a", "b"], IsCenterSms = true }));
        Assert.Equal(("/api/sms/SendWithPattern", "Bearer t3", "True"), (Sent.Path, Sent.Headers["Authorization"], Sent.Headers["CenterSms"]));
        Assert.Contains("\"patternCode\":\"4707_014\"", Sent.Body);
        var kept = await fx.Get<ApplicationDbContext>().Sms.SingleAsync(x => x.OfficeId == office.Id);
        // The kept row joins the pattern values with '|' as its text.
        Assert.Equal(("a|b", "09120000010", SmsPatternType.AddReserveTime, true), (kept.Text, kept.Receiver, kept.Type, kept.IsSuccess));

        // The login call returns the token the fixed login answer holds.
        Assert.Equal("t3", await sms.LoginApiServerAsync(new GetSmsApiTokenDto { OfficeId = office.Id }));
        fx.Api.Answer(200, """{"data":{"balance":12,"lineNumber":"5000"}}""");
        var report = await sms.GetSmsReportAsync(new GetSmsApiTokenDto { OfficeId = office.Id });
        // The report is read by GET, with balance and line number taken from the data object.
        Assert.Equal((12, "5000", "GET", "/api/sms/GetReport"), (report!.Balance, report.LineNumber, Sent.Method, Sent.Path));
    }

    [Fact]
    public async Task A_center_registers_on_the_sms_server_once_and_keeps_the_login_it_gets()
    {
        // A null login is what makes registration allowed.
        var office = await OfficeAsync(null);
        var sms = AsOffice(office, "t4");
        fx.Api.Answer(200, """{"data":{"username":"new-user","password":"new-pass"}}""");

        await sms.RegisterOnSmsServerAsync(new BaseCenterDto { OfficeId = office.Id });
        Assert.Equal("/api/app/Register", Sent.Path);
        var body = Newtonsoft.Json.Linq.JObject.Parse(Sent.Body);
        // The description is built from the office title, its city's name and its organization's
        // name; appType is sent as "2".
        Assert.Equal((office.Id.ToString(), "2", "sms - شهر c - ارگان o"), ((string)body["officeId"], (string)body["appType"], (string)body["description"]));
        var saved = await fx.Get<ApplicationDbContext>().Offices.SingleAsync(x => x.Id == office.Id);
        // The username and password from the reply are saved on the office.
        Assert.Equal(("new-user", "new-pass"), (saved.SmsApiUsername, saved.SmsApiPassword));

        // Once the office holds a login, registering again is refused with the expected message.
        var again = await Assert.ThrowsAsync<BadRequestException>(() => sms.RegisterOnSmsServerAsync(new BaseCenterDto { OfficeId = office.Id }));
        Assert.Equal("این مرکز قبلا در سرور پیامک به ثبت رسیده است", again.Message);
    }

    [Fact]
    public async Task A_center_registered_on_the_sms_server_finds_the_answers_to_its_messages_by_text_with_a_local_mobile_their_patients_name_and_latest_note()
    {
        var office = await OfficeAsync(null);
        var context = fx.Get<ApplicationDbContext>();
        var writer = new User { FirstName = "Ali", LastName = "Nik", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        // The patient's number pads the office id to seven digits, so office 42 gives
        // "09120000042" and each run uses a new number.
        var patient = new Patient { SmsPhone = $"0912{office.Id:D7}", User = new User { FirstName = "Sara", LastName = "Ra", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() } };
        context.AddRange(writer, patient);
        await context.SaveChangesAsync();
        // A separate start whose outside addresses point at OutsideApis, so registration, sending
        // and receiving are answered there instead of by the loopback.
        await using var factory = ExternalServicesFixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", ExternalServicesFixture.Database);
            outside.Point(b);
        });
        using var scope = factory.Scope(0, office.Id);
        var sms = scope.ServiceProvider.GetRequiredService<ISmsService>();

        await sms.RegisterOnSmsServerAsync(new BaseCenterDto { OfficeId = office.Id });
        await sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = [patient.SmsPhone, "09350000000"], Text = "hi there" });
        await sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09350000001"], Text = "other" });
        // The page covers today and keeps only messages whose text contains "hi".
        var request = new GetReceiveMessgesParams { From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 20, Text = "hi" };
        // The note is attached to the second listed message, which the assertion below shows to be
        // the patient's.
        context.Add(new SmsLog { OfficeId = office.Id, MessageId = (await sms.GetReceivedMessagesAsync(request)).List[1].Id, Text = "answered", CreatorId = writer.Id });
        await context.SaveChangesAsync();

        var page = await sms.GetReceivedMessagesAsync(request);
        // The unknown mobile gets the fixed label and no note, while the patient's mobile gets the
        // patient's name and the note.
        Assert.Equal([("09350000000", "در سامانه به ثبت نرسیده", null), (patient.SmsPhone, "Sara Ra", "answered")], page.List.Select(x => (x.Mobile, x.Sender, x.LatestLog?.Text)));
        // Registration stored a password on the office.
        Assert.NotNull((await fx.Get<ApplicationDbContext>().Offices.SingleAsync(x => x.Id == office.Id)).SmsApiPassword);
    }

    [Fact]
    public async Task Scheduled_messages_are_listed_by_dates_and_deleted_by_id_a_failed_delete_only_logged()
    {
        var sms = AsOffice(await OfficeAsync("schedule"), "t6");
        fx.Api.Answer(200, """{"data":[{"id":3,"text":"later"}]}""");

        Assert.Equal("later", Assert.Single(await sms.GetScheduledSmsAsync(new DateTime(2025, 2, 1), null)).Text);
        // Only the from date is sent, as a query parameter compared after unescaping.
        Assert.Equal(("GET", "/api/sms/GetScheduledSms", "?from=02/01/2025 00:00:00"), (Sent.Method, Sent.Path, Uri.UnescapeDataString(Sent.Query)));

        fx.Api.Answer(200, """{"errors":["gone"]}""");
        // An errors reply to the delete does not throw.
        await sms.DeleteScheduledSmsAsync(3);
        // The delete is a POST with the id in the path.
        Assert.Equal(("POST", "/api/sms/DeleteScheduledSms/3"), (Sent.Method, Sent.Path));
    }

    [Fact]
    public async Task The_cost_of_a_message_the_charge_link_and_a_manual_charge_go_under_the_centers_login()
    {
        var office = await OfficeAsync("charge");
        var sms = AsOffice(office, "t7");
        fx.Api.Answer(200, """{"data":{"totalPages":2,"totalCost":900}}""");

        var cost = await sms.CalculateSmsCostAsync(new CalculateSmsCostRequest { Text = "x", Mobiles = ["09120000011"] });
        // TotalCost is read as a long.
        Assert.Equal((2, 900L, "/api/sms/CalculateSmsCost"), (cost.TotalPages, cost.TotalCost, Sent.Path));
        Assert.Contains("500099999", Sent.Body);

        // The charge link joins the base address, the amount and the office's login token as
        // utoken.
        Assert.Equal($"{fx.Api.Url}/payment/ChargeSmSAccount?amount=5000&utoken=t7", await sms.CreateLinkPaymentAsync(new CreatePaymentLinkRequest { amount = 5000 }));

        fx.Api.Answer(200, """{"data":{"isSuccess":true,"message":"ok"}}""");
        var charge = await sms.ManualChargeSmSAccount(new ManualSmsChargeDto(7000, office.Id, null));
        Assert.Equal((true, "ok"), (charge.IsSuccess, charge.Message));
        // The manual charge is a GET with the amount in the query, sent under the office's bearer
        // token.
        Assert.Equal(("GET", "/api/Transaction/ManualChargeSmSAccount", "?amount=7000", "Bearer t7"), (Sent.Method, Sent.Path, Sent.Query, Sent.Headers["Authorization"]));
    }
}
