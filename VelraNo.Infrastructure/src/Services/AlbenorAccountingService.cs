/*
 * Connects the application to the external Albenor accounting API for account documents, the
 * account tree, accounting objects and subsidiary accounts. Most methods follow one path: take or
 * convert a request model, await SetAccessToken on it, pass it to the injected API service and,
 * where needed, map the reply into application DTOs with AutoMapper. A few methods also use the
 * local database context. Document lookups add the creator's name and each transaction's object
 * type. Tracking serial numbers are read and advanced in AccountDocumentTrackingNumbers. The
 * widely used list is seeded from the center's locally stored object ids, and deleting an object
 * also removes its local row.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.AccountDocument;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Extensions;
using VelraNo.License;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

#endregion

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
/// <summary>
/// Dependencies arrive only through the constructor; _context is the local database used alongside
/// the remote API, while _accountingApi carries every remote call.
/// </summary>
private readonly ApplicationDbContext _context;
private readonly IAlbenorAccountingApiService _accountingApi;
private readonly ICenterAccountingTokenService _accountingTokenService;
private readonly IMapper _mapper;
private readonly IAccountingObjectFactory _accountingObjectFactory;
private readonly IUserService _userService;
private readonly ICenterService _centerService;
private readonly IWalletService _walletService;
private readonly IBankTransactionService _bankTransactionService;
private readonly IDocumentService _documentService;
private readonly IHttpContextAccessor _contextAccessor;
private readonly ICenterSettingService _centerSettingService;

public AlbenorAccountingService(ApplicationDbContext context, IAlbenorAccountingApiService accountingApi,
                               ICenterAccountingTokenService accountingTokenService, IMapper mapper,
                               IAccountingObjectFactory accountingObjectFactory, IUserService userService,
                               ICenterService centerService, IWalletService walletService,
                               IBankTransactionService bankTransactionService, IDocumentService documentService,
                               ISmsService smsService, IHttpContextAccessor contextAccessor,
                               ICenterSettingService centerSettingService)
{
    _context = context;
    _accountingApi = accountingApi;
    _accountingTokenService = accountingTokenService;
    _mapper = mapper;
    _accountingObjectFactory = accountingObjectFactory;
    _userService = userService;
    _centerService = centerService;
    _walletService = walletService;
    _bankTransactionService = bankTransactionService;
    _documentService = documentService;
    _contextAccessor = contextAccessor;
    _centerSettingService = centerSettingService;
}

#region AccountDocument

/// <summary>
/// The application DTO is mapped into the API request model before the token step, so the token is
/// set on the object that is actually sent; only the new document id from the reply is returned.
/// </summary>
public async Task<int> AddAccountDocumentAsync(AddAccountDocumentDto request)
{
    var mainRequest = _mapper.Map<AccountingAddAccountDocumentModel.Request>(request);

    await SetAccessToken(mainRequest);

    var response = await _accountingApi.AddAccountDocumentAsync(mainRequest);

    return response.AccountDocumentId;
}

public async Task UpdateAccountDocumentAsync(AccountingUpdateAccountDocumentModel.Request request)
{
    await SetAccessToken(request);

    await _accountingApi.UpdateAccountDocumentAsync(request);
}

public async Task DeleteAccountDocumentAsync(AccountingDeleteAccountDocumentModel.Request request)
{
    Ensure.ArgumentNotNull(request, nameof(request));

    await SetAccessToken(request);

    await _accountingApi.DeleteAccountDocumentAsync(request);
}

/// <summary>
/// The three lookup methods below share one shape: token, remote fetch, then AutoMapper turns the
/// remote items into SelectListResponseDto entries.
/// </summary>
public async Task<IEnumerable<SelectListResponseDto>> GetAccountDocumentTypes(
    AccountingGetAccountDocumentTypeModel.Request request)
{
    await SetAccessToken(request);

    var result = await _accountingApi.GetAccountDocumentTypesAsync(request);

    return _mapper.Map<IEnumerable<SelectListResponseDto>>(result);
}

public async Task<IEnumerable<SelectListResponseDto>> GetAccountDocumentStatuses(
    AccountingGetAccountDocumentStatusModel.Request request)
{
    await SetAccessToken(request);

    var result = await _accountingApi.GetAccountDocumentStatusAsync(request);

    return _mapper.Map<IEnumerable<SelectListResponseDto>>(result);
}

public async Task<IEnumerable<SelectListResponseDto>> GetTransactionTypes(
    AccountingGetTransactionTypeModel.Request request)
{
    await SetAccessToken(request);

    var result = await _accountingApi.GetTransactionTypes(request);

    return _mapper.Map<IEnumerable<SelectListResponseDto>>(result);
}

/// <summary>
/// Paging is done by the remote API; this method only sets the token and maps the returned page
/// into the application's PagedList type.
/// </summary>
public async Task<PagedList<GetAccountingDocumentResponse>>
GetAccountingDocuments(AccountingGetAccountDocumentsModel.Request request)
{
    await SetAccessToken(request);

    var result = await _accountingApi.GetAccountDocumentsAsync(request);

    return _mapper.Map<PagedList<GetAccountingDocumentResponse>>(result);
}

public async Task<GetAccountDocumentByIdResponse>
GetAccountDocumentByIdAsync(AccountingGetAccountDocumentByIdModel.Request request)
{
    await SetAccessToken(request);

    var response = await _accountingApi.GetAccountDocumentByIdAsync(request);

    // The remote reply is mapped first and then enriched locally with the creator's display name
    // and each transaction's object type.
    var mappedResult = _mapper.Map<GetAccountDocumentByIdResponse>(response);

    // CreatorId is a string matched against the user ids as text; a document with no creator, or
    // one that is not a user id, gives a null name like an unknown id.
    mappedResult.CreateorName = await _context.Users.Where(x => x.Id.ToString() == mappedResult.CreatorId)
                                              .Select(x => x.FirstName + " " + x.LastName).FirstOrDefaultAsync();

    // Only transactions that carry an accounting object id are touched; each one costs an awaited
    // lookup, run one after another, and the result is stored as its int value.
    foreach (var item in mappedResult.Transactions.Where(x => x.AccountingObjectId.HasValue).ToList())
    {
        item.AccountingObjectType = (int)await GetAccountingObjectTypeByIdAsync(item.AccountingObjectId.Value);
    }

    return mappedResult;
}

public async Task<AccountingGetLatestAccountDocumentInfoModel.Response>
GetLatestAccountDocumentInfoAsync(AccountingGetLatestAccountDocumentInfoModel.Request request)
{
    // The complete code from center settings is part of the match, so numbering is kept separately
    // per center, document type, apartment, complete code and calendar day.
    if (request.DocumentType == (int)AccountingDocumentCustomType.CarearOrder)
    {
        var completeCode = await _centerSettingService.GetCarearDocumentCompleteCodeAsync(request);

        // Matches rows created on the current local calendar day by comparing the day, month and
        // year of CreateDate with DateTime.Now; if several rows match, the one with the lowest
        // TrackingNumber is used.
        var result = _context.AccountDocumentTrackingNumbers.Where(a => a.CreateDate.Day == DateTime.Now.Day &&
                                                                        a.CreateDate.Month == DateTime.Now.Month &&
                                                                        a.CreateDate.Year == DateTime.Now.Year &&
                                                                        a.CenterId == request.CenterId &&
                                                                        a.DocumentType == request.DocumentType &&
                                                                        a.ApartmentCode == request.ApartmentId &&
                                                                        a.CompleteCode == completeCode)
                              .OrderBy(a => a.TrackingNumber).FirstOrDefault();

        // With no matching row, the first serial, 1, is returned and no row is written here.
        if (result is null)
        {
            return new AccountingGetLatestAccountDocumentInfoModel.Response()
            {
                TrackingSerialNumber = 1
            };
        }

        // The counter is advanced and saved before returning, so the value handed out is the
        // stored one: a row holding 4 becomes 5 and 5 is returned, and the next call on the same
        // day returns 6.
        result.TrackingNumber++;
        _context.Update(result);
        await _context.SaveChangesAsync();

        return new AccountingGetLatestAccountDocumentInfoModel.Response()
        {
            TrackingSerialNumber = result.TrackingNumber
        };
    }
    else
    {
        var completeCode = await _centerSettingService.GetCarearDocumentCompleteCodeAsync(request);

        var result = _context.AccountDocumentTrackingNumbers.Where(a => a.CreateDate.Day == DateTime.Now.Day &&
                                                                        a.CreateDate.Month == DateTime.Now.Month &&
                                                                        a.CreateDate.Year == DateTime.Now.Year &&
                                                                        a.CenterId == request.CenterId &&
                                                                        a.DocumentType == request.DocumentType &&
                                                                        a.ApartmentCode == request.ApartmentId &&
                                                                        a.CompleteCode == completeCode)
                              .OrderBy(a => a.TrackingNumber).FirstOrDefault();

        if (result is null)
        {
            return new AccountingGetLatestAccountDocumentInfoModel.Response()
            {
                TrackingSerialNumber = 1
            };
        }

        result.TrackingNumber++;
        _context.Update(result);
        await _context.SaveChangesAsync();

        return new AccountingGetLatestAccountDocumentInfoModel.Response()
        {
            TrackingSerialNumber = result.TrackingNumber
        };
    }
}

/// <summary>
/// Revocation is delegated entirely to the remote API; nothing local changes.
/// </summary>
public async Task RevokeAccountingDocumentAsync(AccountingRevokeAccountDocumentModel.Request request)
{
    await SetAccessToken(request);

    await _accountingApi.RevokeAccountDocumentAsync(request);
}

#endregion AccountDocument

#region Account

public async Task<List<AccountingGetAccountTreeModel.Response>>
GetAccountsTreeAsync(AccountingGetAccountTreeModel.Request request)
{
    // The tree is returned as the API's own response models, with no mapping.
    await SetAccessToken(request);

    var result = await _accountingApi.GetAccountsTreeAsync(request);

    return result;
}

#endregion Account

#region Accounting Objects

public async Task<PagedList<AccountingGetAccountingObjectsModel.Response>>
GetAccountingObjectsAsync(GetAccountingObjectsDto request)
{
    // ToApiRequest converts the DTO first so the token is set on the converted request; this
    // version returns one page, while the list method below returns all matching items as a plain
    // list.
    var apiRequest = ToApiRequest(request);
    await SetAccessToken(apiRequest);

    var result = await _accountingApi.GetAccountingObjectsAsync(apiRequest);

    return result;
}

public async Task<List<AccountingGetAccountingObjectsModel.Response>>
GetAccountingObjectsListAsync(GetAccountingObjectsDto request)
{
    var apiRequest = ToApiRequest(request);
    await SetAccessToken(apiRequest);

    var result = await _accountingApi.GetAccountingObjectsListAsync(apiRequest);

    return result;
}

public async Task<List<AccountingGetWidelyUsedAccountingObjectsModel.Response>>
GetWidelyUsedAccountingObjectsAsync(AccountingGetWidelyUsedAccountingObjectsModel.Request request)
{
    // The center id scopes the local AccountingObjects table, whose stored AccountingObjectId
    // values become the id filter for the remote fetch below.
    var centerDto = _centerService.GetCenterId();

    var result = new List<AccountingGetWidelyUsedAccountingObjectsModel.Response>();

    var recentlyAddedIds =
        await _context.AccountingObjects.FilterCenter(centerDto).Select(x => x.AccountingObjectId).ToListAsync();

    var recentlyAddedData = new List<AccountingGetAccountingObjectsModel.Response>();

    // Only a Bank type or no type fills the list; any other type returns an empty list.
    if (request.AccountingObjectType is (int)AccountingObjectType.Bank or null)
    {
        await SetAccessToken(request);

        // The remote fetch is always for Bank objects limited to the locally stored ids, and
        // GetAccountingObjectsListAsync sets the token on its own converted request as well.
        recentlyAddedData = await GetAccountingObjectsListAsync(new GetAccountingObjectsDto
        {
            Ids = recentlyAddedIds,
            AccountingObjectType = (int)AccountingObjectType.Bank
        });

        // A fixed cash entry with id 0 and a card-reader entry built from AppConstants are
        // appended after the fetched objects, so both appear even when the center has no stored
        // ids.
        recentlyAddedData.Add(new AccountingGetAccountingObjectsModel.Response
        {
            Id = 0,
            Code = "cash",
            Title = "صندوق",
            Type = (int)AccountingObjectType.Bank
        });

        recentlyAddedData.Add(new AccountingGetAccountingObjectsModel.Response
        {
            Id = Convert.ToInt32(AppConstants.AlbenorCardReaderAccountId),
            Code = AppConstants.AlbenorCardReaderAccountCode,
            Title = AppConstants.AlbenorCardReaderAccountTitle,
            Type = (int)AccountingObjectType.Bank
        });
    }

    // Every entry, including the two fixed ones, is flagged IsRecentlyAdded.
    result = recentlyAddedData.Select(x => new AccountingGetWidelyUsedAccountingObjectsModel.Response
        {
            IsRecentlyAdded = true,
            AccountingObjectId = x.Id,
            AccountingObjectCode = x.Code,
            AccountingObjectTitle = x.Title,
            AccountingObjectType = x.Type
        })
        .ToList();

    return result;
}

/// <summary>
/// Creating, updating and deleting subsidiary accounts are straight pass-throughs: set the token,
/// then make the remote call.
/// </summary>
public async Task<AccountingCreateSubsidiaryAccount.Response>
CreateSubsidiaryAccountAsync(AccountingCreateSubsidiaryAccount.Request request)
{
    await SetAccessToken(request);

    var result = await _accountingApi.CreateSubsidiaryAccountAsync(request);

    return result;
}

public async Task UpdateSubsidiaryAccountAsync(AccountingUpdateSubsidiaryAccount.Request request)
{
    await SetAccessToken(request);

    await _accountingApi.UpdateSubsidiaryAccountAsync(request);
}

public async Task DeleteSubsidiaryAccountAsync(AccountingDeleteSubsidiaryAccount.Request request)
{
    await SetAccessToken(request);

    await _accountingApi.DeleteSubsidiaryAccountAsync(request);
}

#endregion Accounting Objects

/// <summary>
/// Adding an object only calls the API; no local AccountingObjects row is written here, unlike the
/// delete below, which also touches the local table.
/// </summary>
public async Task<AccountingAddAccountingObjectModel.Response>
AddAccountingObjectAsync(AccountingAddAccountingObjectModel.Request request)
{
    await SetAccessToken(request);

    var result = await _accountingApi.AddAccountingObjectAsync(request);

    return result;
}

public async Task UpdateAccountingObjectAsync(AccountingUpdateAccountingObject.Request request)
{
    await SetAccessToken(request);

    await _accountingApi.UpdateAccountingObjectAsync(request);
}

public async Task DeleteAccountingObjectAsync(AccountingDeleteAccountingObject.Request request)
{
    await SetAccessToken(request);

    // The remote delete runs first; if it throws, the local row is left in place.
    await _accountingApi.DeleteAccountingObjectAsync(request);

    var centerDto = _centerService.GetCenterId();

    try
    {
        // ExecuteDeleteAsync issues one set-based DELETE for the center's rows with this id
        // without loading them; any failure is swallowed, so the method still completes once the
        // remote delete has succeeded.
        await _context.AccountingObjects.FilterCenter(centerDto)
                      .Where(x => x.AccountingObjectId == request.Id).ExecuteDeleteAsync();
    }
    catch
    {
        // ignored
    }
}
}
