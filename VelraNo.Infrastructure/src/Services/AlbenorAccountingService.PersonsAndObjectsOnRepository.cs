/*
 * Forwards accounting person, object, account-tree and balance-sheet queries to _repository, first
 * attaching an access token to each request through SetAccessToken. Object queries are mapped from
 * GetAccountingObjectsDto with _mapper and then adjusted. Explicit Ids turn on id filtering.
 * Without them, an object type becomes either the API's bank-account type or a list of ids from
 * GetAccountingObjectIdsByTypeAsync. The paged and list variants build the same request and differ
 * only in the repository call.
 */
#region Using Directives

using System.Net.Http.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
using Microsoft.Extensions.Logging;
using VelraNo.Configuration;
using VelraNo.Domain.Base;
using VelraNo.Persistence.Base;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.QueryHelpers;
using AutoMapper;
using VelraNo.Application.DTOs.Operations.Accounting;
using VelraNo.Services.Responses.ServiceResponses;

#endregion

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    public async Task<PagedList<AccountingGetAccountingPersons.Response>> GetAccountingPersonsAsync(
        AccountingGetAccountingPersons.Request request)
    {
        // A null request is rejected here, before any token work or repository call.
        Ensure.ArgumentNotNull(request, nameof(request));

        // The token is written onto the same request object that is then passed to the repository,
        // so this must complete first.
        await SetAccessToken(request);
        return await _repository.GetAccountingPersonsAsync(request);
    }

    public async Task<PagedList<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsAsync(
        GetAccountingObjectsDto request)
    {
        // The token is set on the mapped API request, not on the incoming DTO, because only
        // apiRequest reaches the repository.
        AccountingGetAccountingObjectsModel.Request apiRequest =
            _mapper.Map<AccountingGetAccountingObjectsModel.Request>(request);
        await SetAccessToken(apiRequest);

        // The type is used only when no ids were supplied. For example, with type BankAccounts and
        // no Ids, the API request carries the bank-account type and FilterByIds keeps whatever the
        // mapper set. Any other type is resolved to ids and sets FilterByIds to true.
        if (request.AccountingObjectType.HasValue && 
            (request.Ids == null || !request.Ids.Any()))
            {
                if (request.AccountingObjectType == AccountingObjectType.BankAccounts)
                {
                    apiRequest.AccountingObjectType =
                        AccountingGetAccountingObjectsModel.AlbenorAccountingApiAccountingObjectType.BankAccounts;
                }
                else
                {
                    apiRequest.Ids = await GetAccountingObjectIdsByTypeAsync(request.AccountingObjectType.Value);
                    apiRequest.FilterByIds = true;
                }
            }

        // Caller ids replace anything set above. For example, Ids [3, 7] filter to exactly those
        // objects, and the type branch is skipped.
        if (request.Ids != null && request.Ids.Any())
        {
            apiRequest.Ids = request.Ids;
            apiRequest.FilterByIds = true;
        }

            return await _repository.GetAccountingObjectsAsync(apiRequest);
        }

    /// <summary>
    /// Builds the same request as GetAccountingObjectsAsync, but returns an unpaged list from the
    /// repository.
    /// </summary>
    public async Task<List<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsListAsync(
        GetAccountingObjectsDto request)
    {
        AccountingGetAccountingObjectsModel.Request apiRequest =
            _mapper.Map<AccountingGetAccountingObjectsModel.Request>(request);
        await SetAccessToken(apiRequest);

        if (request.AccountingObjectType.HasValue && 
            (request.Ids == null || !request.Ids.Any()))
            {
                if (request.AccountingObjectType == AccountingObjectType.BankAccounts)
                {
                    apiRequest.AccountingObjectType =
                        AccountingGetAccountingObjectsModel.AlbenorAccountingApiAccountingObjectType.BankAccounts;
                }
                else
                {
                    apiRequest.Ids = await GetAccountingObjectIdsByTypeAsync(request.AccountingObjectType.Value);
                    apiRequest.FilterByIds = true;
                }
            }

        if (request.Ids != null && request.Ids.Any())
        {
            apiRequest.Ids = request.Ids;
            apiRequest.FilterByIds = true;
        }

        return await _repository.GetAccountingObjectsListAsync(apiRequest);
    }

    public async Task<AccountingGetAccountingPersonById.Response> GetAccountingPersonByIdAsync(
        AccountingGetAccountingPersonById.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        
        await SetAccessToken(request);
        return await _repository.GetAccountingPersonByIdAsync(request);
    }

    /// <summary>
    /// Unlike the person queries, this method and GetBalanceDetailSheetAsync perform no null check
    /// before setting the token.
    /// </summary>
    public async Task<List<AccountingGetAccountTreeModel.Response>> GetAccountsTreeAsync(
        AccountingGetAccountTreeModel.Request request)
    {
        await SetAccessToken(request);
        return await _repository.GetAccountsTreeAsync(request);
    }

    public async Task<AccountingGetBalanceDetailsSheetReportModel.Response> GetBalanceDetailSheetAsync(
        AccountingGetBalanceDetailsSheetReportModel.Request request)
    {
        await SetAccessToken(request);
        return await _repository.GetBalanceDetailSheetAsync(request);
    }
}
