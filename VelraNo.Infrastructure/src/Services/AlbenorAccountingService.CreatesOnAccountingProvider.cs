/*
 * Forwards accounting create requests and two read requests to albenorAccountingProvider, with one
 * method per provider call. Each method first awaits SetAccessToken on the request object and only
 * then passes that same object to the provider, so these two steps must stay in that order.
 * CreateFinancialYear maps an application DTO to the provider request first, and GetAccountTypes
 * builds its own empty request. Some methods check the request for null with
 * Ensure.ArgumentNotNull and others pass it on unchecked.
 */
using System.Diagnostics.CodeAnalysis;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Infrastructure;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    [return: MaybeNull]
    public async Task<AccountingCreateAccountingPerson.Response> CreateAccountingPerson(
        AccountingCreateAccountingPerson.Request request)
    {
        // The request is checked for null before any token or provider work begins.
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request).ConfigureAwait(false);
        // CreatorId is set from the current user's id after SetAccessToken and before the provider
        // call, so any CreatorId the caller supplied is overwritten.
        request.CreatorId = httpContextAccessor.CurrentUserId().ToString();
        return await albenorAccountingProvider.CreateAccountingPersonAsync(request).ConfigureAwait(false);
    }

    public async Task<AccountingCreateCheckModel.Response?> CreateCheck(AccountingCreateCheckModel.Request request)
    {
        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.CreateCheckAsync(request).ConfigureAwait(false);
    }

    public async Task<AccountingFinancialYearCreateModel.Response?> CreateFinancialYear(
        VelraNo.Application.DTOs.Requests.AccountingFinancialYear.AddAccountingFinancialYearDto request)
    {
        // The token is set on the mapped request, not on the incoming DTO, because the mapped
        // object is what the provider receives.
        var mapRequest = mapper.Map<AccountingFinancialYearCreateModel.Request>(request);
        await SetAccessToken(mapRequest).ConfigureAwait(false);
        return await albenorAccountingProvider.CreateFinancialYearAsync(mapRequest).ConfigureAwait(false);
    }

    /// <summary>
    /// MaybeNull marks that the awaited provider result may be null even though the return type is
    /// not declared nullable.
    /// </summary>
    [return: MaybeNull]
    public async Task<AccountingCreateGeneralAccount.Response> CreateGeneralAccount(
        AccountingCreateGeneralAccount.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.CreateGeneralAccountAsync(request).ConfigureAwait(false);
    }

    public async Task<AccountingCreateGeneralAccountGroupModel.Response?> CreateGeneralAccountGroup(
        AccountingCreateGeneralAccountGroupModel.Request request)
    {
        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.CreateGeneralAccountGroupAsync(request).ConfigureAwait(false);
    }

    [return: MaybeNull]
    public async Task<AccountingCreateInstallmentModel.Response> CreateInstallment(
        AccountingCreateInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.CreateInstallmentAsync(request).ConfigureAwait(false);
    }

    [return: MaybeNull]
    public async Task<AccountingCreateSubsidiaryAccount.Response> CreateSubsidiaryAccount(
        AccountingCreateSubsidiaryAccount.Request request)
    {
        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.CreateSubsidiaryAccountAsync(request).ConfigureAwait(false);
    }

    /// <summary>
    /// دریافت گزارش جزئیات حساب دفتر حساب - دفتر حساب
    /// </summary>
    public async Task<PagedList<AccountingGetAccountBookReport.Response>?> GetAccountBook(
        AccountingGetAccountBookReport.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The provider's paged list is returned to the caller unchanged, and it may be null.
        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.GetAccountBookAsync(request).ConfigureAwait(false);
    }

    public async Task<List<AccountingGetAccountTypes.Response>?> GetAccountTypes()
    {
        // The request is created here, even though it carries no parameters, so SetAccessToken has
        // an object to act on before the provider call.
        var request = new AccountingGetAccountTypes.Request();
        await SetAccessToken(request).ConfigureAwait(false);
        return await albenorAccountingProvider.GetAccountTypesAsync(request).ConfigureAwait(false);
    }
}
