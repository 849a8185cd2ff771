/*
 * Reads and writes the current center's single municipality report setting, found through
 * FilterCenter on the center id from ICenterService. GetAsync maps the first matching row read
 * without tracking. UpdateAsync loads the row with tracking, or creates and adds one with the
 * center set when none exists, then maps the request over it and saves.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MunicipalityReportSetting;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The current center's municipality report setting, one row a center, which the municipality
/// report reads; the first update writes the row.
/// </summary>
public class MunicipalityReportSettingService(ApplicationDbContext context, IMapper mapper, ICenterService centerService) : IMunicipalityReportSettingService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterService _centerService = centerService;

    public async Task<MunicipalityReportSettingDto> GetAsync() =>
        _mapper.Map<MunicipalityReportSettingDto>(await _context.MunicipalityReportSetting.FilterCenter(_centerService.GetCenterId()).AsNoTracking().FirstOrDefaultAsync());

    public async Task UpdateAsync(MunicipalityReportSettingDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Loaded with tracking, unlike GetAsync, so that the values mapped onto it are written by
        // SaveChangesAsync.
        var setting = await _context.MunicipalityReportSetting.FilterCenter(centerInfo).FirstOrDefaultAsync();
        if (setting == null)
        {
            setting = new MunicipalityReportSetting();
            setting.SetCenter(centerInfo);
            _context.MunicipalityReportSetting.Add(setting);
        }

        // Mapping runs after the Add, so a new row is saved with the request's values in a single
        // SaveChangesAsync.
        _mapper.Map(request, setting);
        await _context.SaveChangesAsync();
    }
}
