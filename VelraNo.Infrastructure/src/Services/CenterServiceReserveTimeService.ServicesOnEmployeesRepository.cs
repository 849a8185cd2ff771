/*
 * Lists the services a reservation-time setting offers. It loads the active setting by id, then
 * the active shift-range services of that setting's center. Top-level services are always
 * returned, each stamped with the setting's reserve time and period. With a positive order id, the
 * center's child services are appended, minus those already linked to that order.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService(IReserveTimeEmployeesRepository repository) : ICenterServiceReserveTimeService, IScopedDependency
{
    private readonly IReserveTimeEmployeesRepository _repository = repository;

    public async Task<List<GetServicesForReserveTimeDto>> GetServicesForReserveTimeAsync(GetServicesForReserveTimeParams request)
    {
        // Missing or negative ids are rejected before any query; zero passes here and simply finds
        // no row below.
        if (!request.ReserveTimeId.HasValue || request.ReserveTimeId.Value < 0)
            throw new BadRequestException("کد ارائه دهنده خدمت نامعتبر است.");

        // Only the three fields the DTOs need are projected; FirstOrDefaultAsync yields null when
        // no active row has this id.
        var reserveTime = await _repository.GetQuery()
            .Where(x => x.IsActive && x.Id == request.ReserveTimeId.Value)
            .Select(x => new
            {
                x.ReserveTime,
                x.ReserveTimePeriod,
                x.CenterId
            })
            .FirstOrDefaultAsync();

        if (reserveTime == null)
            throw new BadRequestException("تنظیمات بازه زمانی نامعتبر است.");

        // Not executed here; each later Where on it runs as its own untracked database query.
        var queryCenterServiceShiftRangeService = _repository.GetDbSet<Domain.Entities.CenterServiceShiftRangeService>().AsNoTracking()
            .Where(x => x.IsActive && x.CenterId == reserveTime.CenterId)
            .AsQueryable();

        // Top-level services only: a center with parents A, B and child C gives [A, B] here.
        var result = await queryCenterServiceShiftRangeService.Where(x => !x.ParentId.HasValue).Select(x => new GetServicesForReserveTimeDto
        {
            Id = x.Id,
            Title = x.Title,
            ClinicTypeId = x.ClinicTypeId,
            ReserveTime = reserveTime.ReserveTime,
            ReserveTimePeriod = reserveTime.ReserveTimePeriod,
            Duration = x.Duration
        }).ToListAsync();

        // A null or zero order id skips the child services, so only top-level services are
        // returned.
        if (request.OrderId.HasValue && request.OrderId.Value > 0)
        {
            var Albums = await queryCenterServiceShiftRangeService.Where(x => x.ParentId.HasValue)
                             .Select(x => new GetServicesForReserveTimeDto
                             {
                                 Id = x.Id,
                                 Title = x.Title,
                                 ClinicTypeId = x.ClinicTypeId,
                                 ReserveTime = reserveTime.ReserveTime,
                                 ReserveTimePeriod = reserveTime.ReserveTimePeriod,
                                 Duration = x.Duration
                             }).ToListAsync();


            // Rows linking the order to services; below they serve only to filter the child list
            // by service id.
            var Registereds = await _repository.GetDbSet<Domain.Entities.Order_CenterServiceShiftRangeService>()
                                 .AsNoTracking()
                                 .Where(x => x.OrderId == request.OrderId.Value)
                                 .Select(x => new GetServicesForReserveTimeDto
                                 {
                                     Id = x.CenterServiceShiftRangeService.Id,
                                     Title = x.CenterServiceShiftRangeService.Title,
                                     ClinicTypeId = x.CenterServiceShiftRangeService.ClinicTypeId,
                                     ReserveTime = reserveTime.ReserveTime,
                                     ReserveTimePeriod = reserveTime.ReserveTimePeriod,
                                     Duration = x.CenterServiceShiftRangeService.Duration,
                                     IsSelected = true
                                 }).ToListAsync();

            // هر آیتم الحاقی که در مراجع رزرو شده باشد نباید نمایش داده شود

            foreach (var item in Registereds)
            {
                // For each linked row, only the first child with the same id is removed. With
                // children [C, D] and the order linked to C, [D] is appended, giving [A, B, D].
                var existingItem = Albums.FirstOrDefault(x => x.Id == item.Id);
                if (existingItem != null)
                    Albums.Remove(existingItem);
            }

            // The first result list excludes rows with a ParentId, so an add-on that was not
            // removed appears once in the combined output.
            result.AddRange(Albums);
        }

        // Top-level services come first, followed by any remaining child services.
        return result;
    }
}
