/*
 * Manages notes attached to doctor reserve times. Create and Update first check through
 * ValidateAsync that the target reserve time exists under FilterCenter for the current center.
 * Create then stamps the current user as the creator. Update, Get and Delete reach notes only
 * through a reserve time whose ClinicId and OfficeId match the current center, and Update and
 * Delete throw when no such note exists. Get lists a reserve time's notes newest first, projected
 * to the response type.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTimeNote;
using VelraNo.Application.DTOs.Responses.ReserveTimeNote;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class ReserveTimeNoteService(
  ApplicationDbContext context,
  IMapper mapper,
  IUserService userService,
  ICenterService centerService)
  : IReserveTimeNoteService, IScopedDependency
{
  /// <summary>
  /// Returns the saved entity itself rather than a mapped response.
  /// </summary>
  public async Task<ReserveTimeNote> CreateAsync(CreateReserveTimeNoteDto request)
  {
    ArgumentNullException.ThrowIfNull(request, nameof(request));

    await ValidateAsync(request);

    ReserveTimeNote? data = mapper.Map<ReserveTimeNote>(request);
    data.CreatorId = userService.CurrentUserId();

    context.ReserveTimeNotes.Add(data);
    await context.SaveChangesAsync();

    return data;
  }

  public async Task UpdateAsync(UpdateReserveTimeNoteDto request)
  {
    ArgumentNullException.ThrowIfNull(request, nameof(request));

    await ValidateAsync(request);

    BaseCenterDto? centerInfo = centerService.GetCenterId();
    // The note's current reserve time must belong to the center; ValidateAsync has already checked
    // the reserve time named in the request.
    ReserveTimeNote? data =
      await context.ReserveTimeNotes.FirstOrDefaultAsync(x => x.Id == request.Id && x.ReserveTime.ClinicId == centerInfo.ClinicId && x.ReserveTime.OfficeId == centerInfo.OfficeId);

    if (data is null)
      throw new BadRequestException("اطلاعات درخواستی یافت نشد");


    var creatorId = data.CreatorId;
    mapper.Map(request, data);
    // Editing a note keeps its original creator.
    data.CreatorId = creatorId;

    await context.SaveChangesAsync();
  }

  public async Task<IEnumerable<GetReserveTimeNoteResponse>> GetAsync(int reserveTimeId)
  {
    BaseCenterDto? centerInfo = centerService.GetCenterId();
    // ProjectTo builds the select from the mapper's configuration, so that configuration decides
    // the response shape.
    return await context.ReserveTimeNotes
                        .Include(x => x.Creator)
                        .Where(x => x.ReserveTimeId == reserveTimeId && x.ReserveTime.ClinicId == centerInfo.ClinicId && x.ReserveTime.OfficeId == centerInfo.OfficeId)
                        .OrderByDescending(x => x.CreateDate)
                        .ProjectTo<GetReserveTimeNoteResponse>(mapper.ConfigurationProvider)
                        .ToListAsync();
  }

  public async Task DeleteAsync(int id)
  {
    BaseCenterDto? centerInfo = centerService.GetCenterId();
    ReserveTimeNote? data = await context.ReserveTimeNotes.FirstOrDefaultAsync(x => x.Id == id && x.ReserveTime.ClinicId == centerInfo.ClinicId && x.ReserveTime.OfficeId == centerInfo.OfficeId);

    if (data is null)
      throw new BadRequestException("اطلاعات درخواستی یافت نشد");


    context.ReserveTimeNotes.Remove(data);
    await context.SaveChangesAsync();
  }

  /// <summary>
  /// AllAsync with x.Id != ReserveTimeId is true when no reserve time in the center has that id,
  /// which makes this throw. UpdateAsync reaches here with its request treated as a
  /// CreateReserveTimeNoteDto.
  /// </summary>
  private async Task ValidateAsync(CreateReserveTimeNoteDto request)
  {
    BaseCenterDto? centerInfo = centerService.GetCenterId();

    if (await context.DoctorReserveTimes.FilterCenter(centerInfo).AllAsync(x => x.Id != request.ReserveTimeId))
      throw new BadRequestException("اطلاعات نوبت یافت نشد");
  }
}
