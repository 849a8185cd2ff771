/*
 * Creates, reads, updates, deletes, pages and toggles coupon settings for the current center,
 * whose id comes from ICenterService on each call. New settings are stamped with that id through
 * SetCenter. Every other operation runs its query through FilterCenter with the same id before
 * selecting by Id. A missing record on update, lookup or delete throws BadRequestException, while
 * toggle changes the database directly without loading the row.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CouponSettings;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;


namespace VelraNo.Infrastructure.Services
{
    public class CouponSettingService : IScopedDependency, ICouponSettingService
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        private readonly ICenterService _centerService;

        public CouponSettingService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
        {
            _context = context;
            _mapper = mapper;
            _centerService = centerService;
        }

        public async Task<CouponSetting> CreateAsync(CreateCouponSettingRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);

            var couponSetting = _mapper.Map<CouponSetting>(request);
            // Any center value produced by the mapping is replaced here with the current center
            // from the service.
            couponSetting.SetCenter(_centerService.GetCenterId());
            _context.CouponSettings.Add(couponSetting);

            await _context.SaveChangesAsync();

            return couponSetting;
        }

        public async Task UpdateAsync(UpdateCouponSettingRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);

            // The setting is loaded with tracking, so mapping the request onto it below lets
            // SaveChangesAsync write the changed columns.
            var couponSetting = await _context.CouponSettings
                .FilterCenter(_centerService.GetCenterId())
                .FirstOrDefaultAsync(x => x.Id == request.Id);
            if (couponSetting is null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            _mapper.Map(request, couponSetting);

            await _context.SaveChangesAsync();
        }

        public async Task<GetCouponSettingByIdResponse> GetByIdAsync(int id)
        {
            var result = await _context.CouponSettings.AsNoTracking()
                .FilterCenter( _centerService.GetCenterId())
                .FirstOrDefaultAsync(x => x.Id == id);
            if (result is null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");

            return _mapper.Map<GetCouponSettingByIdResponse>(result);
        }

        public async Task<PagedList<GetCouponSettingResponse>> GetAsync(GetCouponSettingRequest request)
        {
            var centerDto = _centerService.GetCenterId();
            // Paging is handed to ToPagedList along with the mapper's configuration provider,
            // which turns CouponSetting rows into GetCouponSettingResponse items for the requested
            // page number and size.
            var result = await _context.CouponSettings
                .FilterCenter(centerDto)
                .ToPagedList<CouponSetting, GetCouponSettingResponse>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize);

            return result;
        }

        public async Task DeleteAsync(int id)
        {
            var data = await _context.CouponSettings
                .FilterCenter(_centerService.GetCenterId())
                .FirstOrDefaultAsync(x => x.Id == id);

            if (data is null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");

            _context.CouponSettings.Remove(data);
            await _context.SaveChangesAsync();
        }

        public async Task ToggleAsync(int id)
        {
            // ExecuteUpdateAsync sends one UPDATE to the database at once, bypassing the change
            // tracker and SaveChangesAsync. Each matching row flips Enabled, so true becomes false
            // and false becomes true. If no row matches the id within the center, nothing changes
            // and no exception is thrown.
            await _context.CouponSettings
                .FilterCenter(_centerService.GetCenterId())
                .Where(x => x.Id == id)
                .ExecuteUpdateAsync(x => x.SetProperty(p => p.Enabled, p => !p.Enabled));
        }
    }
}
