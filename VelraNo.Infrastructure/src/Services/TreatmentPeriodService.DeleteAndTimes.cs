/*
 * Deletes a treatment period with its whole session tree, adds scheduled session times to a
 * period, and replaces the services booked on one session time. Each method first resolves the
 * current center and loads its root record through FilterCenter, throwing BadRequestException when
 * nothing matches, so records of other centers behave as missing. Changes are staged on the shared
 * _context and written with SaveChangesAsync, and AddTreatmentPeriodTimesAsync also wraps its
 * writes in an explicit transaction. Session times are stored as DoctorReserveTime rows tied to
 * their period through TreatmentPeriodId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.Extensions;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    public partial class TreatmentPeriodService : ITreatmentPeriodService, IScopedDependency
    {
        /// <summary>
        /// Removes the period together with its confirmed and temporary sessions, their services,
        /// body-area rows and logs. The eager loads bring in every level, so each child collection
        /// can be handed to RemoveRange from memory.
        /// </summary>
        public async Task DeleteAsync(int id)
        {
            var centerId = _centerService.GetCenterId();
            var data = await _context.TreatmentPeriods
                .Include(x => x.TreatmentPeriodTimes)
                .ThenInclude(x => x.TreatmentPeriodTimeServices)
                .ThenInclude(x => x.TreatmentServiceBodyOrgans)
                .Include(x => x.TreatmentPeriodTempTimes)
                .ThenInclude(x => x.TreatmentPeriodTempServices)
                .ThenInclude(x => x.TreatmentTempServiceBodyOrgans)
                .Include(x => x.Logs)
                .FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == id);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            // Refuses deletion once any session of this period has a reception. This check queries
            // the database directly rather than the loaded graph.
            var hasReception = await _context.DoctorReserveTimes.AnyAsync(x => x.Receptions.Any() && x.TreatmentPeriodId == id);
            if (hasReception)
                throw new BadRequestException("طول درمان هایی که برای آن ها پذیرش ثبت شده است قابل حذف نمی باشند");

            // Children go before parents: body areas, then services, then sessions and logs, then
            // the period, so that removal order matches the foreign-key chain within the one save.
            _context.TreatmentTempServiceBodyOrgans.RemoveRange(data.TreatmentPeriodTempTimes.Where(x => x.TreatmentPeriodTempServices != null)
                .SelectMany(x => x.TreatmentPeriodTempServices).Where(x => x.TreatmentTempServiceBodyOrgans != null).SelectMany(x => x.TreatmentTempServiceBodyOrgans));

            // The Where filters skip sessions or services whose collection is null, because
            // SelectMany would throw on a null inner sequence.
            _context.TreatmentServiceBodyOrgans.RemoveRange(data.TreatmentPeriodTimes.Where(x => x.TreatmentPeriodTimeServices != null)
                .SelectMany(x => x.TreatmentPeriodTimeServices).Where(x => x.TreatmentServiceBodyOrgans != null).SelectMany(x => x.TreatmentServiceBodyOrgans));

            _context.TreatmentPeriodTempServices.RemoveRange(data.TreatmentPeriodTempTimes.Where(x => x.TreatmentPeriodTempServices != null)
                .SelectMany(x => x.TreatmentPeriodTempServices));

            _context.TreatmentPeriodTimeServices.RemoveRange(data.TreatmentPeriodTimes.Where(x => x.TreatmentPeriodTimeServices != null)
                .SelectMany(x => x.TreatmentPeriodTimeServices));

            _context.TreatmentPeriodTempTimes.RemoveRange(data.TreatmentPeriodTempTimes);
            // Confirmed session times are DoctorReserveTime rows, so they are removed through that
            // set.
            _context.DoctorReserveTimes.RemoveRange(data.TreatmentPeriodTimes);
            _context.TreatmentPeriodLogs.RemoveRange(data.Logs);
            _context.TreatmentPeriods.Remove(data);

            // All removals are written in this single save, so a failure leaves nothing deleted.
            await _context.SaveChangesAsync();
        }


        /// <summary>
        /// Turns the requested times into DoctorReserveTime rows for the period, removes the
        /// temporary times they came from, and saves both in one transaction.
        /// </summary>
        public async Task AddTreatmentPeriodTimesAsync(AddTreatmentPeriodTimesDto addTreatmentPeriodTimes)
        {
            Ensure.ArgumentNotNull(addTreatmentPeriodTimes, nameof(addTreatmentPeriodTimes));
            var centerId = _centerService.GetCenterId();
            var data = await _context.TreatmentPeriods
                .FilterCenter(centerId)
                .Include(x => x.TreatmentPeriodTimes)
                .ThenInclude(x => x.Receptions)
                .FirstOrDefaultAsync(x => x.Id == addTreatmentPeriodTimes.TreatmentPeriodId);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات طول درمان یافت نشد");
            }

            // Validation is awaited before anything is mapped or staged, so a throw here leaves
            // the context unchanged.
            await ValidateTreatmentPeriodTime(addTreatmentPeriodTimes.TreatmentPeriodTimes);

            var times = _mapper.Map<List<DoctorReserveTime>>(addTreatmentPeriodTimes.TreatmentPeriodTimes);
            foreach (var time in times)
            {
                // Clinic, office and patient come from the period, not the request, so every new
                // time matches its period. For example, a period in clinic 3 gives all mapped
                // times ClinicId 3.
                time.ClinicId = data.ClinicId;
                time.OfficeId = data.OfficeId;
                time.PatientId = data.PatientId;
                time.TreatmentPeriodId = addTreatmentPeriodTimes.TreatmentPeriodId;
            }

            var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Only entries that carry a TreatmentPeriodTempTimeId contribute. For example,
                // three times where two hold temp ids 7 and 9 pass [7, 9]. This deletion runs
                // before the new rows are added and inside the open transaction.
                await DeleteTreatmentPeriodTempTimesAsync(addTreatmentPeriodTimes.TreatmentPeriodTimes.Where(x => x.TreatmentPeriodTempTimeId.HasValue).Select(x => x.TreatmentPeriodTempTimeId.Value).ToList());
                _context.DoctorReserveTimes.AddRange(times);
                await _context.SaveChangesAsync();
                // Commit happens only after the save. If anything throws before this point,
                // disposing the uncommitted transaction rolls it back.
                await transaction.CommitAsync();
            }
            finally
            {
                if (transaction != null)
                    await transaction.DisposeAsync();
            }
        }

        /// <summary>
        /// Replaces all services of one session time with the requested list and prices each from
        /// its center service detail.
        /// </summary>
        public async Task UpdateTreatmentPeriodTimeServicesAsync(AddTreatmentPeriodTimeServiceRangeDto addTreatmentPeriodTimeServiceDto)
        {
            Ensure.ArgumentNotNull(addTreatmentPeriodTimeServiceDto, nameof(addTreatmentPeriodTimeServiceDto));
            var centerId = _centerService.GetCenterId();
            var data = await _context.DoctorReserveTimes
                .FilterCenter(centerId)
                .Include(x => x.TreatmentPeriodTimeServices)
                .ThenInclude(x => x.TreatmentServiceBodyOrgans)
                .FirstOrDefaultAsync(x => x.Id == addTreatmentPeriodTimeServiceDto.TreatmentPeriodTimeId);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات زمان بندی  طرح درمان یافت نشد");
            }

            // Old body-area rows and services are removed first. The navigation is then pointed at
            // the new list, so EF inserts the new services under this time in the same save.
            _context.TreatmentServiceBodyOrgans.RemoveRange(data.TreatmentPeriodTimeServices.Where(x => x.TreatmentServiceBodyOrgans != null)
                .SelectMany(x => x.TreatmentServiceBodyOrgans));

            _context.TreatmentPeriodTimeServices.RemoveRange(data.TreatmentPeriodTimeServices);

            var services = _mapper.Map<List<TreatmentPeriodTimeService>>(addTreatmentPeriodTimeServiceDto.Services);
            data.TreatmentPeriodTimeServices = services;
            if (data.TreatmentPeriodTimeServices?.Any() == true)
            {
                // ToList snapshots the list before the awaited queries. Each service triggers one
                // untracked detail lookup and one cost calculation, so two services mean two
                // lookups. The computed cost is what gets stored on the service.
                foreach (var service in data.TreatmentPeriodTimeServices.ToList())
                {
                    var centerServiceDetail = await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.Id == service.CenterServiceDetailId);
                    service.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(centerServiceDetail);
                }
            }

            // Deletions of the old services and inserts of the new ones are written together here.
            await _context.SaveChangesAsync();
        }
    }
}
