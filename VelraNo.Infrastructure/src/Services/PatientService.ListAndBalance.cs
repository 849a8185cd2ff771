/*
 * Reads patient data for SMS recipient lists, paged patient listings and account balances.
 * GetAsync checks a cache first, then builds its query from the request and the current center,
 * adds custom ids and archive codes to each page, and caches the result under the same key.
 * GetPatientBalanceAsync goes from patient to user to accounting object, then asks the external
 * accounting service for the balance.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Persistence.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Dto;
using DNTPersianUtils.Core;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using System.Linq.Expressions;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{

	/// <summary>
	/// A center patient matches if its office and clinic are unset or equal the requested ones.
	/// Only phones of 11 characters starting with "09" are kept, and Distinct drops repeated
	/// phone-and-name pairs, for example one patient linked to two matching centers.
	/// </summary>
	public async Task<IEnumerable<GetAllSmsPatientResponseDto>> GetAllSms(BaseCenterDto baseCenterDto)
		=> await context.CenterPatients.
			Include(p => p.Patient).ThenInclude(p => p.User)
			.Where(cp => (cp.OfficeId == null || cp.OfficeId == baseCenterDto.OfficeId) &&
						 (cp.ClinicId == null || cp.ClinicId == baseCenterDto.ClinicId) &&
						 cp.Patient.SmsPhone != null &&
						 cp.Patient.SmsPhone.Length == 11 &&
						 cp.Patient.SmsPhone.StartsWith("09"))

			.Select(cp => new GetAllSmsPatientResponseDto(
						cp.Patient.SmsPhone!,
						cp.Patient.User.FirstName + " " + cp.Patient.User.LastName
					))
			.Distinct()
			.ToListAsync();

	public async Task<PagedList<PatientListResponse>> GetAsync(
	   SearchPatientDto? request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));
		// If no key can be generated, the cache is skipped here and cachKey is checked again
		// before storing.
		if (cacheKeyService.TryGenerateGetPatientsCacheKey(request, out var cachKey)
				&& cacheService.TryGetValue(cachKey, out PagedList<PatientListResponse> result))
		{
			return result;
		}

		var centerDto = centerService.GetCenterId();
		var query = GetPatientsQuery(request, centerDto);
		var data = query.Select(x => new PatientDbSelect
		{
			IsDelete = x.IsDelete,
			Patient = x.Patient,
		}
		).OrderByDescending(x => x.Patient.Id);
		// This list runs its own query over every matching row, not only the requested page, so
		// the custom id lookup covers any page.
		var patientIds = data.Select(x => x.Patient.Id).Distinct().ToList();
		var customIdQueryable = context.CustomPatientIds.FilterCenter(centerDto);

		var customIds = await customIdQueryable.Where(x => patientIds.Contains(x.PatientId)).Select(x => new
		{
			x.PatientId,
			x.CustomId,
			x.ArchiveCode,

		}).ToListAsync();
		// DistinctBy keeps one row per patient so ToDictionary does not throw on duplicate patient
		// ids.
		var customIdDictionary = customIds.DistinctBy(x => x.PatientId).ToDictionary(x => x.PatientId, x => new { x.CustomId, x.ArchiveCode });

		var toPagedList = await data.ToPagedList<PatientDbSelect, PatientListResponse>(
		mapper,
			request.PageNumber,
			request.PageSize);

		toPagedList.List.ForEach(p =>
		{
			var hasCustomId = customIdDictionary.TryGetValue(p.Id, out var rowCustomId);

			// Patients without a custom id get 0 and a null archive code.
			p.CustomId = hasCustomId ? rowCustomId!.CustomId : 0;
			p.ArchiveCode = hasCustomId ? rowCustomId!.ArchiveCode : null;
			// An empty archive code is stored as null, so callers see one value for none.
			if (string.IsNullOrEmpty(p.ArchiveCode))
				p.ArchiveCode = null;

		});

		if (cachKey != null)
		{
			cacheService.Set(cachKey, toPagedList, 240);
		}
		return toPagedList;
	}

	public async Task<long> GetPatientBalanceAsync(GetPatientBalanceDto request)
	{
		var user = await context.Patients
			.Where(x => x.Id == request.PatientId)
			.Select(x => new
			{
				x.UserId,
			})
			.FirstOrDefaultAsync();

		if (user == null)
		{
			throw new BadRequestException("اطلاعات بیمار یافت نشد");
		}

		AccountingObject? accountingObject = await context.AccountingObjects.FirstOrDefaultAsync(x => x.UserId == user.UserId);

		// A patient with no accounting object gets a balance of 0, with no call to the external
		// service.
		if (accountingObject == null)
		{
			return default;
		}
		var accountingBalanceModel =await albenorAccountingService.GetAccountingObjectBalanceAsync(new AccountingGetAccountingObjectBalanceModel.Request
		{
			AccountingObjectId = accountingObject.AccountingObjectId
		});
		return accountingBalanceModel.Balance;
	}
}
