/*
 * Manages warehouse rotations (stock counts) for the caller's center: it creates, updates, lists,
 * exports, reads and deletes them. Create and update run inside one database transaction. Each
 * material line first gets its current recorded inventory written into CountInApp, and then the
 * rotation is saved so it has an Id. After that, lines flagged with additions become purchase
 * factors and lines flagged with deductions become a single warehouse release, and each document
 * also gets an accounting document. Updates and deletes are refused while any purchase factor or
 * release still references the rotation.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.Extensions;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.Models;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Scoped service. Each public method reads the center from centerService itself and passes it to
/// the private helpers as a parameter.
/// </summary>
public class WareHouseRotationService(
    ApplicationDbContext context,
    ICenterService centerService,
    IMapper mapper,
    IDocumentService documentService,
    IWareHouseReleaseService wareHouseReleaseService,
    IPurchaseFactorService purchaseFactorService) : IWareHouseRotationService, IScopedDependency
{

    /// <summary>
    /// The steps are: validate, map, stamp counts, save, then create the addition and deduction
    /// documents. If any step throws, the transaction is disposed without CommitAsync, so the
    /// relational changes are rolled back.
    /// </summary>
    public async Task<WarehouseRotation> CreateAsync(CreateWareHouseRotationDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = centerService.GetCenterId();

        // ایجاد تراکنش برای تضمین یکپارچگی داده‌ها
        await using var transaction = await context.Database.BeginTransactionAsync();

        // اعتبارسنجی درخواست
        await ValidateAsync(request, centerInfo);

        // نگاشت درخواست به موجودیت پایگاه داده
        var warehouseRotation = mapper.Map<WarehouseRotation>(request);
        // Set after mapping, so the stored center is the caller's whatever the mapping produced.
        warehouseRotation.SetCenter(centerInfo);

        //دریافت موجودی  برای هر ماده
        foreach (var material in warehouseRotation.Materials)
        {
            // CountInApp records stock at this moment. ValidateAsync has already required a
            // warehouse-material row for each requested material, so this is a real inventory
            // figure rather than the zero default.
            material.CountInApp = await GetMaterialCurrentCount(request.WarehouseId, material.MaterialId, centerInfo);
        }
        // افزودن موجودیت به زمینه پایگاه داده
        context.WarehouseRotations.Add(warehouseRotation);

        // ذخیره تغییرات در پایگاه داده
        await context.SaveChangesAsync();

        // The rotation must be saved first because its Id is written into every follow-up
        // document. Additions are processed before deductions.
        await ProcessAdditionAsync(warehouseRotation, warehouseRotation.Id);
        await ProcessDeductionAsync(warehouseRotation, warehouseRotation.Id);
        // تأیید تراکنش
        await transaction.CommitAsync();
        // Returns the tracked entity, including the Id assigned on save.
        return warehouseRotation;
    }
    /// <summary>
    /// ValidateDeleteOrUpdateAsync rejects the update while earlier purchase factors or releases
    /// still point at this rotation. The processing steps at the end therefore create those
    /// documents afresh from the updated lines.
    /// </summary>
    public async Task<WarehouseRotation> UpdateAsync(UpdateWareHouseRotationDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = centerService.GetCenterId();

        // ایجاد تراکنش برای تضمین یکپارچگی داده‌ها
        await using var transaction = await context.Database.BeginTransactionAsync();

        // اعتبارسنجی درخواست
        await ValidateAsync(request, centerInfo);

        // بررسی امکان حذف یا ویرایش
        await ValidateDeleteOrUpdateAsync(request.Id, centerInfo);

        // بازیابی موجودیت موجود از پایگاه داده
        var warehouseRotation = await context.WarehouseRotations
            .Include(x => x.Materials)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        // Null both when the id does not exist and when it belongs to another center.
        if (warehouseRotation == null)
            throw new BadRequestException("اطلاعات انبارگردانی یافت نشد");

        // نگاشت درخواست به موجودیت موجود (به‌روزرسانی)
        mapper.Map(request, warehouseRotation);

        // تنظیم اطلاعات مرکز
        warehouseRotation.SetCenter(centerInfo);

        //دریافت موجودی  برای هر ماده
        foreach (var material in warehouseRotation.Materials)
        {
            // Counts are re-read from current stock, so an update re-stamps them instead of
            // keeping the values taken at creation.
            material.CountInApp = await GetMaterialCurrentCount(request.WarehouseId, material.MaterialId, centerInfo);
        }
        // ذخیره تغییرات در پایگاه داده
        await context.SaveChangesAsync();

        await ProcessAdditionAsync(warehouseRotation, warehouseRotation.Id);
        await ProcessDeductionAsync(warehouseRotation, warehouseRotation.Id);
        // تأیید تراکنش
        await transaction.CommitAsync();
        return warehouseRotation;
    }
    /// <summary>
    /// No explicit transaction here. The single SaveChangesAsync below writes both removals
    /// together.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();

        // Runs before the rotation is loaded, so one that still has documents is refused even
        // before the existence check.
        await ValidateDeleteOrUpdateAsync(id, centerInfo);

        // بازیابی موجودیت از پایگاه داده
        var warehouseRotation = await context.WarehouseRotations
            .Include(x => x.Materials)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (warehouseRotation == null)
            throw new BadRequestException("اطلاعات انبارگردانی یافت نشد");

        // حذف زیرمجموعه‌ها
        context.WarehouseRotationMaterials.RemoveRange(warehouseRotation.Materials);

        // حذف موجودیت
        context.WarehouseRotations.Remove(warehouseRotation);

        // The lines are removed explicitly alongside the parent in the same save.
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Center-filtered query with User and Warehouse loaded. It is shared by paged listing and
    /// Excel export, so both start from the same rows.
    /// </summary>
    public IQueryable<WarehouseRotation> GetQuery(GetWarehouseRotationParams request)
    {
        var centerInfo = centerService.GetCenterId();

        var query = context.WarehouseRotations
            .Include(x => x.User).Include(x => x.Warehouse)
            .FilterCenter(centerInfo);

        return query;
    }

    public async Task<PagedList<GetWarehouseRotationListResponse>>
        GetAsync(GetWarehouseRotationParams request)
    {
        // Paging and projection to the list response use the mapper configuration, so only mapped
        // columns are selected.
        return await GetQuery(request).ToPagedList<WarehouseRotation, GetWarehouseRotationListResponse>(mapper.ConfigurationProvider,
            request.PageNumber, request.PageSize);
    }

    public async Task<MemoryStream> ExportToExcelAsync(GetWarehouseRotationParams request)
    {
        var query = GetQuery(request);

        // Same query as the paged list, exported without paging into one named sheet.
        return await documentService.ExportReportToExcelAsync<WarehouseRotation, GetWarehouseRotationListExportResponse>(query,
            new ExportToExcelBaseModel
            {
                SheetName = "WarehouseRotation",
                Title = $"  لیست انبار گردانی  "
            });
    }

    /// <summary>
    /// Read-only detail load. AsNoTracking avoids tracking, and Materials with their Material are
    /// included for the response mapping.
    /// </summary>
    public async Task<GetWarehouseRotationResponse> GetAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();

        var warehouseRotation = await context.WarehouseRotations.Include(x => x.Warehouse).Include(x => x.Materials)
                                            .ThenInclude(x => x.Material)
                                            .AsNoTracking()
                                            .FilterCenter(centerInfo)
                                            .FirstOrDefaultAsync(x => x.Id == id);

        // Also thrown when the rotation exists but belongs to another center.
        if (warehouseRotation == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        return mapper.Map<GetWarehouseRotationResponse>(warehouseRotation);
    }



    /// <summary>
    /// Collects every line with deductions into one release. It returns early and creates nothing
    /// when the rotation's DeductionCount is zero or negative.
    /// </summary>
    private async Task ProcessDeductionAsync(WarehouseRotation warehouseRotation, int wareHouseRotationId)
    {

        if (warehouseRotation.DeductionCount <= 0)
            return;

        // The rotation's user is recorded as the releaser, and the rotation id links the release
        // back so ValidateDeleteOrUpdateAsync can find it.
        var addWarehouseRelease = new AddWareHouseReleaseDto
        {
            WareHouseId = warehouseRotation.WarehouseId,
            ReleaserId = warehouseRotation.UserId,
            WarehouseRotationId = wareHouseRotationId,
        };
        foreach (var material in warehouseRotation.Materials.Where(x => x.HasDeductions))
        {
            addWarehouseRelease.Materials.Add(new WareHouseReleaseItemDto
            {
                Count = material.DeductionCount,
                MaterialId = material.MaterialId,
                UnitPrice = material.UnitPrice
            });
        }

        // The returned release Id is then used to build its accounting document.
        var result = await wareHouseReleaseService.CreateAsync(addWarehouseRelease);
        await wareHouseReleaseService.CreateAccountDocumentForWarehouseRotationAsync(result.Id);

    }
    /// <summary>
    /// Unlike deductions, each flagged line gets its own purchase factor. For example, rotation 15
    /// with two added materials produces two factors, each described with code 15, and two
    /// accounting documents.
    /// </summary>
    private async Task ProcessAdditionAsync(WarehouseRotation warehouseRotation, int wareHouseRotationId)
    {

        if (warehouseRotation.AdditionCount <= 0)
            return;

        foreach (var item in warehouseRotation.Materials.Where(x => x.HasAdditions))
        {

            var createPurchase = new AddPurchaseFactorDto
            {
                Description = $"بابت انبار گردانی کد {wareHouseRotationId}",
                FactorType = PurchaseFactorType.WarehouseRotation,
                Payments = new List<FactorPayments>(),
                PurchaseDate = DateTime.Now,
                WareHouseId = warehouseRotation.WarehouseId,
                WarehouseRotationId = wareHouseRotationId,
                PurchaseFactorDetails = new List<PurchaseFactorDetailDto>
                {
                    new PurchaseFactorDetailDto
                    {
                        // The added quantity is booked in sub-units at the line's unit price, with
                        // no discount, zero sale price, no payments and an expiration one year
                        // from now.
                        SubUnitCount = item.AdditionCount,
                        MaterialId = item.MaterialId,
                        ExpirationDate = DateTime.Now.AddYears(1),
                        SubUnitPurchasePrice = (decimal)item.UnitPrice.Value,
                        Discount = 0,
                        SubUnitSalePrice = decimal.Zero,
                    }
                }
            };
            var result = await purchaseFactorService.CreateAsync(createPurchase);
            await purchaseFactorService.CreateAccountDocumentForWarehouseRotationAsync(result.Id);
        }

        await Task.Delay(100);
    }

    /// <summary>
    /// Looks up the warehouse-material row by warehouse, material and the center's clinic and
    /// office. FirstOrDefaultAsync yields 0 when no row matches.
    /// </summary>
    private async Task<decimal> GetMaterialCurrentCount(int wareHouseId, int materialId, BaseCenterDto centerInfo)
    {
        return await context
            .WareHouseMaterials.Where(
                x => x.Warehouse.Department.ClinicId == centerInfo.ClinicId
                && x.Warehouse.Department.OfficeId == centerInfo.OfficeId
                && x.WarehouseId == wareHouseId && x.MaterialId == materialId)
            .Select(x => x.InventoryCount).FirstOrDefaultAsync();
    }
    /// <summary>
    /// Checks that the user exists and that every requested material is stocked in the chosen
    /// warehouse of this center. An empty material list passes.
    /// </summary>
    private async Task ValidateAsync(CreateWareHouseRotationDto request, BaseCenterDto centerInfo)
    {

        // AllAsync is true when no user has this id, including when the table is empty, so the
        // request is rejected.
        if (await context.Users.AllAsync(x => x.Id != request.UserId))
            throw new BadRequestException("اطلاعات انبارگردان یافت نشد");

        foreach (var item in request.Materials)
        {
            //اعتبارسنجی وجود ماده در انبار
            if (!(await context.WareHouseMaterials.AnyAsync(x => x.Warehouse.Department.ClinicId == centerInfo.ClinicId
                  && x.Warehouse.Department.OfficeId == centerInfo.OfficeId
                  && x.WarehouseId == request.WarehouseId && x.MaterialId == item.MaterialId)))
            {
                // Stops at the first material missing from the warehouse, so later materials are
                // not checked.
                throw new BadRequestException($"اطلاعات مواد مصرفی  با کد {item.MaterialId} در انبار انتخاب شده یافت نشد");
            }
        }


    }

    /// <summary>
    /// Blocks editing or deleting while a purchase factor or release in this center references the
    /// rotation. Purchase factors are checked first, so their message wins when both exist.
    /// </summary>
    private async Task ValidateDeleteOrUpdateAsync(int warehouseRotationId, BaseCenterDto centerInfo)
    {
        if (await context.PurchaseFactors.FilterCenter(centerInfo).AnyAsync(x => x.WarehouseRotationId == warehouseRotationId))
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف  رسید انبار کنید");

        if (await context.WareHouseReleases.FilterCenter(centerInfo).AnyAsync(x => x.WarehouseRotationId == warehouseRotationId))
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف خروج از انبار کنید");
    }
}
