/*
 * Material-related members of the accounting service, each handing a request model to the
 * accounting API service after preparing it. Every method that takes a request awaits
 * SetAccessToken on it first. It then passes that same request object to accountingApiService, so
 * the preparation finishes before the call goes out. GetMaterialPriceAsync builds on
 * GetMaterialsAsync: it asks for one material by id, picks it out of the returned list, and turns
 * a missing match into a BadRequestException. The parameterless unit-type overload reuses the
 * request-taking overload with a newly built request.
 */
using AutoMapper;
using Dapper;
using VelraNo.Application.Contracts.Persistence.Accounting;
using VelraNo.Application.Contracts.Persistence.Reception;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.Reception;
using VelraNo.Shared.AppEnums;
using System.Net.Http.Json;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetNewsPaperReportModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Token;
using VelraNo.Application.ExternalServices.AlbenorAccounting.Enums;
using RestSharp;
using VelraNo.Services.Responses.PagedList;
using RestSharp.Authenticators;
using System.Net.Http.Json;
using DNTPersianUtils.Core;
using VelraNo.Application.Contracts.Persistence.Accounting.AccountingAttachmentDocumentItem;
using VelraNo.Application.Contracts.Persistence.Accounting.AccountingDocument;
using VelraNo.Application.Contracts.Persistence.Laboratory.LaboratoryOrderMaterial;
using VelraNo.Application.Contracts.Persistence.Material.Material;
using VelraNo.Application.Contracts.Persistence.Reception.ReceptionLabOrderMaterial;
using VelraNo.Application.DTOs.Enums;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingObjects;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingObjectsModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Accounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.CostCenters;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.CreateAccountingObjects;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.DeleteAccountingObject;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Documents;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Documents.AccountingCreateDocument;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Documents.AccountingGetDocuments;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.FiscalYear;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Getform;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetNewsPaperReportModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Users;
using VelraNo.Application.ExternalServices.AlbenorAccounting.Enums;
using VelraNo.Services.Responses.Application;
using VelraNo.Application.DTOs.Responses.Materials;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService(
    IAccountingApiV1Service accountingApiService,
    IAccountingAttachmentDocumentItemRepository accountingAttachmentDocumentItemRepository,
    IAccountingObjectRepository accountingObjectRepository,
    IAccountingRequest accountingRequest,
    IAccountingTokenRepository accountingTokenRepository,
    IAccountingTokenService accountingTokenService,
    IContactRepository contactRepository,
    IFiscalYearRepository fiscalYearRepository,
    IMaterialRepository materialRepository,
    IMaterialTypeService materialTypeService,
    IAccountingTafsiliSettingRepository accountingTafsiliSetting,
    IAccountingCenterRepository accountingCenterRepository,
    IAccountingAttachmentDocumentRepository accountingAttachmentDocumentRepository,
    IReceptionLabOrderMaterialRepository receptionLabOrderMaterialRepository,
    ILaboratoryOrderMaterialRepository laboratoryOrderMaterialRepository)
    : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// Returns the sale price of one material as the accounting API reports it. For example, a
    /// request with MaterialId 42 whose lookup returns an item with Id 42 and SalePrice 15000
    /// yields 15000.
    /// </summary>
    public async Task<long> GetMaterialPriceAsync(GetMaterialPriceDto getMaterialPriceDto)
    {
        Ensure.ArgumentNotNull(getMaterialPriceDto, nameof(getMaterialPriceDto));

        var accCenter = accountingCenterRepository.GetCenterId();

        // Goes through GetMaterialsAsync rather than calling the API service directly, so this
        // request gets the same SetAccessToken step as every other call. Only MaterialId is set on
        // the request sent to the API.
        var materialResult = await GetMaterialsAsync(new AccountingGetMaterialsModel.Request()
        {
            MaterialId = getMaterialPriceDto.MaterialId
        });
        // The result is still a list, so the item is matched again by Id. Only an exact Id match
        // counts, and if several items share that id the first one in the returned order wins.
        var selectedMaterial = materialResult.FirstOrDefault(d => d.Id == getMaterialPriceDto.MaterialId);
        // No match, including an empty list from the API, ends in a BadRequestException whose
        // message carries the requested material id, instead of returning a price.
        if (selectedMaterial is null)
            throw new BadRequestException($"اقلام مصرفی با کد {getMaterialPriceDto.MaterialId} در این مرکز به ثبت نرسیده است");
        return selectedMaterial?.SalePrice ?? 0;
    }

    /// <summary>
    /// Fetches a single unit type; the request instance prepared by SetAccessToken is the one sent
    /// to the API.
    /// </summary>
    public async Task<AccountingGetMaterialUnitTypeModel.Response> GetMaterialUnitTypeByIdAsync(
        AccountingGetMaterialUnitTypeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Awaited before the API call so the request is fully prepared before it is handed on.
        await SetAccessToken(request);

        return await accountingApiService.GetMaterialUnitTypeByIdAsync(request);
    }

    /// <summary>
    /// Overload for callers with no criteria: a new request, with whatever values its constructor
    /// sets, goes through the request-taking overload and its token step.
    /// </summary>
    public async Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync()
    {
        return await GetMaterialUnitTypesAsync(new AccountingGetMaterialUnitTypesModel.Request());
    }

    public async Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync(
        AccountingGetMaterialUnitTypesModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Same order as the other methods: prepare the request, then pass that instance to the API
        // service.
        await SetAccessToken(request);

        return await accountingApiService.GetMaterialUnitTypesAsync(request);
    }

    /// <summary>
    /// Also used by GetMaterialPriceAsync. The API's list is returned unchanged, so any selection
    /// beyond what the request asks for is left to the caller.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsAsync(
        AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        return await accountingApiService.GetMaterialsAsync(request);
    }

    /// <summary>
    /// Returns the API's paged report as it comes back, after the same token step on the request.
    /// </summary>
    public async Task<PagedList<AccountingGetNewsPaperReportModel.Response>> GetNewsPaperAsync(
        AccountingGetNewsPaperReportModel.Request request)
    {
        await SetAccessToken(request);

        return await accountingApiService.GetNewsPaperAsync(request);
    }
}
