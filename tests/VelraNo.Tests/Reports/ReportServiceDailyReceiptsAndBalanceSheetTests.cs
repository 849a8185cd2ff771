/*
 * Tests the daily receipts and balance-sheet totals of IReportService over receptions saved next
 * to a ReportScenario, as well as the stored last-send time of the daily report. SaveReceiptsAsync
 * adds an additional and a pure additional patient's reception full of payments and refunds, and
 * the totals tests compare whole tuples against sums worked out from those values.
 * SaveFilteredAsync adds receptions that differ in date, source, plan day, status and orders, and
 * the filter tests count the patients each filter keeps. Each test uses its own clinic, through a
 * scope opened with that clinic's id, so the shared fixture's other data does not reach the
 * totals.
 */
using System.Globalization;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// ReportService.DailyReceiptsAndBalanceSheet: the daily receipts and balance-sheet totals over the filtered receptions and
/// the last send of the daily report.
/// </summary>
[Collection("Reports")]
public class ReportServiceDailyReceiptsAndBalanceSheetTests(ReportsFixture fx)
{
    /// <summary>
    /// PersianCalendar keeps no state of its own, so one static instance serves every call to
    /// Persian.
    /// </summary>
    private static readonly PersianCalendar Calendar = new();

    /// <summary>
    /// Formats a date as year/month/day in the Persian calendar, with the month and day padded to
    /// two digits; the filter's FromDate and ToDate take this form.
    /// </summary>
    private static string Persian(DateTime date) => $"{Calendar.GetYear(date)}/{Calendar.GetMonth(date):00}/{Calendar.GetDayOfMonth(date):00}";

    private static Reception Another(ReportScenario s, Action<Reception> change)
    {
        // Only ids are set, so the extra reception links to the scenario's saved clinic, patient
        // and creator without adding new ones; the change callback fills in everything else.
        var reception = new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id };
        change(reception);
        return reception;
    }

    /// <summary>
    /// Beside the scenario's reception (services of 10000, 3000 payable, paid into a bank account): an additional patient's receipt paid into
    /// the cash account (part paid back from it) and online, and one POS payment entered twice under one tracking number, and a pure additional
    /// patient's receipt whose first POS tracking number is below 1400, so its card payment counts
    /// as POS.
    /// </summary>
    private async Task<ReportScenario> SaveReceiptsAsync(string name)
    {
        var s = await ReportScenario.SaveAsync(fx, name);
        var cash = new Bank { Name = "Cash", IsCash = true };
        await fx.SaveAsync(
            Another(s, r =>
            {
                r.PatientAccountType = PatientAccountTypeEnum.AdditionalPatient;
                r.ReceptionPayments = [new ReceptionPayment { Bank = cash, Amount = 1000 }, new ReceptionPayment { Bank = new Bank { IsOnlinePayment = true }, Amount = 7 }];
                // Both POS payments carry tracking number "5000", the case where the same payment
                // was entered twice.
                r.MoneyBackBank = cash; r.MoneyBackToPatient = 100; r.PosTrackingNumber1 = "5000"; r.PosTrackingNumber2 = "5000"; r.PosPayment1 = 300; r.PosPayment2 = 300;
                r.CardPayment = 50; r.ChequeNumber = 2; r.ChequePayment = 400; r.ChequeRefund = 40; r.TotalOtherPriceReceived = 20; r.TotalDollar = 5;
                r.ServicesCost = 2000; r.TransactionTotalPriceRefund = 200; r.Imprestee = 10;
                r.ImprestRefund = 1; r.ServicesRoundingOffset = 3; r.Balance = -4; r.TotalPendingAmount = 6; r.CenterDiscount = 100; r.CenterDiscountRefund = 10;
                r.PrescriptionDiscount = 30; r.OffDiscount = 20; r.DiscountAlone = 15; r.PayAble = 900; r.CollectableFromPatientsRefund = 90;
            }),
            Another(s, r =>
            {
                r.PatientAccountType = PatientAccountTypeEnum.PureAdditionalPatient;
                // Tracking number "1200" is the one below 1400 that, in the summary above, makes
                // this reception's card payment count as POS.
                r.PosTrackingNumber1 = "1200"; r.PosTrackingNumber2 = "77"; r.PosPayment1 = 100; r.PosPayment2 = 40; r.PosRefund2 = 5;
                r.CardPayment = 70; r.CardPaymentRefund = 20; r.Imprestee = 50;
            }));
        return s;
    }

    [Fact]
    public async Task The_daily_receipts_sum_the_payments_net_of_refunds_and_count_the_patients()
    {
        var s = await SaveReceiptsAsync("Rep34Daily");
        using var scope = fx.Scope(s.Clinic.Id);

        var totals = await ReportScenario.Reports(scope).ReceiptsDailyReportMetaData(new ReportFilterDto());

        // TotalPos is the 300 POS payment counted once, plus 100 and 35 (40 less the 5 refund),
        // plus the 50 card payment (70 less 20). Cash is 1000 less 100 paid back, giving 900.
        // Transaction totals are 10000 plus 1800 (2000 less 200). Imprestee is 10 less 1 plus 50,
        // giving 59.
        Assert.Equal((3, 1, 1, 900L, 300L + 100 + 35 + 50, 50L, 20L, 5L, 7L, 10000L + 1800, 59L, 3L, 4L, 6L),
            (totals.TotalPatient, totals.TotalAdditionalPatient, totals.TotalPureAdditionalPatient, totals.TotalCash, totals.TotalPos, totals.TotalCard,
                totals.TotalOtherPriceReceived, totals.TotalDollar, totals.TotalOnlinePayment, totals.TotalTransactionTotalPrice, totals.TotalImprestee,
                totals.TotalRoundingPrice, totals.TotalOfficeShare, totals.TotalPendingAmount));
    }

    [Fact]
    public async Task The_balance_sheet_sums_every_payment_and_discount_net_of_its_refund()
    {
        var s = await SaveReceiptsAsync("Rep34Balance");
        using var scope = fx.Scope(s.Clinic.Id);

        var totals = await ReportScenario.Reports(scope).BalanceSheetReportMetaData(new ReportFilterDto());

        // The center discount is the scenario's 100 plus 100 less its 10 refund. Collectable is
        // the scenario's 3000 payable plus 900 less 90, giving 810.
        Assert.Equal((10000L + 1800, 100L + 90, 30L, 20L, 15L, 3000L + 810, 10L, 7L, 900L),
            (totals.TotalServicePrice, totals.TotalCenterDiscount, totals.TotalPrescriptionDiscount, totals.TotalOffDiscount, totals.TotalDiscountAlone,
                totals.TotalCollectableFromPatients, totals.TotalImprestee, totals.TotalOnlinePayment, totals.TotalCash));
        // POS payment 1 is 300 plus 100 and payment 2 is 300 plus 40, so TotalPos is 400 plus 340
        // less the 5 refund, giving 735. Card is 50 plus 70 less 20, giving 100, and the cheque is
        // 400 less 40, giving 360.
        Assert.Equal((400L, 0L, 340L, 5L, 735L, 100L, 2, 360L),
            (totals.TotalPosPayment1, totals.TotalPosRefund1, totals.TotalPosPayment2, totals.TotalPosRefund2, totals.TotalPos, totals.TotalCard,
                totals.TotalChequeNumber, totals.TotalChequePayment));
        // The total received adds up cash, card, POS, cheque, other receipts and dollars as
        // already asserted.
        Assert.Equal(900L + 100 + 735 + 360 + 20 + 5, totals.TotalPriceReceived);
    }

    /// <summary>
    /// Beside the scenario's reception (today, paid, no hospitalization): a hospital daily-services
    /// reception of ten days ago, unpaid and owing, on the second day of its plan with a laboratory
    /// order; a hospitalized reception of another source (never reported); and a closed, paid and
    /// credited reception of today that was returned to the clinic and hospital and carries the
    /// laboratory's diagnostic-cost description.
    /// </summary>
    private async Task<(ReportScenario S, Reception Hospital, Reception Closed)> SaveFilteredAsync(string name)
    {
        var s = await ReportScenario.SaveAsync(fx, name);
        // Ten o'clock on the tenth day back lets the date filters of that single day match it.
        var tenDaysAgo = DateTime.Today.AddDays(-10).AddHours(10);
        var hospital = Another(s, r =>
        {
            r.ReceptionDate = tenDaysAgo; r.SourceType = ReceptionSourceTypeEnum.HospitalDailyServices; r.Balance = 5;
            r.Hospitalization = new Hospitalization { CreateDate = tenDaysAgo };
            // Plan day 2 and a laboratory order give the plan-day and service-type filters one
            // reception to find.
            r.Visit = new Visit { TreatmentPlan = new TreatmentPlan { Day = 2, ClinicId = s.Clinic.Id }, Laboratories = [new VisitLaboratory { ServiceDetailId = 1 }] };
        });
        var other = Another(s, r => r.Hospitalization = new Hospitalization { CreateDate = tenDaysAgo });
        var closed = Another(s, r =>
        {
            r.Balance = -5; r.DiagnosticStatusType = DiagnosticStatusTypeEnum.Closed; r.ReceptionCashOption = ReceptionCashOptionEnum.Returned4ClinicAndHospital;
            // The comment text and the closed status are what the closed-reception and laboratory
            // filters look for in this setup.
            r.Comment = "تزریق هزینه تشخیصی از آزمایشگاه"; r.ReceptionPayments = [new ReceptionPayment { Amount = 10 }];
        });
        await fx.SaveAsync(hospital);
        await fx.SaveAsync(other);
        await fx.SaveAsync(closed);
        return (s, hospital, closed);
    }

    [Fact]
    public async Task The_receipts_filters_pick_the_dates_and_the_report_kind()
    {
        var (s, _, _) = await SaveFilteredAsync("Rep34Dates");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var tenDaysAgo = Persian(DateTime.Today.AddDays(-10));
        // Each filter is judged only by the number of patients the receipts totals report.
        async Task<int> Count(ReportFilterDto filter) => (await reports.ReceiptsDailyReportMetaData(filter)).TotalPatient;

        Assert.Equal(3, await Count(new ReportFilterDto()));
        Assert.Equal(1, await Count(new ReportFilterDto { FromDate = tenDaysAgo, ToDate = tenDaysAgo }));
        // The range from yesterday to tomorrow, limited to the scenario's creator, yields 2.
        Assert.Equal(2, await Count(new ReportFilterDto { FromDate = Persian(DateTime.Today.AddDays(-1)), ToDate = Persian(DateTime.Today.AddDays(1)), UserId = s.Creator.Id }));
        Assert.Equal(1, await Count(new ReportFilterDto { FromDate = tenDaysAgo, ToDate = tenDaysAgo, ReportFilterType = ReportFilterTypeEnum.UnPaidOrDebtor }));
        Assert.Equal(1, await Count(new ReportFilterDto { FromDate = tenDaysAgo, ToDate = tenDaysAgo, ReportFilterType = ReportFilterTypeEnum.Creditor }));
        Assert.Equal(1, await Count(new ReportFilterDto { ReportFilterType = ReportFilterTypeEnum.ClosedReceptions }));
        Assert.Equal(2, await Count(new ReportFilterDto { ReportFilterType = ReportFilterTypeEnum.OutpatientReport }));
        Assert.Equal(2, await Count(new ReportFilterDto { ReportFilterType = ReportFilterTypeEnum.LaboratoryReport }));
    }

    [Fact]
    public async Task The_receipts_filters_pick_the_orders_the_plan_day_the_source_and_the_record_range()
    {
        var (s, hospital, closed) = await SaveFilteredAsync("Rep34Orders");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        async Task<int> Count(ReportFilterDto filter) => (await reports.ReceiptsDailyReportMetaData(filter)).TotalPatient;

        // Only the hospital reception has an order, and it is a laboratory one, so the imaging
        // filter finds nothing.
        Assert.Equal(1, await Count(new ReportFilterDto { ServiceType = ReportServiceTypeEnum.LaboratoryService }));
        Assert.Equal(0, await Count(new ReportFilterDto { ServiceType = ReportServiceTypeEnum.ImagingService }));
        Assert.Equal(1, await Count(new ReportFilterDto { TreatmentPlanDay = TreatmentPlanDayReportEnum.Second }));
        Assert.Equal(0, await Count(new ReportFilterDto { TreatmentPlanDay = TreatmentPlanDayReportEnum.ThirdAndMore }));
        Assert.Equal(1, await Count(new ReportFilterDto { ReceptionCenter = ReceptionSourceTypeEnum.HospitalDailyServices }));
        // The record range runs from the hospital reception's id to the closed one's, with the
        // receptions saved in the order hospital, other, closed.
        Assert.Equal(2, await Count(new ReportFilterDto { SearchByRecord = true, FromRecordId = hospital.Id, ToRecordId = closed.Id }));
        // An access list that holds no user id of these receptions leaves nothing to count.
        Assert.Equal(0, await Count(new ReportFilterDto { AccessToPages = [s.Creator.Id + 100000] }));
        // With SearchByRecord set and no ToRecordId, the query throws ArgumentNullException
        // instead of returning a count.
        await Assert.ThrowsAsync<ArgumentNullException>(() => Count(new ReportFilterDto { SearchByRecord = true, FromRecordId = hospital.Id }));
    }

    [Fact]
    public async Task The_last_send_of_the_daily_report_is_a_day_ago_until_set_and_then_the_one_row_set()
    {
        // No clinic id is passed, because the last-send value is read and written without one in
        // this test.
        using var scope = fx.Scope();
        var reports = ReportScenario.Reports(scope);

        var never = await reports.GetLastSendDailyReportAsync();
        await reports.SetLastSendDailyReportAsync(new LastSendDailyReportRequest { LastSendDate = new DateTime(2024, 5, 1, 8, 0, 0) });
        await reports.SetLastSendDailyReportAsync(new LastSendDailyReportRequest { LastSendDate = new DateTime(2024, 5, 2, 8, 0, 0) });
        var sent = await reports.GetLastSendDailyReportAsync();

        // Before any set, the value read back lies within five minutes of one day before the
        // current UTC time.
        Assert.InRange(never.LastSendDate, DateTime.UtcNow.AddDays(-1).AddMinutes(-5), DateTime.UtcNow.AddDays(-1).AddMinutes(5));
        // After two sets, the read returns the later date, not the earlier one.
        Assert.Equal(new DateTime(2024, 5, 2, 8, 0, 0), sent.LastSendDate);
    }
}
