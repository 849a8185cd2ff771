/*
 * Writes and reads History audit records through the EF Core context. AddLogsAsync takes the
 * creator from the signed-in user or the DTO, records the caller's IP, fills in the current clinic
 * and office from the center service when neither is given, and then saves at once. GetLogsAsync
 * scopes History to the current center, adds optional filters and returns one page of results
 * mapped to GetLogResponse, newest first. GetLogTypes turns the PrilalorLogType enum into
 * select-list entries.
 */
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class AlbenorLogService : IAlbenorLogService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IMapper _mapper;
    /// <summary>
    /// Supplies the current clinic and office, both as the default center for new logs and as the
    /// scope for log queries.
    /// </summary>
    private readonly ICenterService _centerService;

    #region Constructure

    public AlbenorLogService(ApplicationDbContext context, IHttpContextAccessor httpContextAccessor, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _httpContextAccessor = httpContextAccessor;
        _mapper = mapper;
        _centerService = centerService;
    }

    #endregion

    #region Method

    /// <summary>
    /// A signed-in user's id takes precedence; addLogDto.CreatorId is used only when the
    /// authenticated identity yields no id.
    /// </summary>
    public async Task AddLogsAsync(AddLogDto addLogDto)
    {
        Ensure.ArgumentNotNull(addLogDto, nameof(addLogDto));
        var userId = _httpContextAccessor.HttpContext.User?.Identity?.IsAuthenticated == true
            ? _httpContextAccessor.HttpContext.User.Identity.GetUserId()
            : default(int?);
        if (userId == null)
            userId = addLogDto.CreatorId;
        var ip = _httpContextAccessor.HttpContext.Connection.RemoteIpAddress.ToString();
        // The center lookup runs only when both ids are absent; if either one is given, the pair
        // is kept as passed. Any exception from the lookup is swallowed, so the log is still saved
        // with whatever ids it already had.
        if (!addLogDto.ClinicId.HasValue && !addLogDto.OfficeId.HasValue)
            try
            {
                var currentCenter = _centerService.GetCenterId();
                addLogDto.ClinicId = currentCenter.ClinicId;
                addLogDto.OfficeId = currentCenter.OfficeId;
            }
            catch
            {
                // ignored
            }

        _context.History.Add(new History
        {
            CreatorId = userId,
            AssistantId = addLogDto.AssistantId,
            Description = addLogDto.Description,
            ClinicId = addLogDto.ClinicId,
            OfficeId = addLogDto.OfficeId,
            PatientId = addLogDto.PatientId,
            DoctorId = addLogDto.DoctorId,
            GalleryId = addLogDto.GalleryId,
            ObjectCreationDate = addLogDto.ObjectCreationDate,
            SecretaryId = addLogDto.SecretaryId,
            LogType = addLogDto.LogType,
            ReceptionId = addLogDto.ReceptionId,
            Ip = ip,
            ServiceDeviceId = addLogDto.ServiceDeviceId
        });
        // Saves immediately, so each call makes its own round trip and also commits any other
        // pending changes tracked by this context.
        await _context.SaveChangesAsync();
    }

    public async Task<PagedList<GetLogResponse>> GetLogsAsync(SearchLogParams searchLogParams)
    {
        var center = _centerService.GetCenterId();
        // Center filtering and descending CreateDate order are applied first; each optional filter
        // below is added only when its parameter is set, and all of them combine with AND.
        var query = _context.History.FilterCenter(center)
            .AsNoTracking()
            .Include(x => x.Patient.User)
            .Include(x => x.Doctor.User)
            .Include(x => x.Secretary)
            .Include(x => x.Assistant)
            .Include(x => x.LogCreator)
            .Include(x => x.Reception)
            .OrderByDescending(x => x.CreateDate).AsQueryable();
        if (searchLogParams.CreatorId.HasValue)
            query = query.Where(x => x.CreatorId == searchLogParams.CreatorId);
        // A null or empty LogTypes list means no type filter, not an empty result.
        if (searchLogParams.LogTypes?.Any() == true)
            query = query.Where(x => searchLogParams.LogTypes.Contains(x.LogType));
        if (searchLogParams.ReceptionId.HasValue)
            query = query.Where(x => x.ReceptionId == searchLogParams.ReceptionId);
        if (searchLogParams.PatientId.HasValue)
            query = query.Where(x => x.PatientId == searchLogParams.PatientId);
        if (searchLogParams.DoctorId.HasValue)
            query = query.Where(x => x.DoctorId == searchLogParams.DoctorId);
        if (searchLogParams.SecretaryId.HasValue)
            query = query.Where(x => x.SecretaryId == searchLogParams.SecretaryId);
        if (searchLogParams.AssistantId.HasValue)
            query = query.Where(x => x.AssistantId == searchLogParams.AssistantId);
        //بر اساس بازه زمانی جستجو
        if (searchLogParams.From != null)
            query = query.Where(x =>
                x.CreateDate.Date >= searchLogParams.From.Value.Date ||
                x.ObjectCreationDate != default && x.ObjectCreationDate.Value.Date >= searchLogParams.From.Value.Date);
        // Both date bounds compare calendar dates only, and each bound lets a row through if
        // either CreateDate or a set ObjectCreationDate meets it. With From and UpTo both on 10
        // March, a row created on 9 March with an ObjectCreationDate of 12 March passes From
        // through ObjectCreationDate and UpTo through CreateDate.
        if (searchLogParams.UpTo != null)
            query = query.Where(x =>
                x.CreateDate.Date <= searchLogParams.UpTo.Value.Date ||
                x.ObjectCreationDate != default && x.ObjectCreationDate.Value.Date <= searchLogParams.UpTo.Value.Date);

        GetLogTypes();
        // ToPagedList does the paging and the mapping to GetLogResponse, using the page number and
        // page size from the search parameters.
        return await query.ToPagedList<History, GetLogResponse>(_mapper, searchLogParams.PageNumber, searchLogParams.PageSize);
    }

    /// <summary>
    /// Builds one select-list entry per PrilalorLogType value, using its numeric value as Id and its
    /// display name as Title.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetLogTypes()
    {
        // Entries follow the order that Enum.GetValues returns; Cast<int> requires the enum's
        // underlying type to be int.
        var logTypes = Enum.GetValues(typeof(PrilalorLogType)).Cast<int>().Select(p => new SelectListResponseDto
        {
            Id = p,
            Title = ((PrilalorLogType)p)!.GetDisplayName()
        }).ToList();
        return logTypes;
    }

    #endregion
}
