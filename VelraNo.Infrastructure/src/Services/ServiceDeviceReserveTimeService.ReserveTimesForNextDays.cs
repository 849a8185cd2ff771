/*
 * Builds a per-day reservation grid for one service device in a department. Each shift range is
 * cut into slots of the device's delivery duration, and the device's bookings are laid onto the
 * slots whose start times match. GetReserveTime first checks that the device exists for the
 * current center and department. It then finds the earliest shift range on the requested date plus
 * up to 21 later ranges, and groups them by date. For each of the first NextDays groups, that
 * day's bookings are loaded once and matched against every slot, after which booked entries are
 * deduplicated and the day is sorted by time.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDeviceReseveTime;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;
using System.Linq;
using System.Linq.Expressions;

namespace VelraNo.Infrastructure.Services
{
    public partial class ServiceDeviceReserveTimeService : IServiceDeviceReserveTimeService, IScopedDependency
    {
        /// <summary>
        /// Throws BadRequestException when the device is not found in the department, or when no
        /// shift range on InputDate includes the device.
        /// </summary>
        public async Task<GetServiceDeviceReserveTimeResponse> GetReserveTime(GetServiceDeviceReserveTimeParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            var centerInfo = _centerService.GetCenterId();
            var serviceDeviceId = request.ServiceDeviceId;
            // Only the name is projected, so this query acts as an existence check scoped by the
            // center filter and the department.
            var serviceDevice = await _context.ServiceDevices.FilterCenter(centerInfo)
                                .Where(x => x.Id == serviceDeviceId && x.DepartmentId == request.DepartmentId)
                                .Select(x => new { x.Name })
                                .FirstOrDefaultAsync();
            if (serviceDevice == null)
                throw new BadRequestException($"اطلاعات دستگاه  با کد {serviceDeviceId} در این بخش یافت نشد");
            GetServiceDeviceReserveTimeResponse response = new GetServiceDeviceReserveTimeResponse();
            response.ServiceDeviceId = serviceDeviceId;
            response.DeviceName = serviceDevice.Name;
            // Ordering by Date before FirstOrDefault picks the earliest matching range on
            // InputDate. Only the date part is compared, so a range at any time of that day
            // matches.
            var shiftDayRange = await _context.ServiceDeviceShiftRanges
                                        .AsTracking()
                                        .Include(x => x.Devices)
                                        .OrderBy(x => x.Date)
                                        .Where(x => x.Date.Date == request.InputDate &&
                                           x.ServiceDeviceShift.DepartmentId == request.DepartmentId
                                               && x.Devices.Any(p => p.ServiceDeviceId == serviceDeviceId)).FirstOrDefaultAsync();
            if (shiftDayRange == null)
                throw new BadRequestException("در بازه زمانی انتخاب شده شیفتی تعریف نشده است");
            // A zero or negative NextDays is treated as one day.
            var nextDays = request.NextDays <= 0 ? 1 : request.NextDays;
            // The anchor range's Id is excluded because that range is inserted at index 0 below.
            // Take(21) caps the list at 22 ranges in all, so fewer than NextDays days can come
            // back.
            var shiftRanges = await _context.ServiceDeviceShiftRanges
                                       .AsTracking().Include(x => x.Devices)
                                       .OrderBy(x => x.Date)
                                       .Where(x=>x.Date >= shiftDayRange.Date && x.Id != shiftDayRange.Id &&
                                           x.ServiceDeviceShift.DepartmentId == request.DepartmentId
                                               && x.Devices.Any(p => p.ServiceDeviceId == serviceDeviceId)).Take(21).ToListAsync();
            shiftRanges.Insert(0, shiftDayRange);
            // The full Date value is the group key, so each distinct Date becomes one day in the
            // response, in ascending order.
            List<IGrouping<DateTime, Domain.Entities.ServiceDeviceShiftRange>> queueGroup = shiftRanges.GroupBy(x => x.Date).ToList();
            var days = new List<ServiceDeviceReserveTimeDay>();
            foreach (var day in queueGroup.Take(nextDays))
            {
                List<ServiceDeviceReserveTimeDetailResponse> times = new();
                // All bookings for the device on that day are loaded once without tracking, then
                // scanned again for every slot.
                var queue = await _context.DoctorReserveTimes
                    .FilterCenter(centerInfo)
                    .Include(x => x.Receptions)
                    .Include(x => x.Patient)
                    .ThenInclude(x => x.User)
                    .Include(x => x.Creator)
                    .Where(x => x.ServiceDeviceId == serviceDeviceId &&
                           x.Date.Date == day.Key.Date)
                    .AsNoTracking()
                    .ToListAsync();

                // The duration is in minutes and sets both each entry's VisitTime and the step
                // between slots.
                var visitTime = await GetDurationOfDeliveryInMinutes(serviceDeviceId);
                ServiceDeviceReserveTimeDay item = new ServiceDeviceReserveTimeDay();
                item.DateTime = day.Key.Date;
                foreach (var time in day)
                {
                    List<ServiceDeviceReserveTimeDetailResponse> notEmptyReserveTime = new();
                    var startTime = time.StartTime;
                    var counter = 1;
                    // A do-while always yields at least one slot, even when StartTime is after
                    // EndTime. EndTime is inclusive: a range from 08:00 to 09:00 with 20 minutes
                    // gives 08:00, 08:20, 08:40 and 09:00. The counter stops the loop after 999
                    // slots.
                    do
                    {
                        ServiceDeviceReserveTimeDetailResponse reserve = new ServiceDeviceReserveTimeDetailResponse();
                        reserve.ServiceDeviceId = serviceDeviceId;
                        reserve.VisitTime = visitTime;
                        reserve.Time = startTime;
                        reserve.ServiceDeviceShiftRangeId = time.Id;
                        reserve.QueueDate = day.Key.Date;
                        // The entry is added before bookings are matched. Because the list holds
                        // this same object, filling it below updates the listed entry.
                        notEmptyReserveTime.Add(reserve);
                        foreach (var queueItem in queue)
                        {
                            if (queueItem.Time == startTime)
                            {
                                // When the current slot entry has no booking yet, this booking's
                                // data is written into it. A fresh entry is built and appended
                                // only when the entry already holds a booking.
                                var contain = reserve.Id != null;
                                if (contain)
                                {
                                    reserve = new ServiceDeviceReserveTimeDetailResponse();
                                    reserve.ServiceDeviceId = serviceDeviceId;
                                    reserve.VisitTime = visitTime;
                                    reserve.Time = startTime;
                                    reserve.ServiceDeviceShiftRangeId = time.Id;
                                }
                                // Creator may be missing, leaving the name null.
                                reserve.CreatorFullName = queueItem.Creator?.GetFullName();
                                reserve.Id = queueItem.Id;
                                reserve.PatientId = queueItem.PatientId;
                                // When there is no patient or user, this yields a single space.
                                reserve.PatientFullName = $"{queueItem.Patient?.User?.FirstName} {queueItem.Patient?.User?.LastName}";
                                // A null SendSms counts as not sent.
                                reserve.IsSmsSend = queueItem.SendSms ?? false;
                                reserve.QueueId = queueItem.Id;
                                reserve.QueueDate = queueItem.Date;
                                reserve.HaveReception = queueItem.Receptions.Any();
                                // HaveReception is true when any reception exists, but IsVisited
                                // is true only when a reception has IsVisited set to true.
                                reserve.IsVisited = queueItem.Receptions.Any(x => x.IsVisited == true);
                                reserve.GuestFirstName = queueItem.GuestFirstName;
                                reserve.GuestLastName = queueItem.GuestLastName;
                                reserve.GuestMobile = queueItem.GuestMobile;
                                reserve.GuestNationalCode = queueItem.GuestNationalCode;
                                reserve.PatientMobile = queueItem?.Patient?.SmsPhone;
                                reserve.PatientNationalCode = queueItem?.Patient?.User?.NationalCode;
                                reserve.IsConfirmed = queueItem.IsConfirmed;
                                reserve.Comment = queueItem.Comment;
                                if (queueItem.PatientId != null)
                                {
                                    // This runs one extra query per booking that has a patient.
                                    // CustomId stays null when no row matches the center's office
                                    // and clinic.
                                    reserve.PatientCustomId = (await _context.CustomPatientIds.FirstOrDefaultAsync(x => x.PatientId == queueItem.PatientId && x.OfficeId == centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId))?.CustomId;
                                }
                                if (contain)
                                {
                                    notEmptyReserveTime.Add(reserve);
                                }
                            }
                        }
                        // times is cleared after each range is added to the day below, so no
                        // range re-adds earlier slots.
                        times.AddRange(notEmptyReserveTime);
                        notEmptyReserveTime.Clear();
                        // The next slot starts visitTime minutes after this one.
                        startTime = startTime.Add(new TimeSpan(0, visitTime, 0));
                        counter++;
                    } while (startTime <= time.EndTime && counter < 1000);

                    // The ranges of one day append their slots to the same list, so the day holds
                    // the slots of all its ranges.
                    item.ReserveTimes.AddRange(times);
                    times.Clear();
                }

                // A booking can appear more than once when several ranges of the same day produce
                // a slot at its time. Keeping the first entry per Id removes those repeats, while
                // unbooked slots with a null Id are kept as they are.
                var empty = item.ReserveTimes.Where(x => x.Id != null).DistinctBy(x => x.Id).ToList();
                item.ReserveTimes.RemoveAll(x => x.Id != null);
                item.ReserveTimes.AddRange(empty);
                // OrderBy is stable, so at equal times the unbooked slots come before the booked
                // ones, and booked ones keep their first-seen order.
                item.ReserveTimes = item.ReserveTimes.OrderBy(x => x.Time).ToList();

                days.Add(item);
            }
            response.Days = days;
            return response;
        }
    }
}
