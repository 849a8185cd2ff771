/*
 * Validates treatment-period requests against the current center's data, deletes one scheduled
 * treatment time with its dependent rows, lists enum values for dropdowns, and builds a paged
 * report of treatment periods. Each database-facing method first asks _centerService.GetCenterId
 * for the caller's center and narrows queries with FilterCenter or with ClinicId/OfficeId
 * comparisons. The validation helpers throw BadRequestException at the first failing check, so
 * callers need to run them before making any changes. Deletion marks body-organ rows, then service
 * rows, then the time itself, and commits them in one SaveChangesAsync.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.TreatmentPeriod;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class TreatmentPeriodService : ITreatmentPeriodService, IScopedDependency
{
    /// <summary>
    /// Loads the reserve time by id within the current center, together with its receptions and its
    /// service/body-organ graph, so the child rows can be removed explicitly below.
    /// </summary>
    public async Task DeleteTreatmentPeriodTimeAsync(int id)
    {
        BaseCenterDto baseCenter = _centerService.GetCenterId();
        DoctorReserveTime? treatmentPeriodTime = await _context.DoctorReserveTimes
            .FilterCenter(baseCenter)
            .Include(x => x.Receptions)
            .Include(x => x.TreatmentPeriodTimeServices)
            .ThenInclude(x => x.TreatmentServiceBodyOrgans)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (treatmentPeriodTime == null)
            throw new BadRequestException("اطلاعات طول درمان یافت نشد");

        // A time that has any reception is refused before any Remove call, so nothing has been
        // marked for deletion when this throws.
        if (treatmentPeriodTime.Receptions.Any())
            throw new BadRequestException("زمانبندی هایی که برای آن ها پذیرش ثبت شده است قابل حذف نمی باشند");

        // Rows are marked grandchildren first and the parent last, and all three removals are
        // saved together by the single SaveChangesAsync.
        _context.TreatmentServiceBodyOrgans.RemoveRange(treatmentPeriodTime.TreatmentPeriodTimeServices
            .SelectMany(x => x.TreatmentServiceBodyOrgans));
        _context.TreatmentPeriodTimeServices.RemoveRange(treatmentPeriodTime.TreatmentPeriodTimeServices);
        _context.DoctorReserveTimes.Remove(treatmentPeriodTime);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Produces one Id/Title pair for every TreatmentGrade value, with Id holding the enum's
    /// integer value and Title its display name.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetGrades()
    {
        return Enum.GetValues(typeof(TreatmentGrade)).Cast<int>()
            .Select(p => new SelectListResponseDto
            {
                Id = p,
                Title = ((TreatmentGrade)p).GetDisplayName()
            }).ToList();
    }

    /// <summary>
    /// Same shape as GetGrades, built from OcclusionType.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetOcclusionTypes()
    {
        return Enum.GetValues(typeof(OcclusionType)).Cast<int>()
            .Select(p => new SelectListResponseDto
            {
                Id = p,
                Title = ((OcclusionType)p).GetDisplayName()
            }).ToList();
    }

    /// <summary>
    /// Checks each requested time in list order and stops at the first invalid one; most checks
    /// query the database, so the cost grows with the number of times, services and body organs.
    /// </summary>
    private async Task ValidateTreatmentPeriodTime(
        List<TreatmentPeriodTimesDto> treatmentPeriodTimes)
    {
        var centerInfo = _centerService.GetCenterId();

        foreach (var item in treatmentPeriodTimes)
        {
            // Earlier dates are always rejected; for today only a time of day already passed
            // fails, e.g. at 10:30 a 10:00 slot is refused and an 11:00 slot is accepted.
            if (item.Date.Date < DateTime.Today)
                throw new BadRequestException("برای تاریخ های گذشته امکان ثبت نوبت وجود ندارد");

            if (item.Date.Date == DateTime.Today && item.Time < DateTime.Now.TimeOfDay)
                throw new BadRequestException("برای زمان های گذشته امکان ثبت نوبت وجود ندارد");

            // When a doctor is given, the shift range must belong to a department of the current
            // clinic and office and list that doctor among its persons; a null DoctorId skips this
            // check.
            if (item.DoctorId != null &&
                !await _context.CenterDoctorShiftRanges
                    .Where(x => x.CenterDoctorShift.Department.ClinicId == centerInfo.ClinicId &&
                                x.CenterDoctorShift.Department.OfficeId == centerInfo.OfficeId)
                    .AnyAsync(x => x.Persons.Any(p => p.DoctorId == item.DoctorId) && x.Id == item.CenterDoctorShiftRangeId))
            {
                throw new BadRequestException("کد شیفت پزشک صحیح نمی باشد");
            }

            // The same rule as for doctors, applied to the assistant and the assistant shift
            // range.
            if (item.AssistantId != null &&
                !await _context.CenterAssistantShiftRanges
                    .Where(x => x.CenterAssistantShift.Department.ClinicId == centerInfo.ClinicId &&
                                x.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId)
                    .AnyAsync(x => x.Persons.Any(p => p.AssistantId == item.AssistantId) && x.Id == item.CenterAssistantShiftRangeId))
            {
                throw new BadRequestException("کد شیفت پرستار صحیح نمی باشد");
            }

            if (item.TreatmentPeriodTimeServices?.Any() == true)
            {
                foreach (var service in item.TreatmentPeriodTimeServices)
                {
                    // Each service detail id must exist among the current center's service
                    // details.
                    if (!await _context.CenterServiceDetails.FilterCenter(centerInfo)
                            .AnyAsync(x => x.Id == service.CenterServiceDetailId))
                    {
                        throw new BadRequestException("کد خدمت مرکز صحیح نمی باشد");
                    }

                    if (service.TreatmentServiceBodyOrgans?.Any() == true)
                    {
                        foreach (var bodyOrg in service.TreatmentServiceBodyOrgans)
                        {
                            // AllAsync with != is true only when no body organ has that id, so an
                            // unknown id throws.
                            if (await _context.BodyOrgans.AllAsync(x => x.Id != bodyOrg.BodyOrganId))
                            {
                                throw new BadRequestException("کد عضو وارد شده صحیح نمی باشد");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Contract and patient ids must always exist; reason for reference and disease are checked
    /// only when a value is supplied.
    /// </summary>
    private async Task ValidateTreatmentPeriod(AddTreatmentPeriodDto request)
    {
        if (await _context.InsuranceContracts
                .AllAsync(x => x.Id != request.InsuranceContractId))
        {
            throw new BadRequestException("کد قراداد صحیح نمی باشد");
        }

        if (request.ReasonForReferenceId != null && await _context.ReasonForReferences
                .AllAsync(x => x.Id != request.ReasonForReferenceId))
        {
            throw new BadRequestException("کد علت مراجعه صحیح نمی باشد");
        }

        if (request.DiseaseId != null && await _context.Diseases
                .AllAsync(x => x.Id != request.DiseaseId))
        {
            throw new BadRequestException("کد بیماری صحیح نمی باشد");
        }

        if (await _context.Patients
                .AllAsync(x => x.Id != request.PatientId))
        {
            throw new BadRequestException("کد بیمار صحیح نمی باشد");
        }
    }

    /// <summary>
    /// Wraps the single id in a list and delegates to the overload that deletes a list of temporary
    /// times.
    /// </summary>
    public async Task DeleteTreatmentPeriodTempTimesAsync(
        DeleteTreatmentTempTimeDto deleteTreatmentTempTimeDto)
    {
        await DeleteTreatmentPeriodTempTimesAsync(new List<int> { deleteTreatmentTempTimeDto.TreatmentTempTimeId });
    }

    /// <summary>
    /// Builds the query without running it; ToPagedListAsync executes it for the requested page and
    /// size.
    /// </summary>
    public Task<PagedList<GetTreatmentReportResponse>> GetReportAsync(GetTreatmentReportParameters parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));

        var centerInfo = _centerService.GetCenterId();

        var query = _context.TreatmentPeriods.FilterCenter(centerInfo)
            .Include(x => x.Patient)
            .Include(x => x.TreatmentPeriodTimes)
            .ThenInclude(x => x.TreatmentPeriodTimeServices)
            .Include(x => x.Logs)
            .ThenInclude(x => x.User)
            .OrderByDescending(x => x.CreateDate).AsQueryable();

        // From and UpTo compare date parts only, so each bound includes its whole day.
        if (parameters.From != null)
        {
            query = query.Where(x => x.CreateDate.Date >= parameters.From.Value.Date);
        }

        if (parameters.UpTo != null)
        {
            query = query.Where(x => x.CreateDate.Date <= parameters.UpTo.Value.Date);
        }

        if (parameters.PatientId != null)
        {
            query = query.Where(x => x.PatientId == parameters.PatientId);
        }

        // Delivered counts times with at least one reception; overdue counts times dated on or
        // before now with none. Example: five times, two received, two past unreceived and one
        // future unreceived give 5, 2 and 2.
        return query.Select(x => new GetTreatmentReportResponse
        {
            TreatmentPeriodId = x.Id,
            PatientName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
            CreateDate = x.CreateDate,
            NumberOfTreatmentTimes = x.TreatmentPeriodTimes.Count,
            NumberOfDeliveredTimes =
                x.TreatmentPeriodTimes.Count(c => c.Receptions.Any()),
            NumberOfOverdueTimes = x.TreatmentPeriodTimes
                .Count(c => c.Date.Date <= DateTime.Now && !c.Receptions.Any()),
            TreatmentPeriodTitle = x.Title,
            Logs = x.Logs.Select(l => new TreatmentReportLogResponse
            {
                CreateDate = l.CreateDate,
                Creator = l.User.FirstName + " " + l.User.LastName,
                Id = l.Id,
                Text = l.Text
            })
        }).AsQueryable().ToPagedListAsync(parameters.PageNumber, parameters.PageSize);
    }
}
