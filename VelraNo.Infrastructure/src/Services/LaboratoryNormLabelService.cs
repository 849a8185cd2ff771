/*
 * Manages laboratory norm labels owned by the caller's center: create, rename, paged and
 * searchable listing, and delete. Each lookup and listing passes through FilterCenter with the
 * center from ICenterService, so an id from another center behaves as not found. Listings project
 * entities to GetLaboratoryNormLabelResponse through the AutoMapper configuration instead of
 * loading whole entities.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class LaboratoryNormLabelService : ILaboratoryNormLabelService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public LaboratoryNormLabelService(
        ApplicationDbContext context, 
        ICenterService centerService, 
        IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }
    public async Task<LaboratoryNormLabel> CreateAsync(CreateLaboratoryNormLabelDto request)
    {
        ArgumentNullException.ThrowIfNull(request,nameof(request));
        var normLabel = new LaboratoryNormLabel()
        {
            Title = request.Title,
        };
        // The center is set before saving so that later center-scoped queries can find the new
        // label.
        normLabel.SetCenter(_centerService.GetCenterId());
        _context.LaboratoryNormLabels.Add(normLabel);
        await _context.SaveChangesAsync();
        // After SaveChangesAsync the returned entity carries any key the database generated.
        return normLabel;
    }

    public async Task UpdateAsync(UpdateLaboratoryNormLabelDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        // A missing id and an id from another center both end in the same BadRequestException.
        var normLabel = await _context.LaboratoryNormLabels
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == request.Id) ?? throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        normLabel.Title = request.Title;
        await _context.SaveChangesAsync();
    }

    public async Task<PagedList<GetLaboratoryNormLabelResponse>> GetAsync(GetLaboratoryNormLabelParams request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
       // Paging is done by ToPagedList, using the mapper configuration for the projection and the
       // request's page number and size.
       return await _context.LaboratoryNormLabels
           .FilterCenter(centerInfo)
           .ToPagedList<LaboratoryNormLabel, GetLaboratoryNormLabelResponse>(
               _mapper.ConfigurationProvider,
               request.PageNumber,
               request.PageSize);
    }

    public async Task<IEnumerable<GetLaboratoryNormLabelResponse>> GetSelectListAsync(string? q)
    {
        var centerInfo = _centerService.GetCenterId();
        var query = _context.LaboratoryNormLabels.FilterCenter(centerInfo);
        // A null, empty or whitespace-only q returns every label of the center.
        if (!string.IsNullOrWhiteSpace(q))
        {
            // Contains is translated into the database query, so matching follows the database's
            // text comparison rules.
            query = query.Where(x => x.Title.Contains(q));
        }
        // Results are sorted by Title and returned in full, without paging.
        return await query
            .OrderBy(x => x.Title)
            .ProjectTo<GetLaboratoryNormLabelResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var result = await _context.LaboratoryNormLabels
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x=>x.Id== id);
        if (result is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        _context.LaboratoryNormLabels.Remove(result);
        // Any exception from SaveChangesAsync, such as the database refusing to delete a label
        // that other rows still use, is rethrown as a BadRequestException, and the original
        // exception is not kept.
        try
        {
            await _context.SaveChangesAsync();
        }
        catch (Exception)
        {
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }
}
