/*
 * Creates, updates, lists and deletes deductions for the caller's center. The center id from
 * ICenterService is applied when writing and, through FilterCenter, on every lookup. Updates and
 * deletes first load the tracked row within that center, so an id from another center is reported
 * as not found via BadRequestException. List reads project directly to response DTOs through
 * AutoMapper.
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

public class DeductionService : IDeductionService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public DeductionService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<Deduction> CreateAsync(CreateDeductionDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var entity = _mapper.Map<Deduction>(request);
        // The current center is set after mapping, so it replaces any center the request mapping
        // produced.
        entity.SetCenter(_centerService.GetCenterId());
        _context.Deductions.Add(entity);

        await _context.SaveChangesAsync();

        return entity;
    }

    public async Task UpdateAsync(UpdateDeductionDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var entity = await _context.Deductions
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (entity is null)
        {
            throw new BadRequestException("اطلاعات کسورات  یافت نشد");
        }
        // The center is applied again before the request is mapped onto the tracked entity.
        // Because the entity was found through the same center filter, it already matches.
        entity.SetCenter(_centerService.GetCenterId());
        _mapper.Map(request, entity);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetDeductionResponse>> GetAsync()
    {
        var centerId = _centerService.GetCenterId();
        // ProjectTo turns the mapping into the SQL SELECT, so no entities are loaded or tracked.
        return await _context.Deductions.FilterCenter(centerId).ProjectTo<GetDeductionResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<IEnumerable<GetDeductionSelectListResponse>> GetSelectListAsync()
    {
        var centerId = _centerService.GetCenterId();
        return await _context.Deductions.FilterCenter(centerId).ProjectTo<GetDeductionSelectListResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var entity = await _context.Deductions
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            throw new BadRequestException("اطلاعات کسورات  یافت نشد");
        }

        _context.Deductions.Remove(entity);
        // Unlike the lab work list delete, a database error here, such as a reference from another
        // row, is not caught and reaches the caller unchanged.
        await _context.SaveChangesAsync();
    }
}
