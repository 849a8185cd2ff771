using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AccountingFinancialYear;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Accounting;

/// <summary>What the program adds on the accounting server, kept and listed back by the accounting stand-in.</summary>
[Collection("AccountingStandIn")]
public class AccountingStandInTests(AccountingStandInFixture fx, OutsideApis outside) : IClassFixture<OutsideApis>
{
    private Task<Office> OfficeAsync() => fx.SaveAsync(new Office
    {
        Title = "Accounting", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } }
    });

    [Fact]
    public async Task Financial_years_added_updated_and_deleted_are_listed_as_they_stand()
    {
        var office = await OfficeAsync();
        // await using disposes the derived factory when the test ends, leaving fx.Factory for the
        // other tests.
        await using var factory = fx.Factory.WithWebHostBuilder(outside.Point);
        using var scope = factory.Scope(1, office.Id);
        var years = scope.ServiceProvider.GetRequiredService<IAccountingFinancialYearService>();

        await years.AddAsync(new AddAccountingFinancialYearDto { OfficeId = office.Id, StartDate = new(2026, 3, 21), EndDate = new(2027, 3, 20) });
        await years.AddAsync(new AddAccountingFinancialYearDto { OfficeId = office.Id, StartDate = new(2027, 3, 21), EndDate = new(2028, 3, 19) });
        // Both added years are listed for the office before any change, giving the two ids the
        // next steps use.
        var ids = (await years.GetAsync(new BaseCenterDto(null, office.Id))).Select(x => x.Id).ToList();
        Assert.Equal(2, ids.Count);
        // The first year is turned into a half year with new dates, and the second is then
        // deleted.
        await years.UpdateAsync(new UpdateAccountingFinancialYearDto { Id = ids[0], IsHalfYear = 1, StartDate = new(2025, 3, 21), EndDate = new(2025, 9, 22) });
        await years.DeleteAsync(ids[1]);

        // Only the updated year remains and reads back with its new start and end dates.
        var year = Assert.Single(await years.GetAsync(new BaseCenterDto(null, office.Id)));
        Assert.Equal((ids[0], "1404", new DateTime(2025, 3, 21), new DateTime(2025, 9, 22)), (year.Id, year.Title, year.StartDate, year.EndDate));
    }

    [Fact]
    public async Task A_patients_installments_are_listed_with_their_parts_and_no_other_patients()
    {
        var office = await OfficeAsync();
        var patients = new List<Patient>();
        foreach (var (name, objectId) in new[] { ("Reza", 61), ("Mina", 62) })
        {
            patients.Add(await fx.SaveAsync(new Patient { User = new User { FirstName = name, LastName = "Kia", UniqueId = Guid.NewGuid() } }));
            // Each patient gets its own accounting object, 61 and 62, linked through the patient's
            // UserId.
            await fx.SaveAsync(new AccountingObject { OfficeId = office.Id, AccountingObjectId = objectId, Name = name, UserId = patients[^1].UserId });
        }
        await using var factory = fx.Factory.WithWebHostBuilder(outside.Point);
        using var scope = factory.Scope(1, office.Id);
        var accounting = scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();
        // Patient 61's installment has two parts, the first with a PaidDate and the second
        // without.
        await accounting.CreateInstallmentAsync(new() { AccountingObjectId = 61, Title = "Implant",
            Parts = [new() { DueDate = new(2026, 12, 1), Amount = 700, PaidDate = new(2026, 11, 30) }, new() { DueDate = new(2027, 1, 1), Amount = 800 }] });
        await accounting.CreateInstallmentAsync(new() { AccountingObjectId = 62, Title = "Crown", Parts = [new() { DueDate = new(2027, 1, 1), Amount = 900 }] });

        // Listing by the first patient's id must skip patient 62's Crown installment.
        var page = await scope.ServiceProvider.GetRequiredService<IInstallmentService>().GetAsync(new() { PatientId = patients[0].Id, PageNumber = 1, PageSize = 10 });

        var installment = Assert.Single(page.List);
        Assert.Equal(("Implant", patients[0].Id, "Reza Kia"), (installment.Title, installment.PatientId, installment.PatientFullName));
        // IsPaid follows the PaidDate: the 700 part has one and reads true, the 800 part has none
        // and reads false.
        Assert.Equal([(700L, true), (800L, false)], installment.Parts.Select(x => (x.Amount, x.IsPaid)));
    }

    [Fact]
    public async Task Account_types_and_the_general_account_groups_added_are_listed()
    {
        var office = await OfficeAsync();
        await using var factory = fx.Factory.WithWebHostBuilder(outside.Point);
        using var scope = factory.Scope(1, office.Id);
        var accounting = scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

        Assert.Empty(await accounting.GetAccountTypes());
        await accounting.CreateGeneralAccountGroupAsync(new());
        await accounting.CreateGeneralAccountGroupAsync(new());

        // Two groups created from empty requests still get two distinct ids.
        Assert.Equal(2, (await accounting.GetGeneralAccountGroupTypes()).Select(x => x.Id).Distinct().Count());
    }

    [Fact]
    public async Task An_issued_document_gets_an_id_of_its_own_that_reads_back()
    {
        var office = await OfficeAsync();
        await using var factory = fx.Factory.WithWebHostBuilder(outside.Point);
        using var scope = factory.Scope(1, office.Id);
        var accounting = scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

        var id = await accounting.ReceiptAndPaymentAsync(new ReceiptAndPaymentRequestDto
        {
            Type = AccountingReceiptAndPaymentType.DocumentIssuance, Description = "issued", DocumentIssuance = 33, BankAccountingObjectId = 70
        });

        // The issued document gets a nonzero id, and reading it by that id returns the same id and
        // description.
        Assert.NotEqual(0, id);
        var read = await accounting.GetAccountDocumentByIdAsync(new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = id });
        Assert.Equal((id, "issued"), (read.Id, read.Description));
    }
}
