/*
 * Computes the numbers and titles behind a dynamic report. Leaf sums come from two paths: done
 * services already loaded in memory, each narrowed by its parent column's selected ids and then
 * measured by the leaf column, or a reception query that Entity Framework Core translates and sums
 * in the database. AddTotalRow then appends a grand-total row to the formatted rows, reading the
 * same Persian-digit strings the rows hold. GetHeadColumnTitleAsync supplies header captions, and
 * RemoveOldSettingAsync clears a center's saved settings for one report type.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
    /// <summary>
    /// Sums one leaf column over in-memory done services. The parent column first narrows the rows
    /// by its selected ids, then the leaf picks the measure. Rows with a missing navigation such as
    /// a null Reception are skipped; any other exception yields 0.
    /// </summary>
    private long CalculateCenterIncomeDetailLeafSum(DynamicReportSettingDataChildType leaf,
        DynamicReportSettingDataHeadType parentColumn,
        IEnumerable<Domain.Entities.DoneService> serviceResult)
    {
        try
        {
            var filteredResult = serviceResult.AsEnumerable();
            // The null check comes before any filtering, so a parent column with no selected
            // values gives 0 even when its column type would not filter at all.
            if (parentColumn.Values == null)
            {
                return 0;
            }

            // Each branch keeps a row only when its navigation chain resolves to an id in the
            // parent's values. For example, with Insurance values [3, 5], a service whose
            // contract's InsuranceId is 5 is kept and one with no contract is dropped. Head types
            // not listed leave the rows unfiltered. The query is deferred and only runs when the
            // leaf's Sum or Count enumerates it.
            filteredResult = parentColumn.ColumnType switch
            {
                DynamicReportHeadColumnType.Insurance =>
                    filteredResult.Where(x =>
                        x.CenterServiceDetail?.InsuranceContract
                            ?.InsuranceId is int insuranceId &&
                        parentColumn.Values.Contains(insuranceId)),
                DynamicReportHeadColumnType.SupplementInsurance =>
                    filteredResult.Where(x =>
                        x.Reception?.SupplementInsuranceId is int supplemetInsId &&
                        parentColumn.Values.Contains(supplemetInsId)),
                DynamicReportHeadColumnType.SupplementInsuranceContract =>
                    filteredResult.Where(x =>
                        x.Reception?.SupplemetInuranceContractId is int supplemetInsId &&
                        parentColumn.Values.Contains(supplemetInsId)),
                DynamicReportHeadColumnType.DoneServiceTitle =>
                    filteredResult.Where(x => x.CenterServiceDetail != null &&
                                              parentColumn.Values.Contains(x.CenterServiceDetail.ServiceDetailId)),
                _ => filteredResult
            };
            // This also returns 0 for measures that never read leaf.Values, such as Discount or
            // PatientShare.
            if (leaf.Values == null)
            {
                return 0;
            }

            // Only Insurance, Bank, ServiceGroup and DoneServiceTitle filter further by the leaf's
            // values; the other measures sum over every row the parent kept. TotalAmount returns a
            // row count rather than an amount, and unlisted types give 0.
            var calculatedSum = leaf.ColumnType switch
            {
                DynamicReportChildColumnType.Insurance => filteredResult
                    .Where(x => x.Reception?.Patient?.CenterPatients != null && x.Reception.Patient.CenterPatients.Any(cp =>
                        cp.GroupId != null && leaf.Values.Contains(cp.GroupId.Value))).Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Discount => filteredResult.Sum(x =>
                    x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount +
                    x.SupplementInsuranceContractDiscount),
                DynamicReportChildColumnType.PatientInsuranceShare =>
                    filteredResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.PatientSupplementInsuranceShare =>
                    filteredResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.Bank => filteredResult.Where(x => x.Reception?.ReceptionPayments != null)
                    .SelectMany(x => x.Reception.ReceptionPayments
                    .Where(rp => rp.BankId != null && leaf.Values.Contains(rp.BankId.Value))).Sum(x => x.Amount),
                DynamicReportChildColumnType.ServiceGroup => filteredResult
                    .Where(x => x.CenterServiceDetail?.ServiceDetail?.GroupId != null &&
                                leaf.Values.Contains(x.CenterServiceDetail.ServiceDetail.GroupId.Value))
                    .Sum(x => x.ServiceCost),
                DynamicReportChildColumnType.PatientShare => filteredResult.Sum(x => x.PatientShare),
                DynamicReportChildColumnType.TotalAmount => filteredResult.Count(),
                DynamicReportChildColumnType.SupplementInsurance => filteredResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Supplement =>
                    filteredResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.DoneServiceTitle =>
                    filteredResult.Where(x => x.CenterServiceDetail != null &&
                                              leaf.Values.Contains(x.CenterServiceDetail.ServiceDetailId))
                        .Sum(x => x.ServiceCost),
                _ => 0
            };
            return calculatedSum;
        }
        catch
        {
            // Any failure while filtering or summing, including one raised during deferred
            // enumeration, makes the whole leaf 0.
            return 0;
        }
    }

    /// <summary>
    /// Reception-level counterpart of the in-memory leaf sum. Each branch is awaited through
    /// SumAsync, so the filter and the sum run as one database query, and membership in
    /// childColumn.Values is tested inside that query. isSupplement changes the measure only for
    /// PatientInsuranceShare and ServiceGroup. Unlisted column types return 0 without querying.
    /// </summary>
    private async Task<long> CalculateChildSumAsync(IQueryable<Domain.Entities.Reception> query,
        DynamicReportSettingDataChildType childColumn, bool isSupplement = false)
    {
        // Bank and ServiceGroup flatten to payments or done services, so a reception adds one
        // amount per matching child. DoneServiceTitle instead keeps a reception if any of its
        // services matches any selected id, and adds that reception's ServicesCost once.
        return childColumn.ColumnType switch
        {
            DynamicReportChildColumnType.Insurance => await query
                .Where(x => x.Patient.CenterPatients.Any(cp =>
                    cp.GroupId != null && childColumn.Values.Contains(cp.GroupId.Value)))
                .SumAsync(x => x.InsuranceShare),
            DynamicReportChildColumnType.Discount => await query.SumAsync(x =>
                x.CenterDiscount + x.ServiceDiscount + x.DoctorDiscount + x.InsuranceContractDiscount +
                x.SupplementInsuranceContractDiscount),
            DynamicReportChildColumnType.PatientInsuranceShare => isSupplement
                ? await query.SumAsync(x => x.SupplemetInuranceShareAmount!.Value)
                : await query.SumAsync(x => x.InsuranceShare),
            DynamicReportChildColumnType.PatientSupplementInsuranceShare => await query
                .SumAsync(x => x.SupplemetInuranceShareAmount ?? 0),
            DynamicReportChildColumnType.Bank => await query.SelectMany(x => x.ReceptionPayments
                    .Where(rp => rp.BankId != null && childColumn.Values.Contains(rp.BankId.Value)))
                .SumAsync(x => x.Amount),
            DynamicReportChildColumnType.ServiceGroup => await query.SelectMany(x => x.DoneServices
                    .Where(d => d.CenterServiceDetail.ServiceDetail.GroupId != null &&
                                childColumn.Values.Contains(d.CenterServiceDetail.ServiceDetail.GroupId.Value)))
                .SumAsync(x => isSupplement ? x.SupplementInsuranceShareAmount : x.InsuranceShareAmount),
            DynamicReportChildColumnType.SupplementInsurance => await query.Where(x =>
                    x.InsuranceContractId != null && childColumn.Values.Contains(x.InsuranceContractId.Value))
                .SumAsync(x => x.InsuranceShare),
            DynamicReportChildColumnType.Supplement => await query.Where(x =>
                    x.SupplemetInuranceContractId != null &&
                    childColumn.Values.Contains(x.SupplemetInuranceContractId.Value))
                .SumAsync(x => x.SupplemetInuranceShareAmount ?? 0),
            DynamicReportChildColumnType.DoneServiceTitle =>
                await query.Where(x => childColumn.Values.Any(sId =>
                        x.DoneServices.Any(ds => ds.CenterServiceDetail.ServiceDetailId == sId)))
                    .SumAsync(x => x.ServicesCost),
            _ => 0
        };
    }

    private async Task RemoveOldSettingAsync(BaseCenterDto centerInfo, DynamicReportType reportType)
    {
        // ExecuteDeleteAsync runs a set-based delete in the database right away. It does not wait
        // for SaveChanges and does not go through tracked entities, so settings already loaded in
        // this context stay in memory.
        await _context.DynamicReportSettings.AsQueryable().FilterCenter(centerInfo).Where(x => x.ReportType == reportType)
            .ExecuteDeleteAsync();
    }

    private void AddTotalRow(List<Dictionary<string, string>> list)
    {
        // An empty list gets no total row.
        if (list.Count == 0) return;
        var totalRow = new Dictionary<string, string>();
        // Column "c-1" holds the row label, so it carries the total caption instead of a sum.
        totalRow["c-1"] = "جمع کل";
        // The columns to total are taken from the first row's keys only. Any key a later row has
        // but the first lacks is left out.
        var childKeys = list.First().Keys.Where(k => k.StartsWith("c-") && k != "c-1").ToList();
        foreach (var key in childKeys)
        {
            long sum = 0;
            foreach (var row in list)
            {
                // Cells are stored formatted, so both the ASCII comma and the Arabic thousands
                // separator are stripped and the digits converted to English before parsing. A
                // missing or unparseable cell adds nothing. For example, "۱٬۲۰۰" and "۳۰۰" parse
                // as 1200 and 300, and the column total becomes 1500.
                if (row.TryGetValue(key, out var value) &&
                    long.TryParse(value.Replace(",", "").Replace("٬", "").ToEnglishNumbers(), out var val))
                {
                    sum += val;
                }
            }

            // The total is written back in the same style as the other cells: grouped with "#,0"
            // and converted to Persian digits, so 1500 becomes the Persian form of "1,500".
            totalRow[key] = sum.ToString("#,0").ToPersianNumbers();
        }

        // The grand total re-parses the column totals just formatted above, using the same
        // separator stripping, and adds them together.
        var totalRowSum = childKeys.Sum(k =>
            long.TryParse(totalRow[k].Replace(",", "").Replace("٬", "").ToEnglishNumbers(), out var v) ? v : 0);
        totalRow["row-sum"] = totalRowSum.ToString("#,0").ToPersianNumbers();
        list.Add(totalRow);
    }

    private async Task<string> GetHeadColumnTitleAsync(DynamicReportHeadColumnType columnType, int[] ids)
    {
        // A null or empty id array falls back to id 0, so the lookups below still run and yield
        // null when no row has that id.
        if (ids == null || ids.Length == 0) ids = [0];
        // Only the first selected id names the column, even when several ids are selected.
        var id = ids[0];
        // Database-backed branches return null when nothing matches, because FirstOrDefaultAsync
        // does. Report and SectionHall use the enum's display name with no query, while Patient
        // and unlisted types return an empty string.
        return columnType switch
        {
            DynamicReportHeadColumnType.Insurance => await _context.Insurances.Where(x => x.Id == id).Select(x => x.Name)
                .FirstOrDefaultAsync(),
            DynamicReportHeadColumnType.SupplementInsurance => await _context.SupplementaryInsurances
                .Where(x => x.Id == id)
                .Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportHeadColumnType.Report => DynamicReportHeadColumnType.Report.GetDisplayName(),
            DynamicReportHeadColumnType.SectionHall => DynamicReportHeadColumnType.SectionHall.GetDisplayName(),
            DynamicReportHeadColumnType.ShiftTime => await _context.ShiftTimes.Where(x => x.Id == id).Select(x => x.Name)
                .FirstOrDefaultAsync(),
            DynamicReportHeadColumnType.InsuranceContract => await _context.InsuranceContracts.Where(x => x.Id == id)
                .Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportHeadColumnType.SupplementInsuranceContract => await _context.SupplementaryInsuranceContracts
                .Where(x => x.Id == id)
                .Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportHeadColumnType.Patient => string.Empty,
            DynamicReportHeadColumnType.DoneServiceTitle => await _context.ServiceDetails.Where(x => x.Id == id)
                .Select(x => x.Title).FirstOrDefaultAsync(),
            _ => string.Empty
        };
    }
}
