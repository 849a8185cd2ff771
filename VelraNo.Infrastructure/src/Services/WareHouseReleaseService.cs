using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Application.Extensions;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDeleteAccountDocumentModel;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Releases from a warehouse: materials taken out of stock (to a receiver, or to cover a shortage
/// found by a warehouse count), with their stock movements and accounting documents.
/// </summary>
public class WareHouseReleaseService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterService centerService,
    IWarehouseService warehouseService,
    IDocumentService documentService,
    IWareHouseAccountDocumentService wareHouseAccService,
    IAlbenorAccountingService albenorAccountingService) : IWareHouseReleaseService, IScopedDependency
{
    /// <summary>
    /// Saves the release, takes each material out of the warehouse and, when the center posts
    /// release documents automatically and the caller does not skip it, posts its accounting
    /// document. Inside a caller's transaction no new one is opened.
    /// </summary>
    public async Task<WareHouseRelease> CreateAsync(AddWareHouseReleaseDto request, bool useTransaction = true,
        bool skipAccountDocument = false)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = centerService.GetCenterId();
        await ValidateWareHouseAsync(request.WareHouseId, centerInfo);

        await using var transaction = await BeginTransactionAsync(useTransaction);

        var release = new WareHouseRelease
        {
            ReleaserId = request.ReleaserId,
            ReceiverId = request.ReceiverId,
            AccountingObjectReceiverId = request.AccountingObjectReceiverId,
            WareHouseId = request.WareHouseId,
            WarehouseRotationId = request.WarehouseRotationId,
            CreateDate = request.CreateDate == default ? DateTime.Now : request.CreateDate
        };
        release.SetCenter(centerInfo);
        context.WareHouseReleases.Add(release);
        await context.SaveChangesAsync();

        await ReleaseMaterialsAsync(request, release, skipAccountDocument);

        if (transaction != null)
            await transaction.CommitAsync();
        return release;
    }

    /// <summary>
    /// Puts the release's earlier movements back, then takes the new materials out again. A
    /// release with an accounting document is refused until the document is deleted.
    /// </summary>
    public async Task UpdateAsync(UpdateWareHouseReleaseDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = centerService.GetCenterId();
        await ValidateWareHouseAsync(request.WareHouseId, centerInfo);

        var release = await context.WareHouseReleases.Include(x => x.Items)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (release == null)
            throw new BadRequestException("اطلاعات خروج از انبار یافت نشد");
        if (release.AccountDocumentId != null)
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید");

        await using var transaction = await BeginTransactionAsync(true);

        await RollBackItemsAsync(release);

        release.ReleaserId = request.ReleaserId;
        release.ReceiverId = request.ReceiverId;
        release.AccountingObjectReceiverId = request.AccountingObjectReceiverId;
        release.WareHouseId = request.WareHouseId;
        await context.SaveChangesAsync();

        await ReleaseMaterialsAsync(new AddWareHouseReleaseDto
        {
            ReleaserId = request.ReleaserId,
            ReceiverId = request.ReceiverId,
            AccountingObjectReceiverId = request.AccountingObjectReceiverId,
            WareHouseId = request.WareHouseId,
            WarehouseRotationId = release.WarehouseRotationId,
            CreateDate = release.CreateDate,
            Materials = request.Materials
        }, release, false);

        if (transaction != null)
            await transaction.CommitAsync();
    }

    /// <summary>
    /// Puts the released materials back into stock and removes the release. Its accounting
    /// document, if any, is deleted after the release is gone.
    /// </summary>
    public async Task DeleteAsync(int id, bool useTransaction = true)
    {
        var centerInfo = centerService.GetCenterId();
        var release = await context.WareHouseReleases.Include(x => x.Items)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (release == null)
            throw new BadRequestException("اطلاعات خروج از انبار یافت نشد");

        await using var transaction = await BeginTransactionAsync(useTransaction);

        await RollBackItemsAsync(release);
        context.WareHouseReleases.Remove(release);
        await context.SaveChangesAsync();

        if (transaction != null)
            await transaction.CommitAsync();

        if (release.AccountDocumentId != null)
            await albenorAccountingService.DeleteAccountDocumentAsync(new Request
            {
                AccountDocumentId = release.AccountDocumentId.Value
            });
    }

    public async Task<PagedList<GetWareHouseReleaseResponse>> GetAsync(GetWareHouseReleaseParams request)
    {
        // PageNum comes as text; a missing or unreadable page is the first one.
        var pageNumber = int.TryParse(request.PageNum, out var page) && page > 0 ? page : 1;
        return await GetQuery(request).ToPagedList<WareHouseRelease, GetWareHouseReleaseResponse>(
            mapper.ConfigurationProvider, pageNumber, request.PageSize);
    }

    public async Task<MemoryStream> ExportToExcelAsync(GetWareHouseReleaseParams request)
    {
        return await documentService.ExportReportToExcelAsync<WareHouseRelease, GetWareHouseReleaseResponse>(
            GetQuery(request),
            new ExportToExcelBaseModel
            {
                SheetName = "WareHouseRelease",
                Title = "لیست خروج از انبار"
            });
    }

    /// <summary>
    /// The release's lines are its stock movements. An unknown id gives an empty list.
    /// </summary>
    public async Task<IEnumerable<GetWareHouseReleaseItemResponse>> GetReleaseDetailsAsync(int wareHouseReleaseId)
    {
        var items = await context.WarehouseTransactions.AsNoTracking()
            .Include(x => x.Material)
            .Where(x => x.WareHouseReleaseId == wareHouseReleaseId)
            .ToListAsync();

        return mapper.Map<IEnumerable<GetWareHouseReleaseItemResponse>>(items);
    }

    public async Task<int> CreateAccountDocumentAsync(int wareHouseReleaseId)
    {
        var (release, dto) = await GetForAccountDocumentAsync(wareHouseReleaseId);
        release.AccountDocumentId = await wareHouseAccService.AddWareHouseReleaseAccountDocumentAsync(dto, release.Id);
        await context.SaveChangesAsync();
        return release.AccountDocumentId.Value;
    }

    /// <summary>
    /// Posts the document of a release made for a warehouse count's shortage.
    /// </summary>
    public async Task<int> CreateAccountDocumentForWarehouseRotationAsync(int wareHouseReleaseId)
    {
        var (release, dto) = await GetForAccountDocumentAsync(wareHouseReleaseId);
        release.AccountDocumentId =
            await wareHouseAccService.AddWareHouseReleaseAccountDocumentForWarehouseRotationAsync(dto, release.Id);
        await context.SaveChangesAsync();
        return release.AccountDocumentId.Value;
    }

    /// <summary>
    /// The external document is deleted first; the link is cleared only if that call succeeds.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int wareHouseReleaseId)
    {
        var centerInfo = centerService.GetCenterId();
        var release = await context.WareHouseReleases.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == wareHouseReleaseId);
        if (release == null)
            throw new BadRequestException("اطلاعات خروج از انبار یافت نشد");
        if (release.AccountDocumentId == null)
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");

        await albenorAccountingService.DeleteAccountDocumentAsync(new Request
        {
            AccountDocumentId = release.AccountDocumentId.Value
        });
        release.AccountDocumentId = null;
        await context.SaveChangesAsync();
    }

    private IQueryable<WareHouseRelease> GetQuery(GetWareHouseReleaseParams request)
    {
        var centerInfo = centerService.GetCenterId();
        var query = context.WareHouseReleases.AsNoTracking()
            .Include(x => x.Warehouse).Include(x => x.Releaser).Include(x => x.Receiver)
            .FilterCenter(centerInfo);

        // A zero warehouse id or an unset date leaves that filter off; both date bounds are whole
        // days.
        if (request.WareHouseId > 0)
            query = query.Where(x => x.WareHouseId == request.WareHouseId);
        if (request.StartDate != default)
            query = query.Where(x => x.CreateDate.Date >= request.StartDate.Date);
        if (request.EndDate != default)
            query = query.Where(x => x.CreateDate.Date <= request.EndDate.Date);

        return query.OrderByDescending(x => x.CreateDate);
    }

    /// <summary>
    /// Takes each line out of the warehouse, stores the release's cost and posts its document
    /// when the center posts release documents automatically.
    /// </summary>
    private async Task ReleaseMaterialsAsync(AddWareHouseReleaseDto request, WareHouseRelease release,
        bool skipAccountDocument)
    {
        foreach (var item in request.Materials)
        {
            await warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
            {
                MaterialId = item.MaterialId,
                WareHouseId = request.WareHouseId,
                SubUnitCount = item.Count,
                UnitPrice = item.UnitPrice,
                WareHouseReleaseId = release.Id,
                CreateDate = release.CreateDate
            });
        }

        release.TotalAmount = await wareHouseAccService.CalcMaterialCostForWareHouseReleaseAsync(request.Materials);

        if (!skipAccountDocument && await wareHouseAccService.AutoAddWareHouseReleaseAccountDocumentAsync())
            release.AccountDocumentId =
                await wareHouseAccService.AddWareHouseReleaseAccountDocumentAsync(request, release.Id);

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Undoes the release's stock movements, once per material.
    /// </summary>
    private async Task RollBackItemsAsync(WareHouseRelease release)
    {
        foreach (var materialId in release.Items.Select(x => x.MaterialId).Distinct().ToList())
        {
            await warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                MaterialId = materialId,
                WareHouseReleaseId = release.Id
            });
        }
    }

    private async Task<(WareHouseRelease, AddWareHouseReleaseDto)> GetForAccountDocumentAsync(int wareHouseReleaseId)
    {
        var centerInfo = centerService.GetCenterId();
        var release = await context.WareHouseReleases.Include(x => x.Items)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == wareHouseReleaseId);
        if (release == null)
            throw new BadRequestException("اطلاعات خروج از انبار یافت نشد");
        if (release.AccountDocumentId != null)
            throw new BadRequestException(
                "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");

        return (release, new AddWareHouseReleaseDto
        {
            ReleaserId = release.ReleaserId,
            ReceiverId = release.ReceiverId,
            AccountingObjectReceiverId = release.AccountingObjectReceiverId,
            WareHouseId = release.WareHouseId,
            WarehouseRotationId = release.WarehouseRotationId,
            CreateDate = release.CreateDate,
            Materials = release.Items.Select(x => new WareHouseReleaseItemDto
            {
                MaterialId = x.MaterialId,
                Count = x.Count,
                UnitPrice = x.UnitPrice
            }).ToList()
        });
    }

    private async Task ValidateWareHouseAsync(int wareHouseId, BaseCenterDto centerInfo)
    {
        if (!await context.Warehouse.AnyAsync(x => x.Id == wareHouseId &&
                                                   x.Department.ClinicId == centerInfo.ClinicId &&
                                                   x.Department.OfficeId == centerInfo.OfficeId))
            throw new BadRequestException("کد انبار وارد شده صحیح نمی باشد");
    }

    /// <summary>
    /// Opens a transaction only when asked to and when none is open on the context already.
    /// </summary>
    private async Task<IDbContextTransaction?> BeginTransactionAsync(bool useTransaction)
    {
        if (!useTransaction || context.Database.CurrentTransaction != null)
            return null;
        return await context.Database.BeginTransactionAsync();
    }
}
