using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.ReserveTimes;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService
{
    /// <summary>
    /// Marks one doctor booking of the current center as confirmed; a booking confirmed before is
    /// refused.
    /// </summary>
    public async Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(ConfirmReserveTimeDto));

        var reserve = await _context.DoctorReserveTimes.FilterCenter(_centerService.GetCenterId())
                          .FirstOrDefaultAsync(x => x.Id == dto.Id)
                      ?? throw new BadRequestException("اطلاعات نوبت یافت نشد");
        if (reserve.IsConfirmed == true)
            throw new BadRequestException("این نوبت قبلا تایید شده است");

        reserve.IsConfirmed = true;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Replaces the comment of one booking of the current center.
    /// </summary>
    public async Task UpdateReserveTimeCommentAsync(UpdateReserveTimeCommentDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var reserve = await _context.DoctorReserveTimes.FilterCenter(_centerService.GetCenterId())
                          .FirstOrDefaultAsync(x => x.Id == request.Id)
                      ?? throw new BadRequestException("اطلاعات نوبت یافت نشد");
        reserve.Comment = request.Comment;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Doctor bookings of one patient in the current center, latest first.
    /// </summary>
    public Task<IEnumerable<GetPatientReserveTimesResponse>> GetPatientReserveTimesAsync(
        GetPatientReserveTimesPrams parameters) =>
        GetPatientReserveTimesAsync(parameters.PatientId, _centerService.GetCenterId());

    /// <summary>
    /// Doctor bookings of one patient in the center the request names, latest first.
    /// </summary>
    public Task<IEnumerable<GetPatientReserveTimesResponse>> GetCenterPatientReserveTimesAsync(
        GetCenterPatientReserveTimesPrams parameters) =>
        GetPatientReserveTimesAsync(parameters.PatientId, parameters);

    /// <summary>
    /// Bookings of one doctor from <c>From</c> through <c>UpTo</c> (whole days) in the center the
    /// request names, or the current center when it names none, in date and time order.
    /// </summary>
    public async Task<List<CreateDoctorQueueResponse>> GetDoctorReserveTimeRangeAsync(
        GetDoctorReserveTimeRangeParams getDoctorReserveTimeParams)
    {
        Ensure.ArgumentNotNull(getDoctorReserveTimeParams, nameof(getDoctorReserveTimeParams));
        BaseCenterDto centerInfo = getDoctorReserveTimeParams.HasValue
            ? getDoctorReserveTimeParams
            : _centerService.GetCenterId();

        var queues = await _context.DoctorReserveTimes.FilterCenter(centerInfo)
            .Include(x => x.Receptions)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Where(x => x.DoctorId == getDoctorReserveTimeParams.DoctorId &&
                        x.Date.Date >= getDoctorReserveTimeParams.From.Date &&
                        x.Date.Date <= getDoctorReserveTimeParams.UpTo.Date)
            .OrderBy(x => x.Date).ThenBy(x => x.Time)
            .AsNoTracking()
            .ToListAsync();

        return queues.Select(queue => new CreateDoctorQueueResponse
        {
            Id = queue.Id,
            QueueId = queue.Id,
            DoctorId = getDoctorReserveTimeParams.DoctorId,
            Time = queue.Time.GetValueOrDefault(),
            QueueDate = queue.Date,
            CenterDoctorShiftRangeId = queue.CenterDoctorShiftRangeId,
            PatientId = queue.PatientId,
            PatientFullName = queue.Patient?.User?.FirstName + " " + queue.Patient?.User?.LastName,
            PatientMobile = queue.Patient?.SmsPhone,
            PatientNationalCode = queue.Patient?.User?.NationalCode,
            GuestFirstName = queue.GuestFirstName,
            GuestLastName = queue.GuestLastName,
            GuestMobile = queue.GuestMobile,
            GuestNationalCode = queue.GuestNationalCode,
            IsSmsSend = queue.SendSms ?? false,
            HaveReception = queue.Receptions.Any(),
            IsVisited = queue.Receptions.Any(x => x.IsVisited),
            IsConfirmed = queue.IsConfirmed,
            TreatmentPeriodId = queue.TreatmentPeriodId,
            Comment = queue.Comment
        }).ToList();
    }

    /// <summary>
    /// Doctors that stand on a shift range of the current center, once each, optionally limited to
    /// one department.
    /// </summary>
    public async Task<List<GetDoctorsForReserveTimeDto>> GetDoctorsAsync(GetDoctorsForReserveTimeParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        var query = _context.CenterDoctorShiftRangePersons
            .Where(x => x.CenterDoctorShiftRange.CenterDoctorShift.Department.ClinicId == centerInfo.ClinicId &&
                        x.CenterDoctorShiftRange.CenterDoctorShift.Department.OfficeId == centerInfo.OfficeId &&
                        !x.IsDelete);

        if (request?.DepartmentId != null)
            query = query.Where(x => x.CenterDoctorShiftRange.CenterDoctorShift.DepartmentId == request.DepartmentId);

        return await query
            .Select(x => new GetDoctorsForReserveTimeDto
            {
                Id = x.DoctorId,
                FullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName
            }).Distinct().ToListAsync();
    }

    /// <summary>
    /// Bookings narrowed by whichever of patient, doctor, assistant, clinic, office and day the
    /// request gives, in date and time order.
    /// </summary>
    public async Task<IEnumerable<GetFilterReserveTimesResponse>> GetFilterReserveTimesAsync(
        GetFilterReserveTimesPrams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));
        var query = _context.DoctorReserveTimes.AsNoTracking();
        if (parameters.PatientId != null)
            query = query.Where(x => x.PatientId == parameters.PatientId);
        if (parameters.DoctorId != null)
            query = query.Where(x => x.DoctorId == parameters.DoctorId);
        if (parameters.AssistantId != null)
            query = query.Where(x => x.AssistantId == parameters.AssistantId);
        if (parameters.ClinicId != null)
            query = query.Where(x => x.ClinicId == parameters.ClinicId);
        if (parameters.OfficeId != null)
            query = query.Where(x => x.OfficeId == parameters.OfficeId);
        if (parameters.Date != null)
            query = query.Where(x => x.Date.Date == parameters.Date.Value.Date);

        return await query.OrderBy(x => x.Date).ThenBy(x => x.Time)
            .Select(x => new GetFilterReserveTimesResponse
            {
                Id = x.Id,
                PatientId = x.PatientId,
                PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                DoctorId = x.DoctorId,
                DoctorName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                AssistantId = x.AssistantId,
                AssistantName = x.Assistant.FirstName + " " + x.Assistant.LastName,
                Date = x.Date,
                Time = x.Time,
                Comment = x.Comment,
                IsConfirmed = x.IsConfirmed,
                ClinicId = x.ClinicId,
                OfficeId = x.OfficeId
            }).ToListAsync();
    }

    /// <summary>
    /// Services that can be booked: those the center's doctors deliver and, when asked for, those
    /// the center's service shift ranges offer (with their device); filtered by name and department.
    /// </summary>
    public async Task<List<GetServicesForReserveTimeDto>> GetServicesForReserveTimeAsync(
        GetServicesForReserveTimeParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        var result = new List<GetServicesForReserveTimeDto>();

        if (request.DoctorServices)
        {
            var doctorServices = _context.DoctorCenterServices.FilterCenter(centerInfo);
            if (!string.IsNullOrWhiteSpace(request.ServiceName))
                doctorServices = doctorServices.Where(x => x.ServiceDetail.Title.Contains(request.ServiceName));
            if (request.DepartmentId != null)
                doctorServices = doctorServices.Where(x =>
                    x.Doctor.DoctorDepartments.Any(d => d.DepartmentId == request.DepartmentId));

            result.AddRange(await doctorServices
                .Select(x => new GetServicesForReserveTimeDto
                {
                    Id = x.ServiceDetailId,
                    Name = x.ServiceDetail.Title,
                    DeliveryByDoctor = true
                }).Distinct().ToListAsync());
        }

        if (request.CenterServices)
        {
            var centerServices = _context.CenterServiceShiftRangeServices
                .Where(x => x.CenterServiceShiftRange.CenterServiceShift.Department.ClinicId == centerInfo.ClinicId &&
                            x.CenterServiceShiftRange.CenterServiceShift.Department.OfficeId == centerInfo.OfficeId);
            if (!string.IsNullOrWhiteSpace(request.ServiceName))
                centerServices = centerServices.Where(x => x.ServiceDetail.Title.Contains(request.ServiceName));
            if (request.DepartmentId != null)
                centerServices = centerServices.Where(x =>
                    x.CenterServiceShiftRange.CenterServiceShift.DepartmentId == request.DepartmentId);

            var services = await centerServices
                .Select(x => new
                {
                    x.ServiceDetailId,
                    x.ServiceDetail.Title,
                    x.ServiceDeviceId,
                    DeviceName = x.ServiceDevice.Name
                }).Distinct().ToListAsync();

            result.AddRange(services.Select(x => new GetServicesForReserveTimeDto
            {
                Id = x.ServiceDetailId,
                Name = x.Title,
                DeliveryByDoctor = false,
                Device = x.ServiceDeviceId == null ? null : new DeviceDto { Id = x.ServiceDeviceId.Value, Name = x.DeviceName }
            }));
        }

        return result;
    }

    private async Task<IEnumerable<GetPatientReserveTimesResponse>> GetPatientReserveTimesAsync(int patientId,
        BaseCenterDto centerInfo)
    {
        return await _context.DoctorReserveTimes.FilterCenter(centerInfo)
            .Where(x => x.PatientId == patientId && x.DoctorId != null)
            .OrderByDescending(x => x.Date).ThenByDescending(x => x.Time)
            .Select(x => new GetPatientReserveTimesResponse
            {
                Id = x.Id,
                PatientId = x.PatientId,
                DoctorId = x.DoctorId,
                AmountOfTime = x.AmountOfTime,
                Date = x.Date,
                Time = x.Time,
                SendSms = x.SendSms,
                Comment = x.Comment,
                Reception = x.Reception,
                Visited = x.Visited,
                ClinicId = x.ClinicId,
                OfficeId = x.OfficeId,
                IsConfirmed = x.IsConfirmed,
                DoctorName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                Center = x.ClinicId != null ? x.Clinic.Name : x.Office.Title
            }).AsNoTracking().ToListAsync();
    }
}
