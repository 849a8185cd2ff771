/*
 * Manages report templates for the current center. Every query first narrows to the center id from
 * ICenterService through FilterCenter, so an id from another center behaves as not found. Writes
 * check that the chosen report type exists in the same center, then save at once. Reads either map
 * whole entities through AutoMapper or project straight to select-list items or the bare text.
 * Deletion is refused while any report still uses the template.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public class ParaClinicReportTemplateService(ApplicationDbContext context, IMapper mapper, ICenterService centerService) : IParaClinicReportTemplateService, IScopedDependency
{
    private ApplicationDbContext _context = context;
    private IMapper _mapper = mapper;
    private ICenterService _centerService = centerService;

    public async Task<ParaClinicReportTemplate> AddAsync(AddParaClinicReportTemplateDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The report type must belong to the same center as the new template, so an id from
        // another center fails here just like an unknown one.
        var centerInfo = _centerService.GetCenterId();
        var isExistParaClinicReportType = await _context
           .ParaClinicReportTypes
           .FilterCenter(centerInfo)
           .AnyAsync(x => x.Id == request.ReportType);
        if (!isExistParaClinicReportType)
            throw new BadRequestException("کد نوع گزارش صحیح نمی باشد");

        var data = _mapper.Map<ParaClinicReportTemplate>(request);
        // The center is taken from the current context after mapping, not from the request.
        data.SetCenter(centerInfo);
        await _context.ParaClinicReportTemplates.AddAsync(data);

        await _context.SaveChangesAsync();
        return data;
    }

    public async Task UpdateAsync(UpdateParaClinicReportTemplateDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();
        // The template is looked up first, so a missing template reports its error before the
        // report type is checked. The entity is tracked, which lets the in-place Map below be
        // saved.
        var data = await _context
            .ParaClinicReportTemplates
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        var isExistParaClinicReportType = await _context
            .ParaClinicReportTypes
            .FilterCenter(centerInfo)
            .AnyAsync(x => x.Id == request.ReportType);
        if (!isExistParaClinicReportType)
            throw new BadRequestException("کد نوع گزارش صحیح نمی باشد");

        _mapper.Map(request, data);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetParaClinicReportTemplateResponse>> GetAsync(GetParaClinicReportTemplateParams centerDto)
    {
        Ensure.ArgumentNotNull(centerDto, nameof(centerDto));

        var center = _centerService.GetCenterId();
        // ParaClinicReportType is eagerly loaded with each template, and tracking is off because
        // nothing here is saved.
        var query = _context
            .ParaClinicReportTemplates
            .Include(x => x.ParaClinicReportType)
            .FilterCenter(center)
            .AsNoTracking();

        // Both filters are optional: a null ReportType, or a blank or whitespace CustomCode,
        // leaves that field unfiltered. CustomCode must match exactly.
        if (centerDto.ReportType != null)
            query = query.Where(x => x.ReportType == centerDto.ReportType);
        if (!string.IsNullOrWhiteSpace(centerDto.CustomCode))
            query = query.Where(x => x.CustomCode == centerDto.CustomCode);

        var data = await query.ToListAsync();
        return _mapper.Map<IEnumerable<GetParaClinicReportTemplateResponse>>(data);
    }

    public async Task<GetParaClinicReportTemplateByIdResponse> GetByIdAsync(int id)
    {
        var center = _centerService.GetCenterId();
        var data = await _context
            .ParaClinicReportTemplates
            .FilterCenter(center)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        return _mapper.Map<GetParaClinicReportTemplateByIdResponse>(data);
    }

    public async Task DeleteAsync(int id)
    {
        var center = _centerService.GetCenterId();
        var data = await _context
             .ParaClinicReportTemplates
             .FilterCenter(center)
             .Include(x=> x.ParaClinicReports)
             .FirstOrDefaultAsync(x => x.Id == id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // ParaClinicReports is included in the query above so this check can see them. A null or
        // empty collection allows the delete, while one or more linked reports blocks it.
        if (data.ParaClinicReports?.Any() == true)
            throw new BadRequestException("اطلاعات این قالب در برنامه استفاده شده و قابل حذف نمی باشد");

        _context.ParaClinicReportTemplates.Remove(data);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string? searchQuery, int? reportType)
    {
        var center = _centerService.GetCenterId();

        var query = _context
            .ParaClinicReportTemplates
            .FilterCenter(center)
            .AsNoTracking();

        // The search text matches as a substring of either Title or CustomCode, and a blank query
        // skips the filter.
        if (!string.IsNullOrWhiteSpace(searchQuery))
            query = query
                .Where(x => x.Title.Contains(searchQuery) ||
                x.CustomCode.Contains(searchQuery));

        if (reportType.HasValue)
            query = query.Where(x => x.ReportType == reportType.Value);

        // Label example: Title Blood with CustomCode B1 gives Blood-B1, and a null or empty
        // CustomCode gives just Blood.
        var result = await query
            .Select(x => new SelectListItemDto()
            {
                Id = x.Id,
                Title = string.IsNullOrEmpty(x.CustomCode) ? x.Title : x.Title + "-" + x.CustomCode
            }).ToListAsync();

        return result;
    }

    public async Task<string> GetTextAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        // Only the Text column is read. When no template with this id exists in the center, the
        // result is null rather than an exception.
        return await _context.ParaClinicReportTemplates
              .FilterCenter(centerInfo)
              .Where(x => x.Id == id)
              .Select(x => x.Text)
              .FirstOrDefaultAsync();
    }
}
