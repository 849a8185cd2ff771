/*
 * Sets a sale factor request's insurance and supplementary insurance from the material insurance
 * amounts its detail lines reference. A first pass picks both values, a second pass queries each
 * line again and rejects any line that disagrees, and only then are the values written onto the
 * request.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Exceptions;
using System.Net.Http.Json;
using System.Web;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    private async Task SetSaleFactorInsuranceId(AddSaleFactorDto request)
    {
        // Zero and 1 count as unsettled and are overwritten by the next line's InsuranceId, so the
        // first other value sticks; with no details, 0 and null are written.
        int insuranceId = 0;
        int? supplementInsuranceId = default;
        foreach (var item in request.SaleFactorDetails)
        {
            // Stops querying once both values are settled.
            if (insuranceId != 0 && insuranceId != 1 && supplementInsuranceId.HasValue)
                break;

            var result = await _context.MaterialInsuranceAmount
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .Select(x => new { x.InsuranceId, x.SupplementInsuranceId })
                .FirstOrDefaultAsync();

            if (insuranceId == 0 || insuranceId == 1)
                insuranceId = result.InsuranceId;

            // Keeps the first non-null supplementary insurance.
            supplementInsuranceId ??= result.SupplementInsuranceId;
        }

        foreach (var item in request.SaleFactorDetails)
        {
            var result = await _context.MaterialInsuranceAmount
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .Select(x => new { x.InsuranceId, x.SupplementInsuranceId })
                .FirstOrDefaultAsync();

            // Every line must match the chosen InsuranceId, so lines with 1 then 5 settle on 5 and
            // the first line then throws.
            if (result.InsuranceId != insuranceId)
                throw new BadRequestException("فروش مواد مصرفی با بیمه های مختلف در یک فاکتور مجاز نمی باشد");

            // Lines without a supplementary insurance pass, and any other must match the chosen
            // one.
            if (result.SupplementInsuranceId != null && result.SupplementInsuranceId != supplementInsuranceId)
                throw new BadRequestException("فروش مواد مصرفی با بیمه های تکمیلی مختلف در یک فاکتور مجاز نمی باشد");
        }

        request.InsuranceId = insuranceId;
        request.SupplementInsuranceId = supplementInsuranceId;
    }
}
