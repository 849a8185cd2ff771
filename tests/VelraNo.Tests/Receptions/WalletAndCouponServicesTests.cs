/*
 * Tests the wallet and coupon services on the receptions group's database. The wallet test acts as
 * a new user through the fixture's scope and checks the balance arithmetic, the refusals and the
 * transaction page. The coupon test saves a patient, three receptions and a coupon setting in one
 * context. It then generates coupons twice and checks that the second run adds none and that only
 * the counted receptions are marked spent.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// A patient's wallet postings and the coupons made from the patient's reception scores, through
/// the start's container on the reception tests' own database.
/// </summary>
[Collection("Receptions")]
public class WalletAndCouponServicesTests(ReceptionsFixture fixture)
{
    [Fact]
    public async Task A_wallet_is_charged_spent_from_and_refuses_more_than_its_balance()
    {
        var user = await fixture.SaveAsync(new User { FirstName = "Nima", LastName = "Rad", UniqueId = Guid.NewGuid() });
        // The scope's request is made by this user, so the wallet belongs to them.
        using var scope = fixture.Scope(user.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWalletService>();
        // Builds a posting of the given type and amount for this user, dated now.
        ChangeWalletBalanceByUserId Posting(WalletTransactionType type, long amount) =>
            new() { UserId = user.Id, Type = type, Amount = amount, TransactionDate = DateTime.Now };

        // The first posting creates the wallet.
        Assert.Equal(500, await service.UpdateBalanceByUserIdAsync(Posting(WalletTransactionType.Increase, 500)));
        // 500 − 200 leaves 300.
        Assert.Equal(300, await service.UpdateBalanceByUserIdAsync(Posting(WalletTransactionType.Decrease, 200)));

        // 301 exceeds the balance of 300 by one, so it is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateBalanceByUserIdAsync(Posting(WalletTransactionType.Decrease, 301)));
        // A zero amount is refused as well.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateBalanceByUserIdAsync(Posting(WalletTransactionType.Increase, 0)));
        // Neither refused posting changed the balance.
        Assert.Equal(300, await service.GetBalanceByUserIdAsync(user.Id));
        var page = await service.GetTransactionsAsync(new GetWalletTransactionsParams { UserId = user.Id, PageNumber = 1, PageSize = 10 });
        // Only the two accepted postings are listed, and sorting them makes the check independent
        // of the page's order.
        Assert.Equal([200L, 500L], page.List.Select(x => x.Amount).Order());
    }

    [Fact]
    public async Task A_patients_unspent_scores_of_kept_receptions_become_coupons_once()
    {
        // A plain scope with no user or office set, since the coupon service is given the patient
        // id directly.
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var user = new User { FirstName = "Leila", LastName = "Moradi", UniqueId = Guid.NewGuid() };
        var patient = new Patient { User = user };
        // A total score from 7000 to 8000 earns two coupons at 15 percent.
        var setting = new CouponSetting { Title = "Gold", MinScore = 7000, MaxScore = 8000, CouponCount = 2, DiscountPercent = 15, Enabled = true };
        context.CouponSettings.Add(setting);
        // The temporary reception's score is not counted: 3000 + 4500 = 7500 falls in the setting.
        context.Receptions.AddRange(
            new Reception { Patient = patient, Creator = user, Score = 3000 },
            new Reception { Patient = patient, Creator = user, Score = 4500 },
            new Reception { Patient = patient, Creator = user, Score = 900, IsTemporary = true });
        // One save writes the user, patient, setting and receptions together and fills in the ids
        // used below.
        await context.SaveChangesAsync();
        var service = scope.ServiceProvider.GetRequiredService<ICouponService>();

        await service.GenerateCouponFromReceptionScoresAsync(patient.Id);
        // The second run finds the scores already spent, so the count stays at the two coupons of
        // the first run.
        await service.GenerateCouponFromReceptionScoresAsync(patient.Id);

        var coupons = await context.Coupons.AsNoTracking().Where(x => x.PatientId == patient.Id).ToListAsync();
        Assert.Equal(2, coupons.Count);
        // Each coupon comes from this setting, keeps its 15 percent, is unspent and has a
        // five-character code.
        Assert.All(coupons, x => Assert.True(x.CouponSettingId == setting.Id && x.DiscountPercent == 15 && !x.IsSpent && x.Code.Length == 5));
        // Each coupon has its own code, by which it is looked up.
        Assert.Equal(2, coupons.Select(x => x.Code).Distinct().Count());
        // Keyed by Score, which is different for each of the three receptions, so the keys cannot
        // clash.
        var spent = await context.Receptions.AsNoTracking().Where(x => x.PatientId == patient.Id).ToDictionaryAsync(x => x.Score, x => x.IsScoreSpent);
        // The two counted receptions are marked spent, and the temporary one is not.
        Assert.True(spent[3000] && spent[4500] && !spent[900]);
    }
}
