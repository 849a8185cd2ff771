/*
 * Sends requests to the external accounting API for check statuses, paged checks, department
 * materials, future installments, financial years and balance-filtered accounting objects. Most
 * methods put an access token on the request with SetAccessToken, pass it to _accountingServiceApi
 * and return the reply as received. GetChecks also fills in a display name on each returned check.
 * The mismatch search first reads the current center's object ids from the database, then asks for
 * their balances.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using System.Data;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
	public async Task<List<AccountingGetCheckStatusModel.Response>> GetCheckStatus()
	{
		var requestCreateInvoice = new AccountingGetCheckStatusModel.Request();
		// The token travels inside the request object, so it has to be set before the API call.
		await SetAccessToken(requestCreateInvoice);
		return await _accountingServiceApi.GetCheckStatusAsync(requestCreateInvoice);
	}

	public async Task<PagedList<AccountingGetCheckModel.Response>> GetChecks(AccountingGetCheckModel.Request request)
	{
		await SetAccessToken(request);

		var pagesList = await _accountingServiceApi
			.GetChecksAsync(request);

		// Names are looked up one item at a time, so a page of 20 checks makes 20 awaited lookups
		// in sequence.
		foreach (var accounting in pagesList.List)
		{
			accounting.AccountingObjectName = await GetAccountingObjectNameAsync(accounting.AccountingObjectId);
		}

		return pagesList;
	}
	public async Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterials(AccountingGetMaterialsModel.Request request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));

		await SetAccessToken(request);

		var materials = await _accountingServiceApi.GetDepartmentMaterialsAsync(request);

		return materials;
	}

	public async Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterials(GetDepartmentMaterialsParams model)
	{
		// The null check runs after mapping, so it tests the mapped request and not the incoming
		// model.
		var request = _mapper.Map<AccountingGetMaterialsModel.Request>(model);
		Ensure.ArgumentNotNull(request, nameof(request));

		await SetAccessToken(request);

		var materials = await _accountingServiceApi.GetDepartmentMaterialsAsync(request);

		return materials;
	}

	public async Task<List<AccountingGetFeatureInstallmentModel.Response>> GetFeatureInstallments(AccountingGetFeatureInstallmentModel.Request request)
	{
		Ensure.ArgumentNotNull(request, nameof(request));

		await SetAccessToken(request);

		var materials = await _accountingServiceApi.GetFeatureInstallmentsAsync(request);

		return materials;
	}

	public async Task<List<AccountingGetAccountingObjectsModel.Response>> GetPatientByQueryMismatchRequestDto(SearchAccountingFinancialMismatchRequestDto searchPatient)
	{
		Ensure.ArgumentNotNull(searchPatient, nameof(searchPatient));

		var centerId = _baseCenter.GetCenterId();
		// Only ids from the current center are sent, which limits the balance query to that
		// center.
		var ids = await _appDbContext.AccountingObjects
			.FilterCenter(centerId)
			.Select(x => x.AccountingObjectId)
			.ToListAsync();

		var patients = await GetAccountingObjectsListAsync(
			new GetAccountingObjectsDto()
			{
				Ids = ids,
				CalculateBalance = true,
				CalculationType = searchPatient.DebtAmountMoreThan >= 0
					? AccountingGetAccountingObjectsModel.CalculationTypeName.Positive
					: AccountingGetAccountingObjectsModel.CalculationTypeName.Negative
			}
		);

		// A null reply becomes an empty list.
		return patients ?? [];
	}
	public async Task<List<AccountingFinancialYearGetModel.Response>> GetFinancialYear(AccountingFinancialYearGetModel.Request request)
	{
		await SetAccessToken(request);
		return await _accountingServiceApi.GetFinancialYearAsync(request);
	}
}
