/*
 * Prices each requested material line against its stored insurance settings and gathers the
 * results into one response. Each line's record is read with its coverage settings and names, then
 * passed with the requested count to the material insurance service's price calculation. Lines are
 * handled one at a time, with one query and one price call each, awaited in turn. The first line
 * whose record is missing throws, so the caller gets no partial result.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    /// <inheritdoc/>
    public async Task<CalculateFactorDetailsResponse> CalculateFactorDetailsAsync(CalculateFactorDetailsDto request)
    {
        var response = new CalculateFactorDetailsResponse();

        // Rows are added in request order, and an empty material list returns the response with no
        // rows added.
        foreach (var item in request.Materials)
        {
            // The projection reads only the coverage fields and the three names, pulled through
            // the navigation properties in the same query. A repeated id is queried again and
            // gives a second row.
            var materialDetail = await _context.MaterialInsuranceAmount
                                          .Where(x => x.Id == item.MaterialInsuranceAmountId)
                                          .Select(x => new
                                          {
                                              x.MaterialId,
                                              x.PaymentMethod,
                                              x.InsurancePercent,
                                              x.InsurancePaymentCeiling,
                                              x.InsuranceFixedAmount,
                                              x.SupplementInsurancePaymentMethod,
                                              x.SupplementInsurancePercent,
                                              x.SupplementInsurancePaymentCeiling,
                                              x.SupplementInsuranceFixedAmount,
                                              SupplementInsuranceName = x.SupplementInsurance.Title,
                                              InsuranceName = x.Insurance.Name,
                                              MaterilName = x.Material.Name
                                          })
                                .FirstOrDefaultAsync();

            if (materialDetail == null)
            {
                // The exception stops the loop, so any rows already priced are discarded along
                // with the response.
                throw new BadRequestException($"اطلاعات مواد مصرفی با کد {item.MaterialInsuranceAmountId} یافت نشد");
            }

            // Count comes from the request, while every payment method, percent, ceiling and fixed
            // amount comes from the stored record.
            var calculatePrice = await _materialInsuranceService.CalculatePriceAsync(new CalculateMaterialInsuranceAmountDto
            {
                Count = item.Count,
                MaterialId = materialDetail.MaterialId,
                PaymentMethod = materialDetail.PaymentMethod,
                InsurancePercent = materialDetail.InsurancePercent,
                InsurancePaymentCeiling = materialDetail.InsurancePaymentCeiling,
                InsuranceFixedAmount = materialDetail.InsuranceFixedAmount,
                SupplementInsurancePaymentMethod = materialDetail.SupplementInsurancePaymentMethod,
                SupplementInsurancePercent = materialDetail.SupplementInsurancePercent,
                SupplementInsurancePaymentCeiling = materialDetail.SupplementInsurancePaymentCeiling,
                SupplementInsuranceFixedAmount = materialDetail.SupplementInsuranceFixedAmount,
            });

            // The row echoes the requested id and count next to the computed unit price, total,
            // and patient, insurance and supplement-insurance shares.
            var materialInfo = new CalculateFactorDetailsResponse.MaterialInfo(
                item.MaterialInsuranceAmountId,
                materialDetail.MaterilName,
                materialDetail.InsuranceName,
                materialDetail.SupplementInsuranceName,
                item.Count,
                calculatePrice.UnitPrice,
                calculatePrice.Price,
                calculatePrice.PatientShareAmount,
                calculatePrice.InsuranceShareAmount,
                calculatePrice.SupplementInsuranceShareAmount);

            response.Materials.Add(materialInfo);
        }
        return response;
    }
}
