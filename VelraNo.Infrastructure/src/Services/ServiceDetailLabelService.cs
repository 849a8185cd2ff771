/*
 * Manages labels that belong to the caller's center. Each method first gets the center id from
 * centerService, and every lookup filters by it through FilterCenter, so a label from another
 * center behaves as if it does not exist. Create maps the request and stamps the center id.
 * Update, toggle and delete load the tracked entity, change it, then call SaveChangesAsync. Reads
 * project to response types through the mapper configuration.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;

using Microsoft.EntityFrameworkCore;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class ServiceDetailLabelService : IServiceDetailLabelService, IScopedDependency
{
    private readonly ApplicationDbContext context;
    private readonly IMapper mapper;
    private readonly ICenterService centerService;

    public ServiceDetailLabelService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        this.context = context;
        this.mapper = mapper;
        this.centerService = centerService;
    }

    public async Task<ServiceDetailLabel> CreateAsync(CreateServiceDetailLabelDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var entity = mapper.Map<ServiceDetailLabel>(request);
        var centerId = centerService.GetCenterId();
        // The center is set after mapping, so the stored row always gets the caller's center,
        // whatever the request maps into the entity.
        entity.SetCenter(centerId);
        context.ServiceDetailLabels.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }

    public async Task<ServiceDetailLabel> UpdateAsync(UpdateServiceDetailLabelDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerId = centerService.GetCenterId();
        var entity = await context
             .ServiceDetailLabels
             .FilterCenter(centerId)
             .FirstOrDefaultAsync(x => x.Id == request.Id);

        // A label from another center fails here with the same error as an unknown id.
        if (entity == null)
        {
            throw new BadRequestException("اطلاعات گروه لیبل یافت نشد");
        }
        // Mapping onto the tracked instance lets change tracking detect the edited properties, so
        // no Update call is needed before saving.
        mapper.Map(request, entity);
        await context.SaveChangesAsync();
        return entity;
    }
    public async Task<PagedList<GetServiceDetailLabelResponse>> GetAsync(GetServiceDetailLabelParams request)
    {
        var centerId = centerService.GetCenterId();
        // Paging and the projection through ConfigurationProvider are given to ToPagedList, with
        // the page number and size taken straight from the request.
        var result = await context
            .ServiceDetailLabels.FilterCenter(centerId).ToPagedList<ServiceDetailLabel, GetServiceDetailLabelResponse>(mapper.ConfigurationProvider, request.PageNumber, request.PageSize);
        return result;
    }


    public async Task<GetServiceDetailLabelResponse> GetByIdAsync(int id)
    {
        var centerId = centerService.GetCenterId();
        var query = await context.ServiceDetailLabels
            .FilterCenter(centerId)
            .FirstOrDefaultAsync(x => x.Id == id);
        // An unmatched id leaves query null and throws nothing here, unlike the other lookups; the
        // null goes to the mapper as is.
        var result = mapper.Map<GetServiceDetailLabelResponse>(query);
        return result;
    }

    public async Task<IEnumerable<GetServiceDetailLabelSelectListResponse>> GetSelectListAsync()
    {
        var centerId = centerService.GetCenterId();
        return await context
                .ServiceDetailLabels.FilterCenter(centerId)
                .Where(x => x.IsDelete == false)
                .ProjectTo<GetServiceDetailLabelSelectListResponse>(mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task ToggleAsync(int id)
    {
        var centerId = centerService.GetCenterId();
        var entity = await context.ServiceDetailLabels.FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == id);
        if (entity == null)
        {
            throw new BadRequestException("اطلاعات گروه لیبل یافت نشد");
        }
        // The flag is flipped, not set, so calling this twice leaves the label as it started; the
        // row is kept, unlike in DeleteAsync.
        entity.IsDelete = !entity.IsDelete;
        await context.SaveChangesAsync();
    }

    public async Task<ServiceDetailLabel> DeleteAsync(int id)
    {
        var centerId = centerService.GetCenterId();
        var entity = await context.ServiceDetailLabels.FilterCenter(centerId).FirstOrDefaultAsync(a => a.Id == id);
        if (entity == null)
        {
            throw new BadRequestException("اطلاعات گروه لیبل یافت نشد");
        }
        // Remove only marks the entity, so a failed delete shows up at SaveChangesAsync.
        context.ServiceDetailLabels.Remove(entity);
        try
        {
            await context.SaveChangesAsync();
        }
        catch
        {
            // The bare catch turns any save exception into this in-use message, and the original
            // exception is not kept.
            throw new BadRequestException("اطلاعات این گروه لیبل در برنامه استفاده شده و قابل حذف نمی باشد");
        }
        
        return entity;
    }

}
