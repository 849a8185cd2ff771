/*
 * Builds the reception list of center services that one assistant offers in the current center.
 * The request is validated first: a contract is required when the center uses a tariff, and the
 * contract, assistant and insurance ids must exist. It then loads the assistant's service entries,
 * filters the center's top-level service details by the request fields, and prices each row
 * through the center service detail service. The rows are mapped to responses, and each response
 * gets its child services, the assistant entry id and per-material prices. The context, mapper and
 * helper services used here are fields declared outside this method.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantCenterServiceService : IAssistantCenterServiceService, IScopedDependency
{
    public async Task<IEnumerable<GetAssistantCenterServiceForReceptionResponse?>> GetAssistantCenterServicesForReceptionAsync(GetAssistantCenterServicesForReceptionParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        
        // The tariff setting only decides whether a contract id is mandatory; the contract filter
        // further down applies whenever an id is sent.
        var isCenterUseTariff = await _centerSettingService.IsCenterUseTariffAsync();
        if (isCenterUseTariff)
        {
            if (request.InsuranceContractId == null)
                throw new BadRequestException("ارسال کد قرارداد در زمان استفاده مرکز از تعرفه جهت دریافت لیست خدمات پزشک الزامی می باشد");
        }
        
        if (request.InsuranceContractId != null)
        {
            // AllAsync is true when no contract has this id, including when the table is empty, so
            // a true result means the id was not found.
            var exist = await _context.InsuranceContracts.AllAsync(x => x.Id != request.InsuranceContractId);
            if (exist)
                throw new BadRequestException("کد قرارداد صحیح نمی باشد");
        }
        
        // The request passes only if some user has this id and is an assistant. Otherwise
        // AllAsync is true and the request is rejected.
        var assistantExistFilter = await _context.Users.AllAsync(x => x.Id != request.AssistantId || !x.UserTypes.Any(t => t.UserTypeId == AppUserType.Assistant));
        if (assistantExistFilter)
            throw new BadRequestException("کد دستیار صحیح نمی باشد");
        
        // The insurance id is checked only when no contract id was sent.
        if (request.InsuranceContractId == null)
        {
            var exist = await _context.Insurances.AllAsync(x => x.Id != request.InsuranceId);
            if (exist)
                throw new BadRequestException("کد بیمه صحیح نمی باشد");
        }
        
        var centerInfo = _centerService.GetCenterId();
        // Only this assistant's entries in the current center are read; their ServiceDetailIds
        // limit the service list, and their Ids become the response ids later.
        var assistantCenterServicesQuery = _context.AssistantCenterServices.FilterCenter(centerInfo).Where(x => x.AssistantId == request.AssistantId);
        var assistantCenterDetailsParams = await assistantCenterServicesQuery.Select(x => new
        {
            x.Id,
            x.ServiceDetailId,
            x.AssistantFinancialAmount,
            x.AssistantFinancialPercent,
        }).ToListAsync();
        
        var asCenterServiceDetails = assistantCenterDetailsParams;
        
        // Only live services are loaded; the list below keeps the parent ones and the children
        // are read from here. Custom ids and steps are limited to the current clinic and office,
        // and split queries avoid one wide join across these collections.
        var baseQuery = _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Include(x => x.ServiceDetail)
            .Include(x => x.ServiceDetail.Child)
            .Include(x => x.ServiceDetail.ServiceDetailCustomIds.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.InsuranceFunds)
            .ThenInclude(x => x.Insurance)
            .Include(x => x.CenterServiceMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Material)
            .Include(x => x.CenterServiceMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Insurance)
            .Include(x => x.Teeth)
            .Include(x => x.ServiceDetail.Steps.Where(s => s.ClinicId == centerInfo.ClinicId && s.OfficeId == centerInfo.OfficeId))
            .AsNoTracking()
            .Where(x => !x.IsDelete)
            .AsSplitQuery().AsQueryable();
        
        // دریافت مشخصات خدمات پزشک از پارامترهای مراکز خدماتی
        var query = baseQuery.Where(x => x.ServiceDetail.ParentId == null && asCenterServiceDetails.Select(s => s.ServiceDetailId).Contains(x.ServiceDetailId));
        
        // Without a contract, rows for the requested insurance or for insurance id 1 are kept, and
        // only rows that have no contract.
        if (request.InsuranceId != null)
            query = query.Where(x => (x.InsuranceFunds.InsuranceId == request.InsuranceId || x.InsuranceFunds.InsuranceId == 1) && x.InsuranceContractId == null);
        
        if (request.InsuranceContractId != null)
            query = query.Where(x => x.InsuranceContractId == request.InsuranceContractId);
        
        if (request.ServiceDetailId != null)
            query = query.Where(x => x.ServiceDetailId == request.ServiceDetailId);
        
        if (!string.IsNullOrWhiteSpace(request.Title))
            query = query.Where(x => x.ServiceDetail.Title.Contains(request.Title));
        
        if (request.CustomCenterServiceId != null)
            query = query.Where(x => x.ServiceDetail.ServiceDetailCustomIds.Any(c => c.CustomId == request.CustomCenterServiceId && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId));
        
        if (request.ContractType != null)
            query = query.Where(x => x.InsuranceContractId != null && x.InsuranceContract.ContractType == request.ContractType);
        
        // Code lists filter only when they have elements; an empty list leaves the query
        // unchanged.
        if (request.TaminSrvCodes.Any())
            query = query.Where(x => x.ServiceDetail.TaminSrvCode != null && request.TaminSrvCodes.Contains(x.ServiceDetail.TaminSrvCode));
        
        if (request.NationalCodes.Any())
            query = query.Where(x => x.ServiceDetail.NationalCode != null && request.NationalCodes.Contains(x.ServiceDetail.NationalCode));
        
        // فیلتر گروه خدمات
        if (request.ServiceDetailGroupId != null)
            query = query.Where(x => x.ServiceDetail.GroupId != null && x.ServiceDetail.GroupId == request.ServiceDetailGroupId);
        
        // فیلتر نمایش خدمات در پذیرش و آزمایشگاه
        if (request.ShowInLabReception != null)
            query = query.Where(x => x.ServiceDetail.ShowInLabReception == request.ShowInLabReception.Value);
        
        // Everything above only composes the query; it runs here, with split queries for the
        // included collections.
        var list = await query.ToListAsync();
        
        foreach (var row in list)
        {
            // Costs are computed one row at a time and written onto the untracked entities so that
            // the mapper copies them into the responses.
            row.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(row);
        }
        
        var result = _mapper.Map<List<GetAssistantCenterServiceForReceptionResponse>>(list);
        
        // دریافت آیدی مواد پذیرشی مراکز
        var materialIds = result.Where(x => x.CenterServiceMaterials != null).SelectMany(x => x.CenterServiceMaterials).Select(x => x.MaterialId).Distinct().ToList();
        
        List<MaterialInsuranceAmount> centerMaterials = new();
        
        if (materialIds.Count > 0)
        {
            centerMaterials = await _context.MaterialInsuranceAmount.Include(x => x.Insurance).Include(x => x.Material)
                .AsNoTracking()
                .Where(x => materialIds.Contains(x.MaterialId) && x.Insurance.Name.Contains("آزاد"))
                .ToListAsync();
        }
        
        foreach (var item in result)
        {
            // دریافت خدمات فرزند
            var childIds = list.Where(x => x.ServiceDetailId == item.ServiceDetailId).SelectMany(x => x.ServiceDetail.Child)
                .Select(x => x.Id)
                .Distinct()
                .ToList();

            // One query per response loads its children from baseQuery, so deleted rows are
            // dropped and the same includes apply. The contract must equal the request's; under EF
            // Core's default null handling, a null request value matches only rows with no
            // contract.
            var child = await baseQuery
                .Where(x =>
                    childIds.Contains(x.ServiceDetailId) &&
                    x.InsuranceContractId == request.InsuranceContractId)
                .ToListAsync();

            // When no child rows are found, Child keeps whatever value the mapper gave it.
            if (child.Any())
                item.Child = _mapper.Map<List<GetAssistantCenterServiceForReceptionResponse>>(child);

            // تخصیص آیدی به آبجکت
            item.Id = asCenterServiceDetails.FirstOrDefault(s => s.ServiceDetailId == item.ServiceDetailId)?.Id ?? 0;

            // The loop runs over a copy because the body may add to item.CenterServiceMaterials,
            // and changing a list while enumerating it directly throws.
            foreach (var centerMaterial in item.CenterServiceMaterials.ToList())
            {
                // The price is looked up by material id alone, one call per material, so it does
                // not depend on this service's insurance or contract.
                var materialPrice = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = centerMaterial.MaterialId });
                centerMaterial.Price = materialPrice;
            
                if (!item.CenterServiceMaterials.Any(x => x.MaterialId == centerMaterial.MaterialId))
                {
                    var hsuCode = centerMaterials.FirstOrDefault(x => x.MaterialId == centerMaterial.MaterialId);
                    var centerMaterialHsuCode = _mapper.Map<GetCenterServiceMaterialResponse>(hsuCode);
                    centerMaterialHsuCode.Price = centerMaterial.Price;
                    item.CenterServiceMaterials.Add(centerMaterialHsuCode);
                }
            }
        }
        
        // Responses keep the order of the materialized query, and each one carries its own
        // children and material prices.
        return result;
    }
}
