/*
 * Manages consumable materials for the current center (office plus clinic) and reports on their
 * stock across warehouses. Create, update, delete and price changes check that the material
 * belongs to the center from ICenterService, then persist through ApplicationDbContext. The read
 * methods join warehouse stock, purchase expiry dates and sale prices. GetMaterialKardex merges
 * six kinds of warehouse transactions into one ledger and recomputes the running balance in
 * memory. Names of accounting persons come from the external accounting service, and any failure
 * there yields an empty name.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Responses.Material;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using DNTPersianUtils.Core;
using Material = VelraNo.Domain.Entities.Material;

namespace VelraNo.Infrastructure.Services;

public class MaterialService(
    ApplicationDbContext context,
    IMapper mapper,
    IDocumentService documentService,
    ICenterService centerService,
    IWarehouseService warehouseService,
    IAlbenorAccountingService albenorAccountingService) : IMaterialService, IScopedDependency
{
    private ApplicationDbContext _context = context;
    private IMapper _mapper = mapper;
    private IDocumentService _documentService = documentService;
    private ICenterService _centerService = centerService;
    private IWarehouseService _warehouseService = warehouseService;
    private IAlbenorAccountingService _albenorAccountingService = albenorAccountingService;

    /// <summary>
    /// Validates the request first, so a bad group, unit or picture throws before anything is
    /// mapped or saved.
    /// </summary>
    public async Task<Material> AddAsync(CreateMaterialDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await ValidateMaterialInfo(request);

        var centerInfo = _centerService.GetCenterId();

        var material = _mapper.Map<Material>(request);
        // A supplied CustomId becomes the material's only custom-id row, bound to the current
        // office and clinic, so the same number can exist in other centers.
        if (request.CustomId.HasValue)
        {
            material.CustomIds = new List<MaterialCustomId>
            {
                new()
                {
                    CustomId = request.CustomId.Value,
                    OfficeId = centerInfo.OfficeId,
                    ClinicId = centerInfo.ClinicId
                }
            };
        }

        // Stamps the material with the current center; FilterCenter in the other methods uses this
        // to find it again.
        material.SetCenter(centerInfo);

        _context.Materials.Add(material);
        await _context.SaveChangesAsync();
        return material;
    }

    /// <summary>
    /// Runs the same validation as AddAsync, so EditMaterialDto must be usable as a
    /// CreateMaterialDto. It then maps onto the tracked entity, and SaveChangesAsync writes only
    /// the changed columns.
    /// </summary>
    public async Task UpdateAsync(EditMaterialDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await ValidateMaterialInfo(request);

        var centerInfo = _centerService.GetCenterId();

        // Filtering by center means an Id from another center is treated as not found and throws,
        // even if the row exists.
        var material = await _context.Materials.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (material is null)
            throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

        // Mapping into the existing instance keeps EF change tracking, so no Update call is
        // needed.
        _mapper.Map(request, material);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// An empty or whitespace name returns every material of the center; otherwise it is a
    /// substring match on Name.
    /// </summary>
    public async Task<IEnumerable<MaterialListForResponse>> GetMaterialsAsync(string name)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.Materials.Include(x => x.MaterialGroup)
            .FilterCenter(centerInfo).AsQueryable();

        if (!string.IsNullOrWhiteSpace(name))
            query = query.Where(x => x.Name.Contains(name));

        // Entities are read untracked and mapped before stock is filled in, so the loop below
        // changes only the response objects.
        var list = _mapper.Map<List<MaterialListForResponse>>(await query.AsNoTracking()
            .ToListAsync());

        // Issues one awaited inventory lookup per material in sequence, so the cost grows with the
        // number of materials returned.
        foreach (var material in list)
        {
            material.InventoryCount = await _warehouseService.InventoryInquiryByCentersAsync(material.Id);
        }

        return list;
    }

    /// <summary>
    /// Includes MaterialGroup so the mapped response can carry group data; a missing or
    /// foreign-center id throws BadRequestException.
    /// </summary>
    public async Task<MaterialForResponse> GetMaterialAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var item = await _context.Materials.Include(x => x.MaterialGroup)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (item is null)
            throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");


        return _mapper.Map<MaterialForResponse>(item);
    }

    /// <summary>
    /// Two checks run in order: the material must belong to the current center, and then a
    /// warehouse-material row must exist for the given warehouse and material. Either failure
    /// throws the same message.
    /// </summary>
    public async Task UpdateOrderLimitAsync(UpdateCenterOrderLimit updateCenterOrderLimit)
    {
        Ensure.ArgumentNotNull(updateCenterOrderLimit, nameof(updateCenterOrderLimit));

        var centerInfo = _centerService.GetCenterId();

        var materialInCenter = await _context.Materials.FilterCenter(centerInfo)
            .AnyAsync(x => x.Id == updateCenterOrderLimit.MaterialId);

        if (!materialInCenter)
            throw new BadRequestException("این کالا در این انبار ثبت نشده است");

        // This lookup is not filtered by center; only the first check ties the request to the
        // center.
        var wareHouseMaterial = await _context.WareHouseMaterials.FirstOrDefaultAsync(x =>
            x.WarehouseId == updateCenterOrderLimit.WareHouseId &&
            x.MaterialId == updateCenterOrderLimit.MaterialId);

        if (wareHouseMaterial is null)
            throw new BadRequestException("این کالا در این انبار ثبت نشده است");

        wareHouseMaterial.OrderLimit = updateCenterOrderLimit.OrderLimit;

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Loads MaterialInsuranceAmounts so that a material already referenced by insurance amounts is
    /// refused instead of being removed.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var material = await _context.Materials
            .Include(x => x.MaterialInsuranceAmounts)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (material is null)
            throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

        if (material.MaterialInsuranceAmounts.Any())
            throw new BadRequestException(
                "اطلاعات این مواد مصرفی در برنامه استفاده شده است و قابل حذف نمی باشد");

        _context.Materials.Remove(material);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Checks run in this order: the group exists, the main unit exists, then an optional sub-unit.
    /// Finally, a picture that is present must be valid Base64. The first failure throws
    /// BadRequestException.
    /// </summary>
    private async Task ValidateMaterialInfo(CreateMaterialDto request)
    {
        var material = await _context.MaterialGroups.AnyAsync(x => x.Id == request.MaterialGroupId);

        if (!material)
            throw new BadRequestException("کد گروه صحیح نمی باشد");

        var materialUnitType =
            await _context.MaterialUnitType.AnyAsync(x => x.Id == request.MaterialUnitTypeId);

        if (!materialUnitType)
            throw new BadRequestException("کد واحد اصلی صحیح نمی باشد");

        // Sub-unit checks are skipped when it is null or equal to the main unit. Example: main
        // unit 1 with sub-unit 5 passes only if unit 5 exists and its ParentId is 1; a sub-unit of
        // 1 skips both checks.
        if (request.SubUnitTypeId != null && request.SubUnitTypeId != request.MaterialUnitTypeId)
        {
            var materialSubUnit =
                await _context.MaterialUnitType.AnyAsync(x => x.Id == request.SubUnitTypeId);

            if (!materialSubUnit)
                throw new BadRequestException("کد واحد فرعی صحیح نمی باشد");

            var findSubUnit = await _context.MaterialUnitType.AnyAsync(x =>
                x.Id == request.SubUnitTypeId && x.ParentId == request.MaterialUnitTypeId);

            if (!findSubUnit)
                throw new BadRequestException("واحد فرعی انتخاب شده با  واحد اصلی مطابقت ندارد");
        }

        if (!string.IsNullOrWhiteSpace(request.Picture) && !request.Picture.IsValidBase64())
            throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");
    }

    /// <summary>
    /// Builds an untracked-ready query of warehouse-material rows for one warehouse. It is shared
    /// by paging and Excel export, so both apply the same filters.
    /// </summary>
    public IQueryable<WareHouseMaterials> GetQuery(GetWareHouseMaterialsParams request)
    {
        // The WareHouseTransactions.Any condition keeps only materials that have at least one
        // transaction in that warehouse; rows created without any movement are left out.
        var query = _context.WareHouseMaterials
            .Include(x => x.Material.MaterialGroup)
            .Include(x => x.Warehouse)
            .ThenInclude(x => x.Department)
            .Include(x => x.Material.MaterialUnitType)
            .Include(x => x.Material.SubUnitType)
            .Where(x => x.Warehouse.WareHouseTransactions.Any(m => m.MaterialId == x.MaterialId) && x.WarehouseId == request.WareHouseId);

        if (!string.IsNullOrWhiteSpace(request.Name))
            query = query.Where(x => x.Material.Name.Contains(request.Name));

        // MaterialId narrows the result to one material; Name is a substring filter, and both
        // filters can be combined.
        if (request.MaterialId != null)
            query = query.Where(x => x.MaterialId == request.MaterialId);


        return query;
    }

    /// <summary>
    /// PageNumber and PageSize must have values, or the .Value accesses throw
    /// InvalidOperationException. Every matching row is loaded first, and paging is done in memory.
    /// </summary>
    public async Task<PagedList<GetWareHouseMaterialResponse>> GetWareHouseMaterials(GetWareHouseMaterialsParams request)
    {
        var centerInfo = _centerService.GetCenterId();

        var allItems = await GetQuery(request).AsNoTracking().ToListAsync();

        // Example: page 2 with size 10 skips 10 rows and takes up to the next 10.
        var pagedItems = allItems.Skip((request.PageNumber.Value - 1) * request.PageSize.Value).Take(request.PageSize.Value).ToList();

        var result = _mapper.Map<List<GetWareHouseMaterialResponse>>(pagedItems);

        // Enrichment runs only for the rows on the page. Each row costs one price lookup and one
        // expiry-date query.
        foreach (var item in result)
        {
            // GetMaterialPriceAsync throws when the material is not registered in the current
            // center, so one such row fails the whole page.
            item.SalePrice = await GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = item.MaterialId });
            // Expiry dates come from purchase-factor lines of this material whose factor belongs
            // to the current office and clinic. From and UpTo are inclusive bounds on
            // ExpirationDate.
            var query = _context.PurchaseFactorDetails.Where(x =>
                x.MaterialId == item.MaterialId
                && x.Factor.OfficeId == centerInfo.OfficeId
                && x.Factor.ClinicId == centerInfo.ClinicId);
            if (request.From != null)
            {
                query = query.Where(x => x.ExpirationDate >= request.From.Value);
            }

            if (request.UpTo != null)
            {
                query = query.Where(x => x.ExpirationDate <= request.UpTo.Value);
            }

            item.ExpireDates = await query.Select(x => x.ExpirationDate)
                .ToListAsync();
        }

        // The total counts every matching row, not just the page. Example: 23 rows with size 10
        // gives 3 pages.
        var totalCount = allItems.Count();

        var totalPages = (int)Math.Ceiling(totalCount / (double)request.PageSize.Value);

        return new PagedList<GetWareHouseMaterialResponse>()
        {
            List = result,
            Pagination = new PaginationParams()
            {
                PageNumber = request.PageNumber.Value,
                PageSize = request.PageSize,
                TotalCount = totalCount,
                TotalPages = totalPages
            }
        };
    }

    /// <summary>
    /// GetCenterId is called before the query is built. The document service receives the same
    /// query GetQuery builds, plus 500 as its third argument.
    /// </summary>
    public async Task<MemoryStream> ExportToExcelAsync(GetWareHouseMaterialsParams request)
    {
        _centerService.GetCenterId();

        var query = GetQuery(request);

        return await _documentService.ExportReportToExcelAsync<WareHouseMaterials, GetWareHouseMaterialExportResponse>(
            query, new ExportToExcelBaseModel()
            {
                SheetName = "WareHouseMaterials",
                Title = "  کاردکس کالا  ",
            }, 500);
    }


    /// <summary>
    /// Gathers the materials stocked in any warehouse of a department, with an optional substring
    /// match on the name.
    /// </summary>
    public async Task<IEnumerable<GetDepartmentMaterialResponse>> GetDepartmentMaterials(int departmentId, string name)
    {
        var query = _context.WareHouseMaterials.Include(x => x.Material).ThenInclude(x => x.MaterialGroup)
            .Where(x => x.Warehouse.DepartmentId == departmentId);

        if (!string.IsNullOrWhiteSpace(name))
            query = query.Where(x => x.Material.Name.Contains(name));

        var warehouseMaterials = await query.ToListAsync();

        // DistinctBy keeps the first row per material. Example: stock 5 in one warehouse and 3 in
        // another leaves one row whose InventoryCount becomes 8.
        var list= warehouseMaterials.DistinctBy(x => x.MaterialId).ToList();

        foreach (var item in list)
        {
            // The sum is written onto the loaded entity itself, which replaces that warehouse's
            // own count with the department total.
            item.InventoryCount = warehouseMaterials.Where(x => x.MaterialId == item.MaterialId).Sum(x => x.InventoryCount);
        }
        
        var result=_mapper.Map<IEnumerable<GetDepartmentMaterialResponse>>(list);
        return result;
    }

    /// <summary>
    /// Ledger rows for one material in one warehouse are collected per source type: sales,
    /// reception use, purchases, incoming and outgoing transfers, and releases. The stored
    /// CurrentInventory is then replaced by a balance recomputed from the sorted rows.
    /// </summary>
    public async Task<PagedList<GetMaterialKardexResponse>> GetMaterialKardex(
        GetMaterialKardexParams getParams)
    {
        var result = new List<GetMaterialKardexResponse>();
        #region AddSaleFactor

        // Each sale transaction takes its unit price from the first sale-factor line for this
        // material. The outgoing amount is count times that price, rounded with ToRoundMoney.
        var sale = await _context.WarehouseTransactions
            .Where(x => x.SaleFactorId != null && x.WareHouseId == getParams.WareHouseId &&
                        x.MaterialId == getParams.MaterialId)
            .Select(x => new GetMaterialKardexResponse()
            {
                Amount = x.SaleFactor.SaleFactorDetails.FirstOrDefault(m =>
                    m.MaterialInsuranceAmount.MaterialId == x.MaterialId)!.UnitPrice,

                CreateDate = x.SaleFactor.SaleDate,
                SaleFactorCustomId = x.SaleFactor.CustomId,
                KardexType = MaterialKardexType.Sale,
                OutgoingCount = x.Count,
                OutgoingAmount = (x.Count *
                                  x.SaleFactor.SaleFactorDetails
                                      .FirstOrDefault(m =>
                                          m.MaterialInsuranceAmount.MaterialId == x.MaterialId)!
                                      .UnitPrice).ToRoundMoney(),
                KardexTypeName = MaterialKardexType.Sale.GetDisplayName(),
                CurrentInventory = x.CurrentInventory,
                AccountingPersonId = x.SaleFactor.AccountingPersonId
            }).ToListAsync();

        // Receiver names are fetched one by one from the accounting service. A failed lookup
        // leaves an empty name instead of aborting the ledger.
        foreach (var x in sale)
        {
            if (x.AccountingPersonId != null)
            {
                x.ReceiverName = await GetAccountingPersonName(x.AccountingPersonId.Value);
            }
        }

        result.AddRange(sale);
        #endregion

        #region AddReception

        // The filtered Include loads only the used-material lines for the requested material. The
        // Any in the SQL filter is over all used materials of the reception.
        var receptions = await _context.WarehouseTransactions
            .Include(x => x.Reception)
            .ThenInclude(x => x.UsedMaterials.Where(m => m.MaterialInsuranceAmount.MaterialId == getParams.MaterialId))
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .Include(x => x.Reception.Patient.User)
            .Where(x => x.SaleFactorId == null && x.ReceptionId != null && x.Reception.UsedMaterials.Any() &&
                        x.WareHouseId == getParams.WareHouseId &&
                        x.MaterialId == getParams.MaterialId)
            .AsNoTracking()
            .ToListAsync();

        // The in-memory Any re-checks against the filtered lines, so First below cannot throw.
        // Transactions of one reception collapse into one row: counts are summed, the first line's
        // UnitCost is the price, and CurrentInventory comes from the latest transaction.
        var temp = receptions
            .Where(x => x.Reception.UsedMaterials.Any())
            .GroupBy(x => x.ReceptionId)
            .Select(x => new GetMaterialKardexResponse()
            {
                Amount = x.First().Reception.UsedMaterials.First().UnitCost,
                CreateDate = x.First().Reception.ReceptionDate,
                KardexType = MaterialKardexType.SaleInReception,
                OutgoingCount = x.Sum(s => s.Count),
                OutgoingAmount = (x.Sum(s => s.Count) * x.First().Reception.UsedMaterials.First().UnitCost)
                    .ToRoundMoney(),
                KardexTypeName = MaterialKardexType.SaleInReception.GetDisplayName(),
                CurrentInventory = x.OrderByDescending(d => d.CreateDate).First().CurrentInventory,
                ReceiverName = $"{x.First().Reception.Patient.User.FirstName} {x.First().Reception.Patient.User.LastName}"
            })
            .ToList();

        result.AddRange(temp);

        #endregion

        #region AddBuyFactor

        // The transaction count includes free samples. IncomingCount subtracts SampleSubUnitCount,
        // so IncomingCount plus SampleIncomingCount equals the transaction count.
        var purchases = await _context.WarehouseTransactions
            .Where(x => x.PurchaseFactorId != null
                        && x.WareHouseId == getParams.WareHouseId &&
                        x.MaterialId == getParams.MaterialId)
            .Select(x => new GetMaterialKardexResponse
            {
                Amount = x.PurchaseFactor.PurchaseFactorDetails
                    .FirstOrDefault(m => m.MaterialId == x.MaterialId)!.SubUnitPurchasePrice,
                CreateDate = x.PurchaseFactor.PurchaseDate,
                PurchaseFactorCustomId = x.PurchaseFactor.CustomId,
                KardexType = MaterialKardexType.Buy,
                IncomingCount = x.Count -
                                x.PurchaseFactor.PurchaseFactorDetails.First(m => m.MaterialId == x.MaterialId)
                                    .SampleSubUnitCount,
                SampleIncomingCount = x.PurchaseFactor.PurchaseFactorDetails
                    .First(m => m.MaterialId == x.MaterialId).SampleSubUnitCount,
                IncomingAmount = (x.Count *
                                  x.PurchaseFactor.PurchaseFactorDetails.FirstOrDefault(m => m.MaterialId == x.MaterialId)!
                                      .SubUnitPurchasePrice).ToRoundMoney(),
                KardexTypeName = MaterialKardexType.Buy.GetDisplayName(),
                CurrentInventory = x.CurrentInventory,
                ReceiverName = string.Empty
            }).ToListAsync();

        result.AddRange(purchases);

        #endregion

        #region AddInputTransfer

        // Transfers are split by TransactionType. An incoming transfer adds stock and an outgoing
        // one removes it, and both show the transferee as receiver.
        var inputTransfers = await _context.WarehouseTransactions
            .Where(x => x.WareHouseTransferId != null
                        && x.WareHouseId == getParams.WareHouseId &&
                        x.MaterialId == getParams.MaterialId && x.TransactionType == WareHouseTransactionType.Incoming)
            .Select(x => new GetMaterialKardexResponse
            {
                CreateDate = x.WarehouseTransfer.CreateDate,
                WareHouseTransferId = x.WareHouseTransferId,
                KardexType = MaterialKardexType.Incoming,
                IncomingCount = x.Count,
                KardexTypeName = MaterialKardexType.Incoming.GetDisplayName(),
                CurrentInventory = x.CurrentInventory,
                ReceiverName = x.WarehouseTransfer.TransfereeUser.FirstName + " " +
                               x.WarehouseTransfer.TransfereeUser.LastName
            }).ToListAsync();

        result.AddRange(inputTransfers);

        #endregion

        #region AddOutputTransfer

        var outputTransfers = await _context.WarehouseTransactions
            .Where(x => x.WareHouseTransferId != null
                        && x.WareHouseId == getParams.WareHouseId &&
                        x.MaterialId == getParams.MaterialId && x.TransactionType == WareHouseTransactionType.Outgoing)
            .Select(x => new GetMaterialKardexResponse
            {
                CreateDate = x.WarehouseTransfer.CreateDate,
                WareHouseTransferId = x.WareHouseTransferId,
                KardexType = MaterialKardexType.Outgoing,
                OutgoingCount = x.Count,
                KardexTypeName = MaterialKardexType.Outgoing.GetDisplayName(),
                CurrentInventory = x.CurrentInventory,
                ReceiverName = x.WarehouseTransfer.TransfereeUser.FirstName + " " +
                               x.WarehouseTransfer.TransfereeUser.LastName
            }).ToListAsync();

        result.AddRange(outputTransfers);

        #endregion

        #region AddWareHouseRelease

        // A release uses the Outgoing kardex type, so the balance treats it like an outgoing
        // transfer.
        var warehouseReleases = await _context.WarehouseTransactions
            .Where(x => x.WareHouseId == getParams.WareHouseId && x.WareHouseReleaseId != null
                                                               && x.MaterialId == getParams.MaterialId)
            .Select(x => new GetMaterialKardexResponse
            {
                CreateDate = x.WareHouseRelease.CreateDate,
                WareHouseReleaseId = x.WareHouseReleaseId,
                KardexType = MaterialKardexType.Outgoing,
                OutgoingCount = x.Count,
                KardexTypeName = MaterialKardexType.Outgoing.GetDisplayName(),
                CurrentInventory = x.CurrentInventory,
                ReceiverName = x.WareHouseRelease.Receiver.FirstName + " " + x.WareHouseRelease.Receiver.LastName,
            }).ToListAsync();

        result.AddRange(warehouseReleases);
        #endregion

        #region CalculateCurrentInventory

        // OrderBy is stable, so rows with the same CreateDate keep the order they were appended
        // in: sales, receptions, purchases, incoming transfers, outgoing transfers, then releases.
        result = result.OrderBy(x => x.CreateDate).ToList();

        // Each row's balance is rebuilt from all rows before it, which makes the loop quadratic in
        // ledger size. Example: buy 10 (8 plus 2 samples) then sale 3 gives balances 10 and 7.
        foreach (var item in result)
        {
            // TakeWhile stops at the current instance by reference, so earlier rows with equal
            // values are still counted.
            var previousItems = result
                .TakeWhile(x => !ReferenceEquals(x, item)).ToList();

            decimal currentInventoryForItem = default;

            foreach (var previousItem in previousItems.OrderBy(x => x.CreateDate))
            {
                if (IsInputMaterialKardex(previousItem.KardexType))
                {
                    currentInventoryForItem += previousItem.IncomingCount + previousItem.SampleIncomingCount;
                    continue;
                }

                // Every type that is not an input subtracts its OutgoingCount, with null treated
                // as zero.
                currentInventoryForItem -= previousItem.OutgoingCount ?? default;
            }

            decimal currentInventoryForItemWithItem = default;
            if (IsInputMaterialKardex(item.KardexType))
            {
                currentInventoryForItemWithItem =
                    currentInventoryForItem + item.IncomingCount + item.SampleIncomingCount;
            }
            else
            {
                currentInventoryForItemWithItem = currentInventoryForItem - (item.OutgoingCount ?? default);
            }

            item.CurrentInventory = currentInventoryForItemWithItem;
        }

        #endregion

        // The date filters apply after the balances are computed, so rows in a range still show
        // balances that include earlier history. The list is then ordered newest first.
        var list = result.OrderByDescending(x => x.CreateDate)
            .WhereIf(getParams.From != null, x => x.CreateDate >= getParams.From!.Value)
            .WhereIf(getParams.UpTo != null, x => x.CreateDate <= getParams.UpTo!.Value)
            .ToList();

        // PageNumber and PageSize must be set. TotalCount counts the filtered rows, not only the
        // current page.
        var items = list.Skip((getParams.PageNumber!.Value - 1) * getParams.PageSize!.Value)
            .Take(getParams.PageSize!.Value)
            .ToList();

        var totalCount = list.Count;

        var totalPages = (int)Math.Ceiling(totalCount / (double)getParams.PageSize.Value);

        return new PagedList<GetMaterialKardexResponse>()
        {
            List = items,
            Pagination = new PaginationParams()
            {
                PageNumber = getParams.PageNumber.Value,
                PageSize = getParams.PageSize.Value,
                TotalCount = totalCount,
                TotalPages = totalPages
            }
        };

        // Inputs are InitialValue, Buy and Incoming; every other type counts as an outgoing
        // movement.
        static bool IsInputMaterialKardex(MaterialKardexType type)
            => type is MaterialKardexType.InitialValue or MaterialKardexType.Buy
                or MaterialKardexType.Incoming;
    }

    /// <summary>
    /// Only a material of the current center is accepted; any other id throws. A SalePrice without
    /// a value is returned as 0.
    /// </summary>
    public async Task<decimal> GetMaterialPriceAsync(GetMaterialPriceDto getMaterialPriceDto)
    {
        Ensure.ArgumentNotNull(getMaterialPriceDto, nameof(getMaterialPriceDto));

        var centerInfo = _centerService.GetCenterId();

        var item = await _context.Materials
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == getMaterialPriceDto.MaterialId);
        if (item is null)
            throw new BadRequestException($"اقلام مصرفی با کد {getMaterialPriceDto.MaterialId} در این مرکز به ثبت نرسیده است");

        
        return item?.SalePrice ?? 0;
    }

    /// <summary>
    /// Rejects a material outside the current center first, then a price of exactly zero.
    /// </summary>
    public async Task UpdateMaterialSalePriceAsync(UpdateMaterialPriceDto updateMaterialPriceDto)
    {
        Ensure.ArgumentNotNull(updateMaterialPriceDto, nameof(updateMaterialPriceDto));

        var centerInfo = _centerService.GetCenterId();

        var material = await _context.Materials.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == updateMaterialPriceDto.MaterialId);

        if (material is null)
            throw new BadRequestException($"اقلام مصرفی با کد {updateMaterialPriceDto.MaterialId} در این مرکز به ثبت نرسیده است");
        
        if (updateMaterialPriceDto.SalePrice == decimal.Zero)
            throw new BadRequestException("قیمت نمی تواند برابر با صفر باشد");

        material.SalePrice = updateMaterialPriceDto.SalePrice;

        await _context.SaveChangesAsync();
    }
    
    /// <summary>
    /// Uses Name when it is non-empty, otherwise FirstName and LastName joined by a space. Any
    /// exception, including from the remote call, yields an empty string.
    /// </summary>
    private async Task<string> GetAccountingPersonName(int id)
    {
        try
        {
            var accountingInfo = await _albenorAccountingService.GetAccountingPersonByIdAsync(
                new VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingPersonById.Request()
                {
                    Id = id
                });
            return string.IsNullOrEmpty(accountingInfo.Name)
                ? accountingInfo.FirstName + " " + accountingInfo.LastName
                : accountingInfo.Name;
        }
        catch
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Projects warehouse rows to id, name and stock. Distinct removes identical projections, and
    /// the result is ordered by material id and capped at 50 items.
    /// </summary>
    public async Task<List<WarehouseMaterialSelectListItemDto>> GetWareHouseMaterialsSelectListAsync(int wareHouseId,
        string? q)
    {
        var query = _context.WareHouseMaterials.Include(x => x.Material).Where(x => x.WarehouseId == wareHouseId);

        if (!string.IsNullOrWhiteSpace(q))
        {
            query = query.Where(x => x.Material.Name.Contains(q));
        }

        return await query.Select(x => new WarehouseMaterialSelectListItemDto()
            {
                Id = x.MaterialId,
                Title = x.Material.Name,
                InventoryCount = x.InventoryCount
            }).Distinct().OrderBy(x => x.Id)
            .Take(50)
            .ToListAsync();
    }
}
