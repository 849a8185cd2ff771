/*
 * Stores, edits, lists and deletes shift times, scoping each operation to the center id returned
 * by the injected center service. Create stamps that id on the new entity. Update and delete first
 * load the row through FilterCenter, so a row outside the current center counts as not found.
 * Reads filter in the database and project to response DTOs through the AutoMapper configuration.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ShiftTime;
using VelraNo.Application.DTOs.Responses.ShiftTime;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

    public class ShiftTimeService : IShiftTimeService, IScopedDependency
    {
        private ApplicationDbContext _context;
        private IMapper _mapper;
        private ICenterService _centerService;


        public ShiftTimeService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
        {
        this._context = context;
        this._mapper = mapper;
        this._centerService = centerService;

    }



    public async Task<ShiftTime> CreateAsync(CreateShiftTimeDto request)
        {
        ArgumentNullException.ThrowIfNull(request);
            var data = _mapper.Map<ShiftTime>(request);
        // The center comes from the center service, not the request, so the new row always belongs
        // to the caller's current center.
        data.SetCenter(_centerService.GetCenterId());
        _context.ShiftTimes.Add(data);
            await _context.SaveChangesAsync();
            return data;
    }

        public async Task UpdateAsync(UpdateShiftTimeDto request)
        {
        ArgumentNullException.ThrowIfNull(request);
            var center = _centerService.GetCenterId();
            // Because of the center filter, an id that exists under another center yields null and
            // takes the same BadRequestException path as an unknown id.
            var data = await _context.ShiftTimes.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
            if (data == null)
                throw new Application.Exceptions.BadRequestException("اطلاعات درخواستی یافت نشد");

            // Mapping onto the already-tracked entity changes it in place, so SaveChangesAsync
            // writes those changes without a separate Update call.
            _mapper.Map<UpdateShiftTimeDto, ShiftTime>(request, data);

            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetShiftTimeResponseDto>> GetAsync(GetShiftTimeRequestDto request)
        {
            var center = _centerService.GetCenterId();
            var items = _context.ShiftTimes.AsQueryable();
            // Both filters are optional: an empty Q skips the name match, a null
            // DisplayInReception skips that check, and any that apply are combined with AND.
            if (!string.IsNullOrEmpty(request.Q))
            {
                items = items.Where(x => x.Name.Contains(request.Q));
            }
            if (request.DisplayInReception != null)
            {
                items = items.Where(x => x.DisplayInReception == request.DisplayInReception);
            }

            var response = await items.FilterCenter(center)
            .ProjectTo<GetShiftTimeResponseDto>(_mapper.ConfigurationProvider).ToListAsync();
            return response;
        }


        public async Task DeleteAsync(int id)
        {
            var center = _centerService.GetCenterId();
            var data = await _context.ShiftTimes.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == id);
            if (data == null)
                throw new Application.Exceptions.BadRequestException("اطلاعات درخواستی یافت نشد");
            try
            {
                _context.ShiftTimes.Remove(data);
                await _context.SaveChangesAsync();
            }
            catch (Exception)
            {
                throw new Application.Exceptions.BadRequestException("اطلاعات این آیتم در برنامه استفاده شده و قابل حذف نمی باشد");
            }
        }
    }
