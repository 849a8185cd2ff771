/*
 * Manages service devices for the current center and copies center service shifts between periods.
 * Each device query is restricted with FilterCenter to the center read from ICenterService, and
 * shift queries start from departments whose ClinicId and OfficeId match that center. Devices are
 * added or updated only after their department is found in the center, and a device with
 * done-service usage is not deleted. Three methods turn enums into id and title pairs. CopyAsync
 * clones one shift into chosen Jalali months in a transaction, and CopyDailyAsync copies one day's
 * ranges onto other dates, merging services into matching ranges.
 */
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.ServiceDevice;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// All methods share one injected context, so each SaveChangesAsync writes every change that
/// context is tracking at that moment.
/// </summary>
public class ServiceDeviceService : IServiceDeviceService, IScopedDependency
{
	private ApplicationDbContext _context;
	private IMapper _mapper;
	private JalaliCalender _jalaliCalender;
	/// <summary>
	/// Supplies the current center info; each data method reads it first and passes it to
	/// FilterCenter or compares its ClinicId and OfficeId.
	/// </summary>
	private ICenterService _centerService;

	public ServiceDeviceService(ApplicationDbContext context, IMapper mapper, JalaliCalender jalaliCalender, ICenterService centerService)
	{
		_context = context;
		_mapper = mapper;
		_jalaliCalender = jalaliCalender;
		_centerService = centerService;
	}

	public async Task<ServiceDevice> AddAsync(AddServiceDeviceDto request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));
		var centerInfo = _centerService.GetCenterId();
		// The department must exist inside the caller's center, otherwise the add stops with a
		// BadRequestException before anything is mapped or tracked.
		if (!await _context.Departments.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.DepartmentId)) throw new BadRequestException("اطلاعات دپارتمان یافت نشد");
		var data = _mapper.Map<ServiceDevice>(request);
		// The center is set on the mapped entity before it is added, and the same tracked instance
		// is returned after saving.
		data.SetCenter(centerInfo);
			_context.Add(data);
			await _context.SaveChangesAsync();
			return data;

	}

	public async Task UpdateAsync(UpdateServiceDeviceDto request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));
		var centerInfo = _centerService.GetCenterId();
		if (!await _context.Departments.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.DepartmentId)) throw new BadRequestException("اطلاعات دپارتمان یافت نشد");
		// The device is looked up only within the current center, so an id from another center
		// gives the not-found error.
		var data = await _context.ServiceDevices.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);
		if (data == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
		// Mapping onto the tracked entity changes its properties in place, and SaveChangesAsync
		// then persists those changes.
		_mapper.Map(request, data);
		await _context.SaveChangesAsync();
	}

	public async Task<IEnumerable<GetServiceDeviceResponse>> GetAsync(GetServiceDeviceParams request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));
		var centerInfo = _centerService.GetCenterId();
		// No tracking is needed because the rows are only mapped to responses; the includes give
		// the mapper the clinic, office and department.
		var query = _context.ServiceDevices
			.AsNoTracking()
			.Include(x => x.Clinic)
			.Include(x => x.Office)
			.Include(x => x.Department)
			.FilterCenter(centerInfo);

		// Each filter is applied only when set and they combine with AND; for example, DeviceType
		// plus Name returns devices of that type whose name contains the text.
		if (request.DeviceType != null)
			query = query.Where(x => (int?)x.DeviceType == (int?)request.DeviceType);

		if (request.Id != null)
			query = query.Where(x => x.Id == request.Id);
		if (request.DepartmentId != null)
			query = query.Where(x => x.DepartmentId == request.DepartmentId);
		// Contains is a substring match translated to SQL, so case sensitivity follows the
		// database collation.
		if (!string.IsNullOrWhiteSpace(request.Name))
			query = query.Where(x => x.Name.Contains(request.Name));
		var data = await query.ToListAsync();
		return _mapper.Map<IEnumerable<GetServiceDeviceResponse>>(data);
	}

	public async Task DeleteAsync(int id)
	{
		var centerInfo = _centerService.GetCenterId();
		// The used-device rows are loaded so the check below can see whether the device was ever
		// used.
		var data = await _context.ServiceDevices
			.Include(x => x.DoneServiceUsedDevices)
			.FilterCenter(centerInfo)
			.FirstOrDefaultAsync(x => x.Id == id);
		if (data == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
		if (data.DoneServiceUsedDevices.Any()) throw new BadRequestException("اطلاعات این دستگاه در برنامه استفاده شده است و قابل حذف نمی باشد");
		_context.ServiceDevices.Remove(data);
		await _context.SaveChangesAsync();
	}

	public IEnumerable<SelectListResponseDto> GetConsumptionUnitTypes()
	{

		// Enum.GetValues returns the members sorted by value; a member with value 2 becomes Id 2
		// with its display name as Title.
		return Enum.GetValues(typeof(ServiceDeviceConsumptionUnitType)).Cast<int>().Select(p => new SelectListResponseDto()
		{
			Id = p,
			Title = ((ServiceDeviceConsumptionUnitType)p).GetDisplayName()
		}).ToList();
	}

	public IEnumerable<SelectListResponseDto> GetDeviceTypes()
	{

		return Enum.GetValues(typeof(ServiceDeviceType)).Cast<int>().Select(p => new SelectListResponseDto()
		{
			Id = p,
			Title = ((ServiceDeviceType)p).GetDisplayName()
		}).ToList();
	}

	public IEnumerable<SelectListResponseDto> GetCalculationTypes()
	{

		return Enum.GetValues(typeof(RentalDeviceCalculationType)).Cast<int>().Select(p => new SelectListResponseDto()
		{
			Id = p,
			Title = ((RentalDeviceCalculationType)p).GetDisplayName()
		}).ToList();
	}

	/// <summary>
	/// The total is the unit price times RentalPeriod, and a missing price counts as 0; a price of
	/// 50000 for a period of 3 gives 150000.
	/// </summary>
	public async Task<(long , RentalDeviceCalculationType)> CalculateRentalDeviceCostAsync(ReceptionRentalDeviceDtoForCalculation receptionRentalDeviceDto)
	{
		Ensure.ArgumentNotNull(receptionRentalDeviceDto, nameof(receptionRentalDeviceDto));
		var centerInfo = _centerService.GetCenterId();
		// Only the price and calculation type are read from the database.
		var data = await _context.ServiceDevices.FilterCenter(centerInfo).Where(x => x.Id == receptionRentalDeviceDto.RentalDeviceId).Select(x => new
		{
			x.Price,
			x.CalculationType,
		}).FirstOrDefaultAsync();

		var totalPrice = data.Price.GetValueOrDefault() * receptionRentalDeviceDto.RentalPeriod;
		// A device without a calculation type is reported as PerDay.
		return (totalPrice, data.CalculationType.GetValueOrDefault(RentalDeviceCalculationType.PerDay));
	}

	public async Task CopyAsync(CopyCenterServiceShiftRequestDto request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));

		var centerInfo = _centerService.GetCenterId();

		// The source shift is loaded untracked with its ranges and services, so mapping it into
		// copies leaves it unchanged.
		var sourceShiftQuery = _context.CenterServiceShifts
			.Include(x => x.Ranges).ThenInclude(x => x.Services)
			.AsNoTracking()
			.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);

		if (request.SourceShiftId.HasValue)
		{
			sourceShiftQuery = sourceShiftQuery.Where(x => x.Id == request.SourceShiftId.Value);
		}

		// Both filters can apply together; if neither is given, any shift of the center may match
		// and the first one returned is used.
		if (request.SourceShiftDate is not null)
		{
			sourceShiftQuery = sourceShiftQuery.Where(x => x.StartDate.Date == request.SourceShiftDate.StartDate.Date && x.EndDate.Date == request.SourceShiftDate.EndDate.Date);
		}

		var sourceShift = await sourceShiftQuery
			 .FirstOrDefaultAsync();

		if (sourceShift is null) throw new BadRequestException("اطلاعات شیفت اصلی یافت نشد");

		// Only months of PersianYear whose number is in DestinationMonths are kept; numbers with
		// no matching month drop out.
		var persianMonths = _jalaliCalender.GetPersianMonths(request.PersianYear)
			.Where(x => request.DestinationMonths.Contains(x.MonthNumber)).ToList();

		// Every destination month is checked before anything is added, so one month that already
		// has a shift stops the whole copy with nothing written.
		foreach (var destination in persianMonths)
		{
			if (await _context.CenterServiceShifts.AnyAsync(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId
				&& x.StartDate.Date == destination.StartDate.Date && x.EndDate.Date == destination.EndDate.Date))
				throw new BadRequestException("وجود ماه هایی که قبلا برای آنها شیفت تعریف شده است در لیست مجاز نمی باشد ابتدا اقدام به حذف آنها نمایید");
		}

		// Begin transaction
		var transaction = await _context.Database.BeginTransactionAsync();

		// Everything is written in one SaveChangesAsync; if mapping or saving throws, the
		// transaction is disposed without a commit and nothing is kept.
		try
		{
			foreach (var destination in persianMonths)
			{
				// Each month gets its own DTO freshly mapped from the source, so changes to one
				// copy's ranges do not carry into the next.
				var copiedRequest = _mapper.Map<CreateCenterServiceShiftDto>(sourceShift);
				copiedRequest.StartDate = destination.StartDate;
				copiedRequest.EndDate = destination.EndDate;

				foreach (var range in copiedRequest.Ranges.OrderBy(x => x.Date))
				{
					// A range keeps its Jalali day number: a source range on day 15, copied to
					// month 4, gets the Gregorian date of day 15 of month 4 in PersianYear.
					var dayOfMonth = _jalaliCalender.GetDayOfMonth(range.Date.ToJalaliDate());

					var gregorianDate = _jalaliCalender.PersianToGregorian(request.PersianYear, destination.MonthNumber, dayOfMonth);
					range.Date = gregorianDate;
				}
				_context.CenterServiceShifts.Add(_mapper.Map<CenterServiceShift>(copiedRequest));
			}

			await _context.SaveChangesAsync();
			await transaction.CommitAsync();
		}
		finally
		{
			if (transaction is not null)
			{
				await transaction.DisposeAsync();
			}
		}
	}

	/// <summary>
	/// No transaction is opened here; all inserts and added services are written by the single
	/// SaveChangesAsync at the end.
	/// </summary>
	public async Task CopyDailyAsync(CopyDailyCenterServiceShiftRequestDto request)
	{

		var centerInfo = _centerService.GetCenterId();
		// This query is not run yet; it is reused below to read the source-day ranges and the
		// existing destination ranges.
		var centerRanges = _context.CenterServiceShifts
			.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
			.SelectMany(x => x.Ranges);

		// Source and destination days become midnight DateTime values, and ranges are matched by
		// exact equality with them.
		var sourceDate = request.SourceDate.ToDateTime(TimeOnly.MinValue);
		var ranges = await centerRanges
			.Include(x => x.Services)
			.Include(x => x.CenterServiceShift)
			.Where(x => x.Date == sourceDate)
			.ToListAsync();

		var destinationDates = request.DestinationDate
			.Select(d => d.ToDateTime(TimeOnly.MinValue))
			.ToList();

		// These ranges are tracked, so services added to them in the loop are saved at the end.
		var existingRanges = await centerRanges
			.Include(x => x.Services)
			.Where(x => destinationDates.Contains(x.Date))
			.ToListAsync();

		// A copy belongs to its department's shift whose period holds the destination date, which
		// for a date in another month is not the source shift; a month without one gets its shift,
		// named as the source shift, as the monthly copy does.
		var departmentIds = ranges.Select(x => x.CenterServiceShift.DepartmentId).Distinct().ToList();
		var shifts = await _context.CenterServiceShifts.Where(x => departmentIds.Contains(x.DepartmentId)).ToListAsync();

		var rangesToInsert = new List<CenterServiceShiftRange>();

		foreach (var range in ranges)
		{
			foreach (var destinationDate in destinationDates)
			{
				// The destination shift is the department's shift whose period covers the date
				// when time is ignored.
				var destinationShift = shifts.FirstOrDefault(x => x.DepartmentId == range.CenterServiceShift.DepartmentId && x.StartDate.Date <= destinationDate && x.EndDate.Date >= destinationDate);
				if (destinationShift is null)
				{
					var (year, month, _, _) = destinationDate.ToShamsi();
					var persianMonth = _jalaliCalender.GetPersianMonth(year, month);
					destinationShift = new CenterServiceShift { Name = range.CenterServiceShift.Name, DepartmentId = range.CenterServiceShift.DepartmentId, StartDate = persianMonth.StartDate, EndDate = persianMonth.EndDate };
					// Adding the new shift to the list lets later ranges of the same department on
					// dates in that month reuse it; it has no id yet, so no existing range matches
					// it.
					shifts.Add(destinationShift);
				}

				// A destination range counts as the same slot only when it is of that shift and date,
				// start time, end time and shift type all match; any difference creates a new range instead.
				var existingDestinationRange = existingRanges.FirstOrDefault(x =>
					x.CenterServiceShiftId == destinationShift.Id &&
					x.Date == destinationDate &&
					x.StartTime == range.StartTime &&
					x.EndTime == range.EndTime &&
					x.ShiftType == range.ShiftType);

				if (existingDestinationRange == null)
				{
					// The new range goes under the destination shift, with a fresh UniqueId
					// and new service rows that carry the device and service detail ids.
					rangesToInsert.Add(new CenterServiceShiftRange()
					{
						CenterServiceShift = destinationShift,
						Date = destinationDate,
						StartTime = range.StartTime,
						EndTime = range.EndTime,
						ShiftType = range.ShiftType,
						CreateDate = DateTime.Now,
						UniqueId = Guid.NewGuid(),
						Services = range.Services.Select(p => new CenterServiceShiftRangeService()
						{
							ServiceDeviceId = p.ServiceDeviceId,
							ServiceDetailId = p.ServiceDetailId
						}).ToList()
					});
				}
				else
				{
					// A matching destination range keeps its own services and gains a new row per
					// source service (detail and device) it lacks.
					existingDestinationRange.Services.AddRange(range.Services
						.Where(p => !existingDestinationRange.Services.Any(e => e.ServiceDetailId == p.ServiceDetailId && e.ServiceDeviceId == p.ServiceDeviceId))
						.Select(p => new CenterServiceShiftRangeService()
					{
						ServiceDeviceId = p.ServiceDeviceId,
						ServiceDetailId = p.ServiceDetailId
					}));
				}
			}
		}
		if (rangesToInsert.Any())
		{
			// New shifts reached only through a new range's CenterServiceShift are inserted
			// together with that range.
			await _context.CenterServiceShiftRanges.AddRangeAsync(rangesToInsert);
		}

		await _context.SaveChangesAsync();
	}
}
