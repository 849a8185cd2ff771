/*
 * Builds a doctor's appointment grid for one department, day by day. It checks that the doctor and
 * the requested shift range exist, then collects the shift range on the input date plus later
 * ranges that list the doctor, and groups them by date. For up to NextDays groups, it walks each
 * range in visit-length steps. Every step yields an empty slot; each booking stored at exactly
 * that time for the doctor, clinic and office either fills that slot or adds another entry.
 * Bookings are read once per day without tracking, and each day's booked entries are then
 * deduplicated by Id and sorted by time.
 */
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Contracts.Infrastructure;
using VelraNo.Application.Contracts.Infrastructure.GidxService;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.SmsServices;
using VelraNo.Application.DTOs.Authentication;
using VelraNo.Application.DTOs.Authentication.Requests;
using VelraNo.Application.DTOs.Authentication.Responses;
using VelraNo.Application.DTOs.Configuration;
using VelraNo.Application.DTOs.Email;
using VelraNo.Application.DTOs.Emailing;
using VelraNo.Application.DTOs.Enumes;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.DashboardDoctor;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.FileResponses;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.Receptionist;
using VelraNo.Application.DTOs.Responses.Reports;
using VelraNo.Application.DTOs.Responses.ReserveTime;
using VelraNo.Application.DTOs.Responses.ReserveTime.MabnaCart;
using VelraNo.Application.DTOs.Responses.ReserveTime.SepidarTafsili;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Ads;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.Inventory;
using VelraNo.Domain.Entities.SepidarTafsiliHmis;
using VelraNo.Domain.Entities.Tariffs;
using VelraNo.Persistence.Contexts;
using VelraNo.Persistence.MultiTenantSyncExtension;
using VelraNo.Persistence.Repositories;
using VelraNo.Services.Dto.Requests;
using System.Linq.Expressions;
using VelraNo.Application.Contracts.Services.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
    {
        public async Task<GetDoctorReserveTimeResponse> GetDoctorReserveTime(GetDoctorReserveTimeParamsV2 request, CenterResultInfo centerInfo = null)
        {
            // Every later query reads the request's DoctorId, DepartmentId, InputDate,
            // CenterDoctorShiftRangeId and NextDays, so it is checked before any database access.
            Ensure.ArgumentNotNull(request, nameof(request));

            // When no centre is passed, the current tenant's centre is used; its ClinicId and
            // OfficeId later limit which bookings and custom patient IDs are read.
            if (centerInfo == null) centerInfo = this.tenantService.GetCenterId();
            var doctorId = request.DoctorId;
            // Only the display name is projected, joining first and last name with a space; a
            // missing doctor ends the call before any shift data is read.
            var doctorInfo = await this.context.Doctors
                .Where(x => x.Id == doctorId)
                .Select(x => new { FullName = x.User.FirstName + " " + x.User.LastName })
                .FirstOrDefaultAsync();
            if (doctorInfo == null)
                throw new BadRequestException($"اطلاعات پزشک با کد {doctorId} یافت نشد");
            var result = new GetDoctorReserveTimeResponse
            {
                DoctorId = doctorId,
                DoctorFullName = doctorInfo.FullName,
            };

            // بازه کاری پزشک
            var shiftDayRange = await this.context
                .CenterDoctorShiftRanges
                .Include(x => x.Persons)
                .AsTracking()
                .OrderBy(x => x.Date)
                .Where(x => x.Date.Date == request.InputDate && x.CenterDoctorShift.DepartmentId == request.DepartmentId)
                .Where(x => x.Persons.Any(p => p.DoctorId == doctorId && !x.IsDelete))
                .FirstOrDefaultAsync();
            // بازه کاری پزشک
            var beforeChairDate = await this.context
                .CenterDoctorShiftRangePersons
                .Include(x => x.CenterDoctorShiftRange)
                    .ThenInclude(x => x.CenterDoctorShift)
                .AsTracking()
                .Where(x => x.CenterDoctorShiftRangeId == request.CenterDoctorShiftRangeId && x.CenterDoctorShiftRange.CenterDoctorShift.DepartmentId == request.DepartmentId && x.DoctorId == doctorId && x.IsDelete == false)
                .FirstOrDefaultAsync();

            // The first shift lookup takes the earliest undeleted range dated on InputDate in the
            // department that lists the doctor. The second requires an undeleted entry for this
            // doctor in the range named by CenterDoctorShiftRangeId. Because the second check
            // throws first, a wrong range id is reported even when no shift exists on the date.
            if (beforeChairDate == null)
                throw new BadRequestException("در بازه زمانی انتخاب شده شیفتی  برای این پزشک تعریف نشده است");
            if (shiftDayRange == null)
                throw new BadRequestException("در بازه زمانی انتخاب شده شیفتی تعریف نشده است");

            // Zero or negative NextDays is treated as one day, so the input date is always
            // returned; NextDays = 3 asks for up to three date groups.
            int nextDays = request.NextDays <= 0 ? 1 : request.NextDays;

            // بازه های کاری پزشک
            var day_shiftRanges = await this.context.CenterDoctorShiftRanges
                .Include(x => x.Persons)
                .AsTracking()
                .OrderBy(x => x.Date)
                .Where(x => x.Date >= shiftDayRange.Date && x.Id != shiftDayRange.Id && x.CenterDoctorShift.DepartmentId == request.DepartmentId)
                .Where(x => x.Persons.Any(p => p.DoctorId == doctorId)).Take(21).ToListAsync();

            // The later ranges (at most 21, dated on or after the first, excluding it, listing the
            // doctor) come in date order; putting the first range at index 0 keeps the input date
            // as the first group, since GroupBy keeps first-seen order.
            day_shiftRanges.Insert(0, shiftDayRange);
            // Ranges sharing the same Date value become one day whose slots are merged, so two
            // shifts on one date produce a single day entry.
            var shiftRanges =
                    day_shiftRanges.GroupBy(x => x.Date).ToList();

            var reserveTimeDays = new List<DoctorReserveTimeDay>();

            // At most 22 ranges are loaded, so fewer than NextDays days come back when the doctor
            // has few future shifts.
            foreach (var day in shiftRanges.Take(nextDays))
            {
                // Collects one range's slots; it is copied into the day and emptied after each
                // range, so it is reused across the ranges of a day.
                var dayReserveTimes = new List<CreateDoctorQueueResponse>();

                //تمام نوبت های پزشک در این تاریخ
                var queues = await this.context.DoctorReserveTimes
                .Include(x => x.Notes)
                .ThenInclude(r => r.Creator)
                .Include(x => x.Receptions)
                .Include(x => x.Patient)
                .ThenInclude(x => x.User)
                .Include(r => r.Patient)
                .ThenInclude(p => p.Insurance)
                .Include(r => r.Patient)
                .ThenInclude(patient => patient.SupplementInurance)
                .Include(x => x.Creator)
                .Where(x => x.DoctorId == doctorId && x.Date.Date == day.Key.Date && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId)
                .AsNoTracking()
                .ToListAsync();
                // Bookings cover the whole calendar date, not one range, so a booking can match
                // slots in several ranges of the day; the dedup after the range loop handles that.
                // The visit length is in minutes, as the TimeSpan below shows.
                var visitTime = await GetDoctorVisitTime(doctorId);

                var item = new DoctorReserveTimeDay
                {
                    DateTime = day.Key.Date,
                };

                foreach (var range in day)
                {
                    var startTime = range.StartTime;

                    var count = 1;
                    // The end time is inclusive: 08:00 to 09:00 with 15-minute visits yields slots
                    // at 08:00, 08:15, 08:30, 08:45 and 09:00.
                    while (startTime <= range.EndTime)
                    {
                        // The counter caps a range at 999 slots, which also ends the loop when the
                        // visit length is zero and startTime never advances.
                        if (count >= 1000) break;
                        // Holds every entry for this one time step: the empty or first-booked slot
                        // plus any further bookings at the same time.
                        var createQueue = new List<CreateDoctorQueueResponse>();
                        var query = new CreateDoctorQueueResponse
                        {
                            DoctorId = doctorId,
                            VisitTime = visitTime,
                            Time = startTime,
                            CenterDoctorShiftRangeId = range.Id,
                            QueueDate = day.Key.Date,
                        };
                        // The empty slot is added before bookings are matched. The first matching
                        // booking then fills this same object in place, so it becomes a booked
                        // slot, not an extra one; each later booking at the same time gets its own
                        // entry.
                        createQueue.Add(query);

                        foreach (var queue in queues)
                        {
                            // Only exact time matches are shown; a booking at 08:10 on a 15-minute
                            // grid starting at 08:00 matches no slot and does not appear.
                            if (queue.Time == startTime)
                            {
                                // For the first booking at this time the list holds only the empty
                                // slot, whose Id is null, so this is false; from the second
                                // booking on, the first booking's entry makes it true.
                                var any = createQueue.Any(c => c.DoctorId == doctorId && c.VisitTime == visitTime
                                    && c.Time == startTime && c.Id.HasValue && c.Id != queue.Id);
                                if (any)
                                {
                                    // This extra entry gets no QueueDate here; it receives the
                                    // booking's own Date a few lines below.
                                    query = new CreateDoctorQueueResponse
                                    {
                                        DoctorId = doctorId,
                                        VisitTime = visitTime,
                                        Time = startTime,
                                        CenterDoctorShiftRangeId = range.Id,
                                    };
                                }
                                query.CreatorFullName = queue.Creator?.GetFullName();
                                query.Id = queue.Id;
                                query.PatientId = queue.PatientId;
                                // When no patient user is loaded, the name becomes a single space,
                                // since two null parts are joined with a space.
                                query.PatientFullName = queue.Patient?.User?.FirstName + " " + queue.Patient?.User?.LastName;
                                // A null SendSms is reported as not sent.
                                query.IsSmsSend = queue.SendSms ?? false;
                                query.QueueId = queue.Id;
                                query.QueueDate = queue.Date;
                                // A booking counts as received when it has any reception, and as
                                // visited when at least one reception is marked visited.
                                query.HaveReception = queue.Receptions.Any();
                                query.IsVisited = queue.Receptions.Any(x => x.IsVisited);

                                query.GuestFirstName = queue.GuestFirstName;
                                query.GuestLastName = queue.GuestLastName;
                                query.GuestMobile = queue.GuestMobile;
                                query.GuestNationalCode = queue.GuestNationalCode;
                                query.PatientMobile = queue?.Patient?.SmsPhone;
                                query.PatientNationalCode = queue?.Patient?.User?.NationalCode;
                                query.IsConfirmed = queue.IsConfirmed;
                                query.TreatmentPeriodId = queue.TreatmentPeriodId;
                                query.Comment = queue.Comment;
                                // Note creator names come from the Creator loaded with each note
                                // by the ThenInclude above.
                                query.Notes = queue.Notes.Select(x => new NoteItemQueueResponse
                                {
                                    CreatorFullName = x.Creator.FirstName + " " + x.Creator.LastName,
                                    Text = x.Text,
                                    Id = x.Id
                                }).ToList();
                                query.PatientInsuranceName = queue.Patient?.Insurance?.Name;
                                query.PatientSupplementInsuranceName = queue.Patient?.SupplementInurance?.Title;
                                // Guest bookings without a PatientId skip the lookup; otherwise
                                // one query per booking fetches the custom ID for the current
                                // clinic and office, leaving PatientCustomId null when none
                                // exists.
                                if (queue.PatientId != null)
                                {
                                    var customId = await this.context.CustomPatientIds.FirstOrDefaultAsync(x =>
                                       x.PatientId == queue.PatientId && x.OfficeId == centerInfo.OfficeId &&
                                        x.ClinicId == centerInfo.ClinicId);
                                    query.PatientCustomId = customId?.CustomId;
                                }
                                // Only new entries are appended; the first booking already sits in
                                // createQueue through the filled empty slot.
                                if (any)
                                    createQueue.Add(query);
                            }
                        }
                        dayReserveTimes.AddRange(createQueue);
                        // Advances by the visit length in minutes after each step, booked or not.
                        startTime = startTime.Add(new TimeSpan(0, visitTime, 0));
                        count++;
                    }

                    // The range's slots join the day before the list is cleared for the next
                    // range.
                    item.ReserveTimes.AddRange(dayReserveTimes);
                    dayReserveTimes.Clear();
                }

                // A booking that falls inside two ranges of one day appears once per range; booked
                // entries are cut to the first per Id, while empty slots stay as they are,
                // including duplicates at one time from overlapping ranges.
                var distinctQueues = item.ReserveTimes
                    .Where(x => x.Id.HasValue)
                    .DistinctBy(x => x.Id)
                    .ToList();
                // Removing every booked entry and appending the distinct ones moves booked slots
                // to the end, which is why the list is sorted next.
                item.ReserveTimes.RemoveAll(x => x.Id.HasValue);
                item.ReserveTimes.AddRange(distinctQueues);
                // OrderBy is stable, so at an equal time, empty slots stay ahead of booked
                // entries.
                item.ReserveTimes = item.ReserveTimes.OrderBy(x => x.Time).ToList();
                reserveTimeDays.Add(item);
            }

            // Days follow the grouped date order, with the input date first.
            result.Days = reserveTimeDays;
            return result;
        }
    }

}
