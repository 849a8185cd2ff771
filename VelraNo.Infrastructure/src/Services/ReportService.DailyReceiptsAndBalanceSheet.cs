/*
 * Builds the summed figures for two reception reports and stores the date of the last daily report
 * send. Both report methods load one filtered set of receptions through GetReceptions.
 * GetReceptions applies ApplyCommonFilters for the current center and loads each reception's
 * payments, their banks and the money-back bank. The report methods then sum amounts in memory,
 * mostly as a value less its matching refund. The last-send date is a single stored row that the
 * get and set pair read and overwrite. GetExRequests separately returns service detail ids from
 * external requests that carry other-price amounts.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{

/// <summary>
/// Daily receipts totals. Each sum nets a payment against its refund. The pos and card columns
/// share one rule, so any card amount moved into pos is taken out of card.
/// </summary>
public async Task<ReceptionReportMetaData> ReceiptsDailyReportMetaData(ReportFilterDto request)
{
// Every total below is summed from this in-memory list, so an empty filter result gives counts and
// sums of 0.
List<Reception> receptionData = await GetReceptions(request);
// TotalPos counts only slot 1 when tracking number 1 is set and equals tracking number 2;
// otherwise it counts both slots net of refunds. When tracking number 1 parses as an integer below
// 1400 and slot 1 has a payment or refund, the net card amount is added to pos and TotalCard takes
// 0 for that reception. Example: PosPayment1 500, tracking numbers "12" and null, CardPayment 300,
// no refunds gives pos 500 + 0 + 300 = 800 and card 0. TotalOfficeShare negates Balance, so a
// balance of -200 adds 200.
return new ReceptionReportMetaData
{
//=================== Sum
TotalPatient = receptionData.Count,
TotalAdditionalPatient = receptionData.Count(x => x.PatientAccountType == PatientAccountTypeEnum.AdditionalPatient ||
x.PatientAccountType ==
PatientAccountTypeEnum
.ChildrenAdditionalPatient),
TotalPureAdditionalPatient =
receptionData.Count(x => x.PatientAccountType == PatientAccountTypeEnum.PureAdditionalPatient),
TotalCash = receptionData.Sum(Cash),
TotalPos =
receptionData.Sum(x => (
((x.PosTrackingNumber1 != null && x.PosTrackingNumber1 == x.PosTrackingNumber2)
? (x.PosPayment1 - x.PosRefund1)
: x.PosPayment1 - x.PosRefund1 + x.PosPayment2 - x.PosRefund2)
+
((int.TryParse(x.PosTrackingNumber1, out int val) && val < 1400 && (x.PosPayment1 > 0 || x.PosRefund1 > 0))
? (x.CardPayment - x.CardPaymentRefund)
: 0)
)),
TotalCard =
receptionData.Sum(x => (
(
(int.TryParse(x.PosTrackingNumber1, out int val) && val < 1400 && (x.PosPayment1 > 0 || x.PosRefund1 > 0))
? 0
: x.CardPayment - x.CardPaymentRefund)
)),
TotalOtherPriceReceived =
receptionData.Sum(x => x.TotalOtherPriceReceived - x.TotalOtherPriceReceivedRefund),
TotalDollar = receptionData.Sum(x => x.TotalDollar - x.TotalDollarRefund),
TotalOnlinePayment = receptionData.Sum(Online),
TotalTransactionTotalPrice =
receptionData.Sum(x => x.ServicesCost - x.TransactionTotalPriceRefund),
TotalImprestee = receptionData.Sum(x => x.Imprestee - x.ImprestRefund),
TotalRoundingPrice = receptionData.Sum(x => x.ServicesRoundingOffset - x.RoundingPriceRefund),
TotalOfficeShare = receptionData.Sum(x => -x.Balance),
TotalPendingAmount = receptionData.Sum(x => x.TotalPendingAmount),
};
}

/// <summary>
/// Balance sheet totals over the same receptions. Unlike the daily report, pos is the plain sum of
/// both slots with no tracking-number check, and card is never moved into pos. TotalImprestee takes
/// gross Imprestee from AdditionalPatient receptions only, without ImprestRefund or the children
/// type.
/// </summary>
public async Task<ReceptionReportMetaData> BalanceSheetReportMetaData(ReportFilterDto request)
{
List<Reception> receptionData = await GetReceptions(request);
// TotalPriceReceived adds net cash, card, pos, cheque, other price and dollar, and leaves out
// online payments. Example: cash 1000, card 400 and pos 600 with 100 refunded, with nothing else,
// gives 1000 + 400 + 500 = 1900.
return new ReceptionReportMetaData
{
//=================== Sum
TotalServicePrice = receptionData.Sum(x => x.ServicesCost - x.TransactionTotalPriceRefund),
TotalCenterDiscount = receptionData.Sum(x => x.CenterDiscount - x.CenterDiscountRefund),
TotalPrescriptionDiscount = receptionData.Sum(x => x.PrescriptionDiscount - x.PrescriptionDiscountRefund),
TotalRoundingPrice = receptionData.Sum(x => x.ServicesRoundingOffset - x.RoundingPriceRefund),
TotalOffDiscount = receptionData.Sum(x => x.OffDiscount - x.OffDiscountRefund),
TotalDiscountAlone = receptionData.Sum(x => x.DiscountAlone - x.DiscountAloneRefund),
TotalCollectableFromPatients = receptionData.Sum(x => x.PayAble - x.CollectableFromPatientsRefund),
TotalImprestee = receptionData.Where(x => x.PatientAccountType == PatientAccountTypeEnum.AdditionalPatient).Sum(x => x.Imprestee),
TotalOnlinePayment = receptionData.Sum(Online),
TotalCash = receptionData.Sum(Cash),
TotalPosPayment1 = receptionData.Sum(x => x.PosPayment1),
TotalPosRefund1 = receptionData.Sum(x => x.PosRefund1),
TotalPosPayment2 = receptionData.Sum(x => x.PosPayment2),
TotalPosRefund2 = receptionData.Sum(x => x.PosRefund2),
TotalPos = receptionData.Sum(x => x.PosPayment1 + x.PosPayment2 - x.PosRefund1 - x.PosRefund2),
TotalCard = receptionData.Sum(x => x.CardPayment - x.CardPaymentRefund),
TotalChequeNumber = receptionData.Sum(x => x.ChequeNumber),
TotalChequePayment = receptionData.Sum(x => x.ChequePayment - x.ChequeRefund),
TotalOtherPriceReceived = receptionData.Sum(x => x.TotalOtherPriceReceived - x.TotalOtherPriceReceivedRefund),
TotalDollar = receptionData.Sum(x => x.TotalDollar - x.TotalDollarRefund),
TotalPriceReceived =
receptionData.Sum(Cash) +
receptionData.Sum(x => x.CardPayment - x.CardPaymentRefund) +
receptionData.Sum(x => x.PosPayment1 + x.PosPayment2 - x.PosRefund1 - x.PosRefund2) +
receptionData.Sum(x => x.ChequePayment - x.ChequeRefund) +
receptionData.Sum(x => x.TotalOtherPriceReceived - x.TotalOtherPriceReceivedRefund) +
receptionData.Sum(x => x.TotalDollar - x.TotalDollarRefund),
TotalPendingAmount = receptionData.Sum(x => x.TotalPendingAmount),
};
}

/// <summary>
/// Reads the first stored row. When none exists yet, it reports one day before the current UTC
/// time.
/// </summary>
public async Task<LastSendDailyReportResponse> GetLastSendDailyReportAsync()
{
LastSendDailyReport? data = await _context.LastSendDailyReports.QueryObject().FirstOrDefaultAsync();

if (data is null)
return new LastSendDailyReportResponse() { LastSendDate = DateTime.UtcNow.AddDays(-1) };

return new LastSendDailyReportResponse
{
LastSendDate = data.LastSendDate,
};
}

/// <summary>
/// Upserts that same first row: it adds one when the table is empty, otherwise overwrites the date
/// on the tracked entity, and saves once either way.
/// </summary>
public async Task SetLastSendDailyReportAsync(LastSendDailyReportRequest req)
{
LastSendDailyReport? data = await _context.LastSendDailyReports.QueryObject().FirstOrDefaultAsync();
if (data is null)
{
_context.LastSendDailyReports.Add(new LastSendDailyReport
{
LastSendDate = req.LastSendDate,
});
}
else
{
data.LastSendDate = req.LastSendDate;
}

await _context.SaveChangesAsync();
}


/// <summary>
/// The cash a reception took: its payments into cash accounts less what was paid back from one.
/// </summary>
private static long Cash(Reception x) => x.ReceptionPayments.Where(p => p.Bank?.IsCash == true).Sum(p => p.Amount) - (x.MoneyBackBank?.IsCash == true ? x.MoneyBackToPatient : 0);

/// <summary>
/// A payment whose Bank is null is skipped. Unlike Cash, no money-back amount is subtracted.
/// </summary>
private static long Online(Reception x) => x.ReceptionPayments.Where(p => p.Bank?.IsOnlinePayment == true).Sum(p => p.Amount);

private async Task<List<Reception>> GetReceptions(ReportFilterDto filters)
{
BaseCenterDto? centerInfo = _centerService.GetCenterId();

IQueryable<Reception> filteredQuery = ApplyCommonFilters(centerInfo, filters);

// Cash and Online leave out any payment whose Bank is null, so the banks have to be loaded here
// for their amounts to count.
return await filteredQuery.Include(x => x.ReceptionPayments).ThenInclude(x => x.Bank).Include(x => x.MoneyBackBank).ToListAsync();
}

/// <summary>
/// Requires both dates, then picks the date field by user. A non-zero UserId loads that user with
/// FirstAsync, which throws when no user matches. A Center user, and UserId 0, filter on the
/// hospitalization's create date up to 23 hours past endDate; other users filter on ReceptionDate
/// within the plain range. Returns the ServiceDetailId of every item with other price paid or
/// refunded, repeats included.
/// </summary>
private async Task<List<int>> GetExRequests(ReportFilterDto filters)
{
BaseCenterDto? centerInfo = _centerService.GetCenterId();

IQueryable<ExRequest> filteredQuery = _context.ExRequests.QueryObject().FilterCenter(centerInfo);

Ensure.ArgumentNotNull(filters.FromDate, "لطفا تاریخ مورد درخواستی را ارسال کنید.");
Ensure.ArgumentNotNull(filters.ToDate, "لطفا تاریخ مورد درخواستی را ارسال کنید.");

// ToMiladiDateTime converts the filter's Persian calendar dates into the Gregorian DateTime values
// compared below.
DateTime startDate = filters.FromDate.ToMiladiDateTime();
DateTime endDate = filters.ToDate.ToMiladiDateTime();

if (filters.UserId != 0)
{
User userData = await _context.Users.QueryObject().FirstAsync(x => x.Id == filters.UserId);
if (userData.Center == UserCenterEnum.Center)
filteredQuery = filteredQuery.Where(x =>
x.Reception.Hospitalization != null && x.Reception.Hospitalization.CreateDate >= startDate &&
x.Reception.Hospitalization.CreateDate <= endDate.AddHours(23));
else
filteredQuery = filteredQuery.Where(x => x.Reception.ReceptionDate >= startDate && x.Reception.ReceptionDate <= endDate);
}
else
{
filteredQuery = filteredQuery.Where(x =>
x.Reception.Hospitalization != null && x.Reception.Hospitalization.CreateDate >= startDate &&
x.Reception.Hospitalization.CreateDate <= endDate.AddHours(23));
}

return await filteredQuery
.SelectMany(x => x.Items)
.Where(x => x.OtherPricePaid > 0 || x.OtherPriceRefundment > 0)
.Select(x => x.ServiceDetailId).ToListAsync();
}

/// <summary>
/// Builds the shared reception query without running it. Date filtering applies only when both
/// dates are given, and then the report type decides first. HospitalDailyCalculations,
/// UnPaidOrDebtor and Creditor each replace the user or default date filter, and the last two apply
/// no date range at all.
/// </summary>
private IQueryable<Reception> ApplyCommonFilters(BaseCenterDto? centerInfo, ReportFilterDto filters)
{
// Picks service ids by ServiceType, waiting on the matching service call; a type not listed gives
// an empty list.
List<int> serviceIds = filters.ServiceType switch
{
ReportServiceTypeEnum.LaboratoryService => _serviceDetailService.GetLaboratoryServices().Result,
ReportServiceTypeEnum.ImagingService => _serviceDetailService.GetImagingServices().Result,
ReportServiceTypeEnum.UltrasoundService => _serviceDetailService.GetUltrasoundServices().Result,
ReportServiceTypeEnum.EndoscopyService => _serviceDetailService.GetEndoscopyServices().Result,
ReportServiceTypeEnum.AngiographyService => _serviceDetailService.GetAngiographyServices().Result,
ReportServiceTypeEnum.ActionService => _serviceDetailService.GetActionServices().Result,

_ => new List<int>()
};

// Keeps receptions with no hospitalization, plus those with one only when SourceType is
// HospitalDailyServices.
IQueryable<Reception> query = _context.Receptions.QueryObject().FilterCenter(centerInfo)
.Where(x => !(x.Hospitalization != null && x.SourceType != ReceptionSourceTypeEnum.HospitalDailyServices)); // غیر از بخش ویزیت هرجای دیگری شرکت کرده باشه رو نیاز نداریم

// Keeps day 1, day 2, or day 3 and above of the visit's treatment plan; any other value leaves the
// query as it is.
query = filters.TreatmentPlanDay switch
{
TreatmentPlanDayReportEnum.First => query.Where(x => x.Visit.TreatmentPlan.Day == 1),
TreatmentPlanDayReportEnum.Second => query.Where(x => x.Visit.TreatmentPlan.Day == 2),
TreatmentPlanDayReportEnum.ThirdAndMore => query.Where(x => x.Visit.TreatmentPlan.Day >= 3),
_ => query
};

// A null or empty AccessToPages puts no restriction on the creator.
if (filters.AccessToPages is not null && filters.AccessToPages.Any())
query = query.Where(x => filters.AccessToPages!.Contains(x.CreatorId));


if (filters is { FromDate: not null, ToDate: not null })
{
DateTime startDate = filters.FromDate.ToMiladiDateTime();
DateTime endDate = filters.ToDate.ToMiladiDateTime();

// This type requires a HospitalDailyServices reception whose hospitalization was created from
// startDate to 23 hours after endDate. For example, an endDate at midnight on the 10th keeps
// creations up to 23:00 on the 10th.
if (filters.ReportFilterType == ReportFilterTypeEnum.HospitalDailyCalculations)
{
query = query.Where(x => x.Hospitalization != null && x.SourceType == ReceptionSourceTypeEnum.HospitalDailyServices && x.Hospitalization.CreateDate >= startDate && x.Hospitalization.CreateDate <= endDate.AddHours(23));
}
else if (filters.ReportFilterType == ReportFilterTypeEnum.UnPaidOrDebtor)
{
// A reception with no payment record counts as unpaid even if its balance is zero.
query = query.Where(x => !x.ReceptionPayments.Any() || x.Balance > 0);
}

else if (filters.ReportFilterType == ReportFilterTypeEnum.Creditor)
{
// The mirror of the unpaid case: at least one payment and a negative balance, so a reception
// without payments never appears here.
query = query.Where(x => x.ReceptionPayments.Any() && x.Balance < 0);
}
else if (filters.UserId != 0)
{
// Applies to any other report type with a user set. A Center user is matched by hospitalization
// date; any other user is matched by ReceptionDate without the 23-hour extension. First throws
// when the id matches no user.
var userData = _context.Users.QueryObject().First(x=>x.Id == filters.UserId);
if (userData.Center == UserCenterEnum.Center)
query = query.Where(x =>
x.Hospitalization != null && x.Hospitalization.CreateDate >= startDate &&
x.Hospitalization.CreateDate <= endDate.AddHours(23));
else
query = query.Where(x =>
x.ReceptionDate >= startDate && x.ReceptionDate <= endDate);
}
else
{
// With no user given, only receptions with a hospitalization created in range pass, so receptions
// without one are dropped.
query = query.Where(x =>
x.Hospitalization != null &&
x.Hospitalization.CreateDate >= startDate && x.Hospitalization.CreateDate <= endDate.AddHours(23));
}
}


if (filters.SearchByRecord)
{
// Both record ids must be set; the Id range below is inclusive at both ends.
Ensure.ArgumentNotNull(filters.FromRecordId, "لطفا نام مورد نیاز را ارسال کنید.");
Ensure.ArgumentNotNull(filters.ToRecordId, "لطفا نام مورد نیاز را ارسال کنید.");

query = query.Where(x => x.Id >= filters.FromRecordId && x.Id <= filters.ToRecordId);
}

// Each service type keeps only receptions whose visit has at least one entry of that kind, on top
// of the earlier filters.
if (filters.ServiceType == ReportServiceTypeEnum.LaboratoryService)
query = query.Where(x => x.Visit.Laboratories.Any());

if (filters.ServiceType == ReportServiceTypeEnum.ImagingService)
query = query.Where(x => x.Visit.Imagings.Any());

if (filters.ServiceType == ReportServiceTypeEnum.UltrasoundService)
query = query.Where(x => x.Visit.Ultrasounds.Any());

if (filters.ServiceType == ReportServiceTypeEnum.EndoscopyService)
query = query.Where(x => x.Visit.Endoscopies.Any());

if (filters.ServiceType == ReportServiceTypeEnum.AngiographyService)
query = query.Where(x => x.Visit.Angiographies.Any());

if (filters.ServiceType == ReportServiceTypeEnum.ActionService)
query = query.Where(x => x.Visit.Actions.Any());

// All disables the source filter; any other value must match SourceType exactly.
if (filters.ReceptionCenter != ReceptionSourceTypeEnum.All)
query = query.Where(x => x.SourceType == filters.ReceptionCenter);

// These report types add to the filters above. None of them is one of the earlier branch types, so
// their dates went through the user or default branch.
if (filters.ReportFilterType == ReportFilterTypeEnum.OutpatientReport)
query = query.Where(x => x.ReceptionCashOption != ReceptionCashOptionEnum.Returned4ClinicAndHospital);

if (filters.ReportFilterType == ReportFilterTypeEnum.LaboratoryReport)
query = query.Where(x => x.Comment != "تزریق هزینه تشخیصی از آزمایشگاه");

if (filters.ReportFilterType == ReportFilterTypeEnum.ClosedReceptions)
query = query.Where(x => x.DiagnosticStatusType == DiagnosticStatusTypeEnum.Closed);

return query;
}
}
