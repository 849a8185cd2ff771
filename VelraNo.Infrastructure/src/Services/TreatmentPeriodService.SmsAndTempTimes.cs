/*
 * Handles cleanup of a treatment period's temporary time slots and the SMS messages for its
 * patient, all through the shared _context and _smsService. DeleteTreatmentPeriodTempTimesAsync
 * removes temporary times together with their services and body organ links, then saves once.
 * CreateReminderSmsAsync reads center settings through GetCenterSettingAsync and schedules one
 * reminder per period time. It records each returned message code on its time, deletes earlier
 * scheduled reminders, and saves. SendSmsToPatientAsync builds an appointments link from the
 * request ids and sends an immediate notice.
 */
using System.Net.Http;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.TreatmentPeriod;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Constants;
using ISmsService = LicenseManager.Services.Services.ISmsService;

namespace VelraNo.Infrastructure.Services;

public partial class TreatmentPeriodService : ITreatmentPeriodService, IScopedDependency
{
    private async Task DeleteTreatmentPeriodTempTimesAsync(List<int> tempTimesIds)
    {
        // A null or empty list returns at once, so nothing is saved.
        if (!(tempTimesIds?.Any() == true))
        {
            return;
        }

        foreach (var tempTimesId in tempTimesIds)
        {
            // Each id is queried on its own, and the child services and their organ links are
            // loaded so they can be removed along with the parent.
            var tPeriodTempTime = await _context.TreatmentPeriodTempTimes.Include(x => x.TreatmentPeriodTempServices)
                                      .ThenInclude(x => x.TreatmentTempServiceBodyOrgans)
                                      .FirstOrDefaultAsync(x => x.Id == tempTimesId);

            // Ids with no matching row are skipped silently.
            if (tPeriodTempTime is null)
            {
                continue;
            }

            // Services whose organ collection is null are filtered out before SelectMany. The
            // organ links are marked first, then the services, then the time itself.
            _context.TreatmentTempServiceBodyOrgans.RemoveRange(tPeriodTempTime.TreatmentPeriodTempServices
                                                                    .Where(x => x.TreatmentTempServiceBodyOrgans != null)
                                                                    .SelectMany(x => x.TreatmentTempServiceBodyOrgans));

            _context.TreatmentPeriodTempServices.RemoveRange(tPeriodTempTime.TreatmentPeriodTempServices);

            _context.TreatmentPeriodTempTimes.Remove(tPeriodTempTime);
        }

        // A single SaveChanges commits every removal from the loop together.
        await _context.SaveChangesAsync();
    }

    private async Task CreateReminderSmsAsync(TreatmentPeriod request, int[] oldReminderIds = null)
    {
        // ارسال پیامک یادآوری
        var centerSetting = await GetCenterSettingAsync(_centerService.GetCenterId());
        var patientSmsPhone = await _context.Patients.Where(x => x.Id == request.PatientId).Select(x => x.SmsPhone)
                                  .FirstOrDefaultAsync();

        // If the center has queue reminders turned off, the patient has no SMS phone, or there are
        // no times, the method returns before anything is sent or saved.
        if (!centerSetting.SendQueueReminderSms || string.IsNullOrEmpty(patientSmsPhone) ||
            request.TreatmentPeriodTimes?.Any() != true)
        {
            return;
        }

        var centerName = centerSetting.GetCenterName();
        var patient = await _context.Patients.AsNoTracking().Include(x => x.User)
                          .FirstOrDefaultAsync(x => x.Id == request.PatientId);
        // Once past the guard, a null hours setting throws here.
        var hourBefore = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore.Value;

        foreach (var time in request.TreatmentPeriodTimes)
        {
            // The reservation moment takes its calendar day from Date and its hours and minutes
            // from Time, with seconds set to zero. A null Time throws.
            var resTime = new DateTime(time.Date.Year, time.Date.Month,
                                       time.Date.Day, time.Time.Value.Hours,
                                       time.Time.Value.Minutes, 0);

            // For example, a 10:30 slot with hourBefore 24 is scheduled for 10:30 on the previous
            // day.
            var remindDate = resTime.AddHours(-hourBefore);
            // The last argument is true when hourBefore is at most 8. A value of 2 gives true and
            // a value of 24 gives false.
            var text = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(patient
                                                                                                      .GetFullNameWithGenderPrefix(),
                                                                                                    centerName,
                                                                                                    resTime
                                                                                                        .ToJalaliDate(),
                                                                                                    resTime.To24Time(),
                                                                                                    hourBefore <= 8));

            try
            {
                // Because raiseException is true, a failed send throws. The catch below absorbs
                // it, so the loop moves on and that time keeps its previous ReminderSmsId.
                var smsResponse = await _smsService.SendSimpleAsync(new SimpleSmsDto
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    SendDate = remindDate,
                    Mobiles = new[] { patient?.SmsPhone },
                    Text = text,
                }, raiseException: true);

                // The code is written onto the request's time, so the final SaveChanges stores it
                // only if that entity is tracked by _context.
                time.ReminderSmsId = smsResponse.messageCode;
            }
            catch
            {
                // ignored
            }
        }

        if (oldReminderIds?.Any() == true)
        {
            try
            {
                // One try wraps the whole loop, so a failed delete stops the deletion of any
                // remaining ids.
                foreach (var id in oldReminderIds)
                {
                    await _smsService.DeleteScheduledSmsAsync(id);
                }
            }
            catch
            {
                // ignored
            }
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// A clinic id takes precedence over the office id. If no row matches, an empty CenterSetting
    /// is returned instead of null, and the result is read without tracking.
    /// </summary>
    private async Task<CenterSetting> GetCenterSettingAsync(BaseCenterDto centerInfo)
    {
        return centerInfo.ClinicId.HasValue
                   ? (await _context.CenterSettings
                          .Include(x => x.Clinic)
                          .AsNoTracking()
                          .FirstOrDefaultAsync(x => x.ClinicId == centerInfo.ClinicId)) ??
                     new CenterSetting()
                   : (await _context.CenterSettings
                          .Include(x => x.Office)
                          .AsNoTracking()
                          .FirstOrDefaultAsync(x => x.OfficeId == centerInfo.OfficeId)) ?? new CenterSetting();
    }

    public async Task<bool> SendSmsToPatientAsync(SendSmsTreatmentPeriodParameters getTreatmentPeriodParameters, string baseUrl)
    {
        Tuple<string, string> Center = new Tuple<string, string>(String.Empty, String.Empty);
        // For example, patient 5 and period 9 give "appointments?patientId=5&treatmentPeriodId=9".
        string stringQuery = $"appointments?patientId={getTreatmentPeriodParameters.PatientId}&treatmentPeriodId={getTreatmentPeriodParameters.TreatmentPeriodId}";

        if (getTreatmentPeriodParameters.ClinicId != null)
        {
            Center = await _context.Clinics.Where(o => o.Id == getTreatmentPeriodParameters.ClinicId)
                         .Select(o => new Tuple<string, string>(o.Name,o.UniqeId.ToString()))
                         .FirstOrDefaultAsync();
            stringQuery += $"&clinicId={getTreatmentPeriodParameters.ClinicId}";
        }

        // When both ids are set, the office name replaces the clinic name, and both parameters are
        // appended.
        if (getTreatmentPeriodParameters.OfficeId != null)
        {
            Center = await _context.Offices.Where(o => o.Id == getTreatmentPeriodParameters.OfficeId)
                         .Select(o => new Tuple<string, string>(o.Title,o.UniqeId.ToString()))
                         .FirstOrDefaultAsync();
            stringQuery += $"&officeId={getTreatmentPeriodParameters.OfficeId}";
        }


        string url = baseUrl + "/" + stringQuery;

        var patient = await _context.Patients.Include(u => u.User).Where(p => p.Id == getTreatmentPeriodParameters.PatientId).FirstOrDefaultAsync();
        // With no SendDate set, the message is sent right away. Its text holds the patient's name,
        // today's Persian date, the center name and the link.
        var smsResponse = await _smsService.SendSimpleAsync(new SimpleSmsDto
        {
            ClinicId = getTreatmentPeriodParameters.ClinicId,
            OfficeId = getTreatmentPeriodParameters.OfficeId,
            Text = $"بیمار محترم {patient.GetFullName()}\r\nدر تاریخ {DateTime.Now.ToPersianDateString()} برای شما طرح درمان ثبت شده است\r\n{Center.Item1}" + "\n " + url,
            Mobiles = new[] {patient.SmsPhone}
        }, raiseException: true);
        
        // A send that fails with an exception propagates to the caller because raiseException is
        // true. Otherwise, the provider's result flag is returned.
        if (smsResponse.result)
        {
            return true;
        }

        return false;
    }
}
