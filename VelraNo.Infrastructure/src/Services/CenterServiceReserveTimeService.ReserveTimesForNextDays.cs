/*
 * Builds a day-by-day reservation grid for one service in one department. It finds the shift range
 * on the requested date, gathers later shift ranges for the same department and service, and
 * slices each shift of the first requested days into fixed-length slots. Bookings are loaded once
 * per day and attached to slots whose time matches exactly, while unmatched slots stay as empty
 * items. Each day's list is then deduplicated by booking id and sorted by time, and the days are
 * returned with the service name.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.Services;
public partial class CenterServiceReserveTimeService : ICenterServiceReserveTimeService, IScopedDependency
{
    public async Task<GetCenterServiceReserveTimeResponse> GetCenterServiceReserveTime(GetCenterServiceReserveTimeParams request)
    {

        Ensure.ArgumentNotNull(request, nameof(request));

        // The clinic and office ids on this value scope both the booking query and the custom
        // patient id lookup further down.
        var centerInfo =centerService.GetCenterId();
        var serviceDetailId = request.ServiceDetailId;

        var service = await context.CenterServiceDetails
            .FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == serviceDetailId)
            .Select(x => new
            {
                Name = x.ServiceDetail.Title,
            }).FirstOrDefaultAsync();

        // The service must exist under the current center's filter, otherwise the request fails
        // before any shift data is read.
        if (service == null)
            throw new BadRequestException($"اطلاعات خدمت  با کد {serviceDetailId} یافت نشد");

        GetCenterServiceReserveTimeResponse result = new GetCenterServiceReserveTimeResponse()
        {
            ServiceDetailId = serviceDetailId,
            ServiceName = service.Name
        };

        // The earliest matching range on the input date is the anchor: its Date is the lower bound
        // for the later ranges, and its day is always listed first.
        var shiftDayRange = await context.CenterServiceShiftRanges
            .Include(x => x.Services)
            .AsTracking()
            .OrderBy(x => x.Date)
            .Where(x => x.Date.Date == request.InputDate
                        && x.CenterServiceShift.DepartmentId == request.DepartmentId
                        && x.Services.Any(p => p.ServiceDetailId == serviceDetailId))
            .FirstOrDefaultAsync();

        if (shiftDayRange == null)
            throw new BadRequestException("در بازه زمانی انتخاب شده شیفتی تعریف نشده است");

        // Zero or negative NextDays still returns one day.
        var count = request.NextDays <= 0 ? 1 : request.NextDays;

        // At most 21 further ranges are read, so fewer days than requested come back when those
        // ranges cover fewer distinct dates. The anchor is excluded by Id because it is inserted
        // at index 0 next.
        var shifts = await context.CenterServiceShiftRanges
            .Include(x => x.Services)
            .AsTracking()
            .OrderBy(x => x.Date)
            .Where(x => x.Date >= shiftDayRange.Date
            && x.Id != shiftDayRange.Id
            && x.CenterServiceShift.DepartmentId == request.DepartmentId
            && x.Services.Any(p => p.ServiceDetailId == serviceDetailId))
            .Take(21)
            .ToListAsync();

        shifts.Insert(0, shiftDayRange);

        // Grouping keeps the date order of the list, so the anchor's group comes first and
        // Take(count) picks the earliest days.
        var days = shifts.GroupBy(x => x.Date).ToList();

        var days2 = new List<CenterServiceReserveTimeDay>();

        foreach (var day in days.Take(count))
        {
            var reserveTimes2 = new List<CenterServiceReserveTimeDetailResponse>();

            // One read-only query per day loads every booking for this service, clinic and office,
            // with receptions, patient user and creator included for the fields copied below.
            var queues2 = await context.DoctorReserveTimes
                .Include(x => x.Receptions)
                .Include(x => x.Patient.User)
                .Include(x => x.Creator)
                .AsNoTracking()
                .Where(x => x.ServiceDetailId == serviceDetailId
                            && x.Date.Date == day.Key.Date
                            && x.ClinicId == centerInfo.ClinicId
                            && x.OfficeId == centerInfo.OfficeId)
                .ToListAsync();

            // The slot length in minutes also becomes each item's VisitTime.
            var maxVisitTime = await GetDurationOfDeliveryInMinutes(serviceDetailId);

            var day3 = new CenterServiceReserveTimeDay()
            {
                DateTime = day.Key.Date
            };

            foreach (var shiftDay in day)
            {
                var times = shiftDay.StartTime;

                // The end time is inclusive: with 08:00–09:00 and 20 minutes the slots are 08:00,
                // 08:20, 08:40 and 09:00. The i counter caps a range at 999 slots, which also ends
                // the loop if the duration is zero and times never advances.
                for (var i = 1; times <= shiftDay.EndTime && i < 1000; i++)
                {
                    List<CenterServiceReserveTimeDetailResponse> reserveTimes = new();

                    CenterServiceReserveTimeDetailResponse item = new()
                    {
                        ServiceDetailId = serviceDetailId,
                        VisitTime = maxVisitTime,
                        Time = times,
                        CenterServiceShiftRangeId = shiftDay.Id,
                        QueueDate = day.Key.Date
                    };

                    reserveTimes.Add(item);

                    var queues3 = queues2;

                    foreach (var queue in queues3)
                    {
                        if (queue.Time == times)
                        {
                            // The first booking at this time fills the placeholder item, whose Id
                            // is still null. Every later booking at the same time gets a new item
                            // appended, so one slot can list several bookings.
                            var exist = reserveTimes.Any(x => x.Id != null);

                            if (exist)
                                item = new CenterServiceReserveTimeDetailResponse()
                                {
                                    ServiceDetailId = serviceDetailId,
                                    VisitTime = maxVisitTime,
                                    Time = times,
                                    CenterServiceShiftRangeId = shiftDay.Id,
                                };

                            item.CreatorFullName = queue.Creator?.GetFullName();
                            item.Id = queue.Id;
                            item.PatientId = queue.PatientId;
                            // Patient and user are read with null-conditional access because a
                            // booking may carry only guest details.
                            item.PatientFullName = queue.Patient?.User?.FirstName + ' ' + queue.Patient?.User?.LastName;
                            item.IsSmsSend = queue.SendSms ?? false;
                            item.QueueId = queue.Id;
                            item.QueueDate = queue.Date;
                            item.HaveReception = queue.Receptions.Any();
                            item.IsVisited = queue.Receptions.Any(x => x.IsVisited);
                            item.GuestFirstName = queue.GuestFirstName;
                            item.GuestLastName = queue.GuestLastName;
                            item.GuestMobile = queue.GuestMobile;
                            item.GuestNationalCode = queue.GuestNationalCode;
                            item.PatientMobile = queue?.Patient?.SmsPhone;
                            item.PatientNationalCode = queue?.Patient?.User?.NationalCode;
                            item.IsConfirmed = queue.IsConfirmed;
                            item.Comment = queue.Comment;

                            // A separate query per booked patient fetches that patient's custom id
                            // for this office and clinic.
                            if (queue.PatientId != null)
                            {
                                var customId = await context.CustomPatientIds
                                    .FirstOrDefaultAsync(x => x.PatientId == queue.PatientId && x.OfficeId == centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId);

                                item.PatientCustomId = customId?.CustomId;
                            }

                            if (exist)
                                reserveTimes.Add(item);
                        }
                    }

                    reserveTimes2.AddRange(reserveTimes);

                    times = times.Add(new TimeSpan(0, maxVisitTime, 0));
                }
            }

            day3.ReserveTimes.AddRange(reserveTimes2);

            // The same booking is attached twice when two ranges on one day produce the same slot
            // time. DistinctBy keeps the first copy, and empty slots are kept without
            // deduplication.
            var set = day3.ReserveTimes.Where(x => x.Id != null)
                .DistinctBy(x => x.Id)
                .ToList();

            day3.ReserveTimes.RemoveAll(x => x.Id != null);

            day3.ReserveTimes.AddRange(set);

            // Sorting merges the empty slots and the re-added booked items back into time order.
            day3.ReserveTimes = day3.ReserveTimes.OrderBy(x => x.Time).ToList();

            days2.Add(day3);
        }

        result.Days = days2;

        return result;
    }
}
