using System.Security.Claims;
using System.Text;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.I9;

/// <summary>The SMS jobs: a center's messages through its own login on the SMS server, confirmation codes, numbers read from a file.</summary>
[Collection("I9")]
public class SmsServiceTests(I9Fixture fx)
{
    private async Task<Office> OfficeAsync(string smsUsername)
    {
        var context = fx.Get<ApplicationDbContext>();
        var office = new Office { Title = "sms", SmsApiUsername = smsUsername, SmsApiPassword = smsUsername, City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        context.Add(office);
        await context.SaveChangesAsync();
        return office;
    }

    [Fact]
    public async Task A_centers_message_goes_out_under_its_own_login_and_is_kept_per_receiver_sent_or_not()
    {
        var office = await OfficeAsync("center-user");
        fx.Api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        fx.Api.Answer(200, """{"statusCode":200}""");
        var sms = fx.Get<ISmsService>();

        Assert.Equal((true, null), await sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09120000001", "09120000002"], Text = "hi" }));
        var sent = fx.Api.Calls.Last();
        Assert.Equal(("/api/sms/SendSimple", "Bearer t1"), (sent.Path, sent.Headers["Authorization"]));

        fx.Api.Answer(200, """{"errors":["no credit"]}""");
        Assert.Equal("no credit", (await Assert.ThrowsAsync<BadRequestException>(() => sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09120000003"], Text = "x" }))).Message);
        Assert.Equal((false, null), await sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = office.Id, Mobiles = ["09120000003"], Text = "x" }, raiseException: false));

        fx.AsRequest("");
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())]));
        var listed = await sms.GetSendSms(new GetSendSmsRequestDto { Mobiles = ["09120000003"], PageNumber = 1, PageSize = 10 });
        Assert.False(Assert.Single(listed.List).IsSuccess);
        Assert.Equal(2, await fx.Get<ApplicationDbContext>().Sms.CountAsync(x => x.OfficeId == office.Id && x.IsSuccess));

        var unset = await OfficeAsync(null);
        Assert.Equal("تنظیمات پیامک مرکز انجام نشده است", (await Assert.ThrowsAsync<BadRequestException>(() => sms.SendSimpleAsync(new SimpleSmsDto { OfficeId = unset.Id, Mobiles = ["09120000004"] }))).Message);
    }

    [Fact]
    public async Task An_anonymous_code_is_sent_once_a_window_and_only_that_code_verifies()
    {
        fx.Api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t2"}}""");
        fx.Api.Answer(200, """{"statusCode":200}""");
        var sms = fx.Get<ISmsService>();

        var (sent, code, _) = await sms.SendAnonymousConfirmationCode("09127777777");
        Assert.True(sent);
        Assert.True(sms.VerifyAnonymousConfirmationCode("09127777777", code));
        Assert.False(sms.VerifyAnonymousConfirmationCode("09127777777", "0"));
        await Assert.ThrowsAsync<BadRequestException>(() => sms.SendAnonymousConfirmationCode("09127777777"));
        await Assert.ThrowsAsync<BadRequestException>(() => sms.SendAnonymousConfirmationCode("9127777777"));
    }

    [Fact]
    public async Task Numbers_read_from_a_file_are_sorted_into_valid_invalid_and_repeated()
    {
        var sms = fx.Get<ISmsService>();
        var file = Convert.ToBase64String(Encoding.UTF8.GetBytes("09121234567\r\n12345\n09121234567\n"));

        var result = await sms.ExtractPhoneNumbersWithValidation(file);
        Assert.True(result.IsSuccess);
        Assert.Equal(["09121234567"], result.ValidNumbers);
        Assert.Equal(["12345"], result.InvalidNumbers);
        Assert.Equal(["09121234567"], result.duplicateNumbers);
        Assert.False((await sms.ExtractPhoneNumbersWithValidation("not base64!")).IsSuccess);
    }

    [Fact]
    public async Task A_received_messages_notes_are_listed_for_that_message_with_their_writer()
    {
        var context = fx.Get<ApplicationDbContext>();
        var writer = new User { FirstName = "Mina", LastName = "Sadr", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        context.Add(writer);
        await context.SaveChangesAsync();
        var office = await OfficeAsync("notes");
        var sms = fx.Get<ISmsService>();

        await sms.AddReceiveMessageLogAsync(new AddReceiveMessageLogDto { OfficeId = office.Id, MessageId = 5, Text = "called back", CreatorId = writer.Id });
        await sms.AddReceiveMessageLogAsync(new AddReceiveMessageLogDto { OfficeId = office.Id, MessageId = 6, Text = "other", CreatorId = writer.Id });

        var notes = await sms.GetReceiveMessageLogAsync(new GetReceivedMessageLogsParams { OfficeId = office.Id, MessageId = 5 });
        Assert.Equal(("called back", "Mina Sadr"), (Assert.Single(notes).Text, notes[0].Creator));
    }
}
