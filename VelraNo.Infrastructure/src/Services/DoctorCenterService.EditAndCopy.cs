/*
 * Edits, bulk-deletes and copies doctor service records, and replaces a doctor's auto-add list,
 * all through the shared ctx. Each method checks its argument, stages changes on ctx, and commits
 * them with a single SaveChangesAsync at the end, so a throw partway through leaves nothing saved
 * by that call. Updates fan out from one record to every row with the same doctor, office, clinic
 * and service detail. Copies add only the service details a target doctor does not already have in
 * the given center.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using AutoMapper.QueryableExtensions.Impl;
using DNTCommon.Web.Core;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorCenterService : IDoctorCenterService, IScopedDependency
{
    public async Task DeleteDoctorCenterServiceAsync(DeleteDoctorCenterServiceRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Distinct keeps a repeated id from being found and removed twice.
        foreach (var id in request.Ids.Distinct())
        {
            var entity = await ctx.DoctorCenterServices.FindAsync(id);

            // A missing id throws before SaveChangesAsync, so removals staged for earlier ids in
            // the same request are not saved by this call.
            if (entity is null)
                throw new BadRequestException($"اطلاعات خدمت پزشک با کد {id} یافت نشد");

            ctx.DoctorCenterServices.Remove(entity);
        }

        await ctx.SaveChangesAsync();
    }

    public async Task UpdateDoctorCenterServiceAsync(UpdateDoctorCenterServiceRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // This untracked read only supplies the four key values used to find the matching group.
        var centerService = await ctx.DoctorCenterServices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.Id);
        if (centerService is null)
            throw new BadRequestException($"اطلاعات خدمت پزشک با کد {request.Id} یافت نشد");

        // This matches the requested row and any duplicates sharing its doctor, office, clinic and
        // service detail, so they all get the same values.
        var entities = await ctx.DoctorCenterServices
            .Where(x => x.DoctorId == centerService.DoctorId &&
                        x.OfficeId == centerService.OfficeId &&
                        x.ClinicId == centerService.ClinicId &&
                        x.ServiceDetailId == centerService.ServiceDetailId)
            .ToListAsync();

        foreach (var item in entities)
        {
            // Only these six fields are overwritten; the morning, evening and night fields set by
            // the copy method stay as they were.
            item.DoctorFinancialPercent = request.DoctorFinancialPercent;
            item.DoctorFinancialAmount = request.DoctorFinancialAmount;
            item.HolidayDoctorFinancialPercent = request.HolidayDoctorFinancialPercent;
            item.HolidayDoctorFinancialAmount = request.HolidayDoctorFinancialAmount;
            item.PaymentMethod = request.PaymentMethod;
            // A null basis is stored as 100, e.g. a request with no CalculationBasisPercent saves
            // 100.
            item.CalculationBasisPercent = request.CalculationBasisPercent ?? 100;
        }

        await ctx.SaveChangesAsync();
    }

    public async Task CopyDoctorCenterServicesAsync(CopyDoctorServiceDto copyDoctorServiceDto)
    {
        Ensure.ArgumentNotNull(copyDoctorServiceDto, nameof(copyDoctorServiceDto));

        // These are the requested service detail ids, used to narrow the existence query for each
        // doctor.
        var serviceDetailIds = copyDoctorServiceDto.DoctorServicesDto.Select(x => x.ServiceDetailId).ToList();

        // Distinct matters because the existence query reads the database, which cannot see rows
        // staged for an earlier iteration.
        foreach (var doctorId in copyDoctorServiceDto.DoctorIds.Distinct())
        {
            var existing = await ctx.DoctorCenterServices
                .Where(x => x.DoctorId == doctorId && x.ClinicId == copyDoctorServiceDto.ClinicId &&
                            x.OfficeId == copyDoctorServiceDto.OfficeId && serviceDetailIds.Contains(x.ServiceDetailId))
                .Select(x => x.ServiceDetailId)
                .ToListAsync();

            // Only missing service details are added: if the copy holds details 5 and 7 and the
            // doctor already has 7 in this clinic and office, only 5 is added.
            ctx.DoctorCenterServices.AddRange(copyDoctorServiceDto.DoctorServicesDto
                .Where(x => !existing.Contains(x.ServiceDetailId))
                .Select(x => new Domain.Entities.DoctorCenterService
                {
                    ClinicId = copyDoctorServiceDto.ClinicId,
                    OfficeId = copyDoctorServiceDto.OfficeId,
                    DoctorId = doctorId,
                    ServiceDetailId = x.ServiceDetailId,
                    PaymentMethod = x.PaymentMethod,
                    DoctorFinancialPercent = x.DoctorFinancialPercent,
                    DoctorFinancialAmount = x.DoctorFinancialAmount,
                    HolidayDoctorFinancialPercent = x.HolidayDoctorFinancialPercent,
                    HolidayDoctorFinancialAmount = x.HolidayDoctorFinancialAmount,
                    MorningDoctorFinancialPercent = x.MorningDoctorFinancialPercent,
                    MorningDoctorFinancialAmount = x.MorningDoctorFinancialAmount,
                    EveningDoctorFinancialPercent = x.EveningDoctorFinancialPercent,
                    EveningDoctorFinancialAmount = x.EveningDoctorFinancialAmount,
                    NightDoctorFinancialPercent = x.NightDoctorFinancialPercent,
                    NightDoctorFinancialAmount = x.NightDoctorFinancialAmount,
                    CalculationBasisPercent = x.CalculationBasisPercent ?? 100
                }));
        }

        // One save commits the new rows for all target doctors together.
        await ctx.SaveChangesAsync();
    }

    public async Task UpdateReceptionAutoAddServices(UpdateReceptionAutoAddServicesDto updateReceptionAutoAddServicesDto)
    {
        Ensure.ArgumentNotNull(updateReceptionAutoAddServicesDto, nameof(updateReceptionAutoAddServicesDto));

        // The whole current auto-add set for this doctor in the center from the DTO is loaded, to
        // be replaced.
        var current = await ctx.AutoAddDoctorCenterServices
            .FilterCenter(updateReceptionAutoAddServicesDto)
            .Where(x => x.DoctorId == updateReceptionAutoAddServicesDto.DoctorId)
            .ToListAsync();
        // Removing first makes this a full replace, so an empty DoctorCenterServices list clears
        // the doctor's auto-add set.
        ctx.AutoAddDoctorCenterServices.RemoveRange(current);

        // Distinct stops the same service id from being added twice.
        foreach (var doctorCenterServiceId in updateReceptionAutoAddServicesDto.DoctorCenterServices.Distinct())
        {
            ctx.AutoAddDoctorCenterServices.Add(new AutoAddDoctorCenterService
            {
                ClinicId = updateReceptionAutoAddServicesDto.ClinicId,
                OfficeId = updateReceptionAutoAddServicesDto.OfficeId,
                DoctorId = updateReceptionAutoAddServicesDto.DoctorId,
                DoctorCenterServiceId = doctorCenterServiceId
            });
        }

        await ctx.SaveChangesAsync();
    }
}
