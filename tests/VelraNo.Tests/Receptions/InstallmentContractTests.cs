/*
 * Checks IInstallmentService against a stubbed accounting server. An update and a delete must go
 * out as PUT and DELETE on the installment's id, with the update's fields in the body. A fetched
 * page must be matched to local patients through the AccountingObject row whose AccountingObjectId
 * equals the server's accountingObjectId. Entries with no such row keep an empty patient.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Installment;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Tests.Accounting;

namespace VelraNo.Tests.Receptions;

/// <summary>IInstallmentService: the installments the accounting server keeps, with their patients.</summary>
[Collection("Accounting")]
public class InstallmentContractTests(AccountingFixture fx)
{
    /// <summary>
    /// Looks up a property ignoring case, so the checks hold whether the body is serialized in
    /// camelCase or PascalCase. The cast throws if the token is not a JSON object.
    /// </summary>
    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    [Fact]
    public async Task Installments_are_updated_deleted_and_listed_with_their_patients()
    {
        var office = await fx.NewOfficeAsync();
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Reza", LastName = "Kia", UniqueId = Guid.NewGuid() } });
        await fx.SaveAsync(new AccountingObject { OfficeId = office.Id, AccountingObjectId = 61, Name = "a", UserId = patient.UserId });
        using var scope = fx.Scope(office.Id);
        var installments = scope.ServiceProvider.GetRequiredService<IInstallmentService>();
        // A plain success reply for the update and delete calls that follow.
        fx.Api.Answer(200, """{"data":{}}""");

        await installments.UpdateAsync(new UpdateInstallmentDto { Id = 9, AccountingObjectId = 61, Title = "Implant",
            Parts = [new() { DueDate = new(2026, 12, 1), Amount = 700 }, new() { DueDate = new(2027, 1, 1), Amount = 800 }] });
        await installments.DeleteAsync(8);

        // Calls are recorded in the order they are made, so the update's body is Calls[0].
        Assert.Equal([("PUT", "/api/Installment/9"), ("DELETE", "/api/Installment/8")], fx.Api.Calls.Select(c => (c.Method, c.Path)));
        var update = JObject.Parse(fx.Api.Calls[0].Body);
        Assert.Equal(("Implant", 61), ((string)Field(update, "title"), (int)Field(update, "accountingObjectId")));
        Assert.Equal([700L, 800L], Field(update, "parts").Select(x => (long)Field(x, "amount")));

        fx.Api.Answer(200, """{"list":[{"id":1,"title":"Implant","accountingObjectId":61,"parts":[{"amount":700,"isPaid":true},{"amount":800}]},{"id":2,"title":"Crown","accountingObjectId":62}],"pagination":{"totalCount":2}}""");
        var page = await installments.GetAsync(new() { PageNumber = 1, PageSize = 10 });

        // Entry 61 finds the saved AccountingObject and so the patient Reza Kia. Entry 62 has no
        // such row and comes back with PatientId 0 and a null name.
        Assert.Equal([(1, "Implant", patient.Id, "Reza Kia"), (2, "Crown", 0, null)], page.List.Select(x => (x.Id, x.Title, x.PatientId, x.PatientFullName)));
        // The second part carries no isPaid, which reads as false.
        Assert.Equal([(700L, true), (800L, false)], page.List[0].Parts.Select(x => (x.Amount, x.IsPaid)));
        Assert.Equal(2, page.Pagination.TotalCount);
    }
}
