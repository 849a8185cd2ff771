/*
 * Connects reception billing and warehouse bookkeeping to the external accounting API in
 * _accountingApi. Most methods build or accept a request model, await SetAccessToken on it, then
 * make one API call with that same object, so the token step must finish first. Tax invoices are
 * built from receptions read through _context and scoped to the center from _centerService.
 * Warehouse, inventory, transfer and rotation data are read and written through the API. The
 * transfer account-document pair chains an API lookup, a guard on AccountDocumentId, a document
 * create or delete, and a closing SaveChangesAsync on _context.
 */
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Responses.WareHouse;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateTaxInvoiceModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransactins;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System.Collections;

namespace VelraNo.Infrastructure.Services
{
    public partial class AlbenorAccountingService
    {
        /// <summary>
        /// Sends one batch holding one invoice per matching reception. The whole batch goes out in
        /// a single SendTaxInvoiceAsync call, so nothing is sent per reception.
        /// </summary>
        public async Task SendTaxInvoicesAsync(SendTaxInvoiceRequest model)
        {
            var ids = model.ReceptionIds;
            // The economy code is fetched once and passed to every invoice built in the loop
            // below, rather than once per reception.
            var economyCode = await GetEconomyCode();

            // The current center scopes the query through FilterCenter, so requested ids that
            // belong to another center are dropped rather than rejected.
            var centerService = _centerService.GetCenterId();

            // The Include chain loads payments and each done service down to its ServiceDetail in
            // the same query, so those navigations are populated on every reception handed to
            // CreateReceptionInvoice. Ids with no matching row are skipped silently, and duplicate
            // ids still yield each reception once. There is no OrderBy, so invoice order need not
            // follow the order of ReceptionIds.
            var receptions = await _context.Receptions
                .Include(x=>x.ReceptionPayments)
                .Include(x => x.DoneServices)
                .ThenInclude(x=>x.CenterServiceDetail)
                .ThenInclude(x=>x.ServiceDetail)
                .FilterCenter(centerService)
                .Where(x => ids.Contains(x.Id))
                .ToListAsync();

            List<InvoiceDto> items = new List<InvoiceDto>();

            foreach (var x in receptions)
            {
                var item = CreateReceptionInvoice(x, economyCode);
                items.Add(item);
            }

            // Even when no reception matched, a request with an empty item list is still built and
            // sent.
            var sendInvoiceRequest = new Request(items);
            // This await must complete before the API call that uses the same request object;
            // every method below that calls _accountingApi repeats this order.
            await SetAccessToken(sendInvoiceRequest);
            await _accountingApi.SendTaxInvoiceAsync(sendInvoiceRequest);
        }

        /// <summary>
        /// Builds a select list with one entry per AccountingAction member, using its numeric value
        /// as Id and its display name as Title. Cast&lt;int&gt; unboxes each boxed enum value,
        /// which works only while the enum's underlying type is int. Entries come back in the order
        /// Enum.GetValues gives them.
        /// </summary>
        public IEnumerable<SelectListItemDto> GetAccountingActions()
        {
            return ((IEnumerable)Enum.GetValues(typeof(AccountingAction)))
                .Cast<int>()
                .Select(p => new SelectListItemDto { Id = p, Title = ((AccountingAction)p).GetDisplayName() }).ToList();
        }

        /// <summary>
        /// Maps the DTO field by field into the API request. Title is asserted non-null with the !
        /// operator, so a null Title is not caught here and passes on as is.
        /// </summary>
        public async Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(CreateWareHouseDto model)
        {
            var request = new AccountingAddWareHouseModel.Request
            {
                Title = model.Title!,
                Comment = model.Comment,
                IsStock = model.IsStock,
                DepartmentId = model.DepartmentId
            };
            await SetAccessToken(request);
            return await _accountingApi.AddWareHouseAsync(request);
        }

        /// <summary>
        /// Overload for callers that already hold a built request; it only adds the token and
        /// forwards the call.
        /// </summary>
        public async Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(
            AccountingAddWareHouseModel.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.AddWareHouseAsync(request);
        }

        public async Task UpdateWareHouseAsync(EditWareHouseDto model)
        {
            // The null guard comes first because the initializer below dereferences model for
            // every field.
            Ensure.ArgumentNotNull(model, nameof(model));
            var request = new AccountingUpdateWareHouseModel.Request
            {
                Id = model.Id,
                Title = model.Title,
                Comment = model.Comment,
                DepartmentId = model.DepartmentId
            };
            await SetAccessToken(request);
            await _accountingApi.UpdateWareHouseAsync(request);
        }

        /// <summary>
        /// The nullable response type means callers must handle a warehouse the API does not
        /// return.
        /// </summary>
        public async Task<AccountingGetWareHouseByIdModel.Response?> GetWareHouseByIdAsync(int id)
        {
            var request = new AccountingGetWareHouseByIdModel.Request
            {
                Id = id
            };
            await SetAccessToken(request);
            return await _accountingApi.GetWareHousesByIdAsync(request);
        }

        /// <summary>
        /// Title, comment and stock filters go into the request body, while PageNumber and PageSize
        /// are passed to the API call separately and shape the returned PagedList.
        /// </summary>
        public async Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(
            GetWareHouseParams model)
        {
            var request = new AccountingGetWareHousesModel.Request
            {
                Title = model.Title,
                Comment = model.Comment,
                IsStock = model.IsStock
            };
            await SetAccessToken(request);
            return await _accountingApi.GetWareHousesAsync(request, model.PageNumber, model.PageSize);
        }

        /// <summary>
        /// The three inventory queries share one shape. Each guards the request against null, sets
        /// the token, and returns the single decimal the API reports for a warehouse, a department
        /// or the whole center.
        /// </summary>
        public async Task<decimal> GetWareHouseInventoryByWareHouse(
            AccountingGetWareHouseInventoryByWareHouseModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            return await _accountingApi.GetWareHouseInventoryByWareHouse(request);
        }

        public async Task<decimal> GetWareHouseInventoryInquiryByDepartment(
            AccountingGetWareHouseInventoryByDepartmentModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            return await _accountingApi.InventoryInquiryByDepartment(request);
        }

        public async Task<decimal> GetWareHouseInventoryInquiryByCenter(
            AccountingGetWareHouseInventoryByCenterModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            return await _accountingApi.InventoryInquiryByCenter(request);
        }

        public async Task DeleteWareHouseAsync(int id)
        {
            var request = new AccountingDeleteWareHouseModel.Request
            {
                Id = id
            };
            await SetAccessToken(request);
            await _accountingApi.DeleteWareHouseAsync(request);
        }

        /// <summary>
        /// Lists materials whose stock has fallen to or below their order limit for the given
        /// office and clinic.
        /// </summary>
        public async Task<IEnumerable<MaterialsReachedOrderLimitResponse>>
            MaterialsReachedOrderLimitAsync(BaseCenterDto baseCenterDto)
        {
            var requestForGetWareHouseMaterails = new AccountingGetMaterialsModel.Request
            {
                OfficeId = baseCenterDto.OfficeId,
                ClinicId = baseCenterDto.ClinicId,
            };

            // Materials come from GetWarehouseMaterialsAsync, which is asked for the same office
            // and clinic.
            var wareHouseMaterils = await GetWarehouseMaterialsAsync(requestForGetWareHouseMaterails);

            // Office and clinic are checked again on each returned row, so rows for another center
            // are dropped even if the source returns them. Only materials with a set OrderLimit
            // are kept, and the test is inclusive: InventoryCount 5 with OrderLimit 5 is listed,
            // while 6 with 5 is not. GetValueOrDefault never falls back to its default here,
            // because null limits were already removed.
            var result = wareHouseMaterils
                .Where(x => x.ClinicId == baseCenterDto.ClinicId
                    && x.OfficeId == baseCenterDto.OfficeId)
                .Where(x => x.OrderLimit != null
                    && x.InventoryCount <= x.OrderLimit)
                .Select(x => new MaterialsReachedOrderLimitResponse
                {
                    MaterialId = x.Id,
                    MaterilName = x.MaterialName,
                    WareHouseId = x.WarehouseId,
                    WareHouseName = x.WareHouseName,
                    DepartmentId = x.DepartmentId,
                    DepartmentName = x.DepartmentName,
                    InventoryCount = x.InventoryCount,
                    OrderLimit = x.OrderLimit.GetValueOrDefault(),
                })
                .ToList();

            return result;
        }

        /// <summary>
        /// Builds the transfer request from the DTO. Both user ids are turned into text with
        /// ToString to fit the request's string fields. Each material is appended in the DTO's
        /// order with its MaterialId and Count.
        /// </summary>
        public async Task<AccountingAddWareHouseTransferModel.Response> AddWareHouseTransferAsync(
            AddWarehouseTransferDto model)
        {
            var request = new AccountingUpdateWareHouseTransferModel.Request
            {
                SourceWareHouseId = model.SourceWareHouseId,
                DestinationWareHouseId = model.DestinationWareHouseId,
                TransfereeUserId = model.TransfereeUserId.ToString(),
                DeliveryUserId = model.DeliveryUserId.ToString(),
                TransferDate = model.TransferDate
            };
            foreach (var item in model.Materials)
                request.Materials.Add(new AccountingUpdateWareHouseTransferModel.WarehouseTransferMaterialDto
                {
                    MaterialId = item.MaterialId,
                    Count = item.Count
                });
            await SetAccessToken(request);
            return await _accountingApi.AddWareHouseTransferAsync(request);
        }

        /// <summary>
        /// Same mapping as the add path plus the transfer Id, which selects the record to change.
        /// No API result is returned to the caller.
        /// </summary>
        public async Task UpdateWareHouseTransferAsync(UpdateWarehouseTransferDto model)
        {
            var request = new AccountingUpdateWareHouseTransferModel.Request
            {
                Id = model.Id,
                SourceWareHouseId = model.SourceWareHouseId,
                DestinationWareHouseId = model.DestinationWareHouseId,
                TransfereeUserId = model.TransfereeUserId.ToString(),
                DeliveryUserId = model.DeliveryUserId.ToString(),
                TransferDate = model.TransferDate
            };
            foreach (var item in model.Materials)
                request.Materials.Add(new AccountingUpdateWareHouseTransferModel.WarehouseTransferMaterialDto
                {
                    MaterialId = item.MaterialId,
                    Count = item.Count
                });
            await SetAccessToken(request);
            await _accountingApi.UpdateWareHouseTransferAsync(request);
        }

        public async Task<AccountingGetWareHouseTransferByIdModel.Response?> GetWareHouseTransferByIdAsync(
            AccountingGetWareHouseTransferByIdModel.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.GetWareHouseTransfersByIdAsync(request);
        }

        /// <summary>
        /// Convenience overload that wraps the id in a request. It is the lookup used by both
        /// account-document methods below.
        /// </summary>
        public async Task<AccountingGetWareHouseTransferByIdModel.Response?> GetWareHouseTransferByIdAsync(int id)
        {
            var request = new AccountingGetWareHouseTransferByIdModel.Request
            {
                Id = id
            };

            await SetAccessToken(request);

            return await _accountingApi.GetWareHouseTransfersByIdAsync(request);
        }

        public async Task<List<AccountingGetWareHouseTransfersModel.Response>> GetWareHouseTransfersAsync(
            GetWareHouseTransferParams model)
        {
            var request = new AccountingGetWareHouseTransfersModel.Request
            {
                SourceWareHouseId = model.SourceWareHouseId,
                DepartmentId = model.DepartmentId,
                FromDate = model.FromDate,
                ToDate = model.ToDate
            };
            await SetAccessToken(request);
            return await _accountingApi.GetWareHouseTransfersAsync(request);
        }

        /// <summary>
        /// The whole filtered transfer list is fetched first and then handed to the document
        /// service as an IQueryable over the in-memory list. No paging is applied, so every
        /// transfer matching the filters lands in the returned stream.
        /// </summary>
        public async Task<MemoryStream> ExportWareHouseTransferToExcelAsync(GetWareHouseTransferParams request)
        {
            var data = await GetWareHouseTransfersAsync(request);

            return await _documentService.ExportReportToExcelAsync<AccountingGetWareHouseTransfersModel.Response,
                GetWarehouseTransferExportResponse>(data.AsQueryable(), new ExportToExcelBaseModel
            {
                SheetName = "WarehouseTransfer",
                Title = "  حواله بین انبار  "
            }, 500);
        }

        public async Task DeleteWareHouseTransferAsync(AccountingDeleteWareHouseTransferModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.DeleteWareHouseTransferAsync(request);
        }

        /// <summary>
        /// Creates the accounting document for one transfer and records its id on the transfer. The
        /// steps run in a fixed order: lookup, guards, document creation, then the
        /// AccountDocumentId assignment and SaveChangesAsync. A failed creation throws before the
        /// id is touched.
        /// </summary>
        public async Task CreateWareHouseTransferAccountDocumentAsync(int wareHouseTransferId)
        {
            var centerDto = _centerService.GetCenterId();

            var wareHouseTransferInfo = await GetWareHouseTransferByIdAsync(wareHouseTransferId);

            // The null check must precede the AccountDocumentId check, which would otherwise
            // dereference a missing transfer.
            if (wareHouseTransferInfo is null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            // A transfer that already carries a document id is rejected, so this method never
            // attaches a second document to the same transfer.
            // DeleteWareHouseTransferAccountDocumentAsync below is the path that clears the id.
            if (wareHouseTransferInfo.AccountDocumentId is not null)
                throw new BadRequestException(
                    "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");

            //ثبت سند در سامانه حسابداری
            var accountDocumentId = await AddWareHouseTransferAccountDocumentAsync(new AddWarehouseTransferDto
                {
                    DeliveryUserId = wareHouseTransferInfo.DeliveryUserId,
                    DestinationWareHouseId = wareHouseTransferInfo.DestinationWareHouseId,
                    SourceWareHouseId = wareHouseTransferInfo.SourceWareHouseId,
                    TransfereeUserId = wareHouseTransferInfo.TransfereeUserId,
                    Materials = wareHouseTransferInfo.WareHouseTransactions.Select(x => new
                        WarehouseTransferMaterialDto
                        {
                            MaterialId = x.MaterialId,
                            Count = x.Count
                        }).ToList()
                },
                wareHouseTransferId);

            //ثبت ایدی سند
            wareHouseTransferInfo.AccountDocumentId = accountDocumentId;
            // This is the last step and is reached only if document creation returned an id.
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Reverses the create path. It requires a recorded document id, deletes that document
        /// through DeleteAccountDocumentAsync, then clears the id and saves.
        /// </summary>
        public async Task DeleteWareHouseTransferAccountDocumentAsync(int wareHouseTransferId)
        {
            var centerDto = _centerService.GetCenterId();

            var wareHouseTransferInfo = await GetWareHouseTransferByIdAsync(wareHouseTransferId);

            if (wareHouseTransferInfo is null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            // This guard ensures the .Value read below never meets a null id.
            if (wareHouseTransferInfo.AccountDocumentId is null)
                throw new BadRequestException("برای این مورد سندی ثبت نشده است");

            //حذف سند در سامانه حسابداری
            await DeleteAccountDocumentAsync(new AccountingDeleteAccountDocumentModel.Request
            {
                AccountDocumentId = wareHouseTransferInfo.AccountDocumentId.Value
            });
            // The id is cleared only after the remote deletion returns, so if deletion throws, the
            // transfer still points at its document.
            wareHouseTransferInfo.AccountDocumentId = null;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Office and clinic come from the current center rather than the DTO, so this method files
        /// a rotation under the caller's center. Each counted material is copied with its counted
        /// number and unit price.
        /// </summary>
        public async Task<AccountingAddWareHouseRotationModel.Response> AddWareHouseRotationAsync(
            CreateWareHouseRotationDto model)
        {
            var centerDto = _centerService.GetCenterId();
            var request = new AccountingAddWareHouseRotationModel.Request
            {
                WarehouseId = model.WarehouseId,
                UserId = model.UserId,
                Date = model.Date,
                Description = model.Description,
                OfficeId = centerDto.OfficeId,
                ClinicId = centerDto.ClinicId
            };
            foreach (var item in model.Materials)
                request.Materials.Add(new AccountingAddWareHouseRotationModel.CreateWareHouseRotationMaterialDto
                {
                    MaterialId = item.MaterialId,
                    CountedNumber = item.CountedNumber,
                    UnitPrice = item.UnitPrice
                });
            await SetAccessToken(request);
            return await _accountingApi.AddWareHouseRotationAsync(request);
        }

        /// <summary>
        /// Pass-through overload for a ready request: it sets the token, then makes the update
        /// call.
        /// </summary>
        public async Task UpdateWareHouseRotationAsync(AccountingUpdateWareHouseRotationModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.UpdateWareHouseRotationAsync(request);
        }

        /// <summary>
        /// Builds the update request the same way as the add path, again taking office and clinic
        /// from the current center. The material items reuse the add model's
        /// CreateWareHouseRotationMaterialDto type.
        /// </summary>
        public async Task UpdateWareHouseRotationAsync(UpdateWareHouseRotationDto model)
        {
            var centerDto = _centerService.GetCenterId();
            var request = new AccountingUpdateWareHouseRotationModel.Request
            {
                WarehouseId = model.WarehouseId,
                UserId = model.UserId,
                Date = model.Date,
                Description = model.Description,
                OfficeId = centerDto.OfficeId,
                ClinicId = centerDto.ClinicId
            };
            foreach (var item in model.Materials)
                request.Materials.Add(new AccountingAddWareHouseRotationModel.CreateWareHouseRotationMaterialDto
                {
                    MaterialId = item.MaterialId,
                    CountedNumber = item.CountedNumber,
                    UnitPrice = item.UnitPrice
                });
            await SetAccessToken(request);
            await _accountingApi.UpdateWareHouseRotationAsync(request);
        }
    }
}
