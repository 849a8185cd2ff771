/*
 * Stores and reads service results through the EF Core context, always scoping lookups and queries
 * to the current center. Every method except GetTypes first asks ICenterService for the center id
 * and filters ServiceResults with FilterCenter, so a row from another center looks the same as a
 * missing one. Writes go through the tracked entity and are saved in one SaveChangesAsync call.
 * Read methods map entities to DTOs with the same AutoMapper configuration.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceResult;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public class ServiceResultService(ApplicationDbContext context,
    IMapper mapper,
    ICenterService centerService) : IScopedDependency, IServiceResultService
{
    #region [_Fields]

    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterService _centerService = centerService;

    #endregion

    #region [_Methods]

    public async Task<ServiceResult> CreateAsync(CreateServiceResultDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var findCenter = _centerService.GetCenterId();

        // The center is set after mapping, so whatever the request carries cannot place the record
        // under another center.
        var serviceResult = _mapper.Map<ServiceResult>(request);
        serviceResult.SetCenter(findCenter);

        _context.ServiceResults.Add(serviceResult);
        await _context.SaveChangesAsync();

        // The entity is returned after the save, so any key the database generates is already
        // filled in.
        return serviceResult;
    }

    public async Task UpdateAsync(UpdateServiceResultDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var findCenter = _centerService.GetCenterId();

        // The entity is loaded with tracking, so mapping onto it below is enough for
        // SaveChangesAsync to write the changed columns.
        var service = await _context.ServiceResults
            .FilterCenter(findCenter)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (service == null) throw new BadRequestException("اطلاعات جواب یافت نشد");

        _mapper.Map(request, service);

        await _context.SaveChangesAsync();
    }

    public async Task<PagedList<GetServiceResultDto>> GetAsync(GetServiceResultParams request)
    {
        var findCenter = _centerService.GetCenterId();

        // This query does not exclude rows with IsDelete set, unlike GetSelectListAsync, so
        // toggled-off records still show up in the paged list.
        var query = _context.ServiceResults
            .FilterCenter(findCenter);

        // Value matches as a substring and Code must match exactly. For example, Value "gl"
        // matches a stored "glucose", but Code "gl" does not match "glu".
        if (!string.IsNullOrWhiteSpace(request.Value))
            query = query.Where(x => x.Value.Contains(request.Value));

        if (!string.IsNullOrWhiteSpace(request.Code))
            query = query.Where(x => x.Code == request.Code);

        if (request.Type != null)
            query = query.Where(x => x.Type == request.Type);

        // Filtering and paging are built into a single query using the mapper's configuration, so
        // PageNumber and PageSize are applied to the rows that passed the filters.
        var result = await query.ToPagedList<ServiceResult, GetServiceResultDto>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize);

        return result;
    }

    public async Task<GetServiceResultDto> GetByIdAsync(int id)
    {
        var findCenter = _centerService.GetCenterId();

        var serviceResult = await _context.ServiceResults
            .FilterCenter(findCenter)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (serviceResult == null) throw new BadRequestException("اطلاعات جواب یافت نشد");

        return _mapper.Map<GetServiceResultDto>(serviceResult);
    }

    public async Task<IEnumerable<GetServiceResultSelectListDto>> GetSelectListAsync
        (string? code, ServiceResultType? type)
    {
        var findCenter = _centerService.GetCenterId();

        var query = _context.ServiceResults
            .FilterCenter(findCenter)
            .Where(x => !x.IsDelete);

        if (!string.IsNullOrWhiteSpace(code))
            query = query.Where(x => x.Code == code);

        if (type.HasValue)
            query = query.Where(x => x.Type == type);

        // ProjectTo builds the select from the mapping configuration, so only the DTO's columns
        // are read.
        return await query.ProjectTo<GetServiceResultSelectListDto>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var findCenter = _centerService.GetCenterId();

        var serviceResult = await _context.ServiceResults
            .FilterCenter(findCenter)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (serviceResult == null) throw new BadRequestException("اطلاعات جواب یافت نشد");

        // Remove marks the tracked entity as deleted, and the row is removed when the changes are
        // saved. This is unlike ToggleAsync, which keeps the row.
        _context.ServiceResults.Remove(serviceResult);

        await _context.SaveChangesAsync();
    }

    public async Task ToggleAsync(int id)
    {
        var findCenter = _centerService.GetCenterId();

        var serviceResult = await _context.ServiceResults
            .FilterCenter(findCenter)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (serviceResult == null) throw new BadRequestException("اطلاعات جواب یافت نشد");

        // Flips the flag on each call. A row that starts false becomes true and drops out of
        // GetSelectListAsync, and a second call restores it.
        serviceResult.IsDelete = !serviceResult.IsDelete;

        await _context.SaveChangesAsync();
    }

    public IEnumerable<SelectListItemDto> GetTypes()
    {
        // Cast<int> needs the enum's underlying type to be int. Each member becomes one item, so a
        // member with value 2 gives Id 2 and that member's display name as its Title.
        var result = Enum.GetValues(typeof(ServiceResultType))
           .Cast<int>()
           .Select(p => new SelectListItemDto
           {
               Id = p,
               Title = ((ServiceResultType)p).GetDisplayName()
           }).ToList();

        return result;
    }

    #endregion
}
