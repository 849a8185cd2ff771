/*
 * Checks that the financial year service turns add, update, delete and list into calls on the fake
 * accounting server. It checks the HTTP methods and routes in call order, the fields of the update
 * body, how the listed years are mapped, and the bearer header the list request carries.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AccountingFinancialYear;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Accounting;

/// <summary>IAccountingFinancialYearService, which the accounting service answers on the accounting server's routes.</summary>
[Collection("Accounting")]
public class FinancialYearContractTests(AccountingFixture fx)
{
    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    [Fact]
    public async Task A_centers_financial_years_are_added_updated_deleted_and_listed_on_the_accounting_server()
    {
        using var scope = fx.Scope();
        var years = scope.ServiceProvider.GetRequiredService<IAccountingFinancialYearService>();
        // One empty data answer serves all three writes, since their results are not checked.
        fx.Api.Answer(200, """{"data":{}}""");

        await years.AddAsync(new AddAccountingFinancialYearDto { OfficeId = fx.Office.Id, StartDate = new(2026, 3, 21), EndDate = new(2027, 3, 20) });
        await years.UpdateAsync(new UpdateAccountingFinancialYearDto { Id = 5, IsHalfYear = 1, StartDate = new(2026, 3, 21), EndDate = new(2026, 9, 22) });
        await years.DeleteAsync(6);

        // The ids given to update and delete appear in the routes, and the calls keep the order
        // they were made in.
        Assert.Equal([("POST", "/api/FinancialYear"), ("PUT", "/api/FinancialYear/5"), ("DELETE", "/api/FinancialYear/6")], fx.Api.Calls.Select(c => (c.Method, c.Path)));
        var update = JObject.Parse(fx.Api.Calls[1].Body);
        // The update body must carry isHalfYear 1 and the half-year end date of 22 September.
        Assert.Equal((1, new DateTime(2026, 9, 22)), ((int)Field(update, "isHalfYear"), (DateTime)Field(update, "endDate")));

        // A new answer is set for the list call, and the Single check below expects only that one
        // call to be recorded.
        fx.Api.Answer(200, """{"data":[{"id":1,"title":"1405","startDate":"2026-03-21T00:00:00","isActive":true},{"id":2,"title":"1406","startDate":"2027-03-21T00:00:00","isActive":false}]}""");
        var list = await years.GetAsync(new BaseCenterDto(null, fx.Office.Id));

        // Each listed year keeps its id, title, start date and active flag, in the server's order.
        Assert.Equal([(1, "1405", new DateTime(2026, 3, 21), true), (2, "1406", new DateTime(2027, 3, 21), false)], list.Select(x => (x.Id, x.Title, x.StartDate, x.IsActive)));
        // The Authorization header is checked as an exact string, lowercase scheme included, with
        // the fixture center's token "tok".
        Assert.Equal("bearer tok", fx.Api.Calls.Single().Headers["Authorization"]);
    }
}
