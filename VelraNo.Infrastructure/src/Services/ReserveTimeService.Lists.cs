/*
 * Reads and updates the doctor reserve times: it confirms one, changes its comment, and builds the
 * lists for a patient, for a set of filters and for a doctor's date range, plus the services and
 * doctors a booking picks from. Each list is built as an IQueryable and run once with ToListAsync,
 * so its filters, ordering and name joins become part of the database query. Confirmation and
 * comment editing load a reserve time only inside the current center. The two patient lists share
 * ToPatientReserveTimes for their order and shape.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.ReserveTimes;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The contract's lists, confirmation and comment of doctor reserve times, which no other piece holds.
/// </summary>
public partial class ReserveTimeService
{
    public async Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(dto));
        // The lookup is limited by FilterCenter to the current center, so an id from another
        // center gets the same "not found" error as an id that does not exist.
        var model = await _context.DoctorReserveTimes.FilterCenter(_centerService.GetCenterId())
                        .FirstOrDefaultAsync(x => x.Id == dto.Id)
                    ?? throw new BadRequestException("اطلاعات نوبت یافت نشد");
        // A second confirmation is refused; IsConfirmed being null or false both count as not yet
        // confirmed.
        if (model.IsConfirmed is true)
            throw new BadRequestException("این نوبت قبلا تایید شده است");

        // Only the flag changes; the entity is tracked, so SaveChangesAsync writes just this
        // change.
        model.IsConfirmed = true;
        await _context.SaveChangesAsync();
    }

    public async Task UpdateReserveTimeCommentAsync(UpdateReserveTimeCommentDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // This is the same center-limited lookup as in confirmation, but the confirmed state is
        // not checked, so the comment of a confirmed reserve time can still change.
        var model = await _context.DoctorReserveTimes.FilterCenter(_centerService.GetCenterId())
                        .FirstOrDefaultAsync(x => x.Id == request.Id)
                    ?? throw new BadRequestException("اطلاعات نوبت یافت نشد");
        // The request's comment replaces the stored one as it is, including an empty or null
        // value.
        model.Comment = request.Comment;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The patient's reserve times in every center, newest first.
    /// </summary>
    public async Task<IEnumerable<GetPatientReserveTimesResponse>> GetPatientReserveTimesAsync(GetPatientReserveTimesPrams parameters) =>
        await ToPatientReserveTimes(_context.DoctorReserveTimes.Where(x => x.PatientId == parameters.PatientId)).ToListAsync();

    /// <summary>
    /// The patient's reserve times in the given center, newest first.
    /// </summary>
    public async Task<IEnumerable<GetPatientReserveTimesResponse>> GetCenterPatientReserveTimesAsync(GetCenterPatientReserveTimesPrams parameters) =>
        await ToPatientReserveTimes(_context.DoctorReserveTimes.FilterCenter(parameters).Where(x => x.PatientId == parameters.PatientId)).ToListAsync();

    /// <summary>
    /// Reserve times by whichever filters are set; an unset filter selects all.
    /// </summary>
    public async Task<IEnumerable<GetFilterReserveTimesResponse>> GetFilterReserveTimesAsync(GetFilterReserveTimesPrams parameters)
    {
        // No center filter is applied here. Each set parameter adds one Where, so with none set
        // the query returns every reserve time.
        var query = _context.DoctorReserveTimes.AsQueryable();
        if (parameters.PatientId != null) query = query.Where(x => x.PatientId == parameters.PatientId);
        if (parameters.DoctorId != null) query = query.Where(x => x.DoctorId == parameters.DoctorId);
        if (parameters.AssistantId != null) query = query.Where(x => x.AssistantId == parameters.AssistantId);
        if (parameters.ClinicId != null) query = query.Where(x => x.ClinicId == parameters.ClinicId);
        if (parameters.OfficeId != null) query = query.Where(x => x.OfficeId == parameters.OfficeId);
        // Only the calendar days are compared, so a Date parameter that carries a time still
        // matches every reserve time on that day.
        if (parameters.Date != null) query = query.Where(x => x.Date.Date == parameters.Date.Value.Date);

        // The newest day comes first, and the latest time within each day. When PatientId is null
        // the name and mobile are taken from the guest fields.
        return await query.OrderByDescending(x => x.Date).ThenByDescending(x => x.Time)
            .Select(x => new GetFilterReserveTimesResponse
            {
                Id = x.Id, Date = x.Date, Time = x.Time, ClinicId = x.ClinicId, OfficeId = x.OfficeId,
                DoctorId = x.DoctorId, DoctorFullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                AssistantId = x.AssistantId, AssistantFullName = x.Assistant.FirstName + " " + x.Assistant.LastName,
                ServiceDetailId = x.ServiceDetailId, ServiceTitle = x.ServiceDetail.Title,
                Comment = x.Comment, IsConfirmed = x.IsConfirmed,
                PatientId = x.PatientId,
                PatientFullName = x.PatientId != null ? x.Patient.User.FirstName + " " + x.Patient.User.LastName : x.GuestFirstName + " " + x.GuestLastName,
                PatientMobile = x.PatientId != null ? x.Patient.User.Mobile : x.GuestMobile
            }).ToListAsync();
    }

    /// <summary>
    /// The doctor's booked times from From to UpTo (whole days) in the given center.
    /// </summary>
    public async Task<List<CreateDoctorQueueResponse>> GetDoctorReserveTimeRangeAsync(GetDoctorReserveTimeRangeParams getDoctorReserveTimeParams)
    {
        var request = getDoctorReserveTimeParams;
        // From and UpTo are compared by day and both are inclusive: From on the 3rd and UpTo on
        // the 5th returns the 3rd, 4th and 5th. A null Time becomes TimeSpan.Zero and a null
        // AmountOfTime becomes 0, and both the patient fields and the guest fields are returned.
        return await _context.DoctorReserveTimes.FilterCenter(request)
            .Where(x => x.DoctorId == request.DoctorId && x.Date.Date >= request.From.Date && x.Date.Date <= request.UpTo.Date)
            .OrderBy(x => x.Date).ThenBy(x => x.Time)
            .Select(x => new CreateDoctorQueueResponse
            {
                Id = x.Id, DoctorId = request.DoctorId, Time = x.Time ?? TimeSpan.Zero, QueueDate = x.Date, ReserveDate = x.Date,
                ClinicId = x.ClinicId, OfficeId = x.OfficeId, CenterDoctorShiftRangeId = x.CenterDoctorShiftRangeId,
                VisitTime = x.AmountOfTime ?? 0, PatientId = x.PatientId,
                PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                PatientMobile = x.Patient.User.Mobile, PatientNationalCode = x.Patient.User.NationalCode,
                GuestFirstName = x.GuestFirstName, GuestLastName = x.GuestLastName, GuestMobile = x.GuestMobile
            }).ToListAsync();
    }

    /// <summary>
    /// The center's services by name and department (through the department's service groups); DoctorServices
    /// keeps those a doctor of the center delivers, CenterServices those no doctor does.
    /// </summary>
    public async Task<List<GetServicesForReserveTimeDto>> GetServicesForReserveTimeAsync(GetServicesForReserveTimeParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        // doctorServiceIds stays an unexecuted query. It becomes a subquery both in the filter
        // below and in DeliveryByDoctor.
        var doctorServiceIds = _context.DoctorCenterServices.FilterCenter(centerInfo).Select(x => x.ServiceDetailId);
        var query = _context.CenterServiceDetails.FilterCenter(centerInfo);
        if (!string.IsNullOrWhiteSpace(request.ServiceName))
            query = query.Where(x => x.ServiceDetail.Title.Contains(request.ServiceName));
        // A service belongs to the department when its service group is one of the department's
        // DepartmentServiceDetailGroups.
        if (request.DepartmentId != null)
            query = query.Where(x => _context.DepartmentServiceDetailGroups
                .Any(g => g.DepartmentId == request.DepartmentId && g.ServiceDetailGroupId == x.ServiceDetail.GroupId));
        // When the two flags are equal (both true or both false), no filter applies and all
        // services are kept. DoctorServices true with CenterServices false keeps only the ids in
        // doctorServiceIds. The reverse keeps only the ids not in it.
        if (request.DoctorServices != request.CenterServices)
            query = query.Where(x => doctorServiceIds.Contains(x.ServiceDetailId) == request.DoctorServices);

        // Name and Title both carry the service title, and IsActive is the inverse of the row's
        // IsDelete.
        return await query.OrderBy(x => x.ServiceDetail.Title)
            .Select(x => new GetServicesForReserveTimeDto
            {
                Id = x.Id, Name = x.ServiceDetail.Title, Title = x.ServiceDetail.Title, Price = x.ServiceCost, IsActive = !x.IsDelete,
                DeliveryByDoctor = doctorServiceIds.Contains(x.ServiceDetailId)
            }).ToListAsync();
    }

    /// <summary>
    /// The doctors of the current center (of the department when given) who can take reserve times.
    /// </summary>
    public async Task<List<GetDoctorsForReserveTimeDto>> GetDoctorsAsync(GetDoctorsForReserveTimeParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        // The department must match both the ClinicId and the OfficeId of the current center.
        var query = _context.DoctorDepartments.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);
        if (request.DepartmentId != null)
            query = query.Where(x => x.DepartmentId == request.DepartmentId);

        // Distinct over id and name lists a doctor once even when they belong to several matching
        // departments.
        return await query.Select(x => new GetDoctorsForReserveTimeDto
            {
                Id = x.DoctorId, FullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName
            }).Distinct().ToListAsync();
    }

    /// <summary>
    /// No center filter is applied here; the callers add one before passing in the query if they
    /// need it.
    /// </summary>
    private static IQueryable<GetPatientReserveTimesResponse> ToPatientReserveTimes(IQueryable<DoctorReserveTime> query) =>
        query.OrderByDescending(x => x.Date).ThenByDescending(x => x.Time)
            .Select(x => new GetPatientReserveTimesResponse
            {
                Id = x.Id, Date = x.Date, Time = x.Time, ClinicId = x.ClinicId, OfficeId = x.OfficeId,
                DoctorId = x.DoctorId, DoctorFullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                AssistantId = x.AssistantId, AssistantFullName = x.Assistant.FirstName + " " + x.Assistant.LastName,
                ServiceDetailId = x.ServiceDetailId, ServiceTitle = x.ServiceDetail.Title,
                Comment = x.Comment, IsConfirmed = x.IsConfirmed
            });
}
