/*
 * Reads an account document back through the accounting service while the fixture's loopback
 * server answers with a document whose creatorId is null, and checks the service keeps the
 * description and leaves the creator name null rather than failing.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

namespace VelraNo.Tests.Accounting;

[Collection("Accounting")]
public class AccountDocumentTests(AccountingFixture fx)
{
    [Fact]
    public async Task A_document_the_accounting_program_made_without_a_creator_is_read_back_with_no_creator_name()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"id":4,"creatorId":null,"description":"opening","transactions":[{"amount":10}]}}""");

        var document = await scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>()
            .GetAccountDocumentByIdAsync(new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = 4 });

        Assert.Equal(("opening", (string)null), (document.Description, document.CreateorName));
    }
}
