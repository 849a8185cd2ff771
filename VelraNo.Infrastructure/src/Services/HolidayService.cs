/*
 * Stores and lists holidays. Additions and edits are mapped from the request DTOs onto Holiday
 * entities by AutoMapper and saved at once. Listings are limited to the center given in the
 * request and ordered by date, and deletion removes the row outright.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Holiday;
using VelraNo.Application.DTOs.Responses.Holiday;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// A center's holidays: the center comes with the request, as it does for the other center lists.
/// </summary>
public class HolidayService(ApplicationDbContext context, IMapper mapper) : IHolidayService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;

    public async Task AddAsync(AddHolidayDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        _context.Holidays.Add(_mapper.Map<Holiday>(request));
        await _context.SaveChangesAsync();
    }

    public async Task UpdateAsync(UpdateHolidayDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Update and delete find the holiday by id alone, and an unknown id ends in
        // BadRequestException rather than a null result.
        var holiday = await _context.Holidays.FirstOrDefaultAsync(x => x.Id == request.Id);
        if (holiday == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Mapping onto the tracked entity means SaveChangesAsync writes only the properties that
        // changed. The mapping profile decides which request fields are copied.
        _mapper.Map(request, holiday);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetHolidayResponse>> GetAsync(BaseCenterDto dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(dto));
        // AsNoTracking fits here because the rows are only read and mapped to responses. A center
        // with no holidays gives an empty sequence.
        var holidays = await _context.Holidays.FilterCenter(dto).OrderBy(x => x.Date).AsNoTracking().ToListAsync();
        return _mapper.Map<IEnumerable<GetHolidayResponse>>(holidays);
    }

    public async Task DeleteAsync(int id)
    {
        var holiday = await _context.Holidays.FirstOrDefaultAsync(x => x.Id == id);
        if (holiday == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Remove deletes the row itself rather than flagging it as deleted.
        _context.Holidays.Remove(holiday);
        await _context.SaveChangesAsync();
    }
}
