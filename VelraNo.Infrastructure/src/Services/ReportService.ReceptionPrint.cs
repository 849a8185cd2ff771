/*
 * Builds the printable reception report: the report rows, plus totals split into four buckets
 * called Active, Revoked, RentalDevices and All. A single filtered reception query from
 * GetReceptionReportsQuery is reused three times. Once it is summed over receptions, once over
 * their done services, and once flattened into one row per payment. The report rows come from
 * GetReceptionReportsWithoutPaginateAsync. The scalar sums are grouped in the database, while the
 * payment lists are split in memory. Every figure falls back to zero when the filter matches
 * nothing.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    /// <summary>
    /// Returns the response with List set to the unpaginated rows and Totals set to the four bucket
    /// summaries. Active and Revoked split receptions on IsDelete, so they add up to All.
    /// RentalDevices is not a partition: it counts any reception with at least one rental device,
    /// whether revoked or not. For example, take an active reception with ServicesCost 300 and a
    /// revoked one with 200 that has a rental device. That gives Active 300, Revoked 200,
    /// RentalDevices 200 and All 500.
    /// </summary>
    public async Task<GetReceptionReportForPrintResponse> GetReceptionReportForPrintAsync(GetReceptionReportParams request)
    {
        // The query is only composed here and not executed. Each of the three awaited uses below
        // turns it into its own database query, so every bucket is computed under the same request
        // filters.
        var query = GetReceptionReportsQuery(request);

        // This result goes into List unchanged. Nothing else in this method reads it, so the
        // totals below do not depend on how these rows are shaped.
        var list = await GetReceptionReportsWithoutPaginateAsync(request);

        // Grouping on a constant puts every matched reception into one group, so the database
        // returns a single row of sums in one round trip. If no reception matches, there is no
        // group, FirstOrDefaultAsync yields null, and the response falls back to 0. PatientShare
        // adds only positive values, so shares of 100, -30 and 50 give 150, not 120. Payments is
        // summed from the same Paid column as Paid, so the two carry the same figure in every
        // bucket.
        var totals = await query.GroupBy(x => 1)
            .Select(g => new
            {
                Active = new
                {
                    ServicesRoundingOffset = g.Where(x => !x.IsDelete).Sum(x => x.ServicesRoundingOffset),
                    UsedMaterialCost = g.Where(x => !x.IsDelete).Sum(x => x.UsedMaterialCost),
                    CenterDiscount = g.Where(x => !x.IsDelete).Sum(x => x.CenterDiscount),
                    DoctorDiscount = g.Where(x => !x.IsDelete).Sum(x => x.DoctorDiscount),
                    InsuranceShare = g.Where(x => !x.IsDelete).Sum(x => x.InsuranceShare),
                    PatientShare = g.Where(x => !x.IsDelete && x.PatientShare > 0).Sum(x => x.PatientShare),
                    ServicesCost = g.Where(x => !x.IsDelete).Sum(x => x.ServicesCost),
                    CostOfVisit = g.Where(x => !x.IsDelete).Sum(x => x.CostOfVisit),
                    Balance = g.Where(x => !x.IsDelete).Sum(x => x.Balance),
                    PayAble = g.Where(x => !x.IsDelete).Sum(x => x.PayAble),
                    Paid = g.Where(x => !x.IsDelete).Sum(x => x.Paid),
                    Payments = g.Where(x => !x.IsDelete).Sum(x => x.Paid),
                    SupplementInsuranceContractDiscount = g.Where(x=>!x.IsDelete).Sum(x=>x.SupplementInsuranceContractDiscount)
                },
                Revoked = new
                {
                    ServicesRoundingOffset = g.Where(x => x.IsDelete).Sum(x => x.ServicesRoundingOffset),
                    UsedMaterialCost = g.Where(x => x.IsDelete).Sum(x => x.UsedMaterialCost),
                    CenterDiscount = g.Where(x => x.IsDelete).Sum(x => x.CenterDiscount),
                    DoctorDiscount = g.Where(x => x.IsDelete).Sum(x => x.DoctorDiscount),
                    InsuranceShare = g.Where(x => x.IsDelete).Sum(x => x.InsuranceShare),
                    PatientShare = g.Where(x => x.IsDelete && x.PatientShare > 0).Sum(x => x.PatientShare),
                    ServicesCost = g.Where(x => x.IsDelete).Sum(x => x.ServicesCost),
                    CostOfVisit = g.Where(x => x.IsDelete).Sum(x => x.CostOfVisit),
                    Balance = g.Where(x => x.IsDelete).Sum(x => x.Balance),
                    PayAble = g.Where(x => x.IsDelete).Sum(x => x.PayAble),
                    Paid = g.Where(x => x.IsDelete).Sum(x => x.Paid),
                    Payments = g.Where(x => x.IsDelete).Sum(x => x.Paid),
                    SupplementInsuranceContractDiscount = g.Where(x=>x.IsDelete).Sum(x=>x.SupplementInsuranceContractDiscount)
                },
                RentalDevices = new
                {
                    ServicesRoundingOffset = g.Where(x => x.RentalDevices.Any()).Sum(x => x.ServicesRoundingOffset),
                    UsedMaterialCost = g.Where(x => x.RentalDevices.Any()).Sum(x => x.UsedMaterialCost),
                    CenterDiscount = g.Where(x => x.RentalDevices.Any()).Sum(x => x.CenterDiscount),
                    DoctorDiscount = g.Where(x => x.RentalDevices.Any()).Sum(x => x.DoctorDiscount),
                    InsuranceShare = g.Where(x => x.RentalDevices.Any()).Sum(x => x.InsuranceShare),
                    PatientShare = g.Where(x => x.RentalDevices.Any() && x.PatientShare > 0).Sum(x => x.PatientShare),
                    ServicesCost = g.Where(x => x.RentalDevices.Any()).Sum(x => x.ServicesCost),
                    CostOfVisit = g.Where(x => x.RentalDevices.Any()).Sum(x => x.CostOfVisit),
                    Balance = g.Where(x => x.RentalDevices.Any()).Sum(x => x.Balance),
                    PayAble = g.Where(x => x.RentalDevices.Any()).Sum(x => x.PayAble),
                    Paid = g.Where(x => x.RentalDevices.Any()).Sum(x => x.Paid),
                    Payments = g.Where(x => x.RentalDevices.Any()).Sum(x => x.Paid),
                    SupplementInsuranceContractDiscount = g.Where(x=>x.RentalDevices.Any()).Sum(x=>x.SupplementInsuranceContractDiscount)
                },
                All = new
                {
                    ServicesRoundingOffset = g.Sum(x => x.ServicesRoundingOffset),
                    UsedMaterialCost = g.Sum(x => x.UsedMaterialCost),
                    CenterDiscount = g.Sum(x => x.CenterDiscount),
                    DoctorDiscount = g.Sum(x => x.DoctorDiscount),
                    InsuranceShare = g.Sum(x => x.InsuranceShare),
                    PatientShare = g.Where(x => x.PatientShare > 0).Sum(x => x.PatientShare),
                    ServicesCost = g.Sum(x => x.ServicesCost),
                    CostOfVisit = g.Sum(x => x.CostOfVisit),
                    Balance = g.Sum(x => x.Balance),
                    PayAble = g.Sum(x => x.PayAble),
                    Paid = g.Sum(x => x.Paid),
                    Payments = g.Sum(x => x.Paid),
                    SupplementInsuranceContractDiscount = g.Sum(x=>x.SupplementInsuranceContractDiscount)
                },
            })
            .FirstOrDefaultAsync();

        // Sums the discount columns that belong to done services rather than receptions, again as
        // one constant group. Active and Revoked here are decided by the service's own IsDelete,
        // not the reception's. So a non-deleted service on a revoked reception counts as Active in
        // these three fields, while its reception counts as Revoked in the totals above.
        // RentalDevices reaches back through Reception, so it matches the reception-level rule.
        // When there are no services, services is null and these fields become 0.
        var services = await query.SelectMany(x => x.DoneServices).GroupBy(x => 1)
            .Select(g => new
            {
                Active = new
                {
                    ServiceDiscount = g.Where(x => !x.IsDelete).Sum(x => x.Discount),
                    InsuranceContractDiscount = g.Where(x => !x.IsDelete).Sum(x => x.InsuranceContractDiscount),
                    SupplementInsuranceShareAmount = g.Where(x => !x.IsDelete).Sum(x => x.SupplementInsuranceShareAmount)
                },
                Revoked = new
                {
                    ServiceDiscount = g.Where(x => x.IsDelete).Sum(x => x.Discount),
                    InsuranceContractDiscount = g.Where(x => x.IsDelete).Sum(x => x.InsuranceContractDiscount),
                    SupplementInsuranceShareAmount = g.Where(x => x.IsDelete).Sum(x => x.SupplementInsuranceShareAmount)
                },
                RentalDevices = new
                {
                    ServiceDiscount = g.Where(x => x.Reception.RentalDevices.Any()).Sum(x => x.Discount),
                    InsuranceContractDiscount = g.Where(x => x.Reception.RentalDevices.Any()).Sum(x => x.InsuranceContractDiscount),
                    SupplementInsuranceShareAmount = g.Where(x => x.Reception.RentalDevices.Any()).Sum(x => x.SupplementInsuranceShareAmount)
                },
                All = new
                {
                    ServiceDiscount = g.Sum(x => x.Discount),
                    InsuranceContractDiscount = g.Sum(x => x.InsuranceContractDiscount),
                    SupplementInsuranceShareAmount = g.Sum(x => x.SupplementInsuranceShareAmount)
                }
            })
            .FirstOrDefaultAsync();

        // One row per payment, carrying its reception's IsDelete flag and rental-device status, so
        // the buckets can be split in memory without more queries. Payments are not grouped by
        // bank; each bucket lists every payment on its
        // own, and a reception with no payments adds nothing. A payment on a revoked reception
        // with a rental device appears under both Revoked and RentalDevices.
        var payments = await query.SelectMany(r => r.ReceptionPayments
                .Select(p => new
                {
                    r.IsDelete,
                    HasRentalDevice = r.RentalDevices.Any(),
                    p.BankId,
                    BankName = p.Bank.Name,
                    Amount = p.Amount
                }))
                .ToListAsync()
            ;

        // Each bucket takes its scalar fields from two sources. Reception-level sums come from
        // totals, and ServiceDiscount, InsuranceContractDiscount and
        // SupplementInsuranceShareAmount come from services. ReceptionPayments is filtered in
        // memory from the flattened payments list with the same predicates the totals query uses:
        // not IsDelete, IsDelete, HasRentalDevice, and no filter for All. Because the lists are
        // filtered rather than grouped, adding a bucket needs a matching predicate in all three
        // places to keep the sums and payment lists consistent.
        GetReceptionReportForPrintResponse response = new()
        {
            List = list,

            Totals = new()
            {
                Active = new()
                {
                    ServicesCost = totals?.Active.ServicesCost ?? 0,
                    UsedMaterialCost = totals?.Active.UsedMaterialCost ?? 0,
                    CenterDiscount = totals?.Active.CenterDiscount ?? 0,
                    DoctorDiscount = totals?.Active.DoctorDiscount ?? 0,
                    InsuranceShare = totals?.Active.InsuranceShare ?? 0,
                    PatientShare = totals?.Active.PatientShare ?? 0,
                    CostOfVisit = totals?.Active.CostOfVisit ?? 0,
                    Balance = totals?.Active.Balance ?? 0,
                    PayAble = totals?.Active.PayAble ?? 0,
                    Paid = totals?.Active.Paid ?? 0,
                    Payments = totals?.Active.Payments ?? 0,
                    ServiceDiscount = services?.Active.ServiceDiscount ?? 0,
                    InsuranceContractDiscount = services?.Active.InsuranceContractDiscount ?? 0,
                    SupplementInsuranceShareAmount = services?.Active.SupplementInsuranceShareAmount ?? 0,
                    SupplementInsuranceContractDiscount=totals?.Active.SupplementInsuranceContractDiscount??0,
                    ReceptionPayments = payments.Where(x => !x.IsDelete).Select(x => new ReceptionPaymentsForReportResponse
                    {
                        Amount = x.Amount,
                        BankName = x.BankName,
                        BankId = x.BankId
                    }).ToList()
                },
                Revoked = new()
                {
                    ServicesCost = totals?.Revoked.ServicesCost ?? 0,
                    UsedMaterialCost = totals?.Revoked.UsedMaterialCost ?? 0,
                    CenterDiscount = totals?.Revoked.CenterDiscount ?? 0,
                    DoctorDiscount = totals?.Revoked.DoctorDiscount ?? 0,
                    InsuranceShare = totals?.Revoked.InsuranceShare ?? 0,
                    PatientShare = totals?.Revoked.PatientShare ?? 0,
                    CostOfVisit = totals?.Revoked.CostOfVisit ?? 0,
                    Balance = totals?.Revoked.Balance ?? 0,
                    PayAble = totals?.Revoked.PayAble ?? 0,
                    Paid = totals?.Revoked.Paid ?? 0,
                    Payments = totals?.Revoked.Payments ?? 0,
                    ServiceDiscount = services?.Revoked.ServiceDiscount ?? 0,
                    InsuranceContractDiscount = services?.Revoked.InsuranceContractDiscount ?? 0,
                    SupplementInsuranceShareAmount = services?.Revoked.SupplementInsuranceShareAmount ?? 0,
                    SupplementInsuranceContractDiscount=totals?.Revoked.SupplementInsuranceContractDiscount??0,
                    ReceptionPayments = payments.Where(x => x.IsDelete).Select(x => new ReceptionPaymentsForReportResponse
                    {
                        Amount = x.Amount,
                        BankName = x.BankName,
                        BankId = x.BankId
                    }).ToList()
                },
                RentalDevices = new()
                {
                    ServicesCost = totals?.RentalDevices.ServicesCost ?? 0,
                    UsedMaterialCost = totals?.RentalDevices.UsedMaterialCost ?? 0,
                    CenterDiscount = totals?.RentalDevices.CenterDiscount ?? 0,
                    DoctorDiscount = totals?.RentalDevices.DoctorDiscount ?? 0,
                    InsuranceShare = totals?.RentalDevices.InsuranceShare ?? 0,
                    PatientShare = totals?.RentalDevices.PatientShare ?? 0,
                    CostOfVisit = totals?.RentalDevices.CostOfVisit ?? 0,
                    Balance = totals?.RentalDevices.Balance ?? 0,
                    PayAble = totals?.RentalDevices.PayAble ?? 0,
                    Paid = totals?.RentalDevices.Paid ?? 0,
                    Payments = totals?.RentalDevices.Payments ?? 0,
                    ServiceDiscount = services?.RentalDevices.ServiceDiscount ?? 0,
                    InsuranceContractDiscount = services?.RentalDevices.InsuranceContractDiscount ?? 0,
                    SupplementInsuranceShareAmount = services?.RentalDevices.SupplementInsuranceShareAmount ?? 0,
                    SupplementInsuranceContractDiscount=totals?.RentalDevices.SupplementInsuranceContractDiscount??0,
                    ReceptionPayments = payments.Where(x => x.HasRentalDevice).Select(x => new ReceptionPaymentsForReportResponse
                    {
                        Amount = x.Amount,
                        BankName = x.BankName,
                        BankId = x.BankId
                    }).ToList()
                },
                All = new()
                {
                    ServicesCost = totals?.All.ServicesCost ?? 0,
                    UsedMaterialCost = totals?.All.UsedMaterialCost ?? 0,
                    CenterDiscount = totals?.All.CenterDiscount ?? 0,
                    DoctorDiscount = totals?.All.DoctorDiscount ?? 0,
                    InsuranceShare = totals?.All.InsuranceShare ?? 0,
                    PatientShare = totals?.All.PatientShare ?? 0,
                    CostOfVisit = totals?.All.CostOfVisit ?? 0,
                    Balance = totals?.All.Balance ?? 0,
                    PayAble = totals?.All.PayAble ?? 0,
                    Paid = totals?.All.Paid ?? 0,
                    Payments = totals?.All.Payments ?? 0,
                    ServiceDiscount = services?.All.ServiceDiscount ?? 0,
                    InsuranceContractDiscount = services?.All.InsuranceContractDiscount ?? 0,
                    SupplementInsuranceShareAmount = services?.All.SupplementInsuranceShareAmount ?? 0,
                    SupplementInsuranceContractDiscount=totals?.All.SupplementInsuranceContractDiscount??0,
                    ReceptionPayments = payments.Select(x => new ReceptionPaymentsForReportResponse
                    {
                        Amount = x.Amount,
                        BankName = x.BankName,
                        BankId = x.BankId
                    }).ToList()
                }
            }
        };

        // The three database queries above are awaited one after another. EF Core does not allow
        // concurrent operations on one DbContext, so they should stay sequential if they share
        // one. Keep that order in mind before running them in parallel.
        return response;
    }
}
