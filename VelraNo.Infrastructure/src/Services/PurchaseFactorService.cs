using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Extensions;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDeleteAccountDocumentModel;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Purchase factors (warehouse receipts): materials brought into a warehouse by purchase, gift,
/// opening stock or a warehouse count's surplus, with their payments, stock movements and
/// accounting documents.
/// </summary>
public class PurchaseFactorService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterService centerService,
    ICustomIdService customIdService,
    IWarehouseService warehouseService,
    IDocumentService documentService,
    IWareHouseAccountDocumentService wareHouseAccService,
    IAlbenorAccountingService albenorAccountingService) : IPurchaseFactorService, IScopedDependency
{
    /// <summary>
    /// Saves the factor with its lines and payments, gives it the center's next number, brings
    /// each line into the warehouse and, when the center posts purchase documents automatically
    /// and the caller does not skip it, posts its accounting document. Inside a caller's
    /// transaction no new one is opened.
    /// </summary>
    public async Task<PurchaseFactor> CreateAsync(AddPurchaseFactorDto purchaseFactorDto, bool useTransaction = true,
        bool skipAccountDocument = false)
    {
        ArgumentNullException.ThrowIfNull(purchaseFactorDto);
        var centerInfo = centerService.GetCenterId();
        await ValidateAsync(purchaseFactorDto, centerInfo);

        await using var transaction = await BeginTransactionAsync(useTransaction);

        var factor = new PurchaseFactor();
        factor.SetCenter(centerInfo);
        SetFactor(factor, purchaseFactorDto);
        context.PurchaseFactors.Add(factor);
        await context.SaveChangesAsync();

        factor.CustomId = await customIdService.AddNewPurchaseFactorIdAsync(new GetCustomIdObj(factor.Id));
        await AddDetailsAsync(factor, purchaseFactorDto, skipAccountDocument);

        if (transaction != null)
            await transaction.CommitAsync();
        return factor;
    }

    /// <summary>
    /// Puts the factor's earlier stock back and brings the edited lines in again. Refused while an
    /// accounting document is linked, or when a material of the factor was used after its
    /// purchase date. Returns a reminder when the edited factor is left without a document.
    /// </summary>
    public async Task<string?> UpdateAsync(EditPurchaseFactorDto purchaseFactorDto)
    {
        ArgumentNullException.ThrowIfNull(purchaseFactorDto);
        var centerInfo = centerService.GetCenterId();
        await ValidateAsync(purchaseFactorDto, centerInfo);

        var factor = await context.PurchaseFactors.Include(x => x.Payments)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == purchaseFactorDto.Id);
        if (factor == null)
            throw new BadRequestException("اطلاعات رسید انبار یافت نشد");
        if (factor.AccountDocumentId != null)
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید");

        var details = await context.PurchaseFactorDetails.Where(x => x.FactorId == factor.Id).ToListAsync();
        foreach (var materialId in details.Select(x => x.MaterialId).Distinct())
            await CheckMaterialUsedAsync(materialId, factor.PurchaseDate);

        await using var transaction = await BeginTransactionAsync(true);

        await RollBackAsync(factor.Id, details);
        context.PurchaseFactorDetails.RemoveRange(details);
        context.PurchaseFactorPayments.RemoveRange(factor.Payments);
        SetFactor(factor, purchaseFactorDto);
        await context.SaveChangesAsync();

        await AddDetailsAsync(factor, purchaseFactorDto, false);

        if (transaction != null)
            await transaction.CommitAsync();

        return factor.AccountDocumentId == null ? "سند حسابداری برای این رسید انبار ثبت نشده است" : null;
    }

    public async Task<SinglePurchaseFactorResponse> GetByIdAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var factor = await context.PurchaseFactors.AsNoTracking()
            .Include(x => x.Warehouse)
            .Include(x => x.Payments).ThenInclude(x => x.Bank)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (factor == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        var response = mapper.Map<SinglePurchaseFactorResponse>(factor);
        response.Details = (await GetDetailAsync(id, centerInfo)).ToList();
        return response;
    }

    /// <summary>
    /// The factor kinds, with the enum value as Id and its display name as Title.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetFactorType()
    {
        return Enum.GetValues<PurchaseFactorType>()
            .Select(x => new SelectListResponseDto { Id = (int)x, Title = x.GetDisplayName() })
            .ToList();
    }

    public async Task<PagedList<PurchaseFactorResponse>> GetAsync(SearchPurchaseFactorParams purchaseFactorParams)
    {
        ArgumentNullException.ThrowIfNull(purchaseFactorParams);
        return await GetQuery(purchaseFactorParams).ToPagedList<PurchaseFactor, PurchaseFactorResponse>(
            mapper.ConfigurationProvider, purchaseFactorParams.PageNumber, purchaseFactorParams.PageSize);
    }

    /// <summary>
    /// The lines of a factor of the given center. An unknown id gives an empty list.
    /// </summary>
    public async Task<IEnumerable<PurchaseFactorDetailResponse>> GetDetailAsync(int factorId, BaseCenterDto baseCenterDto)
    {
        var details = await context.PurchaseFactorDetails.AsNoTracking()
            .Include(x => x.Material)
            .Where(x => x.FactorId == factorId && x.Factor.ClinicId == baseCenterDto.ClinicId &&
                        x.Factor.OfficeId == baseCenterDto.OfficeId)
            .ToListAsync();

        return mapper.Map<IEnumerable<PurchaseFactorDetailResponse>>(details);
    }

    /// <summary>
    /// Removes the factor after putting its stock back. Refused when a material of the factor was
    /// used after its purchase date. The accounting document, if any, is deleted after the factor
    /// is gone.
    /// </summary>
    public async Task DeleteAsync(int factorId, bool useTransaction = true)
    {
        var centerInfo = centerService.GetCenterId();
        var factor = await context.PurchaseFactors.Include(x => x.Payments)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == factorId);
        if (factor == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        var details = await context.PurchaseFactorDetails.Where(x => x.FactorId == factor.Id).ToListAsync();
        foreach (var materialId in details.Select(x => x.MaterialId).Distinct())
            await CheckMaterialUsedAsync(materialId, factor.PurchaseDate);

        await using var transaction = await BeginTransactionAsync(useTransaction);

        await RollBackAsync(factor.Id, details);
        context.PurchaseFactorDetails.RemoveRange(details);
        context.PurchaseFactorPayments.RemoveRange(factor.Payments);
        context.PurchaseFactors.Remove(factor);
        await context.SaveChangesAsync();

        if (transaction != null)
            await transaction.CommitAsync();

        if (factor.AccountDocumentId != null)
            await albenorAccountingService.DeleteAccountDocumentAsync(new Request
            {
                AccountDocumentId = factor.AccountDocumentId.Value
            });
    }

    public async Task<IEnumerable<PurchaseFactorDetailResponse>> GetDetailByCustomIdAsync(int customId)
    {
        var centerInfo = centerService.GetCenterId();
        var details = await context.PurchaseFactorDetails.AsNoTracking()
            .Include(x => x.Material)
            .Where(x => x.Factor.CustomId == customId && x.Factor.ClinicId == centerInfo.ClinicId &&
                        x.Factor.OfficeId == centerInfo.OfficeId)
            .ToListAsync();

        return mapper.Map<IEnumerable<PurchaseFactorDetailResponse>>(details);
    }

    /// <summary>
    /// Purchased lines of the center across factors, filtered like the factor list.
    /// </summary>
    public async Task<PagedList<PurchaseFactorDetailListResponse>> GetDetailListAsync(
        SearchPurchaseFactorParams purchaseFactorParams)
    {
        ArgumentNullException.ThrowIfNull(purchaseFactorParams);
        var factors = GetQuery(purchaseFactorParams);
        var query = context.PurchaseFactorDetails.AsNoTracking()
            .Where(x => factors.Select(f => f.Id).Contains(x.FactorId));
        if (purchaseFactorParams.MaterialId.HasValue)
            query = query.Where(x => x.MaterialId == purchaseFactorParams.MaterialId);

        return await query.OrderByDescending(x => x.Factor.PurchaseDate)
            .ToPagedList<PurchaseFactorDetail, PurchaseFactorDetailListResponse>(mapper.ConfigurationProvider,
                purchaseFactorParams.PageNumber, purchaseFactorParams.PageSize);
    }

    /// <summary>
    /// Throws when the material left a warehouse of the center on or after the given date, so a
    /// purchase that stock may already have been taken from is not changed.
    /// </summary>
    public async Task CheckMaterialUsedAsync(int materialId, DateTime targetDate)
    {
        var centerInfo = centerService.GetCenterId();
        var used = await context.WarehouseTransactions.AnyAsync(x =>
            x.MaterialId == materialId &&
            x.TransactionType == WareHouseTransactionType.Outgoing &&
            x.CreateDate >= targetDate &&
            x.Warehouse.Department.ClinicId == centerInfo.ClinicId &&
            x.Warehouse.Department.OfficeId == centerInfo.OfficeId);

        if (used)
        {
            var name = await context.Materials.Where(x => x.Id == materialId).Select(x => x.Name).FirstOrDefaultAsync();
            throw new BadRequestException($"مواد مصرفی {name} پس از تاریخ این رسید مصرف شده است و رسید قابل تغییر نمی باشد");
        }
    }

    public async Task<MemoryStream> ExportToExcelAsync(SearchPurchaseFactorParams request)
    {
        ArgumentNullException.ThrowIfNull(request);
        return await documentService.ExportReportToExcelAsync<PurchaseFactor, PurchaseFactorResponse>(
            GetQuery(request),
            new ExportToExcelBaseModel
            {
                SheetName = "PurchaseFactor",
                Title = "لیست رسید انبار"
            });
    }

    public async Task CreateAccountDocumentAsync(int factorId)
    {
        var (factor, dto) = await GetForAccountDocumentAsync(factorId);
        factor.AccountDocumentId = await wareHouseAccService.AddPurchaseFactorAccountDocumentAsync(dto, factor.CustomId);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Posts the document of a receipt made for a warehouse count's surplus.
    /// </summary>
    public async Task CreateAccountDocumentForWarehouseRotationAsync(int factorId)
    {
        var (factor, dto) = await GetForAccountDocumentAsync(factorId);
        factor.AccountDocumentId =
            await wareHouseAccService.AddPurchaseFactorAccountDocumentForWarehouseRotationAsync(dto, factor.CustomId);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// The external document is deleted first; the link is cleared only if that call succeeds.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int factorId)
    {
        var centerInfo = centerService.GetCenterId();
        var factor = await context.PurchaseFactors.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == factorId);
        if (factor == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (factor.AccountDocumentId == null)
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");

        await albenorAccountingService.DeleteAccountDocumentAsync(new Request
        {
            AccountDocumentId = factor.AccountDocumentId.Value
        });
        factor.AccountDocumentId = null;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Fills each line's sale price from its material's sale price when the line has none. An
    /// unknown material is refused.
    /// </summary>
    public async Task<List<PurchaseFactorDetailDto>?> PurchaseFactorDetailCalculatorAsync(List<PurchaseFactorDetailDto> items)
    {
        if (items == null)
            return null;

        var materialIds = items.Select(x => x.MaterialId).Distinct().ToList();
        var salePrices = await context.Materials.Where(x => materialIds.Contains(x.Id))
            .ToDictionaryAsync(x => x.Id, x => x.SalePrice);

        foreach (var item in items)
        {
            if (!salePrices.TryGetValue(item.MaterialId, out var salePrice))
                throw new BadRequestException($"اطلاعات مواد مصرفی با کد {item.MaterialId} یافت نشد");
            if (item.SubUnitSalePrice == 0 && salePrice.HasValue)
                item.SubUnitSalePrice = salePrice.Value;
        }

        return items;
    }

    private IQueryable<PurchaseFactor> GetQuery(SearchPurchaseFactorParams request)
    {
        var centerInfo = centerService.GetCenterId();
        var query = context.PurchaseFactors.AsNoTracking().Include(x => x.Warehouse).FilterCenter(centerInfo);

        // Both date bounds are whole days.
        if (request.From.HasValue)
            query = query.Where(x => x.PurchaseDate.Date >= request.From.Value.Date);
        if (request.UpTo.HasValue)
            query = query.Where(x => x.PurchaseDate.Date <= request.UpTo.Value.Date);
        if (request.WareHouseId.HasValue)
            query = query.Where(x => x.WareHouseId == request.WareHouseId);
        if (request.FactorType.HasValue)
            query = query.Where(x => x.FactorType == request.FactorType);
        if (request.CustomId.HasValue)
            query = query.Where(x => x.CustomId == request.CustomId);

        return query.OrderByDescending(x => x.CustomId);
    }

    /// <summary>
    /// Copies the request onto the factor and works out its totals: the sum is count × purchase
    /// price over the lines, the discount is the factor's plus the lines', and the payable is the
    /// sum less the discount. The totals are written back to the request, which the accounting
    /// document is built from.
    /// </summary>
    private static void SetFactor(PurchaseFactor factor, AddPurchaseFactorDto dto)
    {
        dto.Payments ??= [];
        dto.FactorSum = dto.PurchaseFactorDetails.Sum(x => x.SubUnitCount * x.SubUnitPurchasePrice);
        var discount = dto.Discount + dto.PurchaseFactorDetails.Sum(x => x.Discount);
        dto.Payable = (long)Math.Round(dto.FactorSum) - discount;
        dto.PaymentSum = (long)dto.Payments.Sum(x => x.Amount);

        factor.PurchaseDate = dto.PurchaseDate == default ? DateTime.Now : dto.PurchaseDate;
        factor.Description = dto.Description;
        factor.AccountingPersonId = dto.AccountingPersonId;
        factor.FactorType = dto.FactorType;
        factor.WareHouseId = dto.WareHouseId;
        factor.WarehouseRotationId = dto.WarehouseRotationId;
        factor.FactorSum = dto.FactorSum;
        factor.Discount = discount;
        factor.Payments = dto.Payments.Select(x => new PurchaseFactorPayment
        {
            BankId = x.BankId,
            Amount = (long)x.Amount,
            PayDate = factor.PurchaseDate
        }).ToList();
    }

    /// <summary>
    /// Saves the lines, each at its unit cost after its discount, brings them into the warehouse
    /// and posts the document when the center posts purchase documents automatically.
    /// </summary>
    private async Task AddDetailsAsync(PurchaseFactor factor, AddPurchaseFactorDto dto, bool skipAccountDocument)
    {
        foreach (var item in dto.PurchaseFactorDetails)
        {
            var material = await context.Materials.AsNoTracking().FirstAsync(x => x.Id == item.MaterialId);
            var unitCost = item.SubUnitCount > 0
                ? (item.SubUnitCount * item.SubUnitPurchasePrice - item.Discount) / item.SubUnitCount
                : item.SubUnitPurchasePrice;

            context.PurchaseFactorDetails.Add(new PurchaseFactorDetail
            {
                FactorId = factor.Id,
                MaterialId = item.MaterialId,
                SubUnitCount = item.SubUnitCount,
                TotalSubUnitCount = item.SubUnitCount,
                SubUnitPurchasePrice = item.SubUnitPurchasePrice,
                SubUnitSalePrice = item.SubUnitSalePrice,
                Discount = item.Discount,
                ExpirationDate = item.ExpirationDate,
                ConversionRate = material.ConversionRate ?? 1,
                CalculatedUnitCost = unitCost
            });

            await warehouseService.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
            {
                MaterialId = item.MaterialId,
                WareHouseId = factor.WareHouseId,
                SubUnitCount = item.SubUnitCount,
                PurchaseFactorId = factor.Id,
                UnitPrice = (long)Math.Round(unitCost),
                CreateDate = factor.PurchaseDate
            }, isPurchaseFactor: true);
        }

        if (!skipAccountDocument && dto.AccountingPersonId != null &&
            await wareHouseAccService.AutoAddPurchaseFactorAccountDocumentAsync())
            factor.AccountDocumentId = await wareHouseAccService.AddPurchaseFactorAccountDocumentAsync(dto, factor.CustomId);

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Undoes the factor's stock movements, once per material.
    /// </summary>
    private async Task RollBackAsync(int factorId, IEnumerable<PurchaseFactorDetail> details)
    {
        foreach (var materialId in details.Select(x => x.MaterialId).Distinct().ToList())
        {
            await warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                MaterialId = materialId,
                PurchaseFactorId = factorId
            });
        }
    }

    private async Task<(PurchaseFactor, AddPurchaseFactorDto)> GetForAccountDocumentAsync(int factorId)
    {
        var centerInfo = centerService.GetCenterId();
        var factor = await context.PurchaseFactors.Include(x => x.Payments)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == factorId);
        if (factor == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (factor.AccountDocumentId != null)
            throw new BadRequestException(
                "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");

        var details = await context.PurchaseFactorDetails.AsNoTracking().Where(x => x.FactorId == factorId).ToListAsync();
        var paymentSum = factor.Payments.Sum(x => x.Amount);
        return (factor, new AddPurchaseFactorDto
        {
            Description = factor.Description,
            FactorType = factor.FactorType,
            PurchaseDate = factor.PurchaseDate,
            WareHouseId = factor.WareHouseId,
            WarehouseRotationId = factor.WarehouseRotationId,
            AccountingPersonId = factor.AccountingPersonId,
            FactorSum = factor.FactorSum,
            Discount = (long)factor.Discount,
            Payable = (long)Math.Round(factor.FactorSum - factor.Discount),
            PaymentSum = paymentSum,
            Payments = factor.Payments.Select(x => new FactorPayments { BankId = x.BankId, Amount = x.Amount }).ToList(),
            PurchaseFactorDetails = details.Select(x => new PurchaseFactorDetailDto
            {
                MaterialId = x.MaterialId,
                SubUnitCount = x.SubUnitCount,
                SubUnitPurchasePrice = x.SubUnitPurchasePrice,
                SubUnitSalePrice = x.SubUnitSalePrice,
                Discount = x.Discount,
                ExpirationDate = x.ExpirationDate
            }).ToList()
        });
    }

    /// <summary>
    /// The warehouse must belong to the current center, and every line's material must exist.
    /// </summary>
    private async Task ValidateAsync(AddPurchaseFactorDto dto, BaseCenterDto centerInfo)
    {
        if (!await context.Warehouse.AnyAsync(x => x.Id == dto.WareHouseId &&
                                                   x.Department.ClinicId == centerInfo.ClinicId &&
                                                   x.Department.OfficeId == centerInfo.OfficeId))
            throw new BadRequestException("کد انبار وارد شده صحیح نمی باشد");

        foreach (var item in dto.PurchaseFactorDetails)
        {
            if (!await context.Materials.AnyAsync(x => x.Id == item.MaterialId))
                throw new BadRequestException($"اطلاعات مواد مصرفی با کد {item.MaterialId} یافت نشد");
        }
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
