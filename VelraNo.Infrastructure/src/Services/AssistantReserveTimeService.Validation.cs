/*
 * Validates a request to book assistant reserve times and throws BadRequestException at the first
 * check that fails. Checks on the request itself run first, then database lookups scoped to the
 * current center, then comparisons against the slot list the caller passes in. Unless the center
 * settings allow several bookings at one time, a requested time that is already taken is also
 * rejected.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AssistantReserveTime;
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
    #region Private Method

    /// <summary>
    /// Each requested time is matched against centerServiceTimes, so a time missing from that list
    /// fails validation.
    /// </summary>
    private async Task ValidateAddReserveTimeAsync(
        AssistantReserveTimeDto reserveTimeDto,
        List<GetAssistantReserveTimeDetailResponse> centerServiceTimes)
    {
        Ensure.ArgumentNotNull(reserveTimeDto, nameof(reserveTimeDto));

        var centerInfo = centerService.GetCenterId();

        // Rejecting null or empty times here keeps the later Any, All and Intersect calls from
        // running on null.
        if (reserveTimeDto.RequestTimes == null || !reserveTimeDto.RequestTimes.Any())
        {
            throw new BadRequestException("برای دریافت نوبت انتخاب زمان الزامی می باشد");
        }

        if (reserveTimeDto.RequestDate.Date < DateTime.Today)
        {
            throw new BadRequestException("برای تاریخ های گذشته امکان ثبت نوبت وجود ندارد");
        }

        if (reserveTimeDto.RequestDate.Date == DateTime.Today)
        {
            // This applies only to today: at 14:30 a requested 14:00 fails, while 15:00 passes.
            if (reserveTimeDto.RequestTimes.Any(x => x < DateTime.Now.TimeOfDay))
            {
                throw new BadRequestException("برای زمان های گذشته امکان ثبت نوبت وجود ندارد");
            }
        }

        // Without a patient id the patient check is skipped.
        if (reserveTimeDto.PatientId != null)
        {
            var patientInfo = await context.Patients
                .AnyAsync(x => x.Id == reserveTimeDto.PatientId);

            if (!patientInfo)
            {
                throw new BadRequestException("کد بیمار ارسال شده معتبر نمی باشد");
            }
        }

        // This is true when no department of the current center has the id, including when the
        // center has no departments at all.
        var departmentEx = await context.Departments
            .FilterCenter(centerInfo)
            .AllAsync(x => x.Id != reserveTimeDto.DepartmentId);

        if (departmentEx)
        {
            throw new BadRequestException("کد دپارتمان ارسال شده معتبر نمی باشد");
        }

        // The shift must exist and must list the requested assistant among its persons.
        var exShift = await context.CenterAssistantShiftRanges
            .AnyAsync(x => x.Id == reserveTimeDto.CenterAssistantShiftRangeId &&
                           x.Persons.Any(p => p.AssistantId == reserveTimeDto.AssistantId));

        if (!exShift)
        {
            throw new BadRequestException("کد شیفت ارسال شده معتبر نمی باشد");
        }

        // Passes only if every requested time matches an offered slot.
        var serviceTime = reserveTimeDto.RequestTimes
            .All(n => centerServiceTimes.Any(x => n == x.Time));
        if (!serviceTime)
        {
            throw new BadRequestException("زمان انتخاب شده معتبر نمی باشد");
        }

        var centerSetting = await centerSettingService.GetCenterSettingAsync(null);
        // A null setting counts as disabled, so the taken-slot check still runs.
        if (centerSetting?.EnableReserveSameTimeMultiple != true)
        {
            // A slot counts as taken when it has a patient id or a non-empty guest mobile number,
            // or, as the shift times give it, is marked reserved.
            var serviceTimesForGuests = centerServiceTimes
                .Where(x => x.IsReserved || x.PatientId.HasValue || !string.IsNullOrEmpty(x.GuestMobile))
                .Select(x => x.Time);

            // One overlapping time is enough to reject the whole request.
            if (reserveTimeDto.RequestTimes.Intersect(serviceTimesForGuests).Any())
            {
                throw new BadRequestException("زمان انتخاب شده قبلا رزرو شده است");
            }
        }
    }

    #endregion
}
