/*
 * Creates, lists, edits and deletes calendar events for the user read from the current HTTP
 * request, and lists all event groups. Each method resolves the caller's id first; events are
 * listed by receiver, while edits and deletes accept the caller as receiver or submitter. An event
 * saved without a receiver is addressed to the caller. AutoMapper converts between request
 * objects, entities and responses.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Calender;
using VelraNo.Application.DTOs.Responses.Calender;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services
{
    public class CalenderEventService : ICalenderEventService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public CalenderEventService(
            ApplicationDbContext context,
            IMapper mapper,
            IHttpContextAccessor httpContextAccessor
        )
        {
            _context = context;
            _mapper = mapper;
            _httpContextAccessor = httpContextAccessor;
        }

        public async Task AddCalenderEventAsync(AddCalenderEventDto addCalenderEventDto)
        {
            Ensure.ArgumentNotNull(addCalenderEventDto, nameof(addCalenderEventDto));

            // The null-forgiving operator means this requires an active HTTP request; the id comes
            // from the user's identity claims.
            var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();

            // With no receiver given, the event goes to the caller, so a new event with only a
            // title becomes a personal entry.
            addCalenderEventDto.ReceiverId ??= userId;

            var map = _mapper.Map<CalenderEvent>(addCalenderEventDto);
            // Set after mapping, so the caller's id replaces whatever the mapper produced for the
            // submitter.
            map.SubmitterId = userId;
            await _context.CalenderEvents.AddAsync(map);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetCalenderEventResponse>> GetCalenderEvents()
        {
            var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();
            // Only events received by the caller are returned; events they submitted to others are
            // left out. The loaded entities aren't tracked, so changes to them are never saved.
            var calenderEvents = await _context.CalenderEvents
               .Include(X => X.CalenderEventGroup)
               .Include(x => x.Submitter)
               .Where(x => x.ReceiverId == userId)
               .AsNoTracking()
               .ToListAsync();

            return _mapper.Map<IEnumerable<GetCalenderEventResponse>>(calenderEvents);
        }

        public async Task UpdateCalenderEventAsync(EditCalenderEventDto editCalender)
        {
            Ensure.ArgumentNotNull(editCalender, nameof(editCalender));
            var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();
            // Id and ownership share one filter, so another user's event throws the same exception
            // as a missing id.
            var model = await _context.CalenderEvents
                .FirstOrDefaultAsync(x => x.Id == editCalender.Id && (x.ReceiverId == userId || x.SubmitterId == userId));

            if (model == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            editCalender.ReceiverId ??= userId;

            // Mapping onto the tracked entity lets the SaveChanges call below write the changed
            // fields.
            _mapper.Map(editCalender, model);
            await _context.SaveChangesAsync();
        }

        public async Task RemoveCalenderEventAsync(int id)
        {
            var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();
            var model = await _context.CalenderEvents
                .FirstOrDefaultAsync(x => x.Id == id && (x.ReceiverId == userId || x.SubmitterId == userId));
            if (model == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            _context.CalenderEvents.Remove(model);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetClaenerEventGroupResponse>> GetCalenderEventGoups()
        {
            // ProjectTo turns the mapping into the query itself, and the groups aren't filtered by
            // user.
            return await _context.CalenderEventGroups
                                     .ProjectTo<GetClaenerEventGroupResponse>(_mapper.ConfigurationProvider)
                                     .ToListAsync();
        }
    }
}
