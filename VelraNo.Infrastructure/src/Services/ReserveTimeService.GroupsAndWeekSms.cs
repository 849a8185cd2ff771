/*
 * Reads center shift dates, dissolves reservation groups, lists reservations in a date range and
 * sends a weekly schedule SMS batch, all through the shared EF Core context.
 * DeleteAllReserveTimeGroups and RunWeekScheduleSms also call the SMS service and save through the
 * context. RunWeekScheduleSms builds one CommunicationDto from the center and sender panel
 * settings and fills it with one templated message per phone number. It sends the batch and then
 * records the send time on the center setting.
 */
using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.Extensions;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Domain.Enums;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
{

    /// <summary>
    /// Shift ranges are matched on the clinic and office of the shift's department. Dates are
    /// sorted in memory after loading and duplicates are kept, so the returned list is never null
    /// even though the return type allows it.
    /// </summary>
    public async Task<List<DateTime>?> GetCenterShiftDays(BaseCenterDto requestDto, CancellationToken cancellationToken)
    {
        var dates = await _context.CenterDoctorShiftRanges
            .AsNoTracking()
            .Where(x => x.CenterDoctorShift.Department.ClinicId == requestDto.ClinicId && x.CenterDoctorShift.Department.OfficeId == requestDto.OfficeId)
            .Select(x => x.Date)
            .ToListAsync(cancellationToken);

        return dates.OrderBy(x => x).ToList();
    }

    public async Task DeleteAllReserveTimeGroups(Guid? groupId, int? patientId, CancellationToken cancellationToken)
    {
        User? user = null;
        // Without a patientId the group creator is taken from the first reservation in the group.
        // If none matches, userId is null and GetValueOrDefault queries id 0. A user who is not
        // found raises NotFoundException.
        if (patientId == null)
        {
            var userId = await _context.DoctorReserveTimes
                .Where(x => x.GroupId == groupId)
                .Select(x => x.GroupCreatorUserId)
                .FirstOrDefaultAsync(cancellationToken);

            user = await _context.Users.Include(x => x.Patients).FirstOrDefaultAsync(x => x.Id == userId.GetValueOrDefault(), cancellationToken)
                   ?? throw new NotFoundException(nameof(User));
        }

        var times = await _context.DoctorReserveTimes
            .Where(x => x.GroupId == groupId)
            .ToListAsync(cancellationToken);

        // Group fields are cleared on every reservation, but SaveChangesAsync runs only inside the
        // patientId == null branch, once per reservation.
        foreach (var time in times)
        {
            time.GroupCreatorUserId = null;
            time.GroupId = null;
            time.GroupName = null;

            if (patientId == null)
            {
                // The reservation moves to the creator's first patient, and First throws if that
                // user has no patients. Guest names are cleared before the reception SMS is sent.
                time.PatientId = user!.Patients.First().Id;
                time.Patient = user.Patients.First();
                time.GuestFirstName = null;
                time.GuestLastName = null;
                await _smsService.ReceptionSmsToPatient(new AppSmsDto(time, time.ClinicId, time.OfficeId,
                    AppUserType.Doctor));
                await _context.SaveChangesAsync(cancellationToken);
            }
        }
    }

    public async Task<List<DoctorReserveTime>> GetReserveTimesForDate(DateTime startDate, DateTime endDate,
        CancellationToken cancellationToken)
    {
        // Both date bounds are inclusive.
        return await _context.DoctorReserveTimes.Where(x => x.Date >= startDate && x.Date <= endDate)
            .ToListAsync(cancellationToken);
    }

    public async Task RunWeekScheduleSms(DateTime startDate, DateTime endDate, string? type, CancellationToken cancellationToken,int createdByUserId)
    {
        // Because && binds tighter than ||, a guest mobile alone qualifies a reservation. Rows are
        // grouped by the patient's SMS phone, or the guest mobile when there is no patient. Each
        // group keeps only its most recently created reservation: with two reservations for one
        // phone, only the later-created one is messaged. Reservations with receptions are
        // excluded, so ReceptionId is null here and the template shows "-".
        var lastPatients = await _context
            .DoctorReserveTimes.AsNoTracking()
            .Where(x => x.Date >= startDate && x.Date <= endDate && !x.Receptions.Any() &&
                        x.ReceptionType != ReceptionType.DoctorNote)
            .Include(x => x.Patient).ThenInclude(p => p.User)
            .Where(x => x.PatientId != null && x.Patient.SmsPhone != null || x.GuestMobile != null)
            .Include(x => x.Creator)
            .Include(x => x.Doctor).ThenInclude(d => d.User)
            .Include(x => x.ServiceDetail)
            .GroupBy(x => x.Patient != null ? x.Patient.SmsPhone : x.GuestMobile)
            .Select(x => new
            {
                PhoneNumber = x.Key,
                LastReserve = x.OrderByDescending(r => r.CreateDate).Select(r => new
                {
                    r.Id,
                    r.PatientId,
                    r.Time,
                    r.Date,
                    PatientName = r.Patient != null ? (r.Patient.User.FirstName + " " + r.Patient.User.LastName) :
                        r.GuestFirstName,
                    ReceptionId = r.Receptions.Select(c => (int?)c.Id).FirstOrDefault(),
                    CreatedBy = r.Creator != null ? (r.Creator.FirstName + " " + r.Creator.LastName) : "",
                    DoctorName = r.Doctor.User.FirstName + " " + r.Doctor.User.LastName,
                    DocrorServiceName = r.ServiceDetail != null ? r.ServiceDetail.Title : "",
                    r.Doctor.PageantTitle,
                    r.Doctor.ProfessionalTitle
                }).FirstOrDefault()
            }).ToArrayAsync(cancellationToken);

        // Only the first center setting is used, and its absence throws NotFoundException.
        var centerSetting = await _context.CenterSettings.FirstOrDefaultAsync(cancellationToken);
        if (centerSetting == null) throw new NotFoundException(nameof(centerSetting));

        var messageTemplate = centerSetting.SmsTextWeekSchedule;
        var currentUser =await _context.Users.Where(x=> x.Id == createdByUserId).FirstOrDefaultAsync(cancellationToken);
        // The sender panel is the one whose Id equals DefaultSmsPanel. Its credentials and line
        // are copied into the dto below.
        var senderLine = await _context.SenderPanelSettings.FirstOrDefaultAsync(x=> x.Id == centerSetting.DefaultSmsPanel,cancellationToken);

        var dto = new CommunicationDto
        {
            Receptions = new List<Receptions>(),
            SenderPanelName = senderLine!.Name,
            TemplateId = 0,
            LoginUserId = createdByUserId,
            LoginUserFirstName = currentUser!.FirstName,
            LoginUserLastName = currentUser.LastName,
            MessageSenderLine = senderLine.Line,
            WorkCenterId = centerSetting.ClinicId,
            WorkCenterSubId = centerSetting.OfficeId,
            CenterTemplateIds = null,
            ControllerNameForPrintPrice = "GetWeekSchedule",
            PanelUserCredit = new PanelUserCredit()
            {
                UserName = senderLine.UserName,
                Line = senderLine.Line,
                Password = senderLine.Pwd,
                Domain = senderLine.Domain
            }
        };
        // A phone is skipped when it is null, has no reservation, or lacks ten consecutive digits
        // anywhere in it. A longer number still passes if it contains such a run.
        foreach (var patient in lastPatients)
        {
            if (patient == null)
                continue;

            if (patient.PhoneNumber == null)
                continue;

            var reserve = patient.LastReserve;
            if (reserve == null)
                continue;

            Regex rgx = new("\\d{10}");
            if (!rgx.IsMatch(patient!.PhoneNumber!))
                continue;

            // Placeholder replacement is literal and case-sensitive; a placeholder missing from
            // the template leaves the text unchanged.
            var message = messageTemplate
                .Replace("[PatientName]", reserve.PatientName);

            message = message
                .Replace("[ReceptionId]", reserve.ReceptionId == null ? "-" : reserve.ReceptionId.ToString());

            message = message
                .Replace("[ReceptionDate]", reserve.Date.ToJalaliDateLongWeekday());

            message = message
                .Replace("[ReceptionTime]", reserve.Time.To24Time());

            // The @-prefixed doctor placeholders are filled only when SmsDoctorSacheText is set.
            // Otherwise they stay in the message as written.
            if (centerSetting.SmsDoctorSacheText)
            {
                message = message
                    .Replace("@DoctorName", reserve.DoctorName);
                message = message
                    .Replace("@PageantTitle", reserve.PageantTitle);
                message = message
                    .Replace("@ProfessionalTitle", reserve.ProfessionalTitle);
            }


            // Line feeds become CRLF pairs; a template that already holds CRLF would get an extra
            // carriage return.
            message = message
                .Replace("\n", "\r\n");
            
            // Each message gets its own 32-character hex tracing code from Guid format "N".
            dto.Receptions.Add(new()
            {
                PhoneNumber = patient.PhoneNumber,
                SmsTracingCode = Guid.NewGuid().ToString("N"),
                Message = message
            });
        }

        // The whole batch goes in one call, which is made even when no receptions were added.
        await _smsService.SendSmsWeekSchedule(dto);

        // The local-time stamp is saved only after sending returns, so an exception from the send
        // leaves the previous date in place.
        centerSetting.LastSmsSendDateWeekSchedule = DateTime.Now;
        await _context.SaveChangesAsync(cancellationToken);
    }

}
