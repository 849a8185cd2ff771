/*
 * Validates a request that links one doctor to a set of center services in a given clinic and
 * office, then stores one record per service. Every item is checked first, and nothing is added to
 * the context until the whole list passes. A failed check throws BadRequestException, so none of
 * the request is saved. The validation loop also changes the request items in place, and the
 * mapping step later reads those changed values.
 */
using System.Linq.Expressions;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlTypes;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Responses.CenterService;
using VelraNo.Application.DTOs.Responses.Doctor;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorCenterService : IDoctorCenterService, IScopedDependency
{
    /// <summary>
    /// The caller is expected to fill CenterServices. Each item supplies a service detail and its
    /// payment settings. The clinic, office and doctor ids come from the outer request and apply to
    /// every item.
    /// </summary>
    public async Task AddDoctorCenterServiceAsync(AddDoctorCenterServiceDto addDoctorCenterServiceDto)
    {
        Ensure.ArgumentNotNull(addDoctorCenterServiceDto, nameof(addDoctorCenterServiceDto));

        // AllAsync with "Id differs" is true only when no doctor has the requested id, and that
        // includes an empty Doctors table.
        if (await ctx.Doctors.AllAsync(x =>
                x.Id != addDoctorCenterServiceDto.DoctorId))
        {
            throw new BadRequestException("کد پزشک صحیح نمی باشد");
        }

        // Each item needs its own database queries, so the cost grows with the number of items in
        // the request.
        foreach (var item in addDoctorCenterServiceDto.CenterServices!)
        {
            // Finds the matching service detail for this clinic and office. ServiceCost is read
            // here so the fixed-amount share can be capped below.
            var serviceDetail = await ctx.CenterServiceDetails.AsNoTracking().Where(x =>
                    x.ServiceDetailId == item.ServiceDetailId && x.ClinicId == addDoctorCenterServiceDto.ClinicId &&
                    x.OfficeId == addDoctorCenterServiceDto.OfficeId)
                .Select(x =>
                    new { x.Id, x.ServiceCost })
                .FirstOrDefaultAsync();
            if (serviceDetail == null)
            {
                throw new BadRequestException($"کد خدمت مرکز {item.ServiceDetailId} صحیح نمی باشد");
            }

            // Only one share field is kept for each item. For example, with Percentage, percent 30
            // and amount 50000, the percent of 30 is kept and the amount is cleared to null.
            if (item.PaymentMethod == CenterServicePaymentMethodForProvider.Percentage)
            {
                if (item.DoctorFinancialPercent == null)
                {
                    throw new BadRequestException("درصد سهم پزشک مشخص نشده است");
                }

                item.DoctorFinancialAmount = null;
            }
            else
            {
                if (item.DoctorFinancialAmount == null)
                {
                    throw new BadRequestException("مبلغ سهم پزشک مشخص نشده است");
                }

                item.DoctorFinancialPercent = null;

                // A fixed share cannot be larger than the service cost. For example, an amount of
                // 50000 against a cost of 40000 is rejected, while an amount equal to the cost is
                // allowed.
                if (item.DoctorFinancialAmount > serviceDetail.ServiceCost)
                {
                    throw new BadRequestException("مبلغ سهم پزشک نمی تواند بیشتر از هزینه خدمت باشد");
                }
            }

            // Checks for an existing record with the same doctor, service, clinic and office.
            if (await ctx.DoctorCenterServices.AnyAsync(x =>
                    x.DoctorId == addDoctorCenterServiceDto.DoctorId && x.ServiceDetailId == item.ServiceDetailId &&
                    x.ClinicId == addDoctorCenterServiceDto.ClinicId &&
                    x.OfficeId == addDoctorCenterServiceDto.OfficeId))
            {
                throw new BadRequestException($"کد خدمت {item.ServiceDetailId} قبلا برای این پزشک به ثبت رسیده است");
            }
        }


        // Maps the items after the loop has adjusted them. CalculationBasisPercent falls back to
        // 100 when the request leaves it null.
        await ctx.DoctorCenterServices.AddRangeAsync(addDoctorCenterServiceDto.CenterServices!.Select(
            addDoctorCenterService => new Domain.Entities.DoctorCenterService
            {
                ClinicId = addDoctorCenterServiceDto.ClinicId,
                OfficeId = addDoctorCenterServiceDto.OfficeId,
                DoctorId = addDoctorCenterServiceDto.DoctorId,
                ServiceDetailId = addDoctorCenterService.ServiceDetailId,
                DoctorFinancialAmount = addDoctorCenterService.DoctorFinancialAmount,
                DoctorFinancialPercent = addDoctorCenterService.DoctorFinancialPercent,
                ShaffKharidCode = addDoctorCenterService.ShaffKharidCode,
                PaymentMethod = addDoctorCenterService.PaymentMethod,
                HolidayDoctorFinancialPercent = addDoctorCenterService.HolidayDoctorFinancialPercent,
                HolidayDoctorFinancialAmount = addDoctorCenterService.HolidayDoctorFinancialAmount,
                MorningDoctorFinancialPercent = addDoctorCenterService.MorningDoctorFinancialPercent,
                MorningDoctorFinancialAmount = addDoctorCenterService.MorningDoctorFinancialAmount,
                EveningDoctorFinancialPercent = addDoctorCenterService.EveningDoctorFinancialPercent,
                EveningDoctorFinancialAmount = addDoctorCenterService.EveningDoctorFinancialAmount,
                NightDoctorFinancialPercent = addDoctorCenterService.NightDoctorFinancialPercent,
                NightDoctorFinancialAmount = addDoctorCenterService.NightDoctorFinancialAmount,
                CalculationBasisPercent = addDoctorCenterService.CalculationBasisPercent ?? 100
            }));
        // One save call commits all the new records together.
        await ctx.SaveChangesAsync();
    }
}
