using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using DNTPersianUtils.Core;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.Sms;

namespace VelraNo.Infrastructure.Services;

public class InstallmentService : IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IAlbenorAccountingService _accountingService;
    private readonly ICenterService _centerService;
    private readonly ISmsService _smsService;

    /// <summary>
    /// Look-ahead window in days for upcoming installments, passed to the accounting service query.
    /// </summary>
    private const int NextFeatureDays = 3;
    public InstallmentService(ApplicationDbContext context, 
        IAlbenorAccountingService accountingService,
        ISmsService smsService,
        ICenterService centerService)
    {
        _context = context;
        _accountingService = accountingService;
        _centerService = centerService;
        _smsService = smsService;
    }


    public async Task SendFeaturesSmsAsync()
    {
        var installments = await _accountingService.GetFeatureInstallmentsAsync(new(NextFeatureDays));
        if (installments?.Any() != true)
        {
            return;
        }

        var smsList = new List<(string mobile,string message)>();
        var centerId = _centerService.GetCenterId();
        // Read before the patient lookup: both use the one context, which runs a query at a time.
        var centerName = await _centerService.GetCenterName(centerId);
        var accountingIds = installments.Select(installment => installment.AccountingObjectId).ToArray();
        var patientList = await GetAccountingObjectNameAsync(accountingIds);
        // No patient has a usable mobile, so no message can be built.
        if (!patientList.Any()) return;

        foreach (var installment in installments)
        {    
            // Installments with no parts, or whose accounting object has no valid mobile, are
            // skipped.
            if (installment.Parts?.Any() == true && patientList.TryGetValue(installment.AccountingObjectId, out var patientInfo))
            {
                // Uses the part with the earliest due date as the next one to pay.
                var nextInstallment = installment.Parts.MinBy(x => x.DueDate);

                var dueDate = (nextInstallment.DueDate).ToJalaliDate();
                // "#,0" groups thousands with no decimals, e.g. 1500000 becomes 1,500,000, then
                // shown in Persian digits.
                var amount = (nextInstallment!.Amount).ToString("#,0").ToPersianNumbers();
                var message = $"{patientInfo.Name}\r\nتاریخ سر رسید اقساط شما {dueDate} می باشد.\r\nاز اینکه در پرداخت به موقع اقساط ما را همراهی می کنید سپاسگزاریم\r\nمبلغ قسط : {amount}\r\n{centerName}";
                smsList.Add((patientInfo.Mobile, message));
            }
           
        }
        await SendAsync(smsList, centerId);
    }
    public async Task SendOverdueSmsAsync()
    {
        var installments = await _accountingService.GetOverdueInstallmentsAsync(new());
        if (installments?.Any() != true)
        {
            return;
        }

        var smsList = new List<(string mobile,string message)>();
        var centerId = _centerService.GetCenterId();
        var centerName = await _centerService.GetCenterName(centerId);

        
        var accountingIds = installments.Select(installment => installment.AccountingObjectId).ToArray();
        var patientList = await GetAccountingObjectNameAsync(accountingIds);
        if (!patientList.Any()) return;
        foreach (var installment in installments)
        {
            if (installment.Parts?.Any() == true && patientList.TryGetValue(installment.AccountingObjectId, out var patientInfo))
            {
                // Only unpaid parts are counted and summed. The amount is not formatted, unlike
                // the upcoming-installment message.
                var overdueInstallment = installment.Parts.Where(x=>!x.IsPaid).ToList();
                var count = overdueInstallment.Count();
                var amount = overdueInstallment.Sum(x => x.Amount);
                var message = $"قسط عقب افتاده\r\n\r\n{patientInfo.Name}\r\nتعداد {count} قسط از اقساط شما در مرکز {centerName} معوق گردید\r\nلطفاً با پرداخت به موقع قسط مزبور ما را همراهی کنید سپاسگزاریم\r\nمبلغ قسط : {amount}";
                smsList.Add((patientInfo.Mobile, message));
            }
        }
        await SendAsync(smsList, centerId);
    }

    /// <summary>
    /// Sends each built message to its own receiver on the center's SMS line.
    /// </summary>
    private async Task SendAsync(List<(string mobile, string message)> smsList, BaseCenterDto centerId)
    {
        foreach (var (mobile, message) in smsList)
        {
            await _smsService.SendSimpleAsync(new SimpleSmsDto { ClinicId = centerId.ClinicId, OfficeId = centerId.OfficeId, Mobiles = [mobile], Text = message });
        }
    }

    /// <summary>
    /// Maps accounting object id to display name and mobile. Null or empty input gives an empty
    /// map, and objects with no valid number are left out.
    /// </summary>
    public async Task<Dictionary<int, (string Name, string Mobile)>> GetAccountingObjectNameAsync(int[] accountingObjectIds)
    {
        if (accountingObjectIds?.Any() != true)
        {
            return new Dictionary<int, (string Name, string Mobile)>();
        }

        // Duplicate ids from several installments of the same object are removed before the
        // Contains query.
        accountingObjectIds = accountingObjectIds.Distinct().ToArray();
        var centerId = _centerService.GetCenterId();
        // Limited to the current center. Split query loads User and Patients separately instead of
        // one joined result.
        var accountingObjects = await _context.AccountingObjects
            .FilterCenter(centerId)
            .Include(x => x.User)
            .ThenInclude(x => x.Patients)
            .Where(x => accountingObjectIds.Contains(x.AccountingObjectId))
            .AsNoTracking()
            .AsSplitQuery()
            .ToListAsync();

        var result = new Dictionary<int, (string Name, string Mobile)>();
        foreach (var item in accountingObjects)
        {
            if (item.User != null)
            {
                // Prefers the first patient's SMS phone and falls back to the user's own mobile
                // when that is invalid.
                var phone = item.User.Patients?.FirstOrDefault()?.SmsPhone;
                if (!phone.IsValidMobile())
                {
                    phone = item.User.Mobile;
                }
                if (phone.IsValidMobile())
                {
                    result.TryAdd(item.AccountingObjectId,(item.User.GetFullNameWithGenderPrefix(), phone));
                }
            }
        }
        return result;
    }

}
