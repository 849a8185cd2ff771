/*
 * Adapts the program's own request types to calls on the accounting API for warehouse rotations,
 * warehouse releases, materials and material unit types. Most methods follow one path: build or
 * take an accounting request model, await SetAccessToken with that same object, then await the
 * matching _accountingApi call and return its result unchanged. The export methods reuse the list
 * methods and hand the rows to _documentService, which builds an Excel stream. The two release
 * account-document methods are the only ones that touch the local database. They read the release
 * both from the API and from the center-filtered WareHouseReleases set, and keep the document id
 * on the local row.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.DTOs.Responses.Material;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Domain.Common;
using VelraNo.Application.Models;

namespace VelraNo.Infrastructure.Services
{
    public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
    {
        /// <summary>
        /// Passes the caller's request straight through. SetAccessToken is awaited first and is
        /// given the same request object that is then sent, so any token it sets travels with the
        /// call.
        /// </summary>
        public async Task<AccountingGetWareHouseRotationByIdModel.Response> GetWareHouseRotationByIdAsync(AccountingGetWareHouseRotationByIdModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetWareHouseRotationByIdAsync(request);
            return response;
        }

        /// <summary>
        /// Copies paging, sorting, the date range and the warehouse filter from the application's
        /// parameters into the accounting request. Other fields of the params type are not
        /// forwarded.
        /// </summary>
        public async Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotationsAsync(VelraNo.Application.DTOs.Requests.WareHouseRotation.GetWarehouseRotationParams model)
        {
            var request = new AccountingGetWareHouseRotationsModel.Request()
            {
                PageNum = model.PageNum,
                PageSize = model.PageSize,
                Sorts = model.Sorts,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
                WareHouseId = model.WareHouseId

            };
            await SetAccessToken(request);
            var response = await _accountingApi.GetWareHouseRotationsAsync(request);
            return response;
        }

        /// <summary>
        /// Rows come from GetWareHouseRotationsAsync, so the export uses the same filters and the
        /// same PageNum and PageSize as a list request. The token is set inside that call, not
        /// here.
        /// </summary>
        public async Task<MemoryStream> ExportWareHouseRotationToExcelAsync(VelraNo.Application.DTOs.Requests.WareHouseRotation.GetWarehouseRotationParams request)
        {
            var items = await GetWareHouseRotationsAsync(request);
            var stream = await _documentService.ExportReportToExcelAsync<AccountingGetWareHouseRotationsModel.Response, VelraNo.Application.DTOs.Requests.WareHouseRotation.GetWarehouseRotationListExportResponse>(items.AsQueryable(), new ExportToExcelBaseModel { SheetName = "WarehouseRotation", Title = "  انبار گردانی  " }, 500);

            return stream;
        }

        /// <summary>
        /// No result is read back. The caller only sees whether the awaited API call completed.
        /// </summary>
        public async Task DeleteWareHouseRotationAsync(AccountingDeleteWareHouseRotationModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.DeleteWareHouseRotationAsync(request);


        }
        /// <summary>
        /// Maps the release header first, then appends one item per material to request.Materials,
        /// a list this method adds to but never creates. An empty Materials list sends a release
        /// with no items, and a null one throws in the foreach before anything is sent.
        /// </summary>
        public async Task<AccountingAddWareHouseReleaseModel.Response> AddWareHouseReleaseAsync(AddWareHouseReleaseDto model)
        {
            var request = new AccountingAddWareHouseReleaseModel.Request()
            {
                ReleaserId = model.ReleaserId,
                ReceiverId = model.ReceiverId,
                AccountingObjectReceiverId = model.AccountingObjectReceiverId,
                WareHouseId = model.WareHouseId
            };
            foreach (var item in model.Materials)
            {
                request.Materials.Add(new AccountingAddWareHouseReleaseModel.WareHouseReleaseItemDto
                {
                    MaterialId = item.MaterialId,
                    Count = item.Count
                });
            }
            await SetAccessToken(request);
            var response = await _accountingApi.AddWareHouseReleaseAsync(request);
            return response;
        }

        /// <summary>
        /// Overload for callers that already hold an accounting request, so no mapping happens
        /// here.
        /// </summary>
        public async Task UpdateWareHouseReleaseAsync(AccountingUpdateWareHouseReleaseModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.UpdateWareHouseReleaseAsync(request);
        }

        /// <summary>
        /// Uses the same mapping as AddWareHouseReleaseAsync, plus the Id that picks the release to
        /// change. Items reuse the add model's WareHouseReleaseItemDto type, so add and update send
        /// the same item shape. It calls the API directly rather than through the request overload
        /// above.
        /// </summary>
        public async Task UpdateWareHouseReleaseAsync(UpdateWareHouseReleaseDto model)
        {
            var request = new AccountingUpdateWareHouseReleaseModel.Request()
            {
                Id = model.Id,
                ReleaserId = model.ReleaserId,
                ReceiverId = model.ReceiverId,
                AccountingObjectReceiverId = model.AccountingObjectReceiverId,
                WareHouseId = model.WareHouseId
            };
            foreach (var item in model.Materials)
            {
                request.Materials.Add(new AccountingAddWareHouseReleaseModel.WareHouseReleaseItemDto
                {
                    MaterialId = item.MaterialId,
                    Count = item.Count
                });
            }
            await SetAccessToken(request);
            await _accountingApi.UpdateWareHouseReleaseAsync(request);
        }

        /// <summary>
        /// Forwards the same paging, sort, date and warehouse fields as the rotation list, plus
        /// SearchTerm.
        /// </summary>
        public async Task<List<AccountingGetWareHouseReleasesModel.Response>> GetWareHouseReleasesAsync(GetWareHouseReleaseParams model)
        {
            var request = new AccountingGetWareHouseReleasesModel.Request()
            {
                PageNum = model.PageNum,
                PageSize = model.PageSize,
                Sorts = model.Sorts,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
                WareHouseId = model.WareHouseId,
                SearchTerm = model.SearchTerm

            };
            await SetAccessToken(request);
            var response = await _accountingApi.GetWareHouseReleasesAsync(request);
            return response;
        }

        /// <summary>
        /// The result is nullable. The account-document methods below treat null as "release not
        /// found".
        /// </summary>
        public async Task<AccountingGetWareHouseReleaseByIdModel.Response?> GetWareHouseReleaseByIdAsync(AccountingGetWareHouseReleaseByIdModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetWareHouseReleaseByIdAsync(request);
            return response;
        }

        /// <summary>
        /// Wraps a bare id in a request and delegates to the request overload, whose possibly null
        /// result is passed through unchanged.
        /// </summary>
        public async Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleaseByIdAsync(int id)
        {
            AccountingGetWareHouseReleaseByIdModel.Request request = new AccountingGetWareHouseReleaseByIdModel.Request();
            request.Id = id;
           
            await SetAccessToken(request);
            var response = await GetWareHouseReleaseByIdAsync(request);
            return response;
        }

        /// <summary>
        /// Works like the rotation export: rows come from GetWareHouseReleasesAsync with the
        /// caller's filters and paging. Only the sheet name, the Persian title and the two type
        /// arguments differ.
        /// </summary>
        public async Task<MemoryStream> ExportWareHouseReleasesToExcelAsync(GetWareHouseReleaseParams request)
        {
           
            var items = await GetWareHouseReleasesAsync(request);
            var stream = await _documentService.ExportReportToExcelAsync<AccountingGetWareHouseReleasesModel.Response,  GetWareHouseReleaseExportResponse>(items.AsQueryable(), new ExportToExcelBaseModel { SheetName = "WarehouseTransfer", Title = "  خروج از انبار  " }, 500);

            return stream;
        }

        public async Task DeleteWareHouseReleaseAsync(AccountingDeleteWareHouseReleaseModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.DeleteWareHouseReleaseAsync(request);


        }

        /// <summary>
        /// Creates an accounting document for one release and records the returned document id on
        /// the center's local release row.
        /// </summary>
        public async Task CreateWareHouseReleaseAccountDocumentAsync(int id)
        {
            // The center id is only used to filter the local lookup below.
            var centerInfo = _centerService.GetCenterId();
            var entity = await GetWareHouseReleaseByIdAsync(id);
            // A missing remote release stops the method before any local read or remote write.
            if (entity == null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            // The remote answer is not tracked by the context, so the document id is kept on the
            // center's own release of this id.
            var release = await _context.WareHouseReleases.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
            // This guard keeps the one-document rule. A release that already has an
            // AccountDocumentId, remote or kept here, is rejected before anything is sent, so the
            // accounting service never gets a second document for the same release.
            if (entity.AccountDocumentId != null || release?.AccountDocumentId != null)
                throw new BadRequestException("برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");

            // The receiver, releaser, warehouse and released materials are carried over into the
            // document request, so the document is priced by what left the store. The release id
            // is passed separately so the document can be tied back to this release.
            var accountDocumentId = await AddWareHouseReleaseAccountDocumentAsync(new AddWareHouseReleaseDto
            {
                ReceiverId = entity.ReceiverId,

                ReleaserId = entity.ReleaserId,

                WareHouseId = entity.WareHouseId,
                Materials = entity.Materials.Select(x => new WareHouseReleaseItemDto { MaterialId = x.MaterialId, Count = x.Count }).ToList(),
            }, id);

            // When the center has no local row for this id, the remote document is still created
            // but its id is not stored here, and SaveChangesAsync has no release change to write.
            // If creating the document throws, this point is never reached and nothing is saved
            // locally.
            if (release != null)
                release.AccountDocumentId = accountDocumentId;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Removes the accounting document of one release and clears the id kept on the local row,
        /// mirroring CreateWareHouseReleaseAccountDocumentAsync.
        /// </summary>
        public async Task DeleteWareHouseReleaseAccountDocumentAsync(int id)
        {
            var centerInfo = _centerService.GetCenterId();
            var entity = await GetWareHouseReleaseByIdAsync(id);
            if (entity == null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            var release = await _context.WareHouseReleases.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
            // The remote id wins when both exist. For example, remote 15 and local 15 gives 15,
            // remote null and local 42 gives 42, and both null falls through to the error below.
            var accountDocumentId = entity.AccountDocumentId ?? release?.AccountDocumentId;
            if (accountDocumentId == null)
                throw new BadRequestException("برای این مورد سندی ثبت نشده است");

            // If this remote delete throws, SaveChangesAsync is never reached, so the local
            // AccountDocumentId stays set and still blocks a new document.
            await DeleteAccountDocumentAsync(new AccountingDeleteAccountDocumentModel.Request
            {
                AccountDocumentId = accountDocumentId.Value,

            });

            // Only the local row is cleared here. The remote release's own AccountDocumentId is
            // left to the accounting side.
            if (release != null)
                release.AccountDocumentId = null;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Only Title, Code and Barcode are sent. Other fields of CreateMaterialDto do not reach
        /// the accounting service.
        /// </summary>
        public async Task<AccountingAddMaterialModel.Response> AddMaterialAsync(CreateMaterialDto model)
        {
            var request = new AccountingAddMaterialModel.Request()
            {
                Title = model.Title,
                Code = model.Code,
                Barcode = model.Barcode,

            };
            await SetAccessToken(request);
            var response = await _accountingApi.AddMaterialAsync(request);
            return response;
        }
        /// <summary>
        /// Relies on an AutoMapper map from EditMaterialDto to the update request. Without a
        /// configured map, the Map call throws before the token is set.
        /// </summary>
        public async Task UpdateMaterialAsync(EditMaterialDto model)
        {
            var request = _mapper.Map< AccountingUpdateMaterialModel.Request >(model);
            await SetAccessToken(request);
            await _accountingApi.UpdateMaterialAsync(request);
        }
        /// <summary>
        /// General material list. The warehouse and department variants below take the same request
        /// and response types but call different API methods.
        /// </summary>
        public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsAsync(AccountingGetMaterialsModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetMaterialsAsync(request);
            return response;
        }

        /// <summary>
        /// Pass-through for callers that already hold an accounting request. The params overload
        /// further down builds one instead.
        /// </summary>
        public async Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(AccountingGetMaterialsModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetWarehouseMaterialsAsync(request);
            return response;
        }

        /// <summary>
        /// The argument is a GetWareHouseMaterialsParams, so the call below binds to the params
        /// overload of GetWarehouseMaterialsAsync, which builds the request and sets the token.
        /// </summary>
        public async Task<MemoryStream> ExportWareHousematerialsToExcelAsync(VelraNo.Application.DTOs.Requests.Material.GetWareHouseMaterialsParams request)
        {
            _centerService.GetCenterId();
          
            var items = await GetWarehouseMaterialsAsync(request);
            var stream = await _documentService.ExportReportToExcelAsync<AccountingGetMaterialsModel.Response,  GetWareHouseMaterialExportResponse>(items.AsQueryable(), new ExportToExcelBaseModel { SheetName = "WareHouseMaterials", Title = "  کاردکس کالا  " }, 500);

            return stream;
        }

        /// <summary>
        /// Only paging, sorting and the date range are forwarded into the shared materials request.
        /// </summary>
        public async Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(GetWareHouseMaterialsParams model)
        {
            var request = new AccountingGetMaterialsModel.Request()
            {
                PageNum = model.PageNum,
                PageSize = model.PageSize,
                Sorts = model.Sorts,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
            };
            await SetAccessToken(request);
            var response = await _accountingApi.GetWarehouseMaterialsAsync(request);
            return response;
        }
        
        /// <summary>
        /// Pass-through to the department materials endpoint with the caller's own request.
        /// </summary>
        public async Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterialsAsync(AccountingGetMaterialsModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetDepartmentMaterialsAsync(request);
            return response;
        }

        /// <summary>
        /// Builds the same five fields as the warehouse params overload but sends them to the
        /// department endpoint.
        /// </summary>
        public async Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterialsAsync(GetDepartmentMaterialsParams model)
        {
            var request = new AccountingGetMaterialsModel.Request()
            {
                PageNum = model.PageNum,
                PageSize = model.PageSize,
                Sorts = model.Sorts,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
            };
            await SetAccessToken(request);
            var response = await _accountingApi.GetDepartmentMaterialsAsync(request);
            return response;
        }

        /// <summary>
        /// Pass-through for the warehouse select-list endpoint. It has no Async suffix but is
        /// awaited like the others.
        /// </summary>
        public async Task<List<AccountingGetMaterialsModel.Response>> GetWareHouseMaterialsSelectList(AccountingGetMaterialsModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetWareHouseMaterialsSelectList(request);
            return response;
        }

        /// <summary>
        /// Pass-through lookup of one material by the id carried in the request.
        /// </summary>
        public async Task<AccountingGetMaterialByIdModel.Response> GetMaterialByIdAsync(AccountingGetMaterialByIdModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetMaterialByIdAsync(request);
            return response;
        }
        /// <summary>
        /// Pass-through for callers that already hold an order-limit request. The result is a list
        /// even though one Id is sent.
        /// </summary>
        public async Task<List<AccountingUpdateOrderLimitModel.Response>> UpdateOrderLimit(AccountingUpdateOrderLimitModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.UpdateOrderLimit(request);
            return response;
        }

        /// <summary>
        /// Only Id and EmergencyOrderPoint are copied, so those are the only order-limit values
        /// this overload can change.
        /// </summary>
        public async Task<List<AccountingUpdateOrderLimitModel.Response>> UpdateOrderLimit(UpdateCenterOrderLimit model)
        {
            var request = new AccountingUpdateOrderLimitModel.Request()
            {
                Id = model.Id,
                EmergencyOrderPoint = model.EmergencyOrderPoint
            };
            await SetAccessToken(request);
            var response = await _accountingApi.UpdateOrderLimit(request);
            return response;
        }
        /// <summary>
        /// Pass-through delete with no result read back.
        /// </summary>
        public async Task DeleteMaterialAsync(AccountingDeleteMaterialModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.DeleteMaterialAsync(request);
        }
        /// <summary>
        /// Pass-through for callers that already hold a unit-type request.
        /// </summary>
        public async Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitTypeAsync(AccountingAddMaterialUnitTypeModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.AddMaterialUnitTypeAsync(request);
            return response;
        }

        /// <summary>
        /// Copies Title, Description and IsEditable from the application request into the
        /// accounting request.
        /// </summary>
        public async Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitTypeAsync(CreateMaterialUnitTypeRequest model)
        {
            var request = new AccountingAddMaterialUnitTypeModel.Request()
            {
                Title = model.Title,
                Description = model.Description,
                IsEditable=model.IsEditable,
            };
            await SetAccessToken(request);
            var response = await _accountingApi.AddMaterialUnitTypeAsync(request);
            return response;
        }
        /// <summary>
        /// Like UpdateMaterialAsync, this depends on an AutoMapper map, here from
        /// UpdateMaterialUnitTypeRequest to the accounting request.
        /// </summary>
        public async Task UpdateMaterialUnitTypeAsync(UpdateMaterialUnitTypeRequest model)
        {

            var request = _mapper.Map< AccountingUpdateMaterialUnitTypeModel.Request>(model);
            await SetAccessToken(request);
            await _accountingApi.UpdateMaterialUnitTypeAsync(request);
        }
        /// <summary>
        /// Pass-through toggle with no result read back. The request alone decides which unit type
        /// is affected.
        /// </summary>
        public async Task ToggleMaterialUnitTypeAsync(AccountingToggleMaterialUnitTypeModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.ToggleMaterialUnitTypeAsync(request);
        }
        /// <summary>
        /// Sends a request with all default values, so the API applies no caller-chosen filters.
        /// </summary>
        public async Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync()
        {
            var request = new AccountingGetMaterialUnitTypesModel.Request();
            await SetAccessToken(request);
            var response = await _accountingApi.GetMaterialUnitTypesAsync(request);
            return response;
        }
        /// <summary>
        /// Overload for callers that want to set request fields themselves.
        /// </summary>
        public async Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync(AccountingGetMaterialUnitTypesModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetMaterialUnitTypesAsync(request);
            return response;
        }
    }
}
