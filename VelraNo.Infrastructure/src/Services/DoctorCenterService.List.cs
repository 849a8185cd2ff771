/*
 * Lists the services a doctor is linked to in the current center, each with its price and the
 * doctor's financial settings. It checks that the doctor exists, then loads the doctor's service
 * rows and the matching center service details, and then the services marked for auto-add. The
 * three result sets are joined in memory by ServiceDetailId. Every query is narrowed to the center
 * returned by centerService.GetCenterId().
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorCenterService : IDoctorCenterService, IScopedDependency {
	#region Get

	public async Task<IEnumerable<GetDoctorCenterServiceResponse>> GetDoctorCenterServicesAsync(GetDoctorCenterServicesParams parameters) {
		Ensure.ArgumentNotNull(parameters, nameof(parameters));
		// AllAsync is true when no doctor has this id, including when the table is empty, so the
		// check below rejects unknown doctors.
		var isExistDoctor = await ctx.Doctors.AllAsync(x => x.Id != parameters.DoctorId);
		if (isExistDoctor) {
			throw new BadRequestException(message: "کد پزشک صحیح نمی باشد");
		}
		// The same center info scopes all three queries and the filtered include, so the results
		// stay within one clinic and office.
		var centerInfo = centerService.GetCenterId();
		// This holds the started ToListAsync task, not the rows; it is awaited below before any
		// other query uses the context.
		var drCenterServices = ctx.DoctorCenterServices.FilterCenter(centerInfo)
								.Where(x => x.DoctorId == parameters.DoctorId)
								.Select(x => new {
									x.Id,
									x.ServiceDetailId,
									x.DoctorFinancialAmount,
									x.DoctorFinancialPercent,
									x.HolidayDoctorFinancialAmount,
									x.HolidayDoctorFinancialPercent,
									x.MorningDoctorFinancialAmount,
									x.MorningDoctorFinancialPercent,
									x.EveningDoctorFinancialAmount,
									x.EveningDoctorFinancialPercent,
									x.NightDoctorFinancialAmount,
									x.NightDoctorFinancialPercent,
									x.CalculationBasisPercent
								})
								.ToListAsync();
		// Awaiting here ensures the context runs only one operation at a time.
		var drCenterServiceDetails = await drCenterServices;
		// The filtered ThenInclude loads only the custom ids for this clinic and office, so the
		// custom name below comes from those rows or is null.
		var query = ctx.CenterServiceDetails
			.FilterCenter(centerInfo)
			.Include(x => x.ServiceDetail)
				.ThenInclude(x => x.ServiceDetailCustomIds
					.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
			.Include(x => x.Office)
			.Include(x => x.Clinic)
			.Include(x => x.InsuranceFunds)
				.ThenInclude(x => x.Insurance)
			.Include(x => x.Teeth);

		// دریافت اطلاعات مربوطه
		List<CenterServiceDetail> results = await query
			.AsSplitQuery()
			.Where(x => drCenterServiceDetails.Select(s => s.ServiceDetailId).Contains(x.ServiceDetailId))
			.ToListAsync();
		// Returns the ServiceDetailIds of the doctor's service rows that are marked for auto-add;
		// the flag below is set by a Contains check against this list.
		var doctorAutoAddCenterServices = await ctx.AutoAddDoctorCenterServices.FilterCenter(centerInfo)
												.AsNoTracking()
												.Where(x => x.DoctorId == parameters.DoctorId)
												.Select(x => x.DoctorCenterService.ServiceDetailId)
												.ToListAsync();

		// Each center detail is matched to the doctor's first row with the same ServiceDetailId;
		// the null-forgiving operator relies on the earlier Contains filter guaranteeing a match.
		// DistinctBy keeps one entry per ServiceDetailId, taking the first in list order. For
		// example, two center rows for id 5 with different insurance funds yield a single result,
		// with the first row's cost and insurance names. IsTooth is true when any tooth is linked.
		return results.Select(x => new GetDoctorCenterServiceResponse {
							ServiceDetailId = x.ServiceDetailId,
							ServiceDetailCustomName = x.ServiceDetail!.ServiceDetailCustomIds.FirstOrDefault()?.CustomName,
							ServiceDetailShortName = x.ServiceDetail.Title!,
							ServiceDetailCode = x.ServiceDetail.NationalCode,
							ServiceDetailAmount = x.ServiceCost,
							ServiceDetailVat = x.ServiceDetail.TaxInfo?.ValueAddedPercent,
							DrCenterServiceDetailFinancialAmount = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.DoctorFinancialAmount,
							DrCenterServiceDetailFinancialPercent = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.DoctorFinancialPercent,
							DrCenterServiceDetailHolidayFinancialAmount = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.HolidayDoctorFinancialAmount,
							DrCenterServiceDetailHolidayFinancialPercent = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.HolidayDoctorFinancialPercent,
							DrCenterServiceDetailMorningFinancialAmount = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.MorningDoctorFinancialAmount,
							DrCenterServiceDetailMorningFinancialPercent = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.MorningDoctorFinancialPercent,
							DrCenterServiceDetailEveningFinancialAmount = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.EveningDoctorFinancialAmount,
							DrCenterServiceDetailEveningFinancialPercent = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.EveningDoctorFinancialPercent,
							DrCenterServiceDetailNightFinancialAmount = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.NightDoctorFinancialAmount,
							DrCenterServiceDetailNightFinancialPercent = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.NightDoctorFinancialPercent,
							CalculationBasisPercent = drCenterServiceDetails.FirstOrDefault(dr => dr.ServiceDetailId == x.ServiceDetailId)!.CalculationBasisPercent,
							IsDoctorAutoAddCenterService = doctorAutoAddCenterServices.Contains(x.ServiceDetailId),
							OfficeName = x.Office?.Title,
							ClinicName = x.Clinic?.Name,
							InsuranceFundName = x.InsuranceFunds?.Name,
							InsuranceName = x.InsuranceFunds?.Insurance?.Name,
							IsTooth = x.Teeth.Any(),
						})
						.DistinctBy(x => x.ServiceDetailId)
						.ToList();
	}
	#endregion Get
}
