using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Infrastructure.Services
{
	public partial class CenterServiceReserveTimeService : ICenterServiceReserveTimeService, IScopedDependency
	{
		#region Privates

		private async Task<int> GetDurationOfDeliveryInMinutes(int serviceDetailId)
		{

			var centerServiceDetail = await context.CenterServiceDetails
				.FilterCenter(centerService.GetCenterId())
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
