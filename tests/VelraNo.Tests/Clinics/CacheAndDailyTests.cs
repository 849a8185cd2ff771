/*
 * Runs services from the shared "Clinics" fixture against stored data. The tests cover cache
 * reads, replacement of a patient's answers in one category, the daily SMS summary, and a
 * whole-set update of a group's questions. Each test creates its own office and then asks services
 * from a request scope bound to that office. The SMS test builds a second factory whose SMS base
 * address points at the loopback server, so every outgoing call can be recorded and inspected.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The cache, the replacement of a patient's health answers and the daily summary SMS of a center (a loopback
/// server stands in for the SMS server).
/// </summary>
[Collection("Clinics")]
public class CacheAndDailyTests(ClinicsFixture fx)
{
    [Fact]
    public void A_cached_value_is_read_back_until_it_is_cleared()
    {
        var cache = fx.Factory.Services.GetRequiredService<ICacheService>();
        // A fresh Guid key keeps this test apart from other entries in the cache service, which
        // the fixture's factory shares across tests.
        var key = Guid.NewGuid().ToString();

        Assert.False(cache.TryGetValue<int>(key, out _));
        cache.Set(key, 7, 5);
        Assert.True(cache.TryGetValue<int>(key, out var value) && value == 7);
        // A second Set on the same key overwrites the first value, here through the overload that
        // takes MemoryCacheEntryOptions.
        cache.Set(key, 8, new MemoryCacheEntryOptions());
        Assert.True(cache.TryGetValue<int>(key, out value) && value == 8);
        cache.Clear(key);
        Assert.False(cache.TryGetValue<int>(key, out _));
    }

    [Fact]
    public async Task A_patients_answers_of_a_category_are_replaced_and_must_be_the_centers_questions()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var category = await fx.SaveAsync(new GeneralHealthInfoCategory { Name = "History", OfficeId = office.Id });
        var smoker = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Smoker", OfficeId = office.Id });
        // This attribute has no OfficeId, so it is not one of the center's questions and the
        // update must refuse it.
        var foreign = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Other center" });
        using var scope = fx.Request(office.Id);
        var answers = scope.Get<IGeneralHealthInfoService>();
        GeneralHealthInfoDto Answer(int attributeId, string text) => new() { PatientId = patient.Id, CategoryId = category.Id, Values = [new() { AttributeId = attributeId, Text = text }] };
        // int.MaxValue stands for a patient id that no row has.
        await Assert.ThrowsAsync<BadRequestException>(() => answers.UpdateAsync(new GeneralHealthInfoDto { PatientId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => answers.UpdateAsync(Answer(foreign.Id, "x")));

        await answers.UpdateAsync(Answer(smoker.Id, "10 a day"));
        // The second update replaces the first answer rather than adding to it, so GetAsync
        // returns only "quit".
        await answers.UpdateAsync(Answer(smoker.Id, "quit"));
        Assert.Equal(["quit"], (await answers.GetAsync(new GetGeneralHealthInfoParams { PatientId = patient.Id, CategoryId = category.Id })).Select(x => x.Text));
        // A DTO with no Values clears the category's answers for that patient.
        await answers.UpdateAsync(new GeneralHealthInfoDto { PatientId = patient.Id, CategoryId = category.Id });
        Assert.Empty(await answers.GetAsync(new GetGeneralHealthInfoParams { PatientId = patient.Id, CategoryId = category.Id }));
    }

    [Fact]
    public async Task A_center_that_asks_for_it_gets_its_days_reception_count_by_sms()
    {
        await using var api = new Loopback();
        await api.StartAsync();
        // Overriding Setting:BaseSmsApiUrl sends the service's SMS calls to the loopback server;
        // the factory is disposed at the end of the test.
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:BaseSmsApiUrl", api.Url));
        // The unique title lets the test pick this center's message out of every call the loopback
        // server records.
        var title = "Daily " + Guid.NewGuid().ToString("N")[..8];
        var office = await fx.SaveAsync(new Office { Title = title, SmsApiUsername = "u", SmsApiPassword = "p",
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting(),
            DailyReport = new DailyReportSetting { SendSummaryReportSms = true, SummaryReportSmsReceivers = ["09120000009"] } });
        var patient = await fx.Patient();
        // Both receptions below, at 09:00 and 10:00, fall on this day, which is the day passed to
        // SendDailyReportSmsAsync.
        var day = new DateTime(2001, 2, 3);
        await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = day.AddHours(9) });
        await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = day.AddHours(10) });
        using var scope = factory.Services.CreateScope();
        // The service reads the current user and office from the HTTP context, so a bearer
        // identity carrying this office's claim is placed on the scope's accessor by hand.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "0"), new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())], "Bearer")),
            Connection = { RemoteIpAddress = IPAddress.Loopback }
        };
        // The login route gets a fixed reply carrying a token; every other call gets the generic
        // 200 answer.
        api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        api.Answer(200, """{"statusCode":200}""");

        await scope.Get<IScheduledTaskService>().SendDailyReportSmsAsync(day);
        // Exactly one recorded body may contain the title, so the center's summary is sent once.
        var sent = Assert.Single(api.Calls, x => x.Body != null && x.Body.Contains(title));
        Assert.Contains("09120000009", sent.Body);
        // The count is matched with spaces around it so that a 2 inside the phone number or title
        // cannot satisfy the check.
        Assert.Contains(" 2 ", sent.Body);
    }

    [Fact]
    public async Task A_groups_questions_are_set_as_a_whole_and_an_answered_question_left_out_is_only_hidden()
    {
        var office = await fx.Office();
        var group = await fx.SaveAsync(new GeneralHealthInfoGroup { Name = "Habits", OfficeId = office.Id });
        using var scope = fx.Request(office.Id);
        var questions = scope.Get<IGeneralHealthInfoAttributeService>();
        // int.MaxValue stands for a group that does not exist.
        await Assert.ThrowsAsync<BadRequestException>(() => questions.UpdateAsync(new UpdateGeneralHealthInfoAttributeDto { GroupId = int.MaxValue, Properties = [], Child = [] }));

        await questions.UpdateAsync(new UpdateGeneralHealthInfoAttributeDto { GroupId = group.Id, Child = [], Properties = [new() { Name = "Smoker", Order = 1, Options = [new() { Name = "Yes" }, new() { Name = "No" }] },
            new() { Name = "Sport", Order = 2 }, new() { Name = "Diet", Order = 3 }] });
        var saved = (await questions.GetByGroupIdAsync(group.Id)).ToDictionary(x => x.Name);
        // The two options of a question are numbered 1 and 2.
        Assert.Equal([1, 2], saved["Smoker"].Options.Select(x => x.Id));
        // An answer stored against Sport makes it an answered question for the next update.
        await fx.SaveAsync(new GeneralHealthInformation { OfficeId = office.Id, AttributeId = saved["Sport"].Id, PatientId = (await fx.Patient()).Id });

        // The second update runs in a new request scope, with a service instance of its own.
        using var next = fx.Request(office.Id);
        // Only Smoker is sent, renamed: Sport and Diet are left out of the set.
        await next.Get<IGeneralHealthInfoAttributeService>().UpdateAsync(new UpdateGeneralHealthInfoAttributeDto { GroupId = group.Id, Child = [],
            Properties = [new() { Id = saved["Smoker"].Id, Name = "Smoking", Order = 1 }] });
        var after = (await next.Get<IGeneralHealthInfoAttributeService>().GetByGroupIdAsync(group.Id)).OrderBy(x => x.Order).ToList();
        // Diet had no answers and is gone, while answered Sport stays with IsDelete set to true;
        // ordering by Order lines the rows up with the expected list.
        Assert.Equal([("Smoking", false), ("Sport", true)], after.Select(x => (x.Name, x.IsDelete)));
        var setting = Assert.Single(await next.Get<IGeneralHealthInfoAttributeService>().GetAsync(group.Id));
        // The group's setting still counts two attributes, the hidden Sport included.
        Assert.Equal(("Habits", 2), (setting.Name, setting.Attributes.Count));
    }
}
