/*
 * Tests three report queries of IReportService. The doctor sale report is looked up by the
 * doctor's national code passed as CenterId, and it sums quantities and prices per service from a
 * given day on. The reception result-status report counts a clinic's receptions of a period as
 * present or absent. The bank-account and bank-card rule reports list a center's rules whose
 * requested amount lies inside the requested limits.
 */
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The jobs of ReportService.DoctorSalesResultsAndBankRules: a doctor's sale report, the present/absent count and the
/// center's bank rules.
/// </summary>
[Collection("Reports")]
public class ReportServiceDoctorSalesResultsAndBankRulesTests(ReportsFixture fx)
{
    [Fact]
    public async Task The_doctor_sale_report_sums_the_services_of_the_doctor_whose_national_code_is_given()
    {
        // A random six-digit national code makes the test's doctor the only one the report finds
        // in the shared database.
        var code = Random.Shared.Next(100_000, 999_999);
        var s = await ReportScenario.SaveAsync(fx, "DoctorSale", r => r.Doctor.User.NationalCode = code.ToString());
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var rows = await reports.GetDoctorSaleFactorReport(new GetSaleFactorReportParameters { CenterId = code, From = DateTime.Today });
        var tomorrow = await reports.GetDoctorSaleFactorReport(new GetSaleFactorReportParameters { CenterId = code, From = DateTime.Today.AddDays(1) });

        var row = Assert.Single(rows);
        // The scenario's single done service has two units at 10000, so the unit price is 5000 and
        // both totals are 10000.
        Assert.Equal(("DoctorSale Visit", 2, 0, 5000L, 10000L, 10000L), (row.ServiceName, row.SaleCount, row.FreeServiceCount, row.UnitPrice, row.TotalServiceDetailCost, row.TotalServiceCost));
        // A From of tomorrow leaves out today's reception, so the list is empty.
        Assert.Empty(tomorrow);
    }

    [Fact]
    public async Task The_doctor_sale_report_counts_a_free_child_service_apart()
    {
        var code = Random.Shared.Next(100_000, 999_999);
        var s = await ReportScenario.SaveAsync(fx, "FreeChild", r =>
        {
            r.Doctor.User.NationalCode = code.ToString();
            var parent = r.DoneServices[0].CenterServiceDetail;
            // The child's ServiceDetail has the scenario's service detail as Parent and no cost of
            // its own, which is the free child service the report counts apart.
            var child = new CenterServiceDetail { Clinic = r.Clinic, ServiceDetail = new ServiceDetail { Title = "FreeChild Gift", Parent = parent.ServiceDetail, ServiceDetailGroup = parent.ServiceDetail.ServiceDetailGroup } };
            r.DoneServices.Add(new DoneService { CenterServiceDetail = child, Count = 1 });
        });
        using var scope = fx.Scope(s.Clinic.Id);

        var rows = await ReportScenario.Reports(scope).GetDoctorSaleFactorReport(new GetSaleFactorReportParameters { CenterId = code, From = DateTime.Today });

        // Single with a predicate ignores the parent's row and demands exactly one row for the
        // gift.
        var gift = Assert.Single(rows, x => x.ServiceName == "FreeChild Gift");
        Assert.Equal((1, 0L, 0L), (gift.FreeServiceCount, gift.UnitPrice, gift.TotalServiceCost));
    }

    [Fact]
    public async Task The_result_status_report_counts_the_clinic_s_receptions_of_the_period_as_present_or_absent()
    {
        var s = await ReportScenario.SaveAsync(fx, "Presence", r => r.IsVisited = true);
        // A second reception with IsVisited left unset gives the absent side of the count.
        await fx.SaveAsync(new Reception { ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, CreatorId = s.Creator.Id });
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        GetReceptionResultReportParams Period(DateTime from, int? contractType = null) =>
            new() { CenterId = s.Clinic.Id, beginValue = from, endValue = from.AddDays(2), PersonContractedTypeId = contractType };

        var today = await reports.GetReceptionResultStatusReport(Period(DateTime.Today.AddDays(-1)), new BaseCenterDto());
        // The contract type is looked up, but the report's second branch leaves it out of the count.
        var byContract = await reports.GetReceptionResultStatusReport(Period(DateTime.Today.AddDays(-1), 2), new BaseCenterDto());
        var lastWeek = await reports.GetReceptionResultStatusReport(Period(DateTime.Today.AddDays(-7)), new BaseCenterDto());

        // Ordering by the state label makes the comparison independent of the order the report
        // returns rows in.
        Assert.Equal([("حضور", 1), ("عدم حضور", 1)], today.Select(x => (x.ResultState, x.ReceptionStateCount)).OrderBy(x => x.Item1));
        Assert.Equal(2, byContract.Sum(x => x.ReceptionStateCount));
        Assert.Empty(lastWeek);
    }

    private async Task<(string Center, CenterBankAccountRule Small, CenterBankAccountRule Large)> SaveRulesAsync()
    {
        // A fresh Guid as center id keeps rules saved by other tests out of this center's reports.
        var center = Guid.NewGuid().ToString();
        CenterBankAccountRule Rule(string centerId, long amount) => new()
        {
            CenterId = centerId, RequestedAmount = amount, LowerLimit = 100, UpperLimit = 10_000, MaxRequestCountPerDay = 2, IsActive = true,
            BankCard = new Bank { Name = "Card", AccountNumber = "6037-" + amount }, BankAccountNumber = new Bank { Name = "Account", AccountNumber = "0101-" + amount }
        };
        var small = Rule(center, 500);
        var large = Rule(center, 5000);
        // The third rule, at 700, belongs to another center; it shows that the center filter
        // excludes it, since 700 would pass the amount limits.
        await fx.SaveAsync(small, large, Rule(Guid.NewGuid().ToString(), 700));
        return (center, small, large);
    }

    [Fact]
    public async Task The_bank_account_rules_report_lists_the_current_center_s_rules_within_the_amount_limits()
    {
        var (center, small, large) = await SaveRulesAsync();
        using var scope = fx.Scope();
        var reports = ReportScenario.Reports(scope);
        var current = new BaseCenterDto { CenterId = center };

        var all = await reports.GetCenterBankAccountRulesReport(new GetCenterBankAccountRulesReportRequest(), current);
        // A lower limit of 1000 keeps only the 5000 rule, and an upper limit of 1000 keeps only
        // the 500 rule.
        var above = await reports.GetCenterBankAccountRulesReport(new GetCenterBankAccountRulesReportRequest { LowerLimit = 1000 }, current);
        var below = await reports.GetCenterBankAccountRulesReport(new GetCenterBankAccountRulesReportRequest { UpperLimit = 1000 }, current);

        // Order sorts the ids so the assertion does not depend on the report's row order.
        Assert.Equal([small.Id, large.Id], all.Select(x => x.CenterBankAccountRuleId).Order());
        var row = Assert.Single(above);
        Assert.Equal((large.Id, "6037-5000", "0101-5000", 2), (row.CenterBankAccountRuleId, row.SourceAccount, row.ToAccount, row.MaxRequestCountPerDay));
        Assert.Equal(small.Id, Assert.Single(below).CenterBankAccountRuleId);
    }

    [Fact]
    public async Task The_bank_card_rules_report_takes_the_requested_center_before_the_current_one()
    {
        var (center, small, _) = await SaveRulesAsync();
        using var scope = fx.Scope();

        var rows = await ReportScenario.Reports(scope).GetCenterBankCardRulesReport(
            new GetCenterBankCardRulesReportRequest { CenterId = center, UpperLimit = 600 }, new BaseCenterDto { CenterId = Guid.NewGuid().ToString() });

        var row = Assert.Single(rows);
        Assert.Equal((small.Id, small.BankCardId, "6037-500"), (row.CenterBankAccountRuleId, row.BankCardId, row.SourceAccount));
    }
}
