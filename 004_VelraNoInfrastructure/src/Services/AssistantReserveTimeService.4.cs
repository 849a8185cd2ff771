using DNTCommon.Web.Core;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Requests.Treatment;
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;
using VelraNo.Application.DTOs.Responses.DoctorReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.ConstModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
    /// <summary>
    /// Deletes an assistant-booked appointment, or its whole group, after checking that it has no
    /// admission and no treatment plan behind it. The log, the cancellation text and the reminder
    /// cancellation all run after the delete is saved, so a failure in any of them does not undo
    /// the delete.
    /// </summary>
    public async Task DeleteDoctorReserveTimeAsync(int id)
    {
        // The patient, user and assistant are loaded here because the log and the text read them
        // after the row has been removed. Requiring an AssistantId limits this method to
        // appointments booked by an assistant.
        DoctorReserveTime? queue = await _velraNoContext.DoctorReserveTimes
            .Include(x => x.Receptions)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Assistant)
            .Include(x => x.Clinic)
            .Include(x => x.Office)
            .FirstOrDefaultAsync(x => x.Id == id && x.AssistantId != null);
        if (queue == null)
            throw new BadRequestException("اطلاعات نوبت یافت نشد");

        // An appointment that has led to an admission must stay in place.
        if (queue.Receptions.Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        // Appointments created from a treatment plan are owned by that plan and can only be
        // changed there.
        if (queue.TreatmentPeriodId != null)
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // A grouped appointment is deleted together with every appointment that shares its
        // GroupId, and this appointment is one of them.
        if (queue.GroupId != null)
        {
            var list = await _velraNoContext.DoctorReserveTimes.Where(x => x.GroupId == queue.GroupId).ToListAsync();
            _velraNoContext.DoctorReserveTimes.RemoveRange(list);
        }
        else
            _velraNoContext.DoctorReserveTimes.Remove(queue);

        // A single save, so a group is removed all at once or not at all.
        await _velraNoContext.SaveChangesAsync();

        // The in-memory entity still holds its loaded values after removal, so the log can
        // describe the deleted appointment.
        await _logService.AddLogsAsync(new AddLogDto()
        {
            Description = $" دستیار {queue?.Assistant?.FirstName} {queue.Assistant?.LastName} \r\n, نوبت : {queue.Patient?.User?.FirstName} {queue.Patient?.User?.LastName}-{queue.Date.ToJalaliDate()}:{queue.Time.To24Time()}",
            ObjectCreationDate = queue.Date,
            LogType = PrilalorLogType.DeleteAssistantReserveTime,
            PatientId = queue.PatientId,
            AssistantId = queue.AssistantId
        });
        var center = await GetCenterSettingAsync();
        if (center.SendSmsCancelQueue)
        {
            var centerName = center.GetCenterName();
            // No text is sent when the patient has no SMS number.
            if (!string.IsNullOrEmpty(queue?.Patient?.SmsPhone))
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = center.ClinicId,
                    OfficeId = center.OfficeId,
                    Mobile = queue.Patient.SmsPhone,
                    PatternType = SmsPatternType.CancelQueue,
                    PatternValues = [queue.Date.ToJalaliDate(), centerName]
                });
            }
        }
        if (queue.ReminderSmsId != null)
        {
            // A failure to cancel the scheduled reminder is swallowed, because the appointment is
            // already gone and the delete should not be reported as failed.
            try
            {
                await _smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId.Value);
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Builds the day view for one assistant over the interval derived from the request date and
    /// period type. Booked slots are merged into each shift day and free slots are added after
    /// them.
    /// </summary>
    public async Task<GetAssistantReserveTimeResponse> GetAssistantReserveTimeAsync(GetAssistantReserveTimeParams request)
    {
        #region Get And Calculate Days

        var response = new GetAssistantReserveTimeResponse();

        var (startDate, endDate) = request.Date.ToDateInterval(request.PeriodType);


        var dayTimeRanges = await _velraNoContext.CenterAssistantShiftRanges
            .Where(x => x.AssistantId == request.AssistantId.ToInt())
            .Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date)
            .GroupBy(x => x.Date.Date)
            .ToListAsync();

        var days = new List<AssistantReserveTimeDay>();
        foreach (var workday in dayTimeRanges)
        {
            var day = new AssistantReserveTimeDay();
            if (workday.Key.To24Time().ToTimeSpan() >= workday.Key.To24Time().ToTimeSpan())
                day.ReserveTimeCount = (int)workday.Key.To24Time().ToTimeSpan().Subtract(workday.Key.To24Time().ToTimeSpan()).TotalMinutes / request.ReserveTime;

            days.Add(day);
        }

        #endregion

        #region Get Assistant Reserve Time Details
        // Each optional filter applies only when its value is greater than zero. Only appointments
        // that have an assistant are included.
        var reservesQuery =
        _velraNoContext.DoctorReserveTimes
        .Include(x => x.Patient)
        .ThenInclude(x => x.User)

        .Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date)
        .WhereIf(request?.ClinicId > 0, x => x.ClinicId == request.ClinicId)
        .WhereIf(request?.OfficeId > 0, x => x.OfficeId == request.OfficeId)
        .WhereIf(request?.PatientId > 0, x => x.PatientId == request.PatientId)
        .WhereIf(request?.UserId > 0, x => x.Patient.UserId == request.UserId)
        .WhereIf(request?.AssistantId > 0, x => x.AssistantId == request.AssistantId)
        .Where(x => x.Assistant != null);

        // The Type filter and the paging run in the database across the whole interval, so a
        // single page can span several days.
        var queues = await reservesQuery
            .Select(x => new GetAssistantReserveTimeDetailResponse
            {
                Id = x.Id,
                AssistantId = x.AssistantId,
                Date = x.Date,
                Day = x.Day,
                QueueNumber = x.QueueNumber,
                ClinicId = x.ClinicId,
                CreationTime = x.CreationTime,
                Hour = x.Hour,
                IsRead = x.IsRead,
                Minute = x.Minute,
                OfficeId = x.OfficeId,
                Read = x.Read,
                ReceptionId = x.ReceptionId,
                RequestSource = x.RequestSource,
                Status = x.Status,
                PatientId = x.PatientId,
                TreatmentName = x.teatmentName ?? x.TreatmentName,
                Description = x.Description,
                QueueSmsId = x.QueueSmsId,
                ReceptionDate = x.ReceptionDate,
                ReceptionTime = x.ReceptionTime,
                SmsSendTime = x.SmsSendTime,
                Patient = new GetAssistantReserveTimeDetailResponse.IdNameDto
                {
                    FirstName = x.Patient.User.FirstName,
                    MobileNumber = x.Patient.User.MobileNumber,
                    LastName = x.Patient.User.LastName

                },
                HasReminderSms = true,
                Clinic = new GetAssistantReserveTimeDetailResponse.IdNameDto
                {
                    FirstName = x.Clinic.Name
                },
                Office = new GetAssistantReserveTimeDetailResponse.IdNameDto
                {
                    FirstName = x.Office.Name
                },
                Time = x.Hour + ":" + x.Minute,
                Type = x.Type,
                ReserveTimeAvailable = x.Status == DoctorReserveTimeStatus.Waiting,
            })
            .WhereIf(request.Type is not null,
                x => x.Type == request.Type)
            .Paginate(request.Limit, request.Offset)
            .AsNoTracking()
            .ToListAsync();
        #endregion
        #region Filter By Diseases

        // The titles of the critical-illness file types are used as the disease list for the name
        // masking below.
        var filteredPatientIds = await _velraNoContext.ModuleFeatures
            .Where(x => x.ModuleFeatureType == ModuleFeatureType.DefaultCriticalIllNessFileType)
            .Select(x => x.TitleEn)
            .ToListAsync();

        var reserves = queues.Where(x => x != null);

        foreach (var r in reserves)
        {
            if (r.PatientId == null)
                continue;

            // This runs one check per appointment that has a patient.
            var isIllness = await _patientService.IsPatientHasSpecialDiseaseAsync(r.PatientId.Value, filteredPatientIds.ToArray());
            if (isIllness)
            {
                // Masking changes only the response DTO. The query was projected and not tracked,
                // so the stored patient is untouched.
                r.Patient.LastName = string.Empty;
                r.Patient.FirstName = string.Empty + " ......... ";
            }
        }
        #endregion


        #region Set Reserved Queues
        // Appointments whose date matches none of the shift days are left out of the view.
        foreach (var queue in queues)
        {
            var day = days.FirstOrDefault(x => x.DateAsFaNumber == queue.Date.ToJalaliFaNumber());
            if (day is not null)
            {
                // Only one appointment is kept per time slot on a day. The first one in query
                // order wins.
                if (day.ReserveTimes is not null && day.ReserveTimes.Any(x => x.Time == queue.Time))
                {
                    continue;
                }
                day.ReserveTimeExisted = true;

                day.ReserveTimes?.Add(queue);
            }
        }
        #endregion
        #region Sort Reserved Queues

        foreach (var day in days)
        {
            day.ReserveTimes = day.ReserveTimes?.OrderBy(x => x.Time.ToTimeSpan()).ToList();
        }
        #endregion

        #region Add Empty Queues

        var idx = 0;
        foreach (var day in days)
        {
            var emptyDay = day.ReserveTimes;
            // Days whose bookings already fill the computed slot count get no free slots.
            if (emptyDay is not null && emptyDay.Count >= day.ReserveTimeCount)
            {
                continue;
            }

            var sss = 60 / request.ReserveTime;
            for (var i = 0; i < day.ReserveTimeCount - emptyDay?.Count; i++)
            {
                var addTime = request.ReserveTime * i;
                var minute = request.ReserveTime == 30 ? 30 : addTime - sss * 60;
                var hour = request.ReserveTime == 30 ? idx : idx + 1;

                var time = new TimeSpan(hour, minute, 0);

                // Creates the list for a day that has no bookings yet.
                emptyDay ??= [];

                if (sss == idx && request.ReserveTime != 30)
                {
                    continue;
                }


                emptyDay.Add(new GetAssistantReserveTimeDetailResponse
                {
                    AssistantId = request.AssistantId.ToInt(),
                    Date = day.DateAsDate,
                    Day = day.DateAsDate.GetCurrentDay(),
                    QueueNumber = $"{Guid.NewGuid()}-empty",
                    Hour = hour.ToString(),
                    Minute = minute.ToString(),
                    Status = DoctorReserveTimeStatus.Waiting,
                    CreationTime = DateTime.Now,
                    RequestSource = QueueRequestSource.None,
                    Time = time.To24HoursString(),
                    ReserveTimeAvailable = true,
                    Patient = new GetAssistantReserveTimeDetailResponse.IdNameDto
                    {
                        FirstName = string.Empty,
                        MobileNumber = string.Empty
                    },
                    Clinic = new GetAssistantReserveTimeDetailResponse.IdNameDto
                    {
                        FirstName = string.Empty,
                        MobileNumber = string.Empty
                    },
                    Office = new GetAssistantReserveTimeDetailResponse.IdNameDto
                    {
                        FirstName = string.Empty

                    },
                    TreatmentName = string.Empty,
                    Type = QueueType.View,
                });
                idx++;
            }

            // OrderBy is stable, so entries that have a Time keep their current order and any
            // entry with a null Time moves to the end.
            emptyDay = emptyDay.OrderBy(x => x.Time == null ? 2 : 1).ToList();

            day.ReserveTimes = emptyDay;
        }
        #endregion


        response.Days = days;
        response.AssistantId = request.AssistantId;

        return response;
    }
}
