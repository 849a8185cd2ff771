/*
 * Looks up accounting documents, optionally narrowed by the custom ids of a reception, a purchase
 * factor or a sale factor. Each custom id that is given is resolved against the current center's
 * records to its linked accounting document ids, and these are appended to request.Ids. The
 * request is then passed to SetAccessToken and sent to the external accounting API, and the page
 * that comes back is mapped to response DTOs. An id that matches nothing ends the call early with
 * an empty page, except an unknown reception, which throws.
 */
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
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
    public async Task<PagedList<GetAccountingDocumentResponse>> GetDocumentAsync(
        AccountingGetAccountDocumentsModel.Request request)
    {
        // The center returned here is used by FilterCenter, so only this center's receptions and
        // factors can resolve.
        BaseCenterDto baseDto = _centerService.GetCenterId();

        // Guarantees a list to append to; ids the caller supplied are kept, and resolved ids are
        // added alongside them.
        request.Ids ??= [];

        if (request.ReceptionCustomId is not null)
        {
            var receptionDocumentIds = await _context.Receptions.Include(x => x.AccountDocuments).FilterCenter(baseDto)
                .Where(x => x.CustomId != null && x.CustomId == request.ReceptionCustomId)
                .Select(x => new { x.Id, AccountDocuments = x.AccountDocuments.Select(a => a.AccountDocumentId).ToList() }).FirstOrDefaultAsync();

            // Null means no reception with that custom id exists in this center.
            if (receptionDocumentIds is null)
                throw new BadRequestException("کد پذیرش صحیح نمی باشد");

            // A reception without linked documents returns an empty page, and the other filters
            // are not evaluated.
            if (!receptionDocumentIds.AccountDocuments.Any())
                return new PagedList<GetAccountingDocumentResponse>();


            request.Ids.AddRange(receptionDocumentIds.AccountDocuments);
        }

        if (request.PurchaseFactorCustomId is not null)
        {
            var documentId = await _context.PurchaseFactors.FilterCenter(baseDto)
                .Where(x => x.CustomId == request.PurchaseFactorCustomId)
                .Select(x => x.AccountDocumentId).FirstOrDefaultAsync();

            // Null covers both a missing factor and a factor whose AccountDocumentId is null,
            // since the projected id is nullable.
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

        await SetAccessToken(request);

        var result = await _accountingApi.GetAccountDocumentsAsync(request);

        // Pagination is passed through from the API unchanged; only the list items are mapped.
        return new PagedList<GetAccountingDocumentResponse>
        {
            List = _mapper.Map<List<GetAccountingDocumentResponse>>(result.List),
            Pagination = result.Pagination
        };
    }
}
