using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The start on a database of its own for the wallet rebuilds, which delete every wallet of every
/// center: the accounting balances come from a loopback accounting server.
/// </summary>
public sealed class WalletRebuildFixture() : GroupFixture("velrano_wallet_rebuilds");

[CollectionDefinition("Wallet rebuilds")]
public class WalletRebuildCollection : ICollectionFixture<WalletRebuildFixture>;

/// <summary>
/// Wallets rebuilt from the accounting balances (a credit of 500 becomes a wallet of 500, a debt
/// of 300 one of -300), then the receptions' open balances posted as debts and each debtor's
/// wallet brought back to zero.
/// </summary>
[Collection("Wallet rebuilds")]
public class WalletRebuildTests(WalletRebuildFixture fixture) : IAsyncLifetime
{
    private readonly Loopback _api = new();
    private WebApplicationFactory<Program> _factory;

    public async Task InitializeAsync()
    {
        await _api.StartAsync();
        _api.Reply = """{"data":[{"id":70,"balance":-500},{"id":71,"balance":300}]}""";
        _factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AccountingBaseUrl", _api.Url));
    }

    public async Task DisposeAsync()
    {
        await _factory.DisposeAsync();
        await _api.DisposeAsync();
    }

    [Fact]
    public async Task Wallets_are_rebuilt_from_the_accounting_balances_and_the_receptions_debts_are_posted_and_settled_to_zero()
    {
        var admin = await fixture.SaveAsync(new User { UserName = "superadmin", FirstName = "Admin", LastName = "Root", UniqueId = Guid.NewGuid() });
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", AccountingSecretKey = "key", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        await fixture.SaveAsync(new CenterAccountingToken { OfficeId = office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        var creditor = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var debtor = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Nima", LastName = "Rad", UniqueId = Guid.NewGuid() } });
        await fixture.SaveAsync(new AccountingObject { UserId = creditor.UserId, OfficeId = office.Id, AccountingObjectId = 70, Type = AccountingObjectType.Patient });
        await fixture.SaveAsync(new AccountingObject { UserId = debtor.UserId, OfficeId = office.Id, AccountingObjectId = 71, Type = AccountingObjectType.Patient });
        await fixture.SaveAsync(new Wallet { UserId = admin.Id, OfficeId = office.Id, Balance = 9, DateModified = DateTime.Now });
        // Each job in a request (scope) of its own, as the program runs them.
        async Task RunAsync(Func<IWalletService, Task> job)
        {
            using var scope = _factory.Services.CreateScope();
            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
            {
                User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, admin.Id.ToString()), new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())], "Bearer"))
            };
            await job(scope.ServiceProvider.GetRequiredService<IWalletService>());
        }
        using var read = _factory.Services.CreateScope();
        var context = fixture.Context(read);
        async Task<Dictionary<int, long>> BalancesAsync() => await context.Wallets.AsNoTracking().ToDictionaryAsync(x => x.UserId, x => x.Balance);
        Task<List<(WalletTransactionType, long)>> PostingsAsync(Patient patient) => context.WalletTransactions.AsNoTracking()
            .Where(x => x.Wallet.UserId == patient.UserId && !x.IsDelete).OrderBy(x => x.Id).Select(x => new { x.Type, x.Amount }).ToListAsync()
            .ContinueWith(t => t.Result.Select(x => (x.Type, x.Amount)).ToList());

        await RunAsync(x => x.ConvertAccountingBalanceToWalletAsync());

        Assert.Equal(new Dictionary<int, long> { [creditor.UserId] = 500, [debtor.UserId] = -300 }, await BalancesAsync());
        Assert.Equal([(WalletTransactionType.Initialize, 500L)], await PostingsAsync(creditor));

        // The creditor's reception owes 200: posted as a debt (500 - 200), then settled to zero.
        await fixture.SaveAsync(new Reception { PatientId = creditor.Id, CreatorId = admin.Id, OfficeId = office.Id, Balance = 200 });
        await RunAsync(x => x.ConvertReceptionBalanceAsync());

        Assert.Equal(new Dictionary<int, long> { [creditor.UserId] = 0, [debtor.UserId] = -300 }, await BalancesAsync());
        Assert.Equal([(WalletTransactionType.Initialize, 500L), (WalletTransactionType.Decrease, 200L), (WalletTransactionType.Decrease, 300L)], await PostingsAsync(creditor));

        // The reset does both again from scratch, on the accounting's new balances.
        _api.Reply = """{"data":[{"id":70,"balance":-800},{"id":71,"balance":0}]}""";
        await RunAsync(async x => Assert.Equal(0, await x.ResetAsync(new ResetWalletDto())));

        Assert.Equal(new Dictionary<int, long> { [creditor.UserId] = 0, [debtor.UserId] = 0 }, await BalancesAsync());
        Assert.Equal([(WalletTransactionType.Initialize, 800L), (WalletTransactionType.Decrease, 200L), (WalletTransactionType.Decrease, 600L)], await PostingsAsync(creditor));

        // A rebuild or reset whose accounting call fails is reported and leaves the wallets and their postings as they were.
        _api.Drop = true;
        await Assert.ThrowsAnyAsync<Exception>(() => RunAsync(x => x.ConvertAccountingBalanceToWalletAsync()));
        await Assert.ThrowsAnyAsync<Exception>(() => RunAsync(x => x.ResetAsync(new ResetWalletDto())));
        Assert.Equal(new Dictionary<int, long> { [creditor.UserId] = 0, [debtor.UserId] = 0 }, await BalancesAsync());
        Assert.Equal(3, (await PostingsAsync(creditor)).Count);
    }
}
