/*
 * Maintains report types for the current center, with create, update, read, delete and a soft
 * on/off switch. Each lookup by id goes through FilterCenter with the center from ICenterService,
 * so ids from other centers are reported as not found. The IsDelete flag flipped by ToggleAsync
 * hides a type from the select list only. GetAsync and GetByIdAsync still return it, and
 * DeleteAsync removes the row for real.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public class ParaClinicReportTypeService(ApplicationDbContext context,
    ICenterService centerService,
    IMapper mapper)
    : IParaClinicReportTypeService, IScopedDependency
{
    private ApplicationDbContext _context = context;
    private ICenterService _centerService = centerService;
    private IMapper _mapper = mapper;

    public async Task<ParaClinicReportType> CreateAsync(CreateParaClinicReportTypeDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));

        var paraClinicReportType = _mapper.Map<ParaClinicReportType>(request);
        // The center comes from the current context rather than from the request, and no duplicate
        // or other checks run before the insert.
        paraClinicReportType.SetCenter(_centerService.GetCenterId());
        _context.ParaClinicReportTypes.Add(paraClinicReportType);

        await _context.SaveChangesAsync();

        return paraClinicReportType;
    }

    public async Task UpdateAsync(UpdateParaClinicReportTypeDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();
        var paraClinicReportType = await _context
            .ParaClinicReportTypes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (paraClinicReportType is null)
            throw new BadRequestException("اطلاعات نوع گزارش یافت نشد");

        // Mapping onto the tracked entity marks the changed columns, so SaveChangesAsync writes
        // them.
        _mapper.Map(request, paraClinicReportType);

        await _context.SaveChangesAsync();
    }

    public async Task<GetParaClinicReportTypeDto> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var paraClinicReportType = await _context
            .ParaClinicReportTypes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (paraClinicReportType is null)
            throw new BadRequestException("اطلاعات نوع گزارش یافت نشد");

        return _mapper.Map<GetParaClinicReportTypeDto>(paraClinicReportType);
    }

    public async Task<IEnumerable<GetParaClinicReportTypeDto>> GetAsync()
    {
        var centerInfo = _centerService.GetCenterId();
        // ProjectTo turns the mapping into the SQL select, so only the DTO's columns are read, and
        // rows with IsDelete set are included.
        return await _context
            .ParaClinicReportTypes
            .FilterCenter(centerInfo)
            .ProjectTo<GetParaClinicReportTypeDto>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task<IEnumerable<GetParaClinicReportTypeSelectListDto>> GetSelectListAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        // Example: after ToggleAsync sets IsDelete to true on a type, it drops out of this list,
        // and a second toggle brings it back.
        var result = await _context.ParaClinicReportTypes
           .FilterCenter(centerInfo)
           .Where(x => x.IsDelete == false)
           .ProjectTo<GetParaClinicReportTypeSelectListDto>(_mapper.ConfigurationProvider)
           .ToListAsync();

        return result;
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var paraClinicReportType = await _context
            .ParaClinicReportTypes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (paraClinicReportType is null)
            throw new BadRequestException("اطلاعات نوع گزارش یافت نشد");

        _context.ParaClinicReportTypes.Remove(paraClinicReportType);

        // Any exception from the save is replaced by a BadRequestException, whatever its cause,
        // and the original is not passed on.
        try { await _context.SaveChangesAsync(); }
        catch (Exception)
        {
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده و قابل حذف نمی باشد");
        }
    }

    public async Task ToggleAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var paraClinicReportType = await _context
            .ParaClinicReportTypes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (paraClinicReportType is null)
            throw new BadRequestException("اطلاعات نوع گزارش یافت نشد");

        // This flips the flag rather than setting it, so calling it twice restores the original
        // state, and no row is removed.
        paraClinicReportType.IsDelete = !paraClinicReportType.IsDelete;

        await _context.SaveChangesAsync();
    }
}
