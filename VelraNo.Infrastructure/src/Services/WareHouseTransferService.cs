/*
 * Records transfers of materials between two warehouses and keeps stock counts and an optional
 * accounting document in step with each transfer. Create and update check the request first, save
 * the transfer row, then take each material's count out of the source warehouse and add it to the
 * destination under the transfer's Id. Update and delete first undo the stock rows stored for the
 * transfer, so a transfer never leaves its old movements in place. Reads, updates and
 * accounting-document calls only find transfers whose source warehouse's department matches the
 * current center's clinic and office. The list, paging and Excel export all share one filtered
 * query.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Responses;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDeleteAccountDocumentModel;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Exceptions;


namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Scoped service. Every method works through the one injected context, so the changes made in one
/// call are saved together by its SaveChangesAsync calls.
/// </summary>
public class WareHouseTransferService : IWareHouseTransferService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IWarehouseService _warehouseService;
    private readonly IDocumentService _documentService;
    private readonly IWareHouseAccountDocumentService _wareHouseAccservice;
    private readonly IAlbenorAccountingService _albenorAccountingService;
    /// <summary>
    /// Supplies the ClinicId and OfficeId used to limit lookups by Id to the current center.
    /// </summary>
    private readonly ICenterService _centerService;

    public WareHouseTransferService(ApplicationDbContext context, IMapper mapper, IWarehouseService warehouseService,
        IDocumentService documentService, IWareHouseAccountDocumentService wareHouseAccservice,
        IAlbenorAccountingService albenorAccountingService, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _warehouseService = warehouseService;
        _documentService = documentService;
        _wareHouseAccservice = wareHouseAccservice;
        _albenorAccountingService = albenorAccountingService;
        _centerService = centerService;
    }


    /// <summary>
    /// Returns the saved entity, with AccountDocumentId set only when automatic accounting
    /// documents are enabled.
    /// </summary>
    public async Task<WarehouseTransfer> AddAsync(AddWarehouseTransferDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Runs before the transaction opens, so an invalid request throws without starting one.
        await ValidateRequest(request);
        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            // A missing date becomes the current local time. It is written onto the request before
            // mapping, so the mapped entity carries it.
            request.TransferDate = request.TransferDate ?? DateTime.Now;
            var data = _mapper.Map<WarehouseTransfer>(request);
            await _context.WarehouseTransfers.AddAsync(data);
            // This first save gives the new transfer its Id, which the stock rows and the
            // accounting document below need.
            await _context.SaveChangesAsync();
            // Each material makes one decrease at the source and one increase at the destination,
            // both tagged with this transfer's Id. For example, Count 5 of material 7 takes 5 from
            // the source and adds 5 to the destination.
            foreach (var rec in request.Materials)
            {
                await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
                {
                    MaterialId = rec.MaterialId,
                    WareHouseId = request.SourceWareHouseId,
                    SubUnitCount = rec.Count,
                    WareHouseTransferId = data.Id,
                });
                await _warehouseService.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
                {
                    MaterialId = rec.MaterialId,
                    WareHouseId = request.DestinationWareHouseId,
                    SubUnitCount = rec.Count,
                    WareHouseTransferId = data.Id,
                });
            }

            if (await _wareHouseAccservice.AutoAddWareTransferAccountDocumentAsync())
            {
                var accDocId = await _wareHouseAccservice.AddWareHouseTransferAccountDocumentAsync(request, data.Id);
                data.AccountDocumentId = accDocId;
            }

            // A second save stores the AccountDocumentId set after the first save.
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();

            return data;
        }
        finally
        {
            // Disposing a transaction that was never committed rolls it back. If any step above
            // throws, the first save is undone as well.
            if (transaction != null)
                await transaction.DisposeAsync();
        }
    }

    /// <summary>
    /// Unlike AddAsync, opens no explicit transaction. All changes are saved once, at the end.
    /// </summary>
    public async Task UpdateAsync(UpdateWarehouseTransferDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Accepted by ValidateRequest and by the accounting call, so the update DTO must derive
        // from AddWarehouseTransferDto.
        await ValidateRequest(request);

        var centerInfo = _centerService.GetCenterId();

        var data = await _context.WarehouseTransfers.Include(x => x.WareHouseTransactions)
            .Where(x => x.SourceWarehouse.Department.ClinicId == centerInfo.ClinicId &&
                        x.SourceWarehouse.Department.OfficeId == centerInfo.OfficeId)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data is null) throw new BadRequestException("اطلاعات انتقال بین انبار یافت نشد");
        // A transfer with an accounting document can't be edited. The document must be deleted
        // first, through DeleteAccountDocumentAsync.
        if (data.AccountDocumentId != null)
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید");

        _mapper.Map(request, data);

        // The date is written only when one is sent.
        if (request.TransferDate != null)
            data.TransferDate = request.TransferDate.Value;

        // Undoes the stored movements before the new ones are applied, so counts aren't applied
        // twice. The call is made once per stored transaction row, not once per material.
        foreach (var wareHouse in data.WareHouseTransactions)
        {
            await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                MaterialId = wareHouse.MaterialId,
                WareHouseTransferId = data.Id,
            });
        }

        foreach (var rec in request.Materials)
        {
            await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
            {
                MaterialId = rec.MaterialId,
                WareHouseId = request.SourceWareHouseId,
                SubUnitCount = rec.Count,
                WareHouseTransferId = data.Id,
            });
            await _warehouseService.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
            {
                MaterialId = rec.MaterialId,
                WareHouseId = request.DestinationWareHouseId,
                SubUnitCount = rec.Count,
                WareHouseTransferId = data.Id,
            });
        }

        // The document is built from the new request values, because the check above ensured no
        // earlier document remains.
        if (await _wareHouseAccservice.AutoAddWareTransferAccountDocumentAsync())
        {
            var accDoc = await _wareHouseAccservice.AddWareHouseTransferAccountDocumentAsync(request, data.Id);
            data.AccountDocumentId = accDoc;
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Builds a query without running it, so callers can page, export or add to it. A transfer
    /// matches when either of its warehouses belongs to the requested department. Each optional
    /// filter is added only when set.
    /// </summary>
    public IQueryable<WarehouseTransfer> GetQuery(GetWareHouseTransferParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var query = _context.WarehouseTransfers
            .Include(x => x.DestinationWareHouse)
            .Include(x => x.SourceWarehouse)
            .Include(x => x.DeliveryUser)
            .Include(x => x.TransfereeUser)
            .Where(x => x.DestinationWareHouse.DepartmentId == request.DepartmentId ||
                        x.SourceWarehouse.DepartmentId == request.DepartmentId);
        // From and UpTo both include their bounds and test CreateDate, not TransferDate.
        if (request.From != null)
            query = query.Where(x => x.CreateDate >= request.From);
        if (request.UpTo != null)
            query = query.Where(x => x.CreateDate <= request.UpTo);
        if (request.DestinationWareHouseId != null)
            query = query.Where(x => x.DestinationWareHouseId == request.DestinationWareHouseId);
        if (request.SourceWareHouseId != null)
            query = query.Where(x => x.SourceWareHouseId == request.SourceWareHouseId);
        if (request.TransfereeUserId != null)
            query = query.Where(x => x.TransfereeUserId == request.TransfereeUserId);
        if (request.DeliveryUserId != null)
            query = query.Where(x => x.DeliveryUserId == request.DeliveryUserId);
        // Sorting is applied only when both values are given and the pair matches a case below.
        // Any other pair leaves the query in database order.
        if (request.OrderBy != null && request.OrderType != null)
        {
            switch ((request.OrderBy, request.OrderType))
            {
                case (Order_By.AccountDocument, Order_Type.Ascending):
                    query = query.OrderBy(_ => _.AccountDocumentId);
                    break;
                case (Order_By.AccountDocument, Order_Type.Descending):
                    query = query.OrderByDescending(_ => _.AccountDocumentId);
                    break;
                case (Order_By.CreateDate, Order_Type.Ascending):
                    query = query.OrderBy(_ => _.CreateDate);
                    break;
                case (Order_By.CreateDate, Order_Type.Descending):
                    query = query.OrderByDescending(_ => _.CreateDate);
                    break;
            }
        }

        return query;
    }

    public async Task<PagedList<GetWarehouseTransferResponse>> GetAsync(GetWareHouseTransferParams request)
    {
        // Read-only listing, so tracking is turned off before the query is paged and mapped.
        var result = await GetQuery(request).AsNoTracking()
            .ToPagedList<WarehouseTransfer, GetWarehouseTransferResponse>(_mapper, request.PageNumber,
                request.PageSize);
        return result;
    }

    /// <summary>
    /// Exports the whole filtered query, not one page.
    /// </summary>
    public async Task<MemoryStream> ExportToExcelAsync(GetWareHouseTransferParams request)
    {
        var data = GetQuery(request);

        var exportResult =
            await _documentService.ExportReportToExcelAsync<WarehouseTransfer, GetWarehouseTransferExportResponse>(
                data, new()
                {
                    SheetName = "WarehouseTransfer",
                    Title = "  حواله بین انبار  "
                }, 500);

        return exportResult;
    }

    /// <summary>
    /// Loads the transfer with its warehouses, users and each transaction's material, within the
    /// current center.
    /// </summary>
    public async Task<GetWarehouseTransferByIdResponse> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var entities = await _context.WarehouseTransfers
            .Include(x => x.DestinationWareHouse)
            .Include(x => x.SourceWarehouse)
            .Include(x => x.DeliveryUser)
            .Include(x => x.TransfereeUser)
            .Include(x => x.WareHouseTransactions)
            .ThenInclude(x => x.Material)
            .Where(x => x.SourceWarehouse.Department.ClinicId == centerInfo.ClinicId &&
                        x.SourceWarehouse.Department.OfficeId == centerInfo.OfficeId)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entities is null) throw new BadRequestException("اطلاعات انتقال بین انبار یافت نشد");

        // Keeps one row per MaterialId and Count pair. An outgoing and an incoming row of 5 units
        // of material 7 show as a single line. Two separate rows with the same material and count
        // also merge into one.
        entities.WareHouseTransactions = entities.WareHouseTransactions.DistinctBy(t => new
                { t.MaterialId, t.Count })
            .ToList();

        return _mapper.Map<GetWarehouseTransferByIdResponse>(entities);
    }

    /// <summary>
    /// Reverses every stock movement of the transfer, then removes the transfer row. The single
    /// save at the end stores both.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var entity = await _context.WarehouseTransfers.Include(x => x.WareHouseTransactions).Where(x =>
                x.SourceWarehouse.Department.ClinicId == centerInfo.ClinicId &&
                x.SourceWarehouse.Department.OfficeId == centerInfo.OfficeId)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null) throw new BadRequestException("اطلاعات انتقال بین انبار یافت نشد");
        foreach (var wareHouse in entity.WareHouseTransactions)
        {
            await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                MaterialId = wareHouse.MaterialId,
                WareHouseTransferId = entity.Id,
            });
        }

        _context.WarehouseTransfers.Remove(entity);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Lists each WarehouseTransferType value with its integer as Id and its display name as Title.
    /// Cast&lt;int&gt; needs the enum's underlying type to be int.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetTransferTypes()
    {
        return Enum.GetValues(typeof(WarehouseTransferType)).Cast<int>().Select((p) => new SelectListResponseDto
        {
            Id = p,
            Title = ((WarehouseTransferType)p).GetDisplayName()
        }).ToList();
    }

    /// <summary>
    /// Builds a document for an existing transfer that has none. A transfer that already has one is
    /// refused.
    /// </summary>
    public async Task CreateAccountDocumentAsync(int wareHouseTransferId)
    {
        var centerInfo = _centerService.GetCenterId();

        var data = await _context.WarehouseTransfers.Include(x => x.WareHouseTransactions)
            .Where(x => x.SourceWarehouse.Department.ClinicId == centerInfo.ClinicId &&
                        x.SourceWarehouse.Department.OfficeId == centerInfo.OfficeId)
            .FirstOrDefaultAsync(x => x.Id == wareHouseTransferId);

        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (data.AccountDocumentId is not null)
            throw new BadRequestException(
                "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");

        var accDoc = await _wareHouseAccservice.AddWareHouseTransferAccountDocumentAsync(
            new AddWarehouseTransferDto
            {
                DeliveryUserId = data.DeliveryUserId,
                DestinationWareHouseId = data.DestinationWareHouseId,
                SourceWareHouseId = data.SourceWareHouseId,
                TransfereeUserId = data.TransfereeUserId,
                Materials = data.WareHouseTransactions.Where(x => x.TransactionType == WareHouseTransactionType.Outgoing).Select(x => new WarehouseTransferMaterialDto
                {
                    MaterialId = x.MaterialId,
                    Count = x.Count
                }).ToList()
            }, data.Id);
        // The returned document Id is stored on the transfer and saved.
        data.AccountDocumentId = accDoc;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Removes the linked document from the external accounting service, then clears the link.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int wareHouseTransferId)
    {
        var centerInfo = _centerService.GetCenterId();


        var data = await _context.WarehouseTransfers.Where(x =>
                x.SourceWarehouse.Department.ClinicId == centerInfo.ClinicId &&
                x.SourceWarehouse.Department.OfficeId == centerInfo.OfficeId)
            .FirstOrDefaultAsync(x => x.Id == wareHouseTransferId);

        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (data.AccountDocumentId is null)
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");

        // The external delete runs first. If it throws, AccountDocumentId is kept and nothing is
        // saved.
        await _albenorAccountingService.DeleteAccountDocumentAsync(new Request
        {
            AccountDocumentId = data.AccountDocumentId.Value
        });

        data.AccountDocumentId = null;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Checks, in order, the source warehouse, the destination warehouse, the transferee user, that
    /// the two warehouses differ, and then each material. The first failure throws a
    /// BadRequestException.
    /// </summary>
    private async Task ValidateRequest(AddWarehouseTransferDto request)
    {
        // AllAsync is true only when no row has the given Id, so true means the Id doesn't exist.
        // An empty table also counts as not found.
        if (await _context.Warehouse.AllAsync((x) => x.Id != request.SourceWareHouseId))
            throw new BadRequestException("کد انبار مبدا صحیح نمی باشد");
        if (await _context.Warehouse.AllAsync((x) => x.Id != request.DestinationWareHouseId))
            throw new BadRequestException("کد انبار مقصد صحیح نمی باشد");
        if (await _context.Users.AllAsync((x) => x.Id != request.TransfereeUserId))
            throw new BadRequestException("کد کاربر صحیح نمی باشد");
        if (request.SourceWareHouseId == request.DestinationWareHouseId)
            throw new BadRequestException("کد انبار مبدا و مقد نمی تواند یکی باشد");
        // One database query per material. The error message names the first unknown MaterialId.
        foreach (var item in request.Materials)
        {
            if (await _context.Materials.AllAsync((x) => x.Id != item.MaterialId))
                throw new BadRequestException($"کد کالا {item.MaterialId} صحیح نمی باشد");
        }
    }
}
