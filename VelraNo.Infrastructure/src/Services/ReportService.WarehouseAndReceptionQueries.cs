/*
 * Builds read-only Entity Framework queries for two reports, each limited to the caller's center
 * through _centerService.GetCenterId(). The warehouse query returns sale factor details for the
 * current clinic and office, narrowed by sale date and by optional insurance filters. The
 * reception query eager-loads reception relations, applies FilterCenter, and hands the query to a
 * two-argument overload of the same name, whose result it returns.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    private IQueryable<SaleFactorDetail> GetWarehouseDrugReportQuery(GetWareHouseMaterialParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Include(x => x.Factor) is repeated because each ThenInclude chain starts from its own
        // Include; this loads the factor's insurance, supplement insurance and patient user
        // together.
        var query = _context.SaleFactorDetails
            .AsNoTracking()
            .Include(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .Include(x => x.Factor)
            .ThenInclude(x => x.Insurance)
            .Include(x => x.Factor)
            .ThenInclude(x => x.SupplementInsurance)
            .Include(x => x.Factor)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.User);

        // Only factors with a patient are kept. Later Where calls still compose onto this ordered
        // query, so results stay sorted by CustomId, highest first.
        IQueryable<SaleFactorDetail> filteredQuery = query.AsQueryable()
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId &&
                        x.Factor.OfficeId == centerInfo.OfficeId &&
                        x.Factor.PatientId != null)
            .FilterByDateTime(request, x => x.Factor.SaleDate)
            .OrderByDescending(x => x.Factor.CustomId);

        // Filters combine with AND: with InsuranceId 3 and InsuranceIds [5], no row matches; with
        // InsuranceIds [3, 5], only insurance 3 remains.
        if (request.InsuranceId != null)
        {
            filteredQuery = filteredQuery.Where(x => x.Factor.InsuranceId == request.InsuranceId);
        }

        if (request.SupplementInsuranceId != null)
        {
            filteredQuery = filteredQuery.Where(x =>
                x.Factor.SupplementInsuranceId == request.SupplementInsuranceId);
        }

        // A null or empty list skips this filter rather than matching nothing; the null check on
        // the factor's value keeps the .Value access valid.
        if (request.SupplementInsuranceIds?.Any() == true)
        {
            filteredQuery = filteredQuery.Where(x => x.Factor.SupplementInsuranceId != null &&
                                       request.SupplementInsuranceIds.Contains(x.Factor
                                           .SupplementInsuranceId.Value));
        }

        if (request.InsuranceIds?.Any() == true)
        {
            filteredQuery = filteredQuery.Where(x => x.Factor.InsuranceId != null &&
                                       request.InsuranceIds.Contains(x.Factor.InsuranceId.Value));
        }

        return filteredQuery;
    }

    private IQueryable<Reception> GetReceptionReportsQuery(GetReceptionReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        _centerSettingService.GetCenterSetting();
        // AsSplitQuery loads the collection includes, such as payments, done services and rental
        // devices, in separate SQL queries so one join does not multiply rows.
        var query = _context.Receptions.Include(x => x.Patient.User).Include(x => x.Patient.CustomPatientIds)
            .Include(x => x.Doctor.User)
            .Include(x => x.Creator)
            .Include(x => x.Patient.Insurance).Include(x => x.Insurance).Include(x => x.SupplementaryInsurance)
            .Include(x => x.ReceptionPayments).ThenInclude(x => x.Bank).Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail).Include(x => x.Room)
            .Include(x => x.Assistant).Include(x => x.SupplementaryInsuranceContract).Include(x => x.Department)
            .Include(x => x.RentalDevices).AsSplitQuery().AsNoTracking().FilterCenter(centerInfo);
        query = GetReceptionReportsQuery(query, request);
        return query;
    }
}
