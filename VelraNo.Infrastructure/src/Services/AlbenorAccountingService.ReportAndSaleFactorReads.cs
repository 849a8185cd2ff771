/*
 * Read-only calls to the accounting API for overdue installments, profit and loss, tax info,
 * balance sheets, warehouses, sale factors and subsidiary ledgers. Every method follows the same
 * path: it gets or builds a request object, awaits SetAccessToken on that request, and then
 * forwards it to the matching _accountingApi method, returning that result unchanged. The token
 * step always comes before the API call, so the call sees whatever SetAccessToken has put on the
 * request. Only some methods check their request with Ensure.ArgumentNotNull, and they do so
 * before the token is set.
 */
using Dapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Accounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingAccessToken;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.InstallmentType;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Receipt;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleInvoice;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Tafzili;
using VelraNo.Application.Customizes;
using System.Collections.Concurrent;
using VelraNo.Application.Constants.AccessServiceType;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.CostTree;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Financial;
using VelraNo.Application.DTOs.Responses.Accounting;
using VelraNo.Application.DTOs.Responses.ConstructionReports;
using VelraNo.Application.DTOs.Responses.ProjectPricing;
using VelraNo.Application.DTOs.Responses.Projecting;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.GetBankByCode;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.GetFAByCode;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Response;
using VelraNo.Application.Services;
using VelraNo.Domain.Entities.ConstructionReports;
using VelraNo.Domain.Entities.CostTree;
using VelraNo.Domain.Entities.Order;
using VelraNo.Persistence.Context;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using VelraNo.Application.Config;
using VelraNo.Domain.Entities.Projecting;
using VelraNo.Domain.Entities.Projecting.KhadamatProjecting;
using VelraNo.Domain.Entities.Projecting.KhadamatProjecting.Arzesh;
using VelraNo.Domain.Entities.ProjectPricing;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.Financial;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactorDetail;
using Microsoft.Data.SqlClient;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// Checks the caller's request with Ensure.ArgumentNotNull before any token work, so a null
    /// argument is stopped before SetAccessToken or the API receive it.
    /// </summary>
    public async Task<List<AccountingGetOverdoueInstallmentModel.Response>> GetOverdueInstallmentModelAsync(
        AccountingGetOverdoueInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        return await _accountingApi.GetOverdueInstallmentsAsync(request);
    }

    /// <summary>
    /// Has no null check, so the caller's request goes straight to SetAccessToken.
    /// </summary>
    public async Task<AccountingGetProfitAndLossStatement.Response> GetProfitAndLossStatementAsync(
        AccountingGetProfitAndLossStatement.Request request)
    {
        await SetAccessToken(request);
        return await _accountingApi.GetProfitAndLossStatementAsync(request);
    }

    /// <summary>
    /// Takes no parameters and sends a new, empty request, so the tax info it returns depends only
    /// on what SetAccessToken adds.
    /// </summary>
    public async Task<AccountingGetTaxInfoModel.Response> GetTaxInfoAsync()
    {
        var request = new AccountingGetTaxInfoModel.Request();
        await SetAccessToken(request);
        return await _accountingApi.GetTaxInfoAsync(request);
    }

    /// <summary>
    /// Sends the caller's request as given, with only the token step first.
    /// </summary>
    public async Task<AccountingGetTwoColumnsBalanceDetailsSheet.Response> GetTwoColumnsBalanceDetailsSheetAsync(
        AccountingGetTwoColumnsBalanceDetailsSheet.Request request)
    {
        await SetAccessToken(request);
        return await _accountingApi.GetTwoColumnsBalanceDetailsSheetAsync(request);
    }

    /// <summary>
    /// Wraps the id in a new request before the token step, so callers never build the request
    /// themselves; for example, 5 is sent as Id = 5.
    /// </summary>
    public async Task<AccountingGetWareHouseByIdModel.Response> GetWareHouseByIdModelAsync(int id)
    {
        var request = new AccountingGetWareHouseByIdModel.Request { Id = id};
        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseByIdAsync(request);
    }

    /// <summary>
    /// Builds the request from the id alone, as the warehouse lookup does, and then sets the token
    /// before the call.
    /// </summary>
    public async Task<AccountingGetSaleFactorByIdModel.Response> GetSaleFactorByIdModelAsync(int id)
    {
        var centerId = _currentUserAccessor.GetCenterId();
        var request = new AccountingGetSaleFactorByIdModel.Request { Id = id};
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        return await _accountingApi.GetSaleFactorByIdAsync(request);
    }

    /// <summary>
    /// AutoMapper turns the search parameters into the API request, and the null check runs on that
    /// mapped object rather than on the model passed in.
    /// </summary>
    public async Task<List<AccountingGetSaleFactorsModel.Response>> GetSaleFactorsAsync(SearchFactorParams model)
    {
        var request = _mapper.Map<AccountingGetSaleFactorsModel.Request>(model);
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        return await _accountingApi.GetSaleFactorsAsync(request);
    }

    /// <summary>
    /// Like the profit and loss call, the caller's request is not null-checked and is passed on
    /// after the token is set.
    /// </summary>
    public async Task<List<AccountingGetSubsidiaryAccountLedgerModel.Response>> GetSubsidiaryAccountLedgerAsync(AccountingGetSubsidiaryAccountLedgerModel.Request request)
    {
        await SetAccessToken(request);
        return await _accountingApi.GetSubsidiaryAccountLedgerAsync(request);
    }
}
