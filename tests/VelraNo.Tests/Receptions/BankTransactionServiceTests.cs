/*
 * Each test seeds its own office with two banks and a patient, then acts as user 1 of that office
 * through IBankTransactionService. Results are checked through the service's list and export, or
 * directly in BankTransactions filtered by office or wallet. Totals come from the page's
 * ExtraData, read by reflection.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The bank book of an office of its own: transfers, debt settlements, balance fixes and wallet
/// charges, their rollbacks, and the lists and totals read from it.
/// </summary>
[Collection("Receptions")]
public class BankTransactionServiceTests(ReceptionsFixture fixture)
{
    /// <summary>
    /// Creates a new office on each call. The tests scope their requests and queries to its id, and
    /// Melli is saved before Saderat.
    /// </summary>
    private async Task<(Office Office, Bank Melli, Bank Saderat, Patient Patient)> SaveOfficeAsync()
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        var melli = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        var saderat = await fixture.SaveAsync(new Bank { Name = "Saderat", AccountNumber = "2", Sheba = "IR2", Branch = "b", OfficeId = office.Id });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Nima", LastName = "Rad", UniqueId = Guid.NewGuid() } });
        return (office, melli, saderat, patient);
    }

    private static IBankTransactionService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IBankTransactionService>();

    /// <summary>
    /// Reads a property of ExtraData by name through reflection. If the property is missing,
    /// GetValue is called on null and throws.
    /// </summary>
    private static object Extra(object data, string name) => data.GetType().GetProperty(name)!.GetValue(data);

    [Fact]
    public async Task A_transfer_writes_a_named_deposit_and_withdrawal_that_net_to_zero_and_roll_back_together()
    {
        var (office, melli, saderat, _) = await SaveOfficeAsync();
        using var scope = fixture.Scope(1, office.Id);

        // Moves 500 between Saderat and Melli under document id 41, the id the rollback below
        // uses.
        await Service(scope).DepositFromTransferAsync(new CreateBankTransactionForTransferFromBank(saderat.Id, melli.Id, 500, 41, DateTime.Today), true);

        var page = await Service(scope).GetTransactionSummaryAsync(new GetBankTransactionListParams { PageNumber = 1, PageSize = 10 });
        // Sorting the descriptions makes the check independent of the order in which the two rows
        // come back.
        Assert.Equal(["انتقال از حساب Melli", "انتقال به حساب Saderat"], page.List.Select(x => x.Description).Order());
        // Only the transfer is in this new office's book, so these totals come from its two rows
        // alone.
        Assert.Equal((0L, 500L, 500L), ((long)Extra(page.ExtraData, "Income"), (long)Extra(page.ExtraData, "Expense"), (long)Extra(page.ExtraData, "Total")));

        await Service(scope).RollBackAccountDocumentTransactionAsync(41, true);
        // Rolling back document 41 removes both rows and leaves the office's book empty.
        Assert.False(await fixture.Context(scope).BankTransactions.AnyAsync(x => x.OfficeId == office.Id));
    }

    [Fact]
    public async Task A_debt_settlement_is_listed_for_each_of_its_receptions_and_a_balance_fix_is_rolled_back_only_when_asked()
    {
        var (office, melli, _, patient) = await SaveOfficeAsync();
        var first = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id });
        var second = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id });
        using var scope = fixture.Scope(1, office.Id);

        await Service(scope).DepositForReceptionDebtSettlementAsync(new CreateBankTransactionForReceptionDebtSettlement
        {
            BankId = melli.Id, ReceptionIds = [first.Id, second.Id], Amount = 300, TransactionDate = DateTime.Today
        }, true);
        await Service(scope).WithdrawForFixingReceptionBalanceAsync(new CreateBankTransactionForFixingReceptionBalance
        {
            BankId = melli.Id, ReceptionId = first.Id, Amount = 50, TransactionDate = DateTime.Today
        }, true);

        // Filtering by the second reception still finds the one settlement row. It carries the
        // full 300 and the patient's first and last names joined by a space.
        var listed = Assert.Single((await Service(scope).GetAsync(new GetBankTransactionListParams { ReceptionId = second.Id, PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal((300L, BankTransactionType.Deposit, "Nima Rad"), (listed.Amount, listed.Type, listed.PersonFullName));

        // Without the third argument, the settlement row goes, even though it also covered the
        // second reception. The balance fix stays.
        await Service(scope).RollBackReceptionTransactionAsync(first.Id, saveNow: true);
        var left = Assert.Single(await fixture.Context(scope).BankTransactions.AsNoTracking().Where(x => x.OfficeId == office.Id).ToListAsync());
        Assert.True(left.FixReceptionBalance && left.Type == BankTransactionType.Withdraw);
        // Passing true as the third argument removes the balance fix as well.
        await Service(scope).RollBackReceptionTransactionAsync(first.Id, true, true);
        Assert.False(await fixture.Context(scope).BankTransactions.AnyAsync(x => x.OfficeId == office.Id));
    }

    [Fact]
    public async Task A_wallet_charge_is_listed_and_exported_under_the_wallets_owner_and_rolled_back_by_wallet_bank_and_date()
    {
        var (office, melli, saderat, patient) = await SaveOfficeAsync();
        var wallet = await fixture.SaveAsync(new Wallet { UserId = patient.UserId, OfficeId = office.Id, DateModified = DateTime.Now });
        using var scope = fixture.Scope(1, office.Id);
        // The 900 charge goes into Melli for the wallet. The 100 transfer under document 42 also
        // involves Melli, so both rows appear when filtering by Melli.
        await Service(scope).DepositForChargeWalletAsync(new CreateBankTransactionForChargeWallet(melli.Id, wallet.Id, 900, DateTime.Today), true);
        await Service(scope).DepositFromTransferAsync(new CreateBankTransactionForTransferFromBank(saderat.Id, melli.Id, 100, 42, DateTime.Today), true);

        var page = await Service(scope).GetAsync(new GetBankTransactionListParams { BankIds = [melli.Id], PageNumber = 1, PageSize = 10 });
        Assert.Equal("Nima Rad", page.List.Single(x => x.WalletId == wallet.Id).PersonFullName);
        // With the 900 wallet charge and the 100 transfer both listed under Melli, the totals read
        // Income 800, Expense 100 and Total 900.
        Assert.Equal((800L, 100L, 900L), ((long)Extra(page.ExtraData, "Income"), (long)Extra(page.ExtraData, "Expense"), (long)Extra(page.ExtraData, "Total")));
        using (var package = new ExcelPackage(await Service(scope).GetExportToExcelAsync(new GetBankTransactionListParams { BankIds = [melli.Id] })))
            Assert.Contains(package.Workbook.Worksheets.First().Cells, x => x.Text == "Nima Rad");

        await Service(scope).RollBackChargeWalletTransactionAsync(wallet.Id, melli.Id, DateTime.Today, true);
        Assert.False(await fixture.Context(scope).BankTransactions.AnyAsync(x => x.WalletId == wallet.Id));
    }

    [Fact]
    public async Task A_charge_of_a_wallet_outside_the_center_is_listed_and_exported_with_a_placeholder_name_and_its_banks_name()
    {
        var (office, melli, _, patient) = await SaveOfficeAsync();
        var other = await fixture.SaveAsync(new Office { Title = "Other", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        var wallet = await fixture.SaveAsync(new Wallet { UserId = patient.UserId, OfficeId = other.Id, DateModified = DateTime.Now });
        // This row is saved directly in this office's book, though the wallet belongs to the other
        // office.
        await fixture.SaveAsync(new BankTransaction { BankId = melli.Id, WalletId = wallet.Id, Amount = 700, Type = BankTransactionType.Deposit, TransactionDate = DateTime.Today, OfficeId = office.Id });
        using var scope = fixture.Scope(1, office.Id);

        var listed = Assert.Single((await Service(scope).GetAsync(new GetBankTransactionListParams { BankIds = [melli.Id], PageNumber = 1, PageSize = 10 })).List);
        // Because the wallet is outside the center, the row shows the fixed Persian text instead
        // of its owner's name.
        Assert.Equal("نا مشخص", listed.PersonFullName);
        using var package = new ExcelPackage(await Service(scope).GetExportToExcelAsync(new GetBankTransactionListParams { BankIds = [melli.Id] }));
        var cells = package.Workbook.Worksheets.First().Cells;
        Assert.Contains(cells, x => x.Text == "نا مشخص");
        // The export carries the same text and the bank's name in its cells.
        Assert.Contains(cells, x => x.Text == "Melli");
    }
}
