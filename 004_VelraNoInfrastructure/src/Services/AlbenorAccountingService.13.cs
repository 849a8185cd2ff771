using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountTransferDocumentModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingObjectBalance;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAuxiliariesModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetDefaultAccountLinksModel;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using AccountingObject = VelraNo.Domain.Entities.RecentlyAdded.AccountingObject;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    public async Task<List<AccountingGetAccountTypes.Response>> GetAccountTypes()
    {
        var request = new AccountingGetAccountTypes.Request();

        await SetAccessToken(request);

        return await _accountingClient.GetAccountTypes(request);
    }

    public async Task<PagedList<GetAccountingDocumentResponse>> GetDocumentAsync(
        AccountingGetAccountDocumentsModel.Request request)
    {
        BaseCenterDto baseDto = _currentUserService.GetCenterId();

        // Ids starts as an empty list when null, so the lookups below can append without checks.
        request.Ids ??= [];

        if (request.ReceptionCustomId is not null)
        {
            // Only the first reception in the current center with this custom id is used; its
            // linked accounting document ids are added to any ids the caller already supplied.
            var receptionDocumentIds = await _context.Receptions.Include(x => x.AccountDocuments).FilterCenter(baseDto)
                .Where(x => x.CustomId != null && x.CustomId == request.ReceptionCustomId)
                .Select(x => new { x.Id, AccountDocuments = x.AccountDocuments.Select(a => a.AccountDocumentId).ToList() }).FirstOrDefaultAsync();

            // An unknown reception code is a client error, while an unknown purchase or sale
            // invoice code below simply yields an empty page.
            if (receptionDocumentIds is null)
                throw new BadRequestException("کد پذیرش صحیح نمی باشد");

            // A reception that exists in the current center but has no linked documents yields an
            // empty page instead of querying the accounting service, since an empty id list would
            // not narrow the search.
            if (!receptionDocumentIds.AccountDocuments.Any())
                return new PagedList<GetAccountingDocumentResponse>();


            request.Ids.AddRange(receptionDocumentIds.AccountDocuments);
        }

        // Filters combine by adding ids, so a reception, purchase and sale code given together
        // widen the id list rather than intersect it.
        if (request.PurchaseFactorCustomId is not null)
        {
            var documentId = await _context.PurchaseFactors.FilterCenter(baseDto)
                .Where(x => x.CustomId == request.PurchaseFactorCustomId)
                .Select(x => x.AccountDocumentId).FirstOrDefaultAsync();

            // This is null both when no invoice matches in the current center and when the
            // matching invoice has no accounting document; either way an empty page is returned.
            if (documentId is null)
                return new PagedList<GetAccountingDocumentResponse>();

            request.Ids.Add(documentId.Value);
        }


        if (request.SaleFactorCustomId is not null)
        {
            request.Ids ??= [];
            var documentId = await _context.SaleFactors.FilterCenter(baseDto)
                .Where(x => x.CustomId == request.SaleFactorCustomId)
                .Select(x => x.AccountDocumentId).FirstOrDefaultAsync();
            if (documentId is null)
                return new PagedList<GetAccountingDocumentResponse>();

            request.Ids.Add(documentId.Value);
        }

        // The token is set after the id list is complete, just before the external call, so every
        // early return above skips the accounting service entirely.
        await SetAccessToken(request);

        var result = await _accountingClient.GetAccountDocumentsAsync(request);

        // Pagination comes straight from the external response; only the list items are mapped to
        // the local response type.
        return new PagedList<GetAccountingDocumentResponse>
        {
            List = _mapper.Map<List<GetAccountingDocumentResponse>>(result.List),
            Pagination = result.Pagination
        };
    }

    public async Task<AccountingGetAccountingObjectBalanceModel.Response>
        GetAccountingObjectBalanceAsync(AccountingGetAccountingObjectBalanceModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        return await _accountingClient.GetAccountingObjectBalanceAsync(request);
    }


    /// <summary>
    /// Collects the external object ids linked to local records of one party type; types without a
    /// case return an empty list.
    /// </summary>
    private async Task<List<int>> GetAccountingObjectIds(AccountingObjectType type)
    {
        switch (type)
        {
            case AccountingObjectType.Customer:


                var customerQuery = _context.Patients
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId);


                var companyQuery = _context.Customers
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId);


                // Union removes duplicates, so an object id linked to both a patient and a
                // customer appears once.
                var finalQuery = customerQuery.Union(companyQuery);

                return await finalQuery.ToListAsync();


            // Unlike the merged cases, single-table lists keep any duplicate object ids.
            case AccountingObjectType.Owner:
                return await _context.Owners
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId)
                    .ToListAsync();


            case AccountingObjectType.Provider:


                var providerQuery = _context.MaterialProviders
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId);

                var persons = _context.Persons
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId);


                // Material providers and persons together make up the provider party type, merged
                // without duplicates.
                var finalProviderUnion = providerQuery.Union(persons);

                return await finalProviderUnion.ToListAsync();

            case AccountingObjectType.Support:
                return await _context.Supports
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId)
                    .ToListAsync();

            case AccountingObjectType.Custom:
                return await _context.CustomObjects
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId)
                    .ToListAsync();

            case AccountingObjectType.Irrelevant:
                return await _context.Irrelevants
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId)
                    .ToListAsync();
            case AccountingObjectType.Employee:
                return await _context.Users
                    .Where(p => p.AccountingObject != null)
                    .Select(x => x.AccountingObject!.ObjectId)
                    .ToListAsync();
            default:
                return [];
        }
    }
}
