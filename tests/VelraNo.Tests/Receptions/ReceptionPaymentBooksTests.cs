/*
 * Checks that money a reception takes shows up in the bank transaction list, the patient's
 * financial history and the patient's wallet, and that editing or revoking the reception undoes
 * it. Each test saves a fresh center. It then runs each step (create, edit, revoke, read) in a new
 * scope of user 1 in that office, so the checks of one step don't reuse the scoped services of the
 * step before. Reads go through the application's own services, filtered by reception or by
 * patient.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// What a reception pays reaches the books through the start's container: its bank's transactions
/// (and so the patient's financial history) and the patient's wallet; its revoke or edit rolls it back.
/// </summary>
[Collection("ReceptionBooks")]
public class ReceptionPaymentBooksTests(ReceptionBooksFixture fixture)
{
    /// <summary>
    /// Each test calls this once, so the patient's financial history holds only that test's
    /// payments and can be compared exactly.
    /// </summary>
    private Task<ReceptionCenter> SaveCenterAsync() => ReceptionCenter.SaveAsync(fixture, 3000);

    /// <summary>
    /// Builds a reception of one unit of the center's service with a single payment, the shape
    /// every create call in this file uses.
    /// </summary>
    private static AddReceptionDto Request(ReceptionCenter center, ReceptionPaymentDto payment) => new()
    {
        ReceptionInfo = new ReceptionDto { PatientId = center.Patient.Id, DepartmentId = center.Department.Id },
        DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = center.Service.Id, Count = 1 }],
        Payments = [payment]
    };

    /// <summary>A request of user 1 in the office, from a known address (the reception log records it).</summary>
    private IServiceScope Scope(Office office)
    {
        var scope = fixture.Scope(1, office.Id);
        // The scope is expected to carry an HTTP context, and the address is set before any
        // service in the scope runs.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    /// <summary>
    /// Lists the amounts of the reception's bank transactions from the first page of ten, sorted
    /// ascending so the checks don't depend on the order the service returns. Rows past the tenth
    /// would not be counted.
    /// </summary>
    private static async Task<long[]> BankAmountsAsync(IServiceScope scope, int receptionId) =>
        (await scope.ServiceProvider.GetRequiredService<IBankTransactionService>().GetAsync(new GetBankTransactionListParams { ReceptionId = receptionId, PageNumber = 1, PageSize = 10 }))
        .List.Select(x => x.Amount).Order().ToArray();

    /// <summary>
    /// Reads the patient's financial history as its Pay texts, and a null list counts as empty. The
    /// texts sort as strings, so "1500" comes before "300".
    /// </summary>
    private static async Task<string[]> HistoryAsync(IServiceScope scope, Patient patient) =>
        ((await scope.ServiceProvider.GetRequiredService<IPatientService>().GetPatientFinancialHistoryAsync(new GetPatientFinancialHistoryRequest { PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List ?? [])
        .Select(x => x.Pay).Order().ToArray();

    [Fact]
    public async Task A_bank_payment_and_settlement_deposit_for_the_reception_an_edit_replaces_the_payment_and_a_revoke_takes_them_out()
    {
        // Worked through: the two receptions pay 2000 and 500, and the first then settles 300, so
        // its bank rows are 300 and 2000. Replacing its payment with 1500 keeps the settlement
        // (300, 1500), and the patient's history then holds 1500, 300 and 500. Revoking the first
        // reception leaves only the second one's 500.
        var center = await SaveCenterAsync();
        int paid, other;
        using (var scope = Scope(center.Office))
        {
            var service = scope.ServiceProvider.GetRequiredService<IReceptionService>();
            paid = (await service.CreateReceptionAsync(Request(center, new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 2000 }))).ReceptionId;
            other = (await service.CreateReceptionAsync(Request(center, new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 500 }))).ReceptionId;
            await service.DebtSettlementAsync(new DebtSettlementDto { ReceptionId = paid, Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 300 }] });
            Assert.Equal(new[] { 300L, 2000L }, await BankAmountsAsync(scope, paid));
        }
        // The edit runs in a scope of its own, so the read below depends only on what the edit
        // saved.
        using (var edit = Scope(center.Office))
            await edit.ServiceProvider.GetRequiredService<IReceptionService>().UpdateReceptionPaymentsAsync(new UpdateReceptionPaymentDto { ReceptionId = paid, Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 1500 }] });
        using (var read = Scope(center.Office))
        {
            Assert.Equal(new[] { 300L, 1500L }, await BankAmountsAsync(read, paid));
            Assert.Equal(["1500", "300", "500"], await HistoryAsync(read, center.Patient));
        }

        // The revoke takes out both the replaced payment and the settlement, while the other
        // reception's 500 stays in the books.
        using (var revoke = Scope(center.Office))
            await revoke.ServiceProvider.GetRequiredService<IReceptionService>().RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = paid, Description = "duplicate" });

        using var after = Scope(center.Office);
        Assert.Empty(await BankAmountsAsync(after, paid));
        Assert.Equal(new[] { 500L }, await BankAmountsAsync(after, other));
        Assert.Equal(["500"], await HistoryAsync(after, center.Patient));
    }

    [Fact]
    public async Task A_payment_from_the_patients_account_lowers_the_wallet_and_an_edit_and_a_revoke_give_it_back()
    {
        // Worked through: the wallet starts at 5000, and paying 2000 from it leaves 3000 with one
        // Decrease row of 2000 for the reception. Editing the payment to 1000 leaves 4000, so the
        // edit gives back the old 2000 and takes 1000. Revoking returns the rest, back to 5000.
        var center = await SaveCenterAsync();
        int id;
        using (var scope = Scope(center.Office))
        {
            // Opens the patient's wallet with 5000 before any reception pays from it.
            await scope.ServiceProvider.GetRequiredService<IWalletService>().CreateAsync(center.Patient.UserId, 5000);
            id = (await scope.ServiceProvider.GetRequiredService<IReceptionService>().CreateReceptionAsync(Request(center, new ReceptionPaymentDto { PaidFromPatientAccount = true, Amount = 2000 }))).ReceptionId;
        }
        // Reads the balance straight from the database without tracking. Single throws if the user
        // has no wallet or more than one.
        long Balance(IServiceScope scope) => fixture.Context(scope).Wallets.AsNoTracking().Single(x => x.UserId == center.Patient.UserId).Balance;
        using (var read = Scope(center.Office))
        {
            Assert.Equal(3000, Balance(read));
            // Exactly one wallet transaction must point at the reception, or Single fails the
            // test.
            var taken = fixture.Context(read).WalletTransactions.AsNoTracking().Single(x => x.ReceptionId == id);
            Assert.Equal((2000L, WalletTransactionType.Decrease), (taken.Amount, taken.Type));
        }

        using (var edit = Scope(center.Office))
            await edit.ServiceProvider.GetRequiredService<IReceptionService>().UpdateReceptionPaymentsAsync(new UpdateReceptionPaymentDto { ReceptionId = id, Payments = [new ReceptionPaymentDto { PaidFromPatientAccount = true, Amount = 1000 }] });
        using (var read = Scope(center.Office))
            Assert.Equal(4000, Balance(read));
        using (var revoke = Scope(center.Office))
            await revoke.ServiceProvider.GetRequiredService<IReceptionService>().RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = id });

        using var after = Scope(center.Office);
        Assert.Equal(5000, Balance(after));
    }
}
