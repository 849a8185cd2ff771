/*
 * Manages material packs for the caller's center. Each method first gets center info from
 * ICenterService and uses it to narrow queries through FilterCenter or to stamp new packs. Create
 * and update both run ValidateAsync before touching the pack, so a request naming any
 * MaterialInsuranceAmount id not found for the center fails with BadRequestException before
 * anything is saved. Reads project to response DTOs through the AutoMapper configuration. Delete
 * and toggle either remove the row or change IsDelete, then call SaveChangesAsync once.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MaterialPacks;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class MaterialPackService : IScopedDependency, IMaterialPackService
{
    private ApplicationDbContext _dbContext;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public MaterialPackService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _dbContext = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<MaterialPack> CreateAsync(CreateMaterialPackRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = _centerService.GetCenterId();
        await ValidateAsync(request, centerInfo);

        // Validation has already passed at this point, so an invalid request never produces an
        // entity. SetCenter receives the same center info that validation used.
        var material = _mapper.Map<MaterialPack>(request);
        material.SetCenter(centerInfo);

        _dbContext.MaterialPacks.Add(material);
        await _dbContext.SaveChangesAsync();
        return material;
    }

    public async Task UpdateAsync(UpdateMaterialPackRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = _centerService.GetCenterId();
        await ValidateAsync(request, centerInfo);

        // Materials is loaded so the mapping below can update the pack's material collection on
        // the tracked entity. An unknown id, or a pack excluded by the center filter, ends in
        // BadRequestException.
        var item = await _dbContext.MaterialPacks.Include(x => x.Materials)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (item is null)
            throw new BadRequestException("اطلاعات پک یافت نشد");

        // Mapping onto the tracked entity records its changes, and SaveChangesAsync then writes
        // them.
        _mapper.Map(request, item);
        await _dbContext.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetMaterialPackResponse>> GetAsync()
    {
        var centerInfo = _centerService.GetCenterId();
        // Unlike the select list, this query does not exclude packs flagged IsDelete.
        return await _dbContext.MaterialPacks
            .FilterCenter(centerInfo)
            .ProjectTo<GetMaterialPackResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task<GetMaterialPackByIdResponse> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        // Loads each material's insurance amount and that amount's material, so the detail mapping
        // has the whole chain.
        var item = await _dbContext.MaterialPacks.FilterCenter(centerInfo)
            .Include(x => x.Materials)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (item is null)
            throw new BadRequestException("اطلاعات پک یافت نشد");

        return _mapper.Map<GetMaterialPackByIdResponse>(item);
    }

    public async Task<IEnumerable<GetMaterialPackSelectListResponse>> GetSelectListAsync(string q)
    {
        var centerInfo = _centerService.GetCenterId();
        var query = _dbContext.MaterialPacks.Include(x => x.Materials)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .FilterCenter(centerInfo)
            .Where(x => !x.IsDelete);

        // A blank or whitespace q applies no name filter. Otherwise Name must contain q.
        if (!string.IsNullOrWhiteSpace(q))
            query = query.Where(x => x.Name.Contains(q));

        return await query.ProjectTo<GetMaterialPackSelectListResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var item = await _dbContext.MaterialPacks.FilterCenter(centerInfo).Include(x => x.Materials)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (item is null)
            throw new BadRequestException("اطلاعات پک یافت نشد");

        // A pack with no materials is removed outright. Otherwise the pack and every loaded
        // material are flagged IsDelete and kept.
        if (!item.Materials.Any())
            _dbContext.MaterialPacks.Remove(item);
        else
        {
            item.Materials.ForEach(x => x.IsDelete = true);
            item.IsDelete = true;
        }

        await _dbContext.SaveChangesAsync();
    }

    public async Task ToggleAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var materialPack = await _dbContext.MaterialPacks.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);

        if (materialPack is null)
            throw new BadRequestException("اطلاعات پک یافت نشد");

        // Flips only the pack's flag and leaves its materials' flags as they are. Toggling a pack
        // deleted by DeleteAsync restores the pack but not its materials.
        materialPack.IsDelete = !materialPack.IsDelete;
        await _dbContext.SaveChangesAsync();
    }

    private async Task ValidateAsync(CreateMaterialPackRequest request, BaseCenterDto centerInfo)
    {
        var requestIds = request.Materials.Select(x => x.MaterialInsuranceAmountId).ToList();
        var items = await _dbContext.MaterialInsuranceAmount.FilterCenter(centerInfo).Where(x => requestIds.Contains(x.Id))
            .Select(x => x.Id)
            .ToListAsync();

        // Except returns the distinct requested ids that were not found. For example, requested
        // [3,5,5,9] with found [3,5] gives [9]. An empty request list finds nothing missing and
        // passes.
        var notExistIds = requestIds.Except(items).ToList();
        if (notExistIds.Any())
            throw new BadRequestException($"کد {string.Join(',', notExistIds)} در مواد مصرفی مرکز یافت نشد");
    }
}
