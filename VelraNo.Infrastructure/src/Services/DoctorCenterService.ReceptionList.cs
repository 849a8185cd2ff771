/*
 * Returns the center service details a doctor offers at reception, shaped as reception responses.
 * The request is checked first: a contract id is required when the center uses tariffs, and any
 * given contract, doctor and (when there is no contract) insurance id must exist. A query over the
 * current center's service details is then narrowed to the parent service, the doctor's own
 * services and each optional filter. Each row gets its cost from the detail service before it is
 * mapped. Each mapped item then receives its child services, its doctor service id, not-allowed
 * and auto-add flags, and a price for each material from the material service.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services
{
    public partial class DoctorCenterService(ApplicationDbContext ctx, IMapper mapper, ICenterService centerService, ICenterServiceDetailService centerServiceDetailService, ICenterSettingService centerSettingService, IMaterialService materialService) : IDoctorCenterService, IScopedDependency
    {
        public async Task<IEnumerable<GetDoctorCenterServiceResponseForReception>> GetDoctorCenterServicesForReceptionAsync(GetDoctorCenterServicesParameters request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            
            // The tariff rule runs before the existence checks, so a missing contract id is
            // rejected even when other ids are also bad.
            if (await centerSettingService.IsCenterUseTariffAsync())
            {
                if (request.InsuranceContractId == null)
                {
                    throw new BadRequestException("ارسال کد قرارداد در زمان استفاده مرکز از تعرفه جهت دریافت لیست خدمات پزشک الزامی می باشد");
                }
            }

            if (request.InsuranceContractId != null)
            {
                // AllAsync with != is true only when no contract row has this id, so the throw
                // fires for an unknown id, and also when the table is empty.
                var isValid = await ctx.InsuranceContracts.AllAsync(x => x.Id != request.InsuranceContractId);
                if (isValid) throw new BadRequestException("کد قرارداد صحیح نمی باشد");
            }

            // The same pattern applies to the doctor, and unlike the contract and insurance,
            // DoctorId is checked on every call.
            var isValidDr = await ctx.Doctors.AllAsync(x => x.Id != request.DoctorId);
            if (isValidDr) throw new BadRequestException("کد پزشک صحیح نمی باشد");

            // Insurance is validated only when no contract id is sent, so with a contract,
            // InsuranceId passes unchecked.
            if (request.InsuranceContractId == null)
            {
                var isValidIns = await ctx.Insurances.AllAsync(x => x.Id != request.InsuranceId);
                if (isValidIns) throw new BadRequestException("کد بیمه صحیح نمی باشد");
            }

            // centerInfo supplies the ClinicId and OfficeId used by FilterCenter and by the custom
            // id and step filters below.
            var centerInfo = centerService.GetCenterId();

            // Loaded into memory once so the loop below can set NotAllowed without more queries,
            // and each pair blocks a service only for its own insurance.
            var notAllowedServices = await ctx.DoctorNotAllowedCenterServices.FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId).Select(x => new
            {
                x.ServiceDetailId, 
                x.InsuranceId
            }).ToListAsync();

            // These are the doctor's own rows at this center. Their ServiceDetailIds restrict the
            // main query, and their Id becomes each response's Id.
            var drCenterServiceDetails = await ctx.DoctorCenterServices
                .FilterCenter(centerInfo)
                .Where(x => x.DoctorId == request.DoctorId)
                .Select(s => new
                {
                    s.Id, 
                    s.ServiceDetailId,
                    s.DoctorFinancialAmount,
                    s.DoctorFinancialPercent
                })
                .ToListAsync();

            // The base query holds only the center and non-deleted filters. It is reused for child
            // services, so the parent, doctor and request filters added to qry never narrow the
            // children.
            IQueryable<CenterServiceDetail> baseQry = ctx.CenterServiceDetails.FilterCenter(centerInfo)
                .Include(x => x.ServiceDetail)
                .ThenInclude(x => x.ServiceDetailCustomIds.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId && c.IsDelete == false))
                .Include(x => x.InsuranceFunds)
                .ThenInclude(x => x.Insurance)
                .Include(x => x.CenterServiceMaterials)
                .ThenInclude(x => x.MaterialInsuranceAmount.Material)
                .Include(x => x.Teeth)
                .Include(x => x.CenterServiceMaterials)
                .ThenInclude(x => x.MaterialInsuranceAmount.Insurance)
                .Include(x => x.ServiceDetail)
                .ThenInclude(x => x.Steps.Where(s => s.ClinicId == centerInfo.ClinicId && s.OfficeId == centerInfo.OfficeId))
                .Include(x => x.ServiceDetail)
                .ThenInclude(x => x.Child)
                .Where(x => !x.IsDelete)
                .AsNoTracking()
                .AsSplitQuery();

            // EF Core compares a null parameter as IS NULL here, so a request without
            // ParentServiceDetailId returns only services with no parent.
            IQueryable<CenterServiceDetail> qry = baseQry.Where(x => x.ServiceDetail.ParentId == request.ParentServiceDetailId);

            // The in-memory ids are sent as a parameter list, so a doctor with no services at this
            // center gets an empty result.
            qry = qry.Where(x => drCenterServiceDetails.Select(s => s.ServiceDetailId).Contains(x.ServiceDetailId));

            if (request.InsuranceId != null)
            {
                // Rows of the requested insurance or of insurance id 1 are kept, and in both cases
                // only rows not tied to a contract.
                qry = qry.Where(x =>
                    (x.InsuranceFunds.InsuranceId == request.InsuranceId || x.InsuranceFunds.InsuranceId == 1) &&
                    x.InsuranceContractId == null);
            }
            if (request.InsuranceContractId != null)
            {
                qry = qry.Where(x => x.InsuranceContractId == request.InsuranceContractId);
            }
            if (request.ServiceDetailId != null)
            {
                qry = qry.Where(x => x.ServiceDetailId == request.ServiceDetailId);
            }
            if (!string.IsNullOrWhiteSpace(request.Title))
            {
                qry = qry.Where(x => x.ServiceDetail.Title.Contains(request.Title));
            }
            if (request.CustomCenterServiceId != null)
            {
                qry = qry.Where(x => x.ServiceDetail.ServiceDetailCustomIds.Any(c => c.CustomId == request.CustomCenterServiceId && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId));
            }
            if (request.ShowInLabReception != null)
            {
                qry = qry.Where(x => x.ServiceDetail.ShowInLabReception == request.ShowInLabReception.Value);
            }

            if (request.ContractType != null)
            {
                // Both enum values are cast to int before comparing, and rows without a contract
                // are dropped.
                qry = qry.Where(x =>
                    x.InsuranceContractId != null &&
                    (int)x.InsuranceContract.ContractType == (int)request.ContractType);
            }

            // An empty code list skips this filter instead of matching nothing.
            if (request.TaminSrvCodes.Any())
            {
                qry = qry.Where(x => x.ServiceDetail.TaminSrvCode != null && request.TaminSrvCodes.Contains(x.ServiceDetail.TaminSrvCode));
            }
            if (request.NationalCodes.Any())
            {
                qry = qry.Where(x => x.ServiceDetail.NationalCode != null && request.NationalCodes.Contains(x.ServiceDetail.NationalCode));
            }

            if (request.ServiceDetailGroupId != null)
            {
                qry = qry.Where(x => x.ServiceDetail.GroupId != null && x.ServiceDetail.GroupId == request.ServiceDetailGroupId);
            }

            // Entities are materialized here so the cost can be computed on each one before
            // mapping.
            var list = await qry.ToListAsync();

            foreach (var item in list)
            {
                // Each cost is awaited one after another and stored on the entity, so the mapper
                // carries it into the response.
                item.ServiceCost = await centerServiceDetailService.GetCenterServiceCostAsync(item);
            }

            var result = mapper.Map<List<GetDoctorCenterServiceResponseForReception>>(list);

            // These are the ServiceDetailIds of the doctor's auto-add entries, and each result
            // item is matched against them below.
            var autoAddservices = await ctx.AutoAddDoctorCenterServices.FilterCenter(centerInfo).AsNoTracking().Where(x => x.DoctorId == request.DoctorId).Select(x => x.DoctorCenterService.ServiceDetailId).ToListAsync();

            // Material ids are gathered from the mapped responses, skipping items whose material
            // list is null.
            var materialIds = result.Where(x => x.CenterServiceMaterials != null)
                .SelectMany(x => x.CenterServiceMaterials).Select(x => x.MaterialId).Distinct().ToList();

            var materialPrices = new List<MaterialInsuranceAmount>();
            if (materialIds.Count > 0)
            {
                // Rows are loaded only for those materials and only for insurances whose name
                // contains the given text. With no ids, the query is skipped and the list stays
                // empty.
                materialPrices = await ctx.MaterialInsuranceAmount.Include(x => x.Insurance).Include(x => x.Material)
                    .AsNoTracking()
                    .Where(x => materialIds.Contains(x.MaterialId) && x.Insurance.Name.Contains("آزاد")).ToListAsync();
            }
            foreach (var item in result)
            {
                // Several loaded rows, for example one per insurance, can share a service detail,
                // so children from all of them are collected and Distinct removes repeats.
                var childIds = list.Where(x => x.ServiceDetailId == item.ServiceDetailId).SelectMany(x => x.ServiceDetail.Child).Select(x => x.Id)
                    .Distinct()
                    .ToList();

                // Children come from baseQry, so only the center and deletion filters apply, plus
                // a contract match. A null contract id matches children without a contract, and
                // each result item runs its own query.
                var child = await baseQry
                    .Where(x => childIds.Contains(x.ServiceDetailId) && x.InsuranceContractId == request.InsuranceContractId)
                    .ToListAsync();
                
                // When no child is found, Child keeps whatever the mapper set.
                if (child.Any())
                {
                    item.Child = mapper.Map<List<GetDoctorCenterServiceResponseForReception>>(child);
                }

                // The mapped Id is replaced with the doctor service row id. If the doctor has
                // several rows for one service detail, the first loaded row wins, and 0 is the
                // fallback.
                item.Id = drCenterServiceDetails.FirstOrDefault(x => x.ServiceDetailId == item.ServiceDetailId)?.Id ?? 0;
                // The match runs in memory, so a null request InsuranceId matches only not-allowed
                // rows whose InsuranceId is also null.
                item.NotAllowed = notAllowedServices.Any(x =>
                    x.ServiceDetailId == item.ServiceDetailId && x.InsuranceId == request.InsuranceId);
                item.AutoAdd = autoAddservices.Any(x => x == item.ServiceDetailId);

                // The list is copied with ToList so an Add inside the loop does not break
                // enumeration.
                foreach (var centerMaterial in item.CenterServiceMaterials.ToList())
                {
                    // Each material's price comes from one awaited call to the material service
                    // and overwrites the mapped price.
                    var price = await materialService.GetMaterialPriceAsync(new GetMaterialPriceDto{ MaterialId = centerMaterial.MaterialId });
                    centerMaterial.Price = price;

                    if (!item.CenterServiceMaterials.Any(x => x.MaterialId == centerMaterial.MaterialId))
                    {
                        var material = materialPrices.FirstOrDefault(x => x.MaterialId == centerMaterial.MaterialId);
                        var materialResponse = mapper.Map<Application.DTOs.Responses.Doctor.GetCenterServiceMaterialResponse>(material);
                        materialResponse.Price = centerMaterial.Price;

                        item.CenterServiceMaterials.Add(materialResponse);
                    }
                }
            }

            // The items are returned in the order the main query produced them.
            return result;
        }
    }
}
