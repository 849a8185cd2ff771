/*
 * Forwards lookups of accounting person types, account group types, a four-column balance sheet,
 * the latest account document, general ledgers, installments and a material by id to the
 * _accountingService client. Every method follows the same order: it builds or accepts a request,
 * awaits SetAccessToken on it, then passes that same object to the matching client call and
 * returns the result unchanged. SetAccessToken and _accountingService come from the rest of the
 * partial class, and this part keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Constants.Role;
using VelraNo.Persistence;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared;
using AccountingGeneralLedger = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGeneralLedger;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    public async Task<List<AccountingGetAccountingPersonBaseType.Response>> GetAccountingPersonBaseType()
    {
        // These lookups take no caller input, so a fresh request object is built only to carry
        // what SetAccessToken places on it.
        var request = new AccountingGetAccountingPersonBaseType.Request();
        await SetAccessToken(request);
        
        return await _accountingService.GetGetAccountingPersonBaseTypesAsync(request);
    }

    public async Task<List<AccountingGetAccountingPersonSubType.Response>> GetAccountingPersonSubType()
    {
        var request = new AccountingGetAccountingPersonSubType.Request();
        await SetAccessToken(request);
        
        return await _accountingService.GetGetAccountingPersonSubTypesAsync(request);
    }
    
    /// <summary>
    /// The caller's own request object goes to SetAccessToken and is then forwarded, so any change
    /// SetAccessToken makes to it is visible to the caller afterwards.
    /// </summary>
    public async Task<AccountingGetFourColumnsBalanceDetailsSheet.Response> GetFourColumnsBalanceDetailsSheet(AccountingGetFourColumnsBalanceDetailsSheet.Request request)
    {
        await SetAccessToken(request);
        
        return await _accountingService.GetFourColumnsBalanceDetailsSheetAsync(request);
    }
    
    public async Task<List<AccountingGetGeneralAccountGroupType.Response>> GetGeneralAccountGroupType()
    {
        var request = new AccountingGetGeneralAccountGroupType.Request();
        await SetAccessToken(request);
        
        return await _accountingService.GetGeneralAccountGroupTypes(request);
    }

    public async Task<AccountingGetLatestAccountDocumentInfoModel.Response> GetLatestAccountDocumentInfo(AccountingGetLatestAccountDocumentInfoModel.Request request)
    {
        await SetAccessToken(request);
        return await _accountingService.GetLatestAccountDocumentInfoAsync(request);
    }
    
    /// <summary>
    /// AccountingGeneralLedger here is the alias declared above for the DTO type in the
    /// AlbenorAccounting DTOs namespace. No paging happens in this method, and the PagedList from
    /// the client is returned as is.
    /// </summary>
    public async Task<PagedList<AccountingGeneralLedger.Response>> GetAccountingGeneralLedgers(AccountingGeneralLedger.Request request)
    {
        await SetAccessToken(request);
        return await _accountingService.GetGeneralLedgerAsync(request);
    }
    
    public async Task<PagedList<AccountingGetInstallmentModel.Response>> GetInstallmentsAsync(AccountingGetInstallmentModel.Request request)
    {
        // The null check runs before SetAccessToken, so a null request is checked ahead of any
        // token work or remote call.
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var installments = await _accountingService.GetInstallmentsAsync(request);

        return installments;
    }
    
    public async Task<AccountingGetMaterialByIdModel.Response> GetMaterialByIdAsync(AccountingGetMaterialByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);
        
        var material = await _accountingService.GetMaterialByIdAsync(request);
        return material;
    }
}
