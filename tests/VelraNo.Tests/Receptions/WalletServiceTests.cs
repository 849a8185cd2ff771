/*
 * Tests the wallet service on the shared Receptions database. Each test saves a fresh office,
 * patient and bank through SaveCenterAsync, so its rows never meet another test's. It then opens a
 * scope from the fixture with the patient's user id and the office id, and resolves the service
 * from that scope for every call. Postings go in through the service and are found again by their
 * amount with TransactionIdAsync, which is why the amounts within one test differ.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// A patient's wallet in an office of its own: postings by wallet and by user, their rollback and
/// edit rules, and the reception debts that drive it below zero.
/// </summary>
[Collection("Receptions")]
public class WalletServiceTests(ReceptionsFixture fixture)
{
    private record Center(Office Office, Patient Patient, Bank Bank)
    {
        /// <summary>
        /// Only the office id is passed; the first argument of BaseCenterDto stays null.
        /// </summary>
        public BaseCenterDto Info => new(null, Office.Id);
    }

    /// <summary>
    /// Each call saves a new office with its own city, state and organization chain, plus a new
    /// patient and user, so two calls give two independent centers.
    /// </summary>
    private async Task<Center> SaveCenterAsync()
    {
        // No accounting key is set here, unlike the wallet rebuilds, since these tests never reach
        // the accounting server.
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Nima", LastName = "Rad", UniqueId = Guid.NewGuid() } });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        return new Center(office, patient, bank);
    }

    /// <summary>
    /// The reception's creator is the patient's own user and no balance is set, so only the wallet
    /// postings in each test move money.
    /// </summary>
    private Task<Reception> SaveReceptionAsync(Center center) =>
        fixture.SaveAsync(new Reception { PatientId = center.Patient.Id, CreatorId = center.Patient.UserId, OfficeId = center.Office.Id });

    /// <summary>
    /// A new resolution per call from the given scope, so a service taken from a second scope works
    /// in a request of its own.
    /// </summary>
    private static IWalletService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IWalletService>();

    /// <summary>
    /// A by-user posting dated today; receptionId ties it to a reception, and callers set
    /// FixReceptionBalance or IsReceptionDebt on the result afterwards.
    /// </summary>
    private static ChangeWalletBalanceByUserId Posting(Center center, WalletTransactionType type, long amount, int? receptionId = null) =>
        new() { UserId = center.Patient.UserId, Type = type, Amount = amount, ReceptionId = receptionId, TransactionDate = DateTime.Today };

    /// <summary>
    /// Matches every wallet of the user in any office and ignores IsDelete; SingleAsync throws on
    /// zero or several matches, so an amount must appear once per test.
    /// </summary>
    private Task<int> TransactionIdAsync(IServiceScope scope, Center center, long amount) =>
        fixture.Context(scope).WalletTransactions.Where(x => x.Wallet.UserId == center.Patient.UserId && x.Amount == amount).Select(x => x.Id).SingleAsync();

    [Fact]
    public async Task A_charge_through_a_bank_is_deposited_in_it_and_its_rollback_takes_both_back()
    {
        var center = await SaveCenterAsync();
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);
        var walletId = await Service(scope).CreateAsync(center.Patient.UserId);

        // The call returns the new balance: 0 + 700 = 700.
        Assert.Equal(700, await Service(scope).UpdateBalanceAsync(new ChangeWalletBalanceByWalletIdDto
        {
            WalletId = walletId, Type = WalletTransactionType.Increase, Amount = 700, BankId = center.Bank.Id, TransactionDate = DateTime.Today
        }));
        Assert.Equal(700, await Service(scope).GetBalanceAsync(walletId));
        // Giving a BankId also writes exactly one deposit of the same amount for that wallet,
        // which SingleAsync would reject if there were none or two.
        var deposit = await fixture.Context(scope).BankTransactions.AsNoTracking().SingleAsync(x => x.WalletId == walletId);
        Assert.Equal((center.Bank.Id, 700L, BankTransactionType.Deposit), (deposit.BankId, deposit.Amount, deposit.Type));

        // A user rollback (fromUser: true) is allowed here because nothing has spent the charge.
        await Service(scope).RollBackTransactionAsync(await TransactionIdAsync(scope, center, 700), fromUser: true);

        Assert.Equal(0, await Service(scope).GetBalanceAsync(walletId));
        // The rollback removes the bank deposit too, not only the wallet posting.
        Assert.False(await fixture.Context(scope).BankTransactions.AnyAsync(x => x.WalletId == walletId));
        // A wallet id that does not exist is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).GetBalanceAsync(walletId + 100000));
        using var other = fixture.Scope(center.Patient.UserId, center.Office.Id);
        // From a second scope with the same user and office, a decrease of 1 on the wallet now at
        // 0 is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(other).UpdateBalanceAsync(new ChangeWalletBalanceByWalletIdDto
        {
            WalletId = walletId, Type = WalletTransactionType.Decrease, Amount = 1, TransactionDate = DateTime.Today
        }));
    }

    [Fact]
    public async Task The_opening_balance_a_receptions_posting_and_a_charge_spent_by_a_later_wallet_payment_are_not_rolled_back_by_the_user()
    {
        var center = await SaveCenterAsync();
        var reception = await SaveReceptionAsync(center);
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);
        // Trace: the opening 500, then +200 = 700, then a reception debt of 100 = 600.
        await Service(scope).CreateAsync(center.Patient.UserId, 500);
        await Service(scope).UpdateBalanceByUserIdAsync(Posting(center, WalletTransactionType.Increase, 200));
        await Service(scope).UpdateBalanceByUserIdAsync(Posting(center, WalletTransactionType.Decrease, 100, reception.Id));
        // A payment of 100 from the patient's account, dated a minute after the postings, counts
        // as a later wallet payment that spent the charge.
        await fixture.SaveAsync(new ReceptionPayment { ReceptionId = reception.Id, Amount = 100, PaidFromPatientAccount = true, CreateDate = DateTime.Now.AddMinutes(1) });

        // The opening balance is refused even without fromUser.
        await Assert.ThrowsAsync<BadRequestException>(async () => await Service(scope).RollBackTransactionAsync(await TransactionIdAsync(scope, center, 500)));
        // The reception's posting of 100 is refused as a user rollback.
        await Assert.ThrowsAsync<BadRequestException>(async () => await Service(scope).RollBackTransactionAsync(await TransactionIdAsync(scope, center, 100), fromUser: true));
        var charge = await TransactionIdAsync(scope, center, 200);
        // The charge of 200 is refused to the user because the later wallet payment exists.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).RollBackTransactionAsync(charge, fromUser: true));

        // Without fromUser the same charge is rolled back: 600 - 200 = 400.
        await Service(scope).RollBackTransactionAsync(charge);
        Assert.Equal(400, await Service(scope).GetBalanceByUserIdAsync(center.Patient.UserId));
    }

    [Fact]
    public async Task A_transactions_bank_description_and_date_are_edited_but_not_a_system_posting_or_an_unknown_bank()
    {
        var center = await SaveCenterAsync();
        var reception = await SaveReceptionAsync(center);
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);
        // Trace: +300, then a reception debt of 900 with FixReceptionBalance, leaving -600.
        await Service(scope).UpdateBalanceByUserIdAsync(Posting(center, WalletTransactionType.Increase, 300));
        var debt = Posting(center, WalletTransactionType.Decrease, 900, reception.Id);
        debt.FixReceptionBalance = true;
        await Service(scope).UpdateBalanceByUserIdAsync(debt);
        var id = await TransactionIdAsync(scope, center, 300);
        var date = new DateTime(2026, 2, 1);

        await Service(scope).UpdateTransactionAsync(new UpdateWalletTransactionDto { Id = id, BankId = center.Bank.Id, Description = "cash box", TransactionDate = date });

        var saved = await fixture.Context(scope).WalletTransactions.AsNoTracking().SingleAsync(x => x.Id == id);
        Assert.Equal((center.Bank.Id, "cash box", date, 300L), (saved.BankId, saved.Description, saved.TransactionDate, saved.Amount));
        // A bank id that does not exist is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).UpdateTransactionAsync(new UpdateWalletTransactionDto { Id = id, BankId = center.Bank.Id + 100000 }));
        // The 900 posting made with FixReceptionBalance counts as a system posting, so even an
        // empty edit of it is refused.
        var system = await TransactionIdAsync(scope, center, 900);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).UpdateTransactionAsync(new UpdateWalletTransactionDto { Id = system }));
    }

    [Fact]
    public async Task A_reception_debt_drives_the_wallet_below_zero_which_refuses_a_charge_until_it_is_recalculated_to_zero()
    {
        var center = await SaveCenterAsync();
        var reception = await SaveReceptionAsync(center);
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);
        var debt = Posting(center, WalletTransactionType.Decrease, 250, reception.Id);
        debt.FixReceptionBalance = true;

        // No wallet was created first; the debt of 250 from zero gives -250.
        Assert.Equal(-250, await Service(scope).UpdateBalanceByUserIdAsync(debt));
        // While the wallet is below zero a charge of 100 is refused; the call runs from a separate
        // scope.
        using (var refused = fixture.Scope(center.Patient.UserId, center.Office.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => Service(refused).UpdateBalanceByUserIdAsync(Posting(center, WalletTransactionType.Increase, 100)));

        // Recalculating adds an Increase of 250, found as the last posting by id, bringing -250
        // back to 0.
        Assert.Equal(0, await Service(scope).RecalculateAndUpdateBalanceAsync(center.Patient.UserId, center.Info));
        var last = await fixture.Context(scope).WalletTransactions.AsNoTracking().Where(x => x.Wallet.UserId == center.Patient.UserId).OrderBy(x => x.Id).LastAsync();
        Assert.Equal((WalletTransactionType.Increase, 250L), (last.Type, last.Amount));
        // A wallet at zero is settled already.
        Assert.Equal(0, await Service(scope).RecalculateAndUpdateBalanceAsync(center.Patient.UserId, center.Info));

        // A user with no wallet gets an empty one.
        var other = await fixture.SaveAsync(new User { FirstName = "Ali", LastName = "Nouri", UniqueId = Guid.NewGuid() });
        // For a user with no wallet, recalculating returns 0 and leaves a wallet behind, as the
        // next line checks.
        Assert.Equal(0, await Service(scope).RecalculateAndUpdateBalanceAsync(other.Id, center.Info));
        Assert.True(await Service(scope).UserHasWalletAsync(other.Id));
    }

    [Fact]
    public async Task A_user_with_a_wallet_in_one_center_gets_one_of_their_own_in_another_when_charged_there()
    {
        // Two separate centers; the wallet is created only in the first office.
        var (center, other) = (await SaveCenterAsync(), await SaveCenterAsync());
        using (var first = fixture.Scope(center.Patient.UserId, center.Office.Id))
            await Service(first).CreateAsync(center.Patient.UserId);
        // Same user, but the scope carries the second office.
        using var scope = fixture.Scope(center.Patient.UserId, other.Office.Id);

        // Charging there creates a second wallet: ordered by id, the first office's stays at 0 and
        // the new one holds 100.
        Assert.Equal(100, await Service(scope).UpdateBalanceByUserIdAsync(Posting(center, WalletTransactionType.Increase, 100)));
        Assert.Equal([(center.Office.Id, 0L), (other.Office.Id, 100L)], await fixture.Context(scope).Wallets.AsNoTracking().Where(x => x.UserId == center.Patient.UserId)
            .OrderBy(x => x.Id).Select(x => new ValueTuple<int?, long>(x.OfficeId, x.Balance)).ToListAsync());
    }

    [Fact]
    public async Task Deleting_the_debt_of_some_receptions_rolls_back_only_their_reception_debt_postings()
    {
        var center = await SaveCenterAsync();
        var first = await SaveReceptionAsync(center);
        var second = await SaveReceptionAsync(center);
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);
        // Two reception debts, 120 on the first and 80 on the second, both flagged as reception
        // debts.
        foreach (var (reception, amount) in new[] { (first, 120L), (second, 80L) })
        {
            var debt = Posting(center, WalletTransactionType.Decrease, amount, reception.Id);
            debt.FixReceptionBalance = debt.IsReceptionDebt = true;
            await Service(scope).UpdateBalanceByUserIdAsync(debt);
        }
        // A 30 posting on the first reception without IsReceptionDebt; the balance is now -230.
        var plain = Posting(center, WalletTransactionType.Decrease, 30, first.Id);
        plain.FixReceptionBalance = true;
        await Service(scope).UpdateBalanceByUserIdAsync(plain);

        // Only the first reception's flagged debt of 120 is affected; the plain 30 on the same
        // reception stays.
        await Service(scope).DeleteReceptionDebtAsync(center.Patient.UserId, [first.Id]);

        var kept = await fixture.Context(scope).WalletTransactions.AsNoTracking().Where(x => x.Wallet.UserId == center.Patient.UserId && !x.IsDelete)
            .Select(x => x.Amount).OrderBy(x => x).ToListAsync();
        // The 120 posting is flagged deleted and no undeleted offsetting posting appears, since
        // only 30 and 80 remain.
        Assert.Equal([30L, 80L], kept);
        // -230 + 120 = -110.
        Assert.Equal(-110, await Service(scope).GetBalanceByUserIdAsync(center.Patient.UserId));
    }

    [Fact]
    public async Task A_reception_counts_as_reset_only_when_one_of_its_wallet_postings_is_both_archived_and_deleted()
    {
        var center = await SaveCenterAsync();
        var reset = await SaveReceptionAsync(center);
        var kept = await SaveReceptionAsync(center);
        // The wallet and its postings are saved straight to the database, bypassing the wallet
        // service.
        var wallet = await fixture.SaveAsync(new Wallet { UserId = center.Patient.UserId, OfficeId = center.Office.Id, DateModified = DateTime.Now });
        // This local Posting hides the class's Posting helper within this test.
        WalletTransaction Posting(Reception reception, bool archived, bool deleted) =>
            new() { WalletId = wallet.Id, CreatorId = center.Patient.UserId, ReceptionId = reception.Id, Amount = 10, Type = WalletTransactionType.Decrease, IsArchived = archived, IsDelete = deleted };
        // The reset reception has one posting both archived and deleted; the kept one has one
        // posting only archived and one only deleted.
        await fixture.SaveAsync(Posting(reset, true, true));
        await fixture.SaveAsync(Posting(kept, true, false));
        await fixture.SaveAsync(Posting(kept, false, true));
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);
        // WasItReset belongs to the wallet transaction service, not the wallet service.
        var service = scope.ServiceProvider.GetRequiredService<IWalletTransactionService>();

        Assert.True(await service.WasItReset(reset.Id));
        Assert.False(await service.WasItReset(kept.Id));
    }
}
