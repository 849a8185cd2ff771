/*
 * Builds the reception view of a page of center services, each with its material items priced and,
 * when conventional insurance applies, split into insured share and expected patient amount.
 * Services are optionally filtered by keyword in Name or Code, then ordered and paged, and the
 * details of only that page's services are loaded in one query and matched per service in memory.
 * Each material's cost comes from the cost-and-insurance service for the request's insurance type
 * item. The per-material figures are then summed into the service's totals.
 */
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorCenterService : IDoctorCenterService, IScopedDependency {
    public async Task<IEnumerable<GetDoctorCenterServiceResponseForReception>>
        GetDoctorCenterServiceForReception(GetDoctorCenterServicesParameters request) {
        var resultDto = new List<GetDoctorCenterServiceResponseForReception>();

        // The share split runs only when the global conventional insurance setting is On and the
        // request carries both X and Y.
        var showConventionalIns = Extensions.ConventionalInsuranceStatus == ConventionalInsuranceStatus.On &&
                                  request is { X: not null, Y: not null };

        // A ratio X of 1 gives a share of 1 whatever Y is; any other X is divided by Y.
        var expectedShare = request.X == 1 ? 1 : request.X / request.Y;

        var queryCenterServices = _centerServiceRepository.GetAllWithIQueryable();
        if (request.Keyword != null)
            queryCenterServices = queryCenterServices.Where(q =>
                q.Name.Contains(request.Keyword) || q.Code.Contains(request.Keyword));

        var centerService = queryCenterServices
            .GetPagedAndOrderBy(request.OrderBy, request.OrderType, request.CurrentPage,
                request.PerPage);

        var queryCenterServiceDetail = _centerServiceDetailRepository.GetAllWithIQueryable();
        // Groups every detail row in the table by parent, not just those of the current page, so
        // HasCenterServiceMaterial can tell whether a service has any detail at all.
        var centerServiceDetailGroup = queryCenterServiceDetail.GroupBy(q => q.ParentId)
            .ToList().Distinct();

        // Page ids restrict the detail query, so only details belonging to returned services are
        // read from the store.
        var parentIds = centerService.Select(q => q.Id)
            .ToList();

        var matchingQuery = queryCenterServiceDetail.Where(q => parentIds.Contains(q.ParentId));
        var centerCenterServiceDetails = matchingQuery.ToList();


        foreach (var item in centerService) {
            var materialsInInsurance = new List<GetCenterServiceMaterialResponse>();
            var detail = centerCenterServiceDetails.Where(q => q.ParentId == item.Id).ToList();
            if (detail != null) {
                foreach (var detailItem in detail) {
                    if (detailItem.DetailType == DetailType.Material) {
                        var resultMaterial = new GetCenterServiceMaterialResponse();
                        resultMaterial.Id = detailItem.Id;
                        resultMaterial.Name = detailItem.Name;
                        resultMaterial.Count = detailItem.Count;

                        var totalCost =
                            await _costAndInsuranceService
                                .CalculateAllMaterialTotalCost(request.InsuranceTypeItemId,
                                    new CostAndInsuranceCalculationRequest {
                                        CenterServiceDetailId = detailItem.Id,
                                        SystemCode = item.SystemCode
                                    }).ConfigureAwait(false);

                        // A calculated cost of zero or less falls back to the detail's own Amount;
                        // either value is rounded with the same helper.
                        if (totalCost > 0)
                            resultMaterial.TotalCost =
                                Extensions.GetThreeDigitRoundedNumber(
                                    totalCost,
                                    _rfQuery);
                        else
                            resultMaterial.TotalCost =
                                Extensions.GetThreeDigitRoundedNumber(
                                    detailItem.Amount,
                                    _rfQuery);


                        if (showConventionalIns) {
                            resultMaterial.TotalShareAmount = resultMaterial.TotalCost;

                            var materialTotalCost =
                                await _costAndInsuranceService
                                    .CalculateAllMaterialTotalCost(request.InsuranceTypeItemId,
                                        new CostAndInsuranceCalculationRequest {
                                            CenterServiceDetailId = detailItem.Id,
                                            SystemCode = item.SystemCode
                                        }).ConfigureAwait(false);
                            // Only the part of the calculated cost above the detail's Amount is
                            // shared, rounded to a whole number. For example, a cost of 150 over
                            // an Amount of 100 with a share of 0.5 gives 25. A cost at or below
                            // Amount gives a share of zero.
                            if (materialTotalCost > detailItem.Amount) {
                                var interestCost = materialTotalCost - detailItem.Amount;
                                var payableMaterialAmount = interestCost * expectedShare;
                                resultMaterial.TotalShareAmount = Math.Round(payableMaterialAmount, 0);
                            } else {
                                resultMaterial.TotalShareAmount = 0;
                            }

                            materialsInInsurance.Add(resultMaterial);
                        } else {
                            materialsInInsurance.Add(resultMaterial);
                        }
                    }
                }
            }

            // Count is the number of material details only, while HasCenterServiceMaterial is true
            // for any detail type.
            var result = new GetDoctorCenterServiceResponseForReception {
                Count = materialsInInsurance.Count,
                Id = item.Id,
                Name = item.Name,
                Code = item.Code,
                ExecutionTime = item.ExecutionTime,
                InsuranceSupplementaryCost = item.InsuranceSupplementaryCost,
                HasCenterServiceMaterial = centerServiceDetailGroup.Select(q => q.Key)
                    .Contains(item.Id),
                HasSupplementaryCost = Extensions.IncludeSupplementaryFee == IncludeSupplementaryFee.Yes
                    ? item.InsuranceSupplementaryCost != 0
                    : item.InsuranceSupplementaryCost != 0 && item.SupplementaryCost != 0,
                HasPrescribedLimit = item.HasPrescribedLimit,
                HasAssessing = item.HasAssessing,
                GroupsOfServices = item.GroupsOfService,
                HasV2 = item.HasV2,
                MaterialInsuranceAmounts = materialsInInsurance
            };

            if (showConventionalIns) {
                // Each material's expected amount is its cost minus its share, so a material
                // costing 150 with a share of 25 adds 125.
                result.TotalShareAmount = 0;
                foreach (var materialItem in result.MaterialInsuranceAmounts) {
                    result.TotalShareAmount += materialItem.TotalShareAmount;
                    result.TotalCost += materialItem.TotalCost;
                    result.ExpectedAmount += materialItem.TotalCost - materialItem.TotalShareAmount;
                }
            } else {
                // Without conventional insurance the whole material cost counts as expected, so
                // ExpectedAmount equals TotalCost.
                foreach (var materialItem in result.MaterialInsuranceAmounts) {
                    result.TotalCost += materialItem.TotalCost;
                    result.ExpectedAmount += materialItem.TotalCost;
                }
            }

            resultDto.Add(result);
        }

        // Holds one entry per service on the requested page, or an empty list when the page has no
        // services.
        return resultDto;
    }
}
