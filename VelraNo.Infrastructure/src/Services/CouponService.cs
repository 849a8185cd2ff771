/*
 * Turns a patient's unspent reception scores into discount coupons. It sums the scores of kept
 * receptions and picks a coupon setting whose score range holds that total. It then creates that
 * setting's number of coupons with random codes and marks the contributing receptions as spent,
 * all inside one transaction.
 */
using System.Security.Cryptography;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;


/// <summary>
/// Projection of the reception columns the coupon logic needs, so whole reception entities are not
/// loaded.
/// </summary>
public class ReceptionScoreModel
{
    public int Id { get; set; }
    public decimal Score { get; set; }
    public bool IsScoreSpent { get; set; }
}
public class CouponService : ICouponService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;

    public CouponService(ApplicationDbContext context, ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    public async Task GenerateCouponFromReceptionScoresAsync(int patientId)
    {
        var centerDto = _centerService.GetCenterId();

        // The scores are the receptions' own: a kept reception (not temporary, not revoked) whose
        // score is not spent yet still has it to spend.
        var scores = await _context.Receptions
            .Where(x => x.PatientId == patientId && !x.IsTemporary && !x.IsDelete && !x.IsScoreSpent)
            .Select(x => new ReceptionScoreModel
            {
                Id = x.Id,
                Score = x.Score,
                IsScoreSpent = x.IsScoreSpent
            }).ToListAsync();

        // With no eligible receptions, nothing is created or changed.
        if (scores is null or { Count: 0 })
            return;
        
        var totalScore = scores
            .Sum(r => r.Score);

        if (totalScore <= 0)
            return;

        // These are the receptions whose scores made up the total, so they are exactly the ones to
        // mark spent.
        var spentIds = scores
            .Where(x => !x.IsScoreSpent)
            .Select(x=>x.Id)
            .ToList();

        // Both bounds are inclusive: a total of 150 matches a setting with MinScore 100 and
        // MaxScore 150.
        var setting = await _context.CouponSettings
            .FirstOrDefaultAsync(x => x.MinScore <= totalScore && x.MaxScore >= totalScore);

        if (setting is null)
            return;


        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            var couponCodesList = new List<Coupon>();

            for (var i = 0; i < setting.CouponCount; i++)
            {
                var couponCodes = new Coupon
                {
                    PatientId = patientId,
                    Code = GenerateCouponCode(),
                    IsSpent = false,
                    CouponSettingId = setting.Id,
                    DiscountPercent = setting.DiscountPercent
                };
                couponCodes.SetCenter(centerDto);

                couponCodesList.Add(couponCodes);
            }
            await _context.Coupons.AddRangeAsync(couponCodesList);

            // ExecuteUpdateAsync runs against the database at once, outside the change tracker.
            // The transaction keeps it together with the coupon insert: if SaveChangesAsync
            // throws, commit is skipped and disposal rolls both back.
            await _context.Receptions
                .Where(x => spentIds.Contains(x.Id))
                .ExecuteUpdateAsync(x => x.SetProperty(p => p.IsScoreSpent, true));

            await _context.SaveChangesAsync();

            await transaction.CommitAsync();
        }
        finally
        {
            // ReSharper disable once UseAwaitUsing
            await transaction.DisposeAsync();
        }
    }


    public static string GenerateCouponCode(int length = 5)
    {
        // This is 32 symbols, so the default length of 5 gives 32^5 = 33,554,432 possible codes.
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        var code = new char[length];
        var bytes = new byte[length];

        RandomNumberGenerator.Fill(bytes);

        for (var i = 0; i < length; i++)
        {
            // 256 is a multiple of 32, so each symbol is equally likely. For example, byte 200
            // gives 200 % 32 = 8, which is 'J'.
            code[i] = chars[bytes[i] % chars.Length];
        }

        return new string(code);
    }
}
