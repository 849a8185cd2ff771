/*
 * Finds the display title of a dynamic-report child column from its column type and the ids stored
 * with it. Types backed by a table (groups, insurances, banks, contracts, services and the like)
 * query the shared EF Core `_context` for the row whose Id matches the first id and return its
 * title or name. Other types return a fixed Persian label. `None` and any unlisted type return an
 * empty string.
 */
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
    private async Task<string> GetChildColumnTitleAsync(DynamicReportChildColumnType columnType, int[] ids)
    {
        // A null or empty array becomes [0] so that `ids[0]` cannot throw. A lookup then searches
        // for Id 0 and returns null when no row has that Id.
        ids = ids == null || !ids.Any() ? [0] : ids;
        // Only the first id decides the title, and any later ids are ignored.
        var id = ids[0];
        // Each table-backed arm runs one query through `FirstOrDefaultAsync`, so a missing row
        // yields null rather than an exception, while label arms run no query. For example, `Bank`
        // with ids [5, 9] queries `Banks` for Id 5 and returns that bank's `Name`.
        return columnType switch
        {
            DynamicReportChildColumnType.Group => await _context.PatientGroups.Where(x => x.Id == id)
                .Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportChildColumnType.Discount => "تخفیف",
            DynamicReportChildColumnType.Insurance => await _context.Insurances.Where(x => x.Id == id)
                .Select(x => x.Name)
                .FirstOrDefaultAsync(),
            DynamicReportChildColumnType.SupplementInsurance => await _context.SupplementaryInsurances
                .Where(x => x.Id == id).Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportChildColumnType.Bank => await _context.Banks.Where(x => x.Id == id).Select(x => x.Name)
                .FirstOrDefaultAsync(),
            DynamicReportChildColumnType.Credit => await _context.ServiceDetailGroups.Where(x => x.Id == id)
                .Select(x => x.Name).FirstOrDefaultAsync(),
            DynamicReportChildColumnType.PatientSevenShare => "سهم بیمار",
            DynamicReportChildColumnType.ServiceCount => "تعداد",
            DynamicReportChildColumnType.ServiceCost => "هزینه خدمات",
            DynamicReportChildColumnType.DoctorShare => "سهم پزشک",
            DynamicReportChildColumnType.CenterShare => "سهم مرکز",
            DynamicReportChildColumnType.Profession => "تخصص",
            DynamicReportChildColumnType.DoctorShareWithPlus => "درصد سهم پزشک",
            DynamicReportChildColumnType.InsuranceContracts => await _context.InsuranceContracts
                .Where(x => x.Id == id).Select(x => x.Title)
                .FirstOrDefaultAsync(),
            DynamicReportChildColumnType.SupplementInsuranceContracts => await _context.SupplementaryInsuranceContracts.Where(x => x.Id == id).Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportChildColumnType.None => string.Empty,
            DynamicReportChildColumnType.Service => await _context.ServiceDetails.Where(x => x.Id == id).Select(x => x.Title).FirstOrDefaultAsync(),
            DynamicReportChildColumnType.ReportServiceGroups => await _context.ReportServiceGroups
                .Where(x => x.Id == id)
                .Select(x => x.Title).FirstOrDefaultAsync(),
            _ => string.Empty
        };
    }
}
