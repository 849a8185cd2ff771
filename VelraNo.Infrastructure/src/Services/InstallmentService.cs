/*
 * Reads, updates and deletes installments that live in the accounting service, and sends SMS
 * reminders for upcoming and overdue installments. GetAsync turns paging parameters into an
 * accounting request, can narrow it to one patient's accounting object, and then fills in the
 * patient id and full name for each returned row from local users. Both SMS jobs fetch
 * installments from accounting and resolve each accounting object to a name and mobile through
 * GetAccountingObjectNameAsync. They then build one Persian message per installment and send the
 * messages one by one through SendAsync. Every local query is limited to the center that
 * ICenterService reports.
 */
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
using VelraNo.Application.DTOs.Requests.Installment;
using VelraNo.Application.DTOs.Responses.Installment;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The installment SMS jobs, and the installments themselves, which the accounting server keeps
/// (through the accounting service) under the persons' accounting objects.
/// </summary>
public class InstallmentService : IInstallmentService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IAlbenorAccountingService _accountingService;
    private readonly ICenterService _centerService;
    private readonly ISmsService _smsService;
    private readonly IMapper _mapper;

    /// <summary>
    /// Passed as the request argument to GetFeatureInstallmentsAsync, so it sets how far ahead the
    /// reminder job looks.
    /// </summary>
    private const int NextFeatureDays = 3;
    public InstallmentService(ApplicationDbContext context, 
        IAlbenorAccountingService accountingService,
        ISmsService smsService,
        ICenterService centerService,
        IMapper mapper)
    {
        _mapper = mapper;
        _context = context;
        _accountingService = accountingService;
        _centerService = centerService;
        _smsService = smsService;
    }

    /// <summary>
    /// The DTO is mapped straight to the accounting request; nothing is written to the local
    /// database.
    /// </summary>
    public async Task UpdateAsync(UpdateInstallmentDto updateInstallmentDto) =>
        await _accountingService.UpdateInstallmentAsync(_mapper.Map<AccountingUpdateInstallmentModel.Request>(updateInstallmentDto));

    public async Task DeleteAsync(int id) => await _accountingService.DeleteInstallmentAsync(new() { Id = id });

    /// <summary>
    /// A patient is asked for by the accounting object of its person in the current center; each
    /// installment comes back with the patient and the name of its accounting object's person.
    /// </summary>
    public async Task<PagedList<GetInstallmentResponse>> GetAsync(GetInstallmentParams getInstallmentParams)
    {
        var request = _mapper.Map<AccountingGetInstallmentModel.Request>(getInstallmentParams);
        var centerId = _centerService.GetCenterId();
        var objects = _context.AccountingObjects.FilterCenter(centerId).AsNoTracking();
        // When the patient has no accounting object in this center, FirstOrDefaultAsync gives the
        // default value, and the accounting request carries that value.
        if (getInstallmentParams.PatientId.HasValue)
            request.AccountingObjectId = await objects.Where(x => x.User.Patients.Any(p => p.Id == getInstallmentParams.PatientId))
                .Select(x => x.AccountingObjectId).FirstOrDefaultAsync();
        var page = await _accountingService.GetInstallmentsAsync(request);
        // Collects the accounting object ids of the returned page so that the names come from one
        // local query, not one query per row.
        var ids = page.List.Select(x => x.AccountingObjectId).ToArray();
        // Objects without a user are excluded. PatientId is the user's first patient id, or the
        // default when there is none. DistinctBy keeps the first row per object, so ToDictionary
        // cannot throw on a repeated key.
        var persons = (await objects.Where(x => ids.Contains(x.AccountingObjectId) && x.User != null)
            .Select(x => new { x.AccountingObjectId, PatientId = x.User.Patients.Select(p => p.Id).FirstOrDefault(), x.User.FirstName, x.User.LastName })
            .ToListAsync()).DistinctBy(x => x.AccountingObjectId).ToDictionary(x => x.AccountingObjectId);
        var result = _mapper.Map<PagedList<GetInstallmentResponse>>(page);
        // This assumes the mapped result.List has the same order and count as page.List, because
        // rows are matched by index. Rows with no local person keep their mapped values.
        for (var i = 0; i < page.List.Count; i++)
            if (persons.TryGetValue(page.List[i].AccountingObjectId, out var person))
                (result.List[i].PatientId, result.List[i].PatientFullName) = (person.PatientId, $"{person.FirstName} {person.LastName}");
        return result;
    }

    public async Task SendFeaturesSmsAsync()
    {
        var installments = await _accountingService.GetFeatureInstallmentsAsync(new(NextFeatureDays));
        // A null or empty answer ends the job before any lookup or send.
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
        // When no installment's person has a valid mobile, nothing is sent.
        if (!patientList.Any()) return;

        foreach (var installment in installments)
        {    
            // Installments without parts, or whose accounting object has no resolved contact, are
            // skipped.
            if (installment.Parts?.Any() == true && patientList.TryGetValue(installment.AccountingObjectId, out var patientInfo))
            {
                // Picks the part with the earliest due date. For example, with parts due on the
                // 10th and the 20th, the reminder names the 10th.
                var nextInstallment = installment.Parts.MinBy(x => x.DueDate);

                var dueDate = (nextInstallment.DueDate).ToJalaliDate();
                // Formats with thousands separators and then converts to Persian digits. For
                // example, 1500000 becomes 1,500,000 written in Persian digits.
                var amount = (nextInstallment!.Amount).ToString("#,0").ToPersianNumbers();
                var message = $"{patientInfo.Name}\r\nتاریخ سر رسید اقساط شما {dueDate} می باشد.\r\nاز اینکه در پرداخت به موقع اقساط ما را همراهی می کنید سپاسگزاریم\r\nمبلغ قسط : {amount}\r\n{centerName}";
                smsList.Add((patientInfo.Mobile, message));
            }
           
        }
        // With an empty list, SendAsync makes no calls.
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
                // Only unpaid parts count. For example, unpaid parts of 500000 and 300000 give
                // count 2 and amount 800000, and the amount goes into the text without the
                // separator formatting used for upcoming reminders.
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
        // Sends run in sequence, one receiver per call. An exception from one send stops the rest
        // of the list.
        foreach (var (mobile, message) in smsList)
        {
            // The center's ClinicId and OfficeId are passed on every message so the SMS service
            // knows which center is sending.
            await _smsService.SendSimpleAsync(new SimpleSmsDto { ClinicId = centerId.ClinicId, OfficeId = centerId.OfficeId, Mobiles = [mobile], Text = message });
        }
    }

    public async Task<Dictionary<int, (string Name, string Mobile)>> GetAccountingObjectNameAsync(int[] accountingObjectIds)
    {
        // A null or empty input returns an empty dictionary without querying.
        if (accountingObjectIds?.Any() != true)
        {
            return new Dictionary<int, (string Name, string Mobile)>();
        }

        // Removing duplicates shortens the list that the Contains filter is translated from.
        accountingObjectIds = accountingObjectIds.Distinct().ToArray();
        var centerId = _centerService.GetCenterId();
        // AsSplitQuery loads accounting objects, users and patients in separate queries rather
        // than one joined result.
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
                // Prefers the first patient's SmsPhone and falls back to the user's Mobile when
                // that is not a valid mobile. Objects with neither number valid get no entry.
                var phone = item.User.Patients?.FirstOrDefault()?.SmsPhone;
                if (!phone.IsValidMobile())
                {
                    phone = item.User.Mobile;
                }
                if (phone.IsValidMobile())
                {
                    // TryAdd keeps the first entry if an id appears twice, instead of throwing.
                    result.TryAdd(item.AccountingObjectId,(item.User.GetFullNameWithGenderPrefix(), phone));
                }
            }
        }
        return result;
    }

}
