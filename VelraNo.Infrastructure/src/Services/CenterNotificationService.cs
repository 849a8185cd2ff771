/*
 * Stores, edits, lists and deletes center notifications in ApplicationDbContext, using AutoMapper
 * to turn request DTOs into CenterNotification entities. The INotificationService members map the
 * generic notification DTOs to the center-specific ones and hand off to AddAsync, UpdateAsync,
 * GetAsync and DeleteAsync, so both contracts share one code path. Each write saves at once, the
 * list queries read without tracking, and a lookup that finds nothing throws BadRequestException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterNotification;
using VelraNo.Application.DTOs.Requests.Notification;
using VelraNo.Application.DTOs.Responses.CenterNotification;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class CenterNotificationService : ICenterNotificationService, INotificationService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public CenterNotificationService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }


        public async Task AddAsync(AddCenterNotificationRequestDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            // The mapper builds a new entity, Add marks it as Added, and SaveChangesAsync inserts
            // it.
            var centerNotification = _mapper.Map<CenterNotification>(request);
          
            _context.CenterNotifications.Add(centerNotification);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateAsync(UpdateCenterNotificationDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            // FindAsync looks the key up among tracked entities first, then in the database, and
            // returns a tracked instance.
            var centerNotifications =await _context.CenterNotifications.FindAsync(request.Id);
            if (centerNotifications is null)
            {
                throw new BadRequestException("اطلاعات  اطلاعیه یافت نشد");
            }
            // Mapping onto the tracked instance copies the request's values onto it, so
            // SaveChangesAsync updates only the columns that changed.
            _mapper.Map(request, centerNotifications);
            await _context.SaveChangesAsync();
        }
        public async Task<IEnumerable<GetCenterNotificationResponseDto>> GetAsync(
            GetCenterNotificationParamsRequestDto request)
        {
            // Only notifications tied to neither a clinic nor an office are listed here; a null
            // IsPublic leaves public and non-public ones both in.
            var query = _context.CenterNotifications.Where(x=> x.ClinicId == null && x.OfficeId == null);
            if (request.IsPublic.HasValue)
            {
                query = query.Where(x => x.IsPublic == request.IsPublic.Value);
            }

            // The rows are only mapped and returned, so change tracking is skipped.
            var result = await query.AsNoTracking().ToListAsync();
            return _mapper.Map<IEnumerable<GetCenterNotificationResponseDto>>(result);
        }

        public async  Task DeleteAsync(int id)
        {
            var data = await _context.CenterNotifications.FindAsync(id);
            if (data is null)
            {
                throw new BadRequestException("اطلاعات  اطلاعیه یافت نشد");
            }
        
            _context.CenterNotifications.Remove(data);
            await _context.SaveChangesAsync();
        }

        // INotificationService: the jobs above under the contract's names.
        public Task AddNotificationAsync(AddNotificationDto addNotificationDto) => AddAsync(_mapper.Map<AddCenterNotificationRequestDto>(addNotificationDto));

        public Task EditNotificationAsync(EditNotificationDto editNotificationDto) => UpdateAsync(_mapper.Map<UpdateCenterNotificationDto>(editNotificationDto));

        /// <summary>
        /// Only IsPublic is passed through, and the center response list is mapped a second time
        /// into the generic response type.
        /// </summary>
        public async Task<IEnumerable<GetNotificationListResponse>> GetNotificationsAsync(GetNotificationParams getNotificationParams) =>
            _mapper.Map<IEnumerable<GetNotificationListResponse>>(await GetAsync(new() { IsPublic = getNotificationParams.IsPublic }));

        /// <summary>
        /// The null-coalescing throw stops a missing id before any mapping runs.
        /// </summary>
        public async Task<GetSingleNotificationResponse> GetNotificationByIdAsync(int id) =>
            _mapper.Map<GetSingleNotificationResponse>(await _context.CenterNotifications.FindAsync(id) ?? throw new BadRequestException("اطلاعات  اطلاعیه یافت نشد"));

        public Task RemoveNotificationAsync(int notificationId) => DeleteAsync(notificationId);

        /// <summary>
        /// The notifications showing now (between their beginning and ending dates) to the center's
        /// users: those of no center and the center's own.
        /// </summary>
        public async Task<IEnumerable<GetNotificationListResponse>> GetUserNotificationsAsync(BaseCenterDto baseCenterDto)
        {
            // Both date bounds are inclusive, so a notification whose beginning or ending date
            // equals this moment is shown.
            var now = DateTime.Now;
            // The non-null guards keep a null id on the caller's side from matching other rows.
            // For ClinicId 5 and OfficeId null, a row with ClinicId 7 and a null OfficeId is left
            // out by the third term.
            var result = await _context.CenterNotifications.AsNoTracking()
                .Where(x => (x.ClinicId == null && x.OfficeId == null) || (x.ClinicId != null && x.ClinicId == baseCenterDto.ClinicId) || (x.OfficeId != null && x.OfficeId == baseCenterDto.OfficeId))
                .Where(x => x.BeginningDate <= now && x.EndingDate >= now)
                .ToListAsync();
            return _mapper.Map<IEnumerable<GetNotificationListResponse>>(result);
        }
    }
