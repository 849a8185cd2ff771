/*
 * Keeps the list of service details attached to a reception service group, limited to the clinic
 * and office returned by GetCenterId. UpdateAsync checks the group and every service detail id,
 * then replaces all of the group's rows inside one transaction. GetAsync, DeleteAsync and
 * ToggleAsync read or change rows only when their group belongs to the current center.
 * GetSelectListAsync matches the group's active rows to the center's service details, fills in
 * costs and material prices through the injected services, and appends insurance amount rows for
 * materials that lack one. Each public method fetches the center itself, so no call order is
 * required.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using System.Linq;

namespace VelraNo.Infrastructure.Services;

public class ReceptionServiceGroupServiceService : IScopedDependency, IReceptionServiceGroupServiceService
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;
    private readonly ICenterServiceDetailService _centerServiceDetailService;
    private readonly IMaterialService _materialService;

    public ReceptionServiceGroupServiceService(
        ApplicationDbContext context, IMapper mapper, ICenterService centerService,
        ICenterServiceDetailService centerServiceDetailService,
        IMaterialService materialService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
        _centerServiceDetailService = centerServiceDetailService;
        _materialService = materialService;
    }

    /// <summary>
    /// Validation runs before the transaction opens, so an unknown group or service detail id
    /// throws before any row is deleted.
    /// </summary>
    public async Task UpdateAsync(CreateReceptionServiceGroupServiceDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = _centerService.GetCenterId();
        await ValidateAsync(request, centerInfo);

        await using var transaction = await _context.Database.BeginTransactionAsync();
        // ExecuteDeleteAsync runs at once in the database and skips the change tracker, so both
        // active and soft-deleted rows go; the transaction lets this delete roll back if the
        // insert fails.
        await _context.ReceptionServiceGroupServices.Where(x => x.GroupId == request.GroupId).ExecuteDeleteAsync();
        // Ids are not merged here, so a repeated id yields a repeated row, and an empty list
        // leaves the group with no rows.
        var services = request.ServiceDetailIds.Select(serviceDetailId => new Domain.Entities.ReceptionServiceGroupService
        {
            GroupId = request.GroupId, ServiceDetailId = serviceDetailId,
        });
        _context.ReceptionServiceGroupServices.AddRange(services);
        await _context.SaveChangesAsync();
        // If anything throws before this line, disposing the uncommitted transaction rolls it
        // back.
        await transaction.CommitAsync();
    }

    /// <summary>
    /// Soft-deleted rows are returned with IsDelete set, and a group from another center gives an
    /// empty list rather than an error.
    /// </summary>
    public async Task<IEnumerable<GetReceptionServiceGroupServiceDto>> GetAsync(int groupId)
    {
        var centerInfo = _centerService.GetCenterId();
        return await _context.ReceptionServiceGroupServices
            .Where(x => x.Group.ClinicId == centerInfo.ClinicId && x.Group.OfficeId == centerInfo.OfficeId && x.GroupId == groupId)
            .Select(x => new GetReceptionServiceGroupServiceDto
            {
                Id = x.Id, ServiceDetailId = x.ServiceDetailId, ServiceDetailName = x.ServiceDetail.Title, IsDelete = x.IsDelete
            }).ToListAsync();
    }

    public async Task<IEnumerable<GetReceptionServiceGroupServiceSelectListDto>> GetSelectListAsync(
        GetReceptionServiceGroupServiceParams request)
    {
        // AllAsync with != is true when no contract has this id, including when the table is
        // empty, so an unknown id is rejected before any other query runs.
        if (request.InsuranceContractId != null &&
            await _context.InsuranceContracts.AllAsync(x => x.Id != request.InsuranceContractId))
            throw new BadRequestException("کد قرارداد صحیح نمی باشد");

        var centerInfo = _centerService.GetCenterId();
        // Not filtered by center; center filtering is applied to CenterServiceDetails below. Each
        // row's Id is kept so it can be copied onto the matching result item.
        var serviceDetailIds = await _context.ReceptionServiceGroupServices
            .Where(x => x.GroupId == request.GroupId && !x.IsDelete)
            .Select(x => new { x.Id, x.ServiceDetailId })
            .ToListAsync();

        // The filtered ThenInclude loads only the custom ids that belong to the current clinic and
        // office.
        var query = _context.CenterServiceDetails
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds
                .Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.InsuranceFunds).ThenInclude(x => x.Insurance)
            .Include(x => x.CenterServiceMaterials).ThenInclude(x => x.MaterialInsuranceAmount!.Material!)
            .Include(x => x.Teeth).Include(x => x.CenterServiceMaterials).ThenInclude(x =>
                x.MaterialInsuranceAmount!.Insurance)
            .Where(x => serviceDetailIds.Select(s => s.ServiceDetailId).Contains(x.ServiceDetailId)
                        && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId && !x.IsDelete);

        // With a contract given, a detail is kept if it is on that contract or its insurance fund
        // has InsuranceId 1.
        if (request.InsuranceContractId != null)
            query = query.Where(x =>
                x.InsuranceContractId == request.InsuranceContractId || x.InsuranceFunds.InsuranceId == 1);

        // The code filter applies only when codes are sent, and it then drops details that have no
        // TaminSrvCode.
        if (request.TaminSrvCodes.Any())
            query = query.Where(x => x.ServiceDetail.TaminSrvCode != null &&
                                     request.TaminSrvCodes.Contains(x.ServiceDetail.TaminSrvCode));

        var list = await query.ToListAsync();
        // Cost is set on each entity before mapping so the mapped DTO carries it, with one awaited
        // call per item.
        foreach (var item in list) item.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(item);
        var items = _mapper.Map<List<GetReceptionServiceGroupServiceSelectListDto>>(list);
        // The material ids are gathered first so that all insurance amounts load in one query.
        var materialIds = items.Where(x => x.CenterServiceMaterials != null!)
            .SelectMany(x => x.CenterServiceMaterials!).Select(x => x.MaterialId).Distinct().ToList();

        var insuranceAmounts = new List<Domain.Entities.AccountingObjects.MaterialInsuranceAmount>();
        if (materialIds.Count > 0)
        {
            insuranceAmounts = await _context.MaterialInsuranceAmount.Include(x => x.Insurance).Include(x => x.Material)
                .Where(x => materialIds.Contains(x.MaterialId) && x.Insurance!.Name.Contains("آزاد"))
                .AsNoTracking()
                .ToListAsync();
        }
        foreach (var item in items)
        {
            // When several group rows share a service detail, the first row's Id wins; with no
            // match the Id is 0.
            item.Id = serviceDetailIds.FirstOrDefault(s => s.ServiceDetailId == item.ServiceDetailId)?.Id ?? 0;

            // Iterating over a ToList copy allows entries to be added to CenterServiceMaterials
            // during the loop, and added entries are not visited again.
            foreach (var centerMaterial in item.CenterServiceMaterials.ToList())
            {
                centerMaterial.Price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto
                {
                    MaterialId = centerMaterial.MaterialId
                });

                // An amount row is appended only if no entry for this material already has an
                // insurance name containing the filter text, and it is given the price just
                // fetched. For example, material 7 listed under one other insurance, with a
                // matching row in insuranceAmounts, ends up with two entries.
                if (!item.CenterServiceMaterials.Any(x => x.MaterialId == centerMaterial.MaterialId && x.InsuranceName.Contains("آزاد")))
                {
                    var material = insuranceAmounts.FirstOrDefault(x => x.MaterialId == centerMaterial.MaterialId);
                    if (material is null) continue;
                    var materialDto = _mapper.Map<GetCenterServiceMaterialResponse>(material);
                    materialDto.Price = centerMaterial.Price;
                    item.CenterServiceMaterials.Add(materialDto);
                }
            }
        }

        return items;
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        // A row whose group belongs to another center is treated as not found.
        var entity = await _context.ReceptionServiceGroupServices
            .Where(x => x.Group.ClinicId == centerInfo.ClinicId && x.Group.OfficeId == centerInfo.OfficeId && x.Id == id)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity is null) throw new BadRequestException("اطلاعات خدمت یافت نشد");
        // Removes the row for good, while ToggleAsync only flips IsDelete.
        _context.ReceptionServiceGroupServices.Remove(entity);
        await _context.SaveChangesAsync();
    }

    public async Task ToggleAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var entity = await _context.ReceptionServiceGroupServices
            .Where(x => x.Group.ClinicId == centerInfo.ClinicId && x.Group.OfficeId == centerInfo.OfficeId && x.Id == id)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity is null) throw new BadRequestException("اطلاعات خدمت یافت نشد");
        // A flagged row stays in the table: GetSelectListAsync skips it, and GetAsync still lists
        // it.
        entity.IsDelete = !entity.IsDelete;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The group must pass FilterCenter, but service detail ids are checked against every service
    /// detail with one query per id, and the first missing id is named in the exception.
    /// </summary>
    private async Task ValidateAsync(CreateReceptionServiceGroupServiceDto request, BaseCenterDto centerInfo)
    {
        if (!await _context.ReceptionServiceGroups.FilterCenter(centerInfo)
                .AnyAsync(x => x.Id == request.GroupId))
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        foreach (var serviceDetailId in request.ServiceDetailIds)
            if (await _context.ServiceDetails.AllAsync(x => x.Id != serviceDetailId))
                throw new BadRequestException($"خدمتی با کد {serviceDetailId} یافت نشد");
    }
}
