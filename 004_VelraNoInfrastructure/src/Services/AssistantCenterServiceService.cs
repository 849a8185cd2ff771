using AutoMapper;

using Microsoft.EntityFrameworkCore;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Stores what each assistant is paid per service detail, scoped by clinic and office.
/// IScopedDependency lets Scrutor scanning register it with a scoped lifetime, so it shares the
/// request's DbContext.
/// </summary>
public partial class AssistantCenterServiceService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterServiceDetailService centerServiceDetailService, ICenterSettingService centerSettingService,
    IMaterialService materialService, ICenterService centerService) : IAssistantCenterServiceService, IScopedDependency
{
    private ApplicationDbContext _context = context;
    private IMapper _mapper = mapper;
    private readonly ICenterServiceDetailService _centerServiceDetailService = centerServiceDetailService;
    private readonly ICenterSettingService _centerSettingService = centerSettingService;
    private readonly IMaterialService _materialService = materialService;
    private readonly ICenterService _centerService = centerService;

    public async Task AddAssistantCenterServiceAsync(AddAssistantCenterServiceDto addAssistantCenterServiceDto)
    {
        // This Select is deferred and runs once, when AddRangeAsync enumerates it. A null
        // CalculationBasisPercent is stored as 100, so null becomes 100 while 60 stays 60.
        var assistantCenterServices = addAssistantCenterServiceDto.AssistantCenterServiceDtos
            .Select(x => new AssistantCenterService
            {
                ClinicId = addAssistantCenterServiceDto.ClinicId,
                OfficeId = addAssistantCenterServiceDto.OfficeId,
                AssistantId = addAssistantCenterServiceDto.AssistantId,
                ServiceDetailId = x.ServiceDetailId,
                PaymentMethod = x.PaymentMethod,
                AssistantFinancialPercent = x.AssistantFinancialPercent,
                AssistantFinancialAmount = x.AssistantFinancialAmount,
                HolidayAssistantFinancialAmount = x.HolidayAssistantFinancialAmount,
                HolidayAssistantFinancialPercent = x.HolidayAssistantFinancialPercent,
                MorningAssistantFinancialPercent = x.MorningAssistantFinancialPercent,
                MorningAssistantFinancialAmount = x.MorningAssistantFinancialAmount,
                EveningAssistantFinancialPercent = x.EveningAssistantFinancialPercent,
                EveningAssistantFinancialAmount = x.EveningAssistantFinancialAmount,
                NightAssistantFinancialPercent = x.NightAssistantFinancialPercent,
                NightAssistantFinancialAmount = x.NightAssistantFinancialAmount,
                CalculationBasisPercent = x.CalculationBasisPercent ?? 100,
            });

        // Nothing reaches the database until SaveChangesAsync. An empty input list saves no rows.
        await _context.AssistantCenterServices.AddRangeAsync(assistantCenterServices);
        await _context.SaveChangesAsync();
    }

    public async Task DeleteAssistantCenterServiceAsync(DeleteAssistantCenterServiceRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Repeated ids are collapsed so the same entity is not found and removed twice.
        var ids = request.Ids.Distinct();

        foreach (var id in ids)
        {
            // All removals are saved together at the end. If any id is missing, the exception is
            // thrown before the save and nothing is deleted.
            var entity = await _context.AssistantCenterServices.FindAsync(id);

            if (entity is null)
                throw new BadRequestException($"اطلاعات خدمت دستیار با کد {id} یافت نشد");

            _context.AssistantCenterServices.Remove(entity);
        }

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetAssistantCenterServiceResponse>> GetServicesAsync(
        GetAssistantCenterServiceIdParams parameters)
    {
        // This query filters only by assistant, not by clinic or office. Rows are matched to this
        // clinic's details by ServiceDetailId below, and rows with no matching detail are skipped.
        var assistantCenterServiceDetails = await _context.AssistantCenterServices
            .AsNoTracking()
            .Where(x => x.AssistantId == parameters.AssistantId)
            .Select(x => new
            {
                x.ServiceDetailId,
                x.PaymentMethod,
                x.AssistantFinancialPercent,
                x.AssistantFinancialAmount,
                x.HolidayAssistantFinancialPercent,
                x.HolidayAssistantFinancialAmount,
                x.MorningAssistantFinancialPercent,
                x.MorningAssistantFinancialAmount,
                x.EveningAssistantFinancialPercent,
                x.EveningAssistantFinancialAmount,
                x.NightAssistantFinancialPercent,
                x.NightAssistantFinancialAmount,
                x.CalculationBasisPercent
            })
            .ToListAsync();

        var result = await _centerServiceDetailService.GetCenterServiceDetails(new GetCenterServiceDetailFilterDto()
        {
            ClinicId = parameters.ClinicId,
            OfficeId = parameters.OfficeId,
        });

        foreach (var item in assistantCenterServiceDetails)
        {
            // When several details share a ServiceDetailId, only the first one gets the
            // assistant's rates.
            var relatedService = result.FirstOrDefault(x => x.ServiceDetailId == item.ServiceDetailId);
            if (relatedService == null) continue;
            relatedService.AssistantCenterServiceDto = _mapper.Map<AssistantCenterServiceDto>(item);
            // In this method HasChild means that assistant rates are attached. In the reception
            // listing it means the row has active children.
            relatedService.HasChild = relatedService.AssistantCenterServiceDto != null;
        }

        return result;
    }

    public async Task<IEnumerable<GetAssistantCenterServiceForReceptionResponse>>
        GetAssistantCenterServicesForReceptionAsync(GetAssistantCenterServicesForReceptionParams request)
    {
        var centerSettings = await _centerSettingService.GetAllRelatedCenterSettingsAsync(request.ClinicId);

        // A missing setting is treated as "false". Convert.ToBoolean accepts only "true" or
        // "false", ignoring case, and throws a FormatException on any other text.
        var showServiceType = Convert.ToBoolean(centerSettings.FirstOrDefault(x => x.Key == "ManageServiceType")
            ?.Value ?? "false");

        var centerInfo = await _centerService.GetCenterInfo(request.ClinicId, request.OfficeId);

        var isVanda = centerInfo.CenterGroupCode.Trim() is "1" or "2";

        var assistantCenterServiceQuery = await _context.AssistantCenterServices
            .AsNoTracking()
            .Where(x => x.AssistantId == request.AssistantId)
            .Select(x => new
            {
                x.ServiceDetailId,
                x.PaymentMethod,
                x.AssistantFinancialPercent,
                x.AssistantFinancialAmount,
                x.HolidayAssistantFinancialPercent,
                x.HolidayAssistantFinancialAmount,
                x.MorningAssistantFinancialPercent,
                x.MorningAssistantFinancialAmount,
                x.EveningAssistantFinancialPercent,
                x.EveningAssistantFinancialAmount,
                x.NightAssistantFinancialPercent,
                x.NightAssistantFinancialAmount,
                x.CalculationBasisPercent
            })
            .ToListAsync();

        var result = await _centerServiceDetailService.GetCenterServiceDetails(new GetCenterServiceDetailFilterDto
        {
            ClinicId = request.ClinicId,
            OfficeId = request.OfficeId,
        });
        // Materials from all services are flattened so that the insurance-free lookup and the code
        // lookup each run once for the distinct ids.
        var serviceMaterials = result.Where(x => x.CenterServiceMaterials != null).SelectMany(x => x.CenterServiceMaterials!).ToList();
        var materialIds = serviceMaterials.Select(x => x.MaterialId).Distinct().ToList();
        var insuranceFreeMaterialIds = await _materialService.GetInsuranceFreeMaterialId(materialIds);
        var centerServiceDetails = await _centerServiceDetailService.GetChildCenterServiceDetailAsync(new GetCenterServiceDetailFilterDto
        {
            ClinicId = request.ClinicId,
            OfficeId = request.OfficeId,
            RelatedServices = true
        });

        // ToDictionary runs this query right away. Only materials whose SepidarId is above 1 are
        // loaded. The key is cast to decimal so it can be indexed by MaterialId.
        var material = _context.Materials
                      .Where(x => materialIds.Contains(x.Id) && x.Common.SepidarId > 1)
                      .Select(x => new { x.Id, x.Common.SepidarId })
                      .ToDictionary(x => (decimal)x.Id, x => x.SepidarId);
        foreach (var asService in result)
        {
            var relatedService = assistantCenterServiceQuery
                .FirstOrDefault(x => x.ServiceDetailId == asService.ServiceDetailId);

            // HasChild is true only when at least one active row has ParentId equal to this row's
            // Id.
            var hasChild = result.Any(x => x.ParentId == asService.Id && x.IsActive);

            asService.HasChild = hasChild;

            if (asService.CenterServiceMaterials is { Count: > 0 })
            {
                foreach (var centerMateial in asService.CenterServiceMaterials)
                {
                    centerMateial.Code = material[centerMateial.MaterialId];
                    // A material counts as free only when its insurance-free entry has an Amount
                    // above zero.
                    centerMateial.IsFree = insuranceFreeMaterialIds.FirstOrDefault(x => x.MaterialId == centerMateial.MaterialId).Amount > 0;
                }
            }

            if (hasChild)
            {
                foreach (var item in centerServiceDetails)
                {
                    var childIds = new List<int>();
                    // HasChildChild is reassigned on every pass, so the last item in
                    // centerServiceDetails decides the final value.
                    childIds = FindChildren(item, asService.ServiceDetail.Id);
                    // The service itself is removed from the list so that only its descendants are
                    // tested for having children of their own.
                    childIds.Remove(asService.ServiceDetail.Id);
                    asService.HasChildChild = item.CenterServiceDetails.Any(x => childIds.Contains(x.Id) && x.ServiceDetail.Child.Any());
                }

                // RelatedServices holds the direct children of this service. For a top-level
                // service (ParentId 0), it also holds every active top-level row.
                asService.RelatedServices =
                   result.Where(x => x.ParentId == asService.ServiceDetail.Id || (x.ParentId == 0 && x.IsActive == true && asService.ServiceDetail.ParentId == 0)).ToList();

                asService.HasFreeServiceAccess = request.HasServiceAccess;
            }

            // Services with no assistant rate are still returned, keeping the values from the
            // detail listing.
            if (relatedService == null) continue;
            asService.PaymentMethod = relatedService.PaymentMethod;
            asService.AssistantFinancialPercent = relatedService.AssistantFinancialPercent;
            asService.AssistantFinancialAmount = relatedService.AssistantFinancialAmount;
            asService.HolidayAssistantFinancialPercent = relatedService.HolidayAssistantFinancialPercent;
            asService.HolidayAssistantFinancialAmount = relatedService.HolidayAssistantFinancialAmount;
            asService.MorningAssistantFinancialPercent = relatedService.MorningAssistantFinancialPercent;
            asService.MorningAssistantFinancialAmount = relatedService.MorningAssistantFinancialAmount;
            asService.EveningAssistantFinancialPercent = relatedService.EveningAssistantFinancialPercent;
            asService.EveningAssistantFinancialAmount = relatedService.EveningAssistantFinancialAmount;
            asService.NightAssistantFinancialPercent = relatedService.NightAssistantFinancialPercent;
            asService.NightAssistantFinancialAmount = relatedService.NightAssistantFinancialAmount;
            asService.CalculationBasisPercent = relatedService.CalculationBasisPercent;
        }

        return result;
    }

    public async Task CopyAssistantCenterServicesAsync(CopyAssistantServiceDto copyAssistantServiceDto)
    {
        // A CopyAssistantSetting of 0 limits the matching of existing rows to the listed
        // ServiceDetailIds.
        var serviceDetails = copyAssistantServiceDto.CopyAssistantSetting == 0
       ? copyAssistantServiceDto.ServiceDetailIds.Select(x => (int?)x).ToList()
       : null;

        foreach (var item in copyAssistantServiceDto.AssistantIds)
        {
            // AsEnumerable keeps this query deferred. It is run again each time oldServices is
            // enumerated, both in the loop below and in the filter used to build the rows to add.
            var oldServices = _context.AssistantCenterServices
                .Where(x => x.AssistantId == item && x.ClinicId == copyAssistantServiceDto.ClinicId &&
                            x.OfficeId == copyAssistantServiceDto.OfficeId && serviceDetails.Contains(x.ServiceDetailId))
                .AsEnumerable();

            foreach (var asService in oldServices)
            {
                var asId = asService.Id;
                var newServices = copyAssistantServiceDto.AssistantServicesDto.FindAll(x => x.ServiceDetailId == asService.ServiceDetailId);
                foreach (var newService in newServices)
                {
                    // Each incoming entry for a detail the assistant already has is passed that
                    // existing row together with the copy setting.
                    newService.CustomMap((asService, copyAssistantServiceDto.CopyAssistantSetting));
                }
            }

            var copyIds = copyAssistantServiceDto.AssistantServicesDto.Select(x => x.ServiceDetailId).ToList();
            // New rows are built only for details that have no existing row for this assistant in
            // this clinic and office.
            var assistantRelatedCenterServicesToAdd = copyAssistantServiceDto.AssistantServicesDto.Where(x => !oldServices.Select(x => x.ServiceDetailId).Contains(x.ServiceDetailId)).ToList();

            var assistantModelToAdd = new List<AssistantCenterService>();

            if (assistantRelatedCenterServicesToAdd.Count > 0)
            {
                foreach (var asService in assistantRelatedCenterServicesToAdd)
                {
                    // The same incoming entries are reused for every target assistant. Only
                    // AssistantId changes between the copies.
                    assistantModelToAdd.Add(new AssistantCenterService
                    {
                        ClinicId = copyAssistantServiceDto.ClinicId,
                        OfficeId = copyAssistantServiceDto.OfficeId,
                        AssistantId = item,
                        ServiceDetailId = asService.ServiceDetailId,
                        PaymentMethod = asService.PaymentMethod,
                        AssistantFinancialPercent = asService.AssistantFinancialPercent,
                        AssistantFinancialAmount = asService.AssistantFinancialAmount,
                        HolidayAssistantFinancialPercent = asService.HolidayAssistantFinancialPercent,
                        HolidayAssistantFinancialAmount = asService.HolidayAssistantFinancialAmount,
                        MorningAssistantFinancialPercent = asService.MorningAssistantFinancialPercent,
                        MorningAssistantFinancialAmount = asService.MorningAssistantFinancialAmount,
                        EveningAssistantFinancialPercent = asService.EveningAssistantFinancialPercent,
                        EveningAssistantFinancialAmount = asService.EveningAssistantFinancialAmount,
                        NightAssistantFinancialPercent = asService.NightAssistantFinancialPercent,
                        NightAssistantFinancialAmount = asService.NightAssistantFinancialAmount,
                        CalculationBasisPercent = asService.CalculationBasisPercent
                    });
                }
            }

            _context.AssistantCenterServices.AddRange(assistantModelToAdd);
        }
        // One save covers every target assistant, so the rows are written together after the loop.
        await _context.SaveChangesAsync();
    }

    public async Task UpdateAssistantCenterServiceAsync(UpdateAssistantCenterServiceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // This untracked read only supplies the key fields. Every row that shares its assistant,
        // office, clinic and service detail is then updated together, including duplicates.
        var centerService =
            await _context.AssistantCenterServices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.Id);

        var entity = await _context.AssistantCenterServices
            .Where(x => x.AssistantId == centerService.AssistantId &&
                        x.OfficeId == centerService.OfficeId &&
                        x.ClinicId == centerService.ClinicId &&
                        x.ServiceDetailId == centerService.ServiceDetailId)
            .ToListAsync();

        // Only the base and holiday rates, PaymentMethod and CalculationBasisPercent are
        // overwritten. Morning, evening and night rates keep their stored values.
        foreach (var item in entity)
        {
            item.AssistantFinancialPercent = request.AssistantFinancialPercent;
            item.AssistantFinancialAmount = request.AssistantFinancialAmount;
            item.HolidayAssistantFinancialPercent = request.HolidayDoctorFinancialPercent;
            item.HolidayAssistantFinancialAmount = request.HolidayDoctorFinancialAmount;
            item.PaymentMethod = request.PaymentMethod;
            // A null basis is stored as 100, the same rule used when adding rows.
            item.CalculationBasisPercent = request.CalculationBasisPercent ?? 100;
        }

        await _context.SaveChangesAsync();
    }
}
