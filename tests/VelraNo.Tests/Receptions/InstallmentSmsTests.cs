/*
 * Runs InstallmentService's two reminder jobs against a stubbed accounting and SMS server. The
 * office has an unexpired accounting token and one accounting person with a mobile. The featured
 * and overdue routes each return installments keyed by accountingObjectId, and only id 41 matches
 * a local row. So one message per job reaches that mobile, and two SMS rows are stored for the
 * office.
 */
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Receptions;

/// <summary>The installment reminders: the accounting server's installments of the center, each sent to its person's mobile.</summary>
[Collection("ExternalServices")]
public class InstallmentSmsTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task Upcoming_and_overdue_installments_are_each_sent_to_the_persons_mobile()
    {
        var context = fx.Get<ApplicationDbContext>();
        var office = new Office { Title = "Sina", SmsApiUsername = "inst", SmsApiPassword = "inst", AccountingSecretKey = "key", City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        context.Add(office);
        context.Add(new CenterAccountingToken { Office = office, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        context.Add(new AccountingObject { Office = office, AccountingObjectId = 41, Name = "a", User = new User { FirstName = "Reza", LastName = "Kia", Mobile = "09120000041", UniqueId = Guid.NewGuid() } });
        await context.SaveChangesAsync();
        fx.AsRequest("");
        // Puts the new office's id on the current user as the OfficeId claim, making it the center
        // the jobs run for.
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())]));
        // Id 99 has no AccountingObject, so its part yields no message.
        fx.Api.Fixed["/api/Installment/FeaturedInstallments"] = (200, """{"data":[{"accountingObjectId":41,"parts":[{"amount":2000000,"dueDate":"2026-12-25"},{"amount":1500000,"dueDate":"2026-12-20"}]},{"accountingObjectId":99,"parts":[{"amount":1}]}]}""");
        // Of the three overdue parts, only 700 and 800 are unpaid.
        fx.Api.Fixed["/api/Installment/OverdueInstallments"] = (200, """{"data":[{"accountingObjectId":41,"parts":[{"amount":700,"isPaid":false},{"amount":500,"isPaid":true},{"amount":800,"isPaid":false}]}]}""");
        fx.Api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        // Default reply for every other call, including the SMS sends.
        fx.Api.Answer(200, """{"statusCode":200}""");
        var installments = fx.Get<InstallmentService>();

        await installments.SendFeaturesSmsAsync();
        await installments.SendOverdueSmsAsync();

        // The last two SendSimple calls are the featured reminder followed by the overdue one,
        // because the jobs run in that order.
        var sent = fx.Api.Calls.Where(x => x.Path == "/api/sms/SendSimple").TakeLast(2).Select(x => JsonDocument.Parse(x.Body).RootElement).ToList();
        Assert.All(sent, body => Assert.Equal("09120000041", body.GetProperty("mobiles")[0].GetString()));
        // The next-to-last line of the featured text holds 1,500,000 in Persian digits. That is
        // the amount of the part due 2026-12-20, not the first-listed 2,000,000.
        Assert.Equal("مبلغ قسط : ۱,۵۰۰,۰۰۰", sent[0].GetProperty("text").GetString().Split("\r\n")[^2]);
        // The overdue text counts 2 parts and ends with their sum, 700 + 800 = 1500, leaving out
        // the paid 500.
        Assert.Contains("تعداد 2 قسط", sent[1].GetProperty("text").GetString());
        Assert.EndsWith("مبلغ قسط : 1500", sent[1].GetProperty("text").GetString());
        Assert.Equal(2, await fx.Get<ApplicationDbContext>().Sms.CountAsync(x => x.OfficeId == office.Id));
    }
}
