/*
 * Stores and reads Surplusage records scoped to the caller's center, which every method takes from
 * ICenterService. Reads, updates and deletes go through FilterCenter, so a record of another
 * center behaves as missing, and update or delete then throws BadRequestException. AutoMapper
 * copies request DTOs onto entities, and in both list methods ProjectTo builds the select inside
 * the database query. Each write calls SaveChangesAsync at once, so no call depends on another
 * having run first.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Deductions;
using VelraNo.Application.DTOs.Responses.Deductions;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class SurplusageService : IScopedDependency, ISurplusageService
{
    private ApplicationDbContext _context;
    private IMapper _mapper;
    private readonly ICenterService _centerService;

    public SurplusageService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<Surplusage> CreateAsync(CreateSurplusageDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // The new entity is stamped with the current center before it is added. The same tracked
        // instance is returned after saving, so values EF Core fills in on save are visible to the
        // caller.
        var item = _mapper.Map<Surplusage>(request);
        item.SetCenter(_centerService.GetCenterId());
        _context.Surplusages.Add(item);
        await _context.SaveChangesAsync();

        return item;
    }

    public async Task UpdateAsync(UpdateSurplusageDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var centerId = _centerService.GetCenterId();
        var item = await _context.Surplusages.FilterCenter(centerId)
        .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (item is null)
        {
            throw new BadRequestException("اطلاعات اضافات  یافت نشد");
        }

        // The center is set again before the request values are copied onto the tracked entity.
        // SaveChangesAsync then writes only what the change tracker sees as modified.
        item.SetCenter(centerId);
        _mapper.Map(request, item);
        await _context.SaveChangesAsync();
    }



    public async Task<IEnumerable<GetSurplusageResponse>> GetAsync()
    {
        var filter = _centerService.GetCenterId();
        var surplusages = await _context.Surplusages.FilterCenter(filter)
        .ProjectTo<GetSurplusageResponse>(_mapper.ConfigurationProvider).ToListAsync();
        return surplusages;
    }
    public async Task<IEnumerable<GetSurplusageSelectListResponse>> GetSelectListAsync()
    {
        var filter = _centerService.GetCenterId();
        var surplusages = await _context.Surplusages.FilterCenter(filter)
        .ProjectTo<GetSurplusageSelectListResponse>(_mapper.ConfigurationProvider).ToListAsync();
        return surplusages;
    }

    public async Task DeleteAsync(int id)
    {
        var centerId = _centerService.GetCenterId();
        var item = await _context.Surplusages.FilterCenter(centerId)
        .FirstOrDefaultAsync(x => x.Id == id);

        if (item is null)
        {
            throw new BadRequestException("اطلاعات اضافات یافت نشد");
        }
        _context.Surplusages.Remove(item);
        await _context.SaveChangesAsync();
    }
}
