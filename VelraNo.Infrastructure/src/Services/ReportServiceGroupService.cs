/*
 * Creates, edits, lists and deletes report service groups for the current center. Add and Update
 * first check through Validate that every listed service detail and any given doctor exist. They
 * then map the request onto the entity and stamp the center with SetCenter before saving. Update
 * and Delete load the group by id through FilterCenter together with its Services, and throw when
 * it is not found. GetAsync returns groups with their service details and only the custom ids that
 * match the center's clinic and office; GetSelectListAsync returns just ids and titles.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReportServiceGroup;
using VelraNo.Application.DTOs.Responses.ReportServiceGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class ReportServiceGroupService(ApplicationDbContext context, IMapper mapper, ICenterService centerService) : IReportServiceGroupService, IScopedDependency
{
  private readonly ApplicationDbContext _context = context;
  private readonly IMapper _mapper = mapper;
  private readonly ICenterService _centerService = centerService;

  public async Task AddAsync(AddReportServiceGroupRequestDto request)
  {
    Ensure.ArgumentNotNull(request, nameof(request));

    // Validate throws before anything is mapped or added, so an invalid request leaves the context
    // untouched.
    await Validate(request);

    ReportServiceGroup data = _mapper.Map<ReportServiceGroup>(request);
    data.SetCenter(_centerService.GetCenterId());
    _context.ReportServiceGroups.Add(data);
    await _context.SaveChangesAsync();
  }

  public async Task UpdateAsync(UpdateReportServiceGroupRequestDto request)
  {
    Ensure.ArgumentNotNull(request, nameof(request));

    // The update request goes to Validate as an AddReportServiceGroupRequestDto, so the same
    // service and doctor checks apply.
    await Validate(request);

    BaseCenterDto? centerInfo = _centerService.GetCenterId();

    // Services are loaded with the group before the request is mapped onto this tracked entity,
    // and the save writes the tracked changes.
    ReportServiceGroup? data = await _context.ReportServiceGroups
                                             .FilterCenter(centerInfo)
                                             .Include(x => x.Services)
                                             .FirstOrDefaultAsync(x => x.Id == request.Id);

    if (data is null)
      throw new BadRequestException("اطلاعات گروه یافت نشد");
    data.SetCenter(centerInfo);

    _mapper.Map(request, data);
    await _context.SaveChangesAsync();
  }

  public async Task<IEnumerable<GetReportServiceGroupResponseDto>> GetAsync(int? doctorId)
  {
    var centerInfo = _centerService.GetCenterId();
    var data = _context.ReportServiceGroups
                       .FilterCenter(centerInfo)
                       .Include(x => x.Services)
                       .ThenInclude(x => x.ServiceDetail)
                       .ThenInclude(x => x.ServiceDetailCustomIds.Where(c =>
                                              c.ClinicId == centerInfo.ClinicId &&
                                              c.OfficeId == centerInfo.OfficeId))
                       .AsQueryable();

    // Without a doctorId, every group that passes the center filter is returned.
    if (doctorId.HasValue)
      data = data.Where(x => x.DoctorId == doctorId.Value);

    return _mapper.Map<IEnumerable<GetReportServiceGroupResponseDto>>(await data.ToListAsync());
  }

  public async Task DeleteAsync(int id)
  {
    BaseCenterDto? centerInfo = _centerService.GetCenterId();

    ReportServiceGroup? data = await _context.ReportServiceGroups
                                             .FilterCenter(centerInfo)
                                             .Include(x => x.Services)
                                             .FirstOrDefaultAsync(x => x.Id == id);
    if (data is null)
      throw new BadRequestException("اطلاعات گروه یافت نشد");
    // Child service rows are removed along with the group, and both deletions go out in one
    // SaveChangesAsync call.
    _context.ReportServiceGroupServices.RemoveRange(data.Services);
    _context.ReportServiceGroups.RemoveRange(data);
    await _context.SaveChangesAsync();
  }

  /// <summary>
  /// Runs one existence query per listed service and throws on the first missing id. The doctor
  /// check runs only when DoctorId has a value; AllAsync with x.Id != DoctorId is true exactly when
  /// no doctor has that id.
  /// </summary>
  private async Task Validate(AddReportServiceGroupRequestDto request)
  {
    foreach (ReportServiceGroupServiceDto item in request.Services)
      if (!await _context.ServiceDetails.AnyAsync(x => x.Id == item.ServiceDetailId))
        throw new BadRequestException("کد خدمت  صحیح نمی باشد");

    if (request.DoctorId.HasValue)
      if (await _context.Doctors.AllAsync(x => x.Id != request.DoctorId))
        throw new BadRequestException("کد پزشک صحیح نمی باشد");
  }

  public async Task<IEnumerable<GetReportServiceGroupListResponse>> GetSelectListAsync()
  {
    var centerInfo = _centerService.GetCenterId();
    // Projects to Id and Title inside the query, so no related data is loaded.
    return await _context.ReportServiceGroups
                         .FilterCenter(centerInfo)
                         .Select(x => new GetReportServiceGroupListResponse
                         {
                           Id = x.Id,
                           Title = x.Title
                         })
                         .ToListAsync();
  }
}
