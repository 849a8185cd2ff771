/*
 * Manages the consumable materials attached to a center's service entries, reading and writing
 * them through the EF Core context and scoping queries to the current office and clinic taken from
 * the center service. Adding and deleting fan out. A material given to one service entry also goes
 * to sibling entries of the same service detail in the center, narrowed by insurance unless the
 * material's insurance id is 1. Deleting one row removes that material from all of those siblings.
 * Updating touches only the single row, and listing fills each row's price through the material
 * service, one call per row.
 */
using AutoMapper;
using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Requests.CenterServiceMaterial;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.DTOs.Requests.Material;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Every method reads the current center from _centerService on each call, so results depend on the
/// caller's center rather than on state kept in this instance.
/// </summary>
public class CenterServiceMaterialService : ICenterServiceMaterialService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IMaterialService _materialService;
    private readonly ICenterService _centerService;

    public CenterServiceMaterialService(ApplicationDbContext context,
                                        IMapper mapper,
                                        IMaterialService materialService,
                                        ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _materialService = materialService;
        _centerService = centerService;
    }

    public async Task AddCenterServiceMaterialAsync(AddCenterServiceMaterialDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // This check covers the requested entry. Sibling entries that already hold the same
        // material are skipped in the fan-out below.
        if (await _context.CenterServiceMaterials
            .AnyAsync(x => x.MaterialInsuranceAmountId == request.MaterialInsuranceAmountId &&
                            x.CenterServiceDetailId == request.CenterServiceDetailId))
            throw new BadRequestException("این اقلام مصرفی برای این خدمت قبلا به ثبت رسیده است");

        var centerInfo = _centerService.GetCenterId();
        // The cast to int? makes a missing entry, or one filtered out by center, come back as null
        // rather than 0, so the check below can tell it apart from a real id.
        var serviceDetailId = await _context.CenterServiceDetails
                                            .FilterCenter(centerInfo)
                                            .Where(x => x.Id == request.CenterServiceDetailId)
                                            .Select(x => (int?)x.ServiceDetailId)
                                            .FirstOrDefaultAsync();
        if (serviceDetailId is null)
            throw new BadRequestException("اطلاعات خدمت مرکز یافت نشد");

        // If no MaterialInsuranceAmount row has this id, FirstOrDefaultAsync yields the type's
        // default, which is not 1. The else branch then runs, and its insurance filter decides
        // which entries match.
        var insuranceId = await _context.MaterialInsuranceAmount
                                        .Where(x => x.Id == request.MaterialInsuranceAmountId)
                                        .Select(x => x.InsuranceId)
                                        .FirstOrDefaultAsync();

        // With insurance id 1 the material goes to every entry of the service detail in the
        // center, whatever its insurance fund. Otherwise it goes only to entries whose fund
        // belongs to the same insurance.
        if (insuranceId == 1)
        {
            // Ids are loaded first and entities are built in memory. The subquery drops entries
            // that already hold this material, so a rerun adds no duplicates. For example, three
            // sibling entries with one already holding the material yield two new rows, each with
            // request.Count.
            var centerServiceMaterial = (await _context.CenterServiceDetails
                                                    .FilterCenter(centerInfo)
                                                    .Where(x => x.ServiceDetailId == serviceDetailId)
                                                    .Where(x => !_context.CenterServiceMaterials.Any(m => m.CenterServiceDetailId == x.Id &&
                                                                                                          m.MaterialInsuranceAmountId == request.MaterialInsuranceAmountId))
                                                    .Select(x => x.Id).ToListAsync())
                                                .Select(centerServiceDetailId =>
                                                    new CenterServiceMaterial
                                                    {
                                                        CenterServiceDetailId = centerServiceDetailId,
                                                        MaterialInsuranceAmountId = request.MaterialInsuranceAmountId,
                                                        Count = request.Count
                                                    });
            // AddRange enumerates the projection here. An empty list adds nothing, and the save
            // then writes no rows.
            _context.CenterServiceMaterials.AddRange(centerServiceMaterial);
            await _context.SaveChangesAsync();
        }
        else
        {
            // The requested entry itself is included only if its own fund's insurance matches,
            // since it passes through the same filter as its siblings.
            var centerServiceMaterial = (await _context.CenterServiceDetails
                                                        .FilterCenter(centerInfo)
                                                        .Where(x => x.ServiceDetailId == serviceDetailId
                                                                    && x.InsuranceFunds.InsuranceId == insuranceId)
                                                        .Where(x => !_context.CenterServiceMaterials.Any(m => m.CenterServiceDetailId == x.Id &&
                                                                                                              m.MaterialInsuranceAmountId == request.MaterialInsuranceAmountId))
                                                        .Select(x => x.Id).ToListAsync())
                                                    .Select(centerServiceDetailId =>
                                                                        new CenterServiceMaterial
                                                                        {
                                                                            CenterServiceDetailId = centerServiceDetailId,
                                                                            MaterialInsuranceAmountId = request.MaterialInsuranceAmountId,
                                                                            Count = request.Count
                                                                        });
            _context.CenterServiceMaterials.AddRange(centerServiceMaterial);
            await _context.SaveChangesAsync();
        }
    }
    public async Task DeleteCenterServiceMaterialAsync(int id)
    {
        // The id picks the service detail and the material. Deletion then spans the whole center.
        var serviceDetailId = await _context.CenterServiceMaterials
                                                     .Where(x => x.Id == id)
                                                     .Select(x => (int?)x.CenterServiceDetail.ServiceDetailId)
                                                     .FirstOrDefaultAsync();
        if (serviceDetailId is null)
            throw new BadRequestException("اطلاعات اقلام مصرفی یافت نشد");

        var centerInfo = _centerService.GetCenterId();

        // This removes the row's material from every entry of that service detail in this office and
        // clinic, as the add gave it to them, not only the row with this id; other materials stay.
        // It runs directly in the database, bypassing the change tracker.
        await _context.CenterServiceMaterials
                      .Where(x => x.CenterServiceDetail.ServiceDetailId == serviceDetailId &&
                                  _context.CenterServiceMaterials.Any(m => m.Id == id && m.MaterialInsuranceAmountId == x.MaterialInsuranceAmountId) &&
                                  x.CenterServiceDetail.OfficeId == centerInfo.OfficeId &&
                                  x.CenterServiceDetail.ClinicId == centerInfo.ClinicId)
                      .ExecuteDeleteAsync();
    }
    /// <summary>
    /// Lists the materials of one service entry in the current office and clinic, optionally
    /// narrowed to material names containing the given text. A null or whitespace name returns them
    /// all.
    /// </summary>
    public async Task<IEnumerable<GetCenterServiceMaterialResponse>> GetCenterServiceMaterialsAsync(int centerServiceDetailId, string name)
    {
        var centerInfo = _centerService.GetCenterId();

        // The Includes load material and insurance so the mapper can read them from the untracked
        // entities.
        var query = _context.CenterServiceMaterials
                            .Include(x => x.MaterialInsuranceAmount.Material)
                            .Include(x => x.MaterialInsuranceAmount.Insurance)
                            .Where(x => x.CenterServiceDetailId == centerServiceDetailId &&
                                        x.CenterServiceDetail.OfficeId == centerInfo.OfficeId &&
                                        x.CenterServiceDetail.ClinicId == centerInfo.ClinicId).AsQueryable();

        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.MaterialInsuranceAmount.Material.Name.Contains(name));
        }
        // The rows are only read and mapped, so they are not tracked. Prices set afterwards live
        // on the DTOs, not on the entities.
        var result = _mapper.Map<List<GetCenterServiceMaterialResponse>>(await query.AsNoTracking().ToListAsync());

        foreach (var item in result ?? new List<GetCenterServiceMaterialResponse>())
        {
            // Any price coming from mapping is replaced by the material service's price, awaited
            // one row at a time, so n rows cost n sequential calls.
            item.Price = item.Price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto
            {
                MaterialId = item.MaterialId
            });
        }

        return result!;
    }

    /// <summary>
    /// Unlike add and delete, this changes only the one row with the given id, and only if its
    /// entry belongs to the current office and clinic. Siblings that received the same material
    /// keep their old values.
    /// </summary>
    public async Task UpdateCenterServiceMaterialAsync(UpdateCenterServiceMaterialDto updateCenterServiceMaterial)
    {
        var centerInfo = _centerService.GetCenterId();

        var centerServiceExist = await _context.CenterServiceMaterials
                                               .FirstOrDefaultAsync(x => x.Id == updateCenterServiceMaterial.Id &&
                                                                         x.CenterServiceDetail.OfficeId == centerInfo.OfficeId &&
                                                                         x.CenterServiceDetail.ClinicId == centerInfo.ClinicId);
        if (centerServiceExist is null)
            throw new BadRequestException("اطلاعات اقلام مصرفی یافت نشد");

        // Mapping onto the tracked entity marks the changed properties, so SaveChangesAsync writes
        // them.
        _mapper.Map(updateCenterServiceMaterial, centerServiceExist);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Works like the list overload but for one row by id. A row from another office or clinic is
    /// treated as missing and throws.
    /// </summary>
    public async Task<GetCenterServiceMaterialResponse> GetCenterServiceMaterialsAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var centerServiceExist = await _context.CenterServiceMaterials
                                               .Include(x => x.MaterialInsuranceAmount.Material)
                                               .Include(x => x.MaterialInsuranceAmount.Insurance)
                                               .FirstOrDefaultAsync(x => x.Id == id &&
                                                                         x.CenterServiceDetail.OfficeId == centerInfo.OfficeId &&
                                                                         x.CenterServiceDetail.ClinicId == centerInfo.ClinicId);
        if (centerServiceExist is null)
            throw new BadRequestException("اطلاعات اقلام مصرفی یافت نشد");

        return _mapper.Map<GetCenterServiceMaterialResponse>(centerServiceExist);
    }
}
