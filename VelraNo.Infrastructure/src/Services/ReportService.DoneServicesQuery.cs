/*
 * Builds a read-only, unexecuted query of done services for a report, limited to the clinic and
 * office of the current center and loaded with their reception, patient, doctor, insurance,
 * service and staff data. Each request field that is set adds one more filter, so all given
 * criteria must hold together. The caller receives the query with its ordering already set and
 * decides when to run it, page it or project it.
 */
using VelraNo.Application.DTOs.Requests.Report;
namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{

    /// <summary>
    /// Returns an IQueryable, so no database work happens here; every filter is translated to SQL
    /// only when the caller enumerates the result.
    /// </summary>
    public IQueryable<DoneService> GetDoneServicesQuery(GetReceptionDoneServicesReportParams request)
    {
        // A null request is rejected at once, before any of its fields are read.
        Ensure.ArgumentNotNull(request, nameof(request));
        // The clinic and office ids found here scope every row and are used again when matching a
        // patient custom id.
        var centerInfo = _centerService.GetCenterId();

        // AsNoTracking keeps the loaded entities out of the context's change tracker, as the
        // results are only read.
        var query = _context.Set<DoneService>()
            .AsNoTracking()
            .Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId)
            .Include(x => x.CenterServiceDetail.ServiceDetail)
            .ThenInclude(x => x.Unit)
            .Include(x => x.Reception)
            .ThenInclude(x => x.RentalDevices)
            .Include(x => x.Reception.Patient.User)
            .Include(x => x.Reception.Doctor.User)
            .Include(x => x.Reception.Doctor.Expertise)
            .Include(x => x.Reception.Creator)
            .Include(x => x.Reception.Insurance)
            .Include(x => x.CenterServiceDetail.ServiceDetail)
            .Include(x => x.Reception.SupplementaryInsurance)
            .Include(x => x.Reception.SupplementaryInsuranceContract)
            .Include(x => x.CenterServiceDetail.InsuranceContract)
            .ThenInclude(x => x.Insurance)
            .Include(x => x.Reception.Room)
            .Include(x => x.DoneServiceUsers)
            .ThenInclude(x => x.Assistant)
            .Include(x => x.DoneServiceUsers)
            .ThenInclude(x => x.Doctor.User)
            .AsQueryable();

        // The reception date range is applied only when no identifier (CustomId, PatientCustomId
        // or PatientId) is given, so a lookup by one of these ids searches all dates.
        if (request.CustomId == null &&
            request.PatientCustomId == null &&
            request.PatientId == null)
        {
            query = query.FilterByDateTime(request, x => x.Reception.ReceptionDate);
        }

        // A patient's custom id is unique only within a clinic and office, so the match also
        // checks both against the current center.
        if (request.PatientCustomId != null)
            query = query.Where(x => x.Reception.Patient.CustomPatientIds.Any(c =>
                c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId &&
                c.CustomId == request.PatientCustomId));

        // Any value other than the two date orders throws BadRequestException, so an unknown sort
        // code fails the request instead of returning unordered rows.
        query = request.OrderBy switch
        {
            OrderListType.DescendingDate => query.OrderByDescending(x => x.Reception.ReceptionDate),
            OrderListType.AscendingDate => query.OrderBy(x => x.Reception.ReceptionDate),
            _ => throw new BadRequestException("کد نوع مرتب سازی معتبر نمی باشد")
        };

        // Drugs and body organs are loaded only on request, which keeps the default query lighter.
        if (request.LoadDrugs == true)
        {
            query = query.Include(x => x.Drugs);
        }

        if (request.LoadBodyOrgans == true)
        {
            query = query.Include(x => x.BodyOrgans)
                .ThenInclude(x => x.BodyOrgan);
        }

        if (request.InsuranceContractIds is { Length: > 0 })
        {
            query = query.Where(doneService => request.InsuranceContractIds.Any(x => x == doneService.CenterServiceDetail.InsuranceContractId));
        }

        // A value of -1 in the list means receptions without a supplementary insurance contract.
        // For example, [-1, 5] becomes contractIds [5] and matches receptions whose contract id is
        // null or 5, while [3, 5] matches only contract 3 or 5 through the navigation.
        if (request.SupplementInsuranceContractIds is { Length: > 0 })
        {
            var contractIds = request.SupplementInsuranceContractIds.Where(x => x != -1).ToArray();
            if (request.SupplementInsuranceContractIds.Contains(-1))
            {
                query = query.Where(x => x.Reception.SupplemetInuranceContractId == null || contractIds.Contains(x.Reception.SupplemetInuranceContractId.Value));
            }
            else
            {
                query = query.Where(doneService => request.SupplementInsuranceContractIds.Any(x => x == doneService.Reception.SupplementaryInsuranceContract.Id));
            }
        }

        if (request.CenterServiceDetailIds?.Any() == true)
        {
            query = query.Where(x => request.CenterServiceDetailIds.Any(s => s == x.CenterServiceDetailId));
        }

        if (request.DeviceId != null)
        {
            query = query.Where(doneService => doneService.Reception.RentalDevices.Any(d => d.DeviceId == request.DeviceId));
        }

        if (request.ServiceDetailIds?.Any() == true)
        {
            query = query.Where(x => request.ServiceDetailIds.Any(s => s == x.CenterServiceDetail.ServiceDetailId));
        }

        if (request.PatientId != null)
        {
            query = query.Where(x => x.Reception.PatientId == request.PatientId);
        }

        if (request.ServiceDetailGroupId != null)
        {
            query = query.Where(x => x.CenterServiceDetail.ServiceDetail.GroupId == request.ServiceDetailGroupId);
        }

        // IsDelete filters by the reception's flag only when a value is given; when it is null,
        // both deleted and undeleted receptions are kept.
        if (request.IsDelete.HasValue)
        {
            query = query.Where(x => x.Reception.IsDelete == request.IsDelete);
        }

        if (request.ReceptionId != null)
        {
            query = query.Where(x => x.ReceptionId == request.ReceptionId);
        }

        if (request.DentalReport == true)
        {
            query = query.Where(x => x.ToothNumber != null);
        }

        // A done service matches when at least one of its staff rows names one of the requested
        // assistants; rows with no assistant id are ignored.
        if (request.AssistantIds?.Any() == true)
        {
            query = query.Where(x => x.DoneServiceUsers.Any(u => u.AssistantId != null && request.AssistantIds.Contains(u.AssistantId.Value)));
        }

        if (request.CreatorIds?.Any() == true)
        {
            query = query.Where(x => request.CreatorIds.Contains(x.Reception.CreatorId));
        }

        // Services without insurance funds are excluded before their insurance id is compared.
        if (request.InsuranceIds?.Any() == true)
        {
            query = query.Where(x => x.CenterServiceDetail.InsuranceFundsId != null && request.InsuranceIds.Contains(x.CenterServiceDetail.InsuranceFunds.InsuranceId));
        }

        if (request.SupplementInsuranceId != null)
        {
            query = query.Where(x => x.Reception.SupplementInsuranceId == request.SupplementInsuranceId);
        }

        if (request.SupplementInsuranceIds?.Any() == true)
        {
            query = query.Where(x => x.Reception.SupplementInsuranceId != null && request.SupplementInsuranceIds.Contains(x.Reception.SupplementInsuranceId.Value));
        }

        if (request.DoctorIds?.Any() == true)
        {
            query = query.Where(x => x.DoneServiceUsers.Any(u => u.DoctorId != null && request.DoctorIds.Contains(u.DoctorId.Value)));
        }

        if (request.BodyOrgans?.Any() == true)
        {
            // A done service matches when it has at least one of the requested body organs.
            query = query.Where(x => request.BodyOrgans.Any(b => x.BodyOrgans.Any(o => o.BodyOrganId == b)));
        }

        if (request.StatusId != null)
        {
            // The request value is cast to the nullable LabTestStatus enum so that it can be
            // compared with the status column.
            query = query.Where(x => x.StatusId == (LabTestStatus?)request.StatusId);
        }

        if (request.AnswerDate != null)
        {
            // Only the date part is compared, so an answer given at 10:30 matches a request for
            // that day whatever time the request holds.
            query = query.Where(x => x.AnswerDate != null && x.AnswerDate.Value.Date == request.AnswerDate.Value.Date);
        }

        // HaveResult has three states: null applies no filter, true keeps services with a numeric
        // result, and false keeps services without one.
        if (request.HaveResult != null)
        {
            if (request.HaveResult.Value)
            {
                query = query.Where(x => x.NumericResult != null);
            }
            else
            {
                query = query.Where(x => x.NumericResult == null);
            }
        }

        if (request.DepartmentIds?.Any() == true)
        {
            // Receptions without a department are excluded before their DepartmentId value is
            // compared with the list.
            query = query.Where(x => x.Reception.Department != null && request.DepartmentIds.Contains(x.Reception.DepartmentId.Value));
        }

        if (request.ReceptionCustomId != null)
        {
            query = query.Where(x => x.Reception.CustomId == request.ReceptionCustomId.Value);
        }

        return query;
    }
}
