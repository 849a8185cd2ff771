using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Common;
using VelraNo.Application.DTOs.Common.Enum;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Resources;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.ReserveTime;
using VelraNo.Persistence.Context;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Infrastructure.Services
{
	public partial class CenterServiceReserveTimeService : ICenterServiceReserveTimeService, IScopedDependency
	{
		public async Task<GetCenterServiceReserveTimeResponse> GetReserveTimes(
			GetCenterServiceReserveTimeParams request)
		{
			var response = new GetCenterServiceReserveTimeResponse();

			// With no start or end date given, the range stays open at the DateTime minimum or
			// maximum.
			response.StartDate = string.IsNullOrWhiteSpace(request.StartDate)
				? DateTime.MinValue
				: request.StartDate.ToGregorianDate();

			response.EndDate = string.IsNullOrWhiteSpace(request.EndDate)
				? DateTime.MaxValue
				: request.EndDate.ToGregorianDate();

			response.ResultDays = new List<CenterServiceReserveTimeDay>();

			var shiftDto = await _unitOfWork.CenterServiceShiftRepository.GetById(request.CenterServiceShiftId);

			var shiftRanges =
				await _unitOfWork.CenterServiceShiftRangeRepository.GetByCenterServiceShiftId(request
					.CenterServiceShiftId);
			var shiftRangesByDay = shiftRanges.GroupBy(p => p.PersianDay).ToList();
			response.NumberOfAcceptedServices =
				await GetNumberOfCenterServicesForDoctorForReserveRulePerDay(request
					.CenterServiceId);
			// Rejects a shift with no time ranges instead of returning an empty list of days.
			if (!shiftRangesByDay.Any())
			{
				throw new BadRequestException("میزان پذیرش متقاضی خدمت برای بازه زمانی وارد شده  تعریف نشده است");
			}

			foreach (var shiftRangeByDay in shiftRangesByDay)
			{
				var timeRanges = new List<CenterServiceReserveTimeDetailResponse>();
				// This throws if the centre has not set up the service or its duration is zero, so
				// an invalid service fails here before any day is built.
				int deliveryDuration = await GetServiceDetailDeliveryDurationInMinutes(request.ServiceDetailId);
				foreach (var shiftRange in shiftRangeByDay)
				{
					var dayPersianDate = CalculateReserveTimeDate(shiftRange.DayId);
					var existReserves =
						await _unitOfWork.DoctorReserveTimeRepository.GetActiveReserveTimeByDoctorId(request
								.DoctorId, dayPersianDate, shiftDto.Location)
							.ToListAsync();

					var timeRange = shiftRange.EndTime - shiftRange.StartTime;
					// A range shorter than one service could not hold even one slot, so it is
					// skipped before any slots are built.
					if (timeRange.TotalMinutes < deliveryDuration)
					{
						continue;
					}

					foreach (var reserveTime in existReserves)
					{
						var calculateTime = shiftRange.StartTime.Add(deliveryDuration.Minutes());
						// Only runs while this booking starts after the shift start plus the
						// booking's own duration; each pass emits the current start and moves it
						// forward by the service duration.
						while (calculateTime <= shiftRange.EndTime && DateTime.Parse(reserveTime.ReserveTime) > DateTime.Parse((shiftRange.StartTime+reserveTime.DeliveryDurationInMinutes.Minutes()).ToString()))
						{
							var detailResponse = new CenterServiceReserveTimeDetailResponse()
							{
								StartTime = shiftRange.StartTime.ToString(@"hh\:mm"),
								Available = true
							};

							timeRanges.Add(detailResponse);
							// This changes StartTime on the shift range object itself, so the tail
							// loop below resumes after this booking instead of at the
							// original shift start.
							shiftRange.StartTime = shiftRange.StartTime.Add(deliveryDuration.Minutes());
							calculateTime = shiftRange.StartTime.Add(deliveryDuration.Minutes());
						}

						var reserveEnd = DateTime.Parse(reserveTime.ReserveTime).TimeOfDay +
						                 reserveTime.DeliveryDurationInMinutes.Minutes();
						if (reserveEnd > shiftRange.StartTime)
						{
							shiftRange.StartTime = reserveEnd;
						}
					}

					// Fills the rest of the range with back-to-back slots that fit completely.
					// Example: 08:00 to 09:00 with 20 minutes gives 08:00, 08:20 and 08:40, and no
					// 09:00 slot because it would end at 09:20.
					while (shiftRange.StartTime.Add(deliveryDuration.Minutes()) <= shiftRange.EndTime)
					{
						var detailResponse = new CenterServiceReserveTimeDetailResponse()
						{
							StartTime = shiftRange.StartTime.ToString(@"hh\:mm"),
							Available = true
						};
						timeRanges.Add(detailResponse);
						shiftRange.StartTime = shiftRange.StartTime.Add(deliveryDuration.Minutes());
					}
				}

				// Days that produce no slots are left out of the response.
				if (timeRanges.Count(x => x.Available) == 0)
				{
					continue;
				}

				var day = new CenterServiceReserveTimeDay
				{
					Date = CalculateReserveTimeDate(shiftRangeByDay.Key),
					DayId = shiftRangeByDay.Key,
					IsAvailable = true,
					ServiceDays = timeRanges
				};
				response.ResultDays.Add(day);
			}

			// Days are sorted by DayId because grouping keeps the order the ranges came from the
			// repository.
			response.ResultDays = response.ResultDays.OrderBy(x => x.DayId).ToList();

			return response;
		}

	

		#region Privates

		private async Task<int> GetServiceDetailDeliveryDurationInMinutes(int serviceDetailId)
		{

			var centerServiceDetail = await _context.CenterServiceDetails
				.FilterCenter(_currentCenter.GetCenterId())
				.Where(x => x.ServiceDetailId == serviceDetailId)
				.Select(x => new
				{
					x.DeliveryDurationInMinutes
				})
				.FirstOrDefaultAsync();

			if (centerServiceDetail == null)
			{
				throw new BadRequestException("جهت ثبت نوبت ابتدا خدمت مورد نظر را در لیست خدمات مرکز ثبت  کنید");
			}

			if (centerServiceDetail.DeliveryDurationInMinutes == 0)
			{
				throw new BadRequestException("جهت ثبت نوبت ابتدا مدت زمان تحویل این خدمت را مشخص نمائید ");
			}

			var deliveryDuration = centerServiceDetail.DeliveryDurationInMinutes;
			return deliveryDuration;
		}

		#endregion
	}
}
