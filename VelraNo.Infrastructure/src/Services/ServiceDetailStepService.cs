/*
 * Creates, updates, lists and deletes the steps of a service detail, and keeps each step tied to
 * the current center. Create and update first check through ValidateAsync that the referenced
 * service detail exists. Create stamps the center onto the new entity. Update and delete find an
 * existing step only through FilterCenter, so a step that belongs to another center is treated as
 * missing. Both list methods return the steps of one service detail, sorted by Order, and build
 * the result with AutoMapper projection.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailSteps;
using VelraNo.Application.DTOs.Responses.ServiceDetailSteps;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class ServiceDetailStepService : IServiceDetailStepService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public ServiceDetailStepService(
        ApplicationDbContext context,
        IMapper mapper,
        ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<ServiceDetailStep> CreateAsync(CreateServiceDetailStepDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        await ValidateAsync(request);

        var centerInfo = _centerService.GetCenterId();

        // The entity is mapped from the request after validation. SetCenter runs before Add, so
        // the row is saved with the caller's center.
        var entity = _mapper.Map<ServiceDetailStep>(request);
        entity.SetCenter(centerInfo);

        _context.ServiceDetailSteps.Add(entity);
        await _context.SaveChangesAsync();

        return entity;
    }

    public async Task UpdateAsync(UpdateServiceDetailStepDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // The update request is passed to a method that takes CreateServiceDetailStepDto, so the
        // update type must be usable as that type.
        await ValidateAsync(request);

        var centerInfo = _centerService.GetCenterId();

        var entity = await _context.ServiceDetailSteps
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (entity == null)
            throw new BadRequestException("اطلاعات مرحله خدمت یافت نشد");

        // Copies the request onto the tracked entity. Change tracking then lets SaveChangesAsync
        // write only the changed columns.
        _mapper.Map(request, entity);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetServiceDetailStepsResponse>> GetAsync(int serviceDetailId)
    {
        var centerInfo = _centerService.GetCenterId();

        // ProjectTo turns the mapping into the SQL select, so no entities are tracked. An unknown
        // serviceDetailId gives an empty list, not an error.
        return await _context.ServiceDetailSteps
            .FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == serviceDetailId)
            .OrderBy(x => x.Order)
            .ProjectTo<GetServiceDetailStepsResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task<IEnumerable<GetServiceDetailStepSelectListResponse>> GetSelectListAsync(int serviceDetailId)
    {
        var centerInfo = _centerService.GetCenterId();

        return await _context.ServiceDetailSteps
            .FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == serviceDetailId)
            .OrderBy(x => x.Order)
            .ProjectTo<GetServiceDetailStepSelectListResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var entity = await _context.ServiceDetailSteps
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        // Missing ids and ids from another center raise the same BadRequestException.
        if (entity == null)
            throw new BadRequestException("اطلاعات مرحله خدمت یافت نشد");

        _context.ServiceDetailSteps.Remove(entity);
        await _context.SaveChangesAsync();
    }

    private async Task ValidateAsync(CreateServiceDetailStepDto request)
    {
        // AllAsync returns true when no row has this id, including when the table is empty. The
        // query checks every ServiceDetails row and does not apply FilterCenter.
        var isForbidden = await _context.ServiceDetails
            .AllAsync(x => x.Id != request.ServiceDetailId);

        if (isForbidden)
            throw new BadRequestException("اطلاعات خدمت یافت نشد");
    }
}
