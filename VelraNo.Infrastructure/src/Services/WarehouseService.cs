/*
 * Manages warehouses and the stock of materials held in each one, all through one EF Core context.
 * It creates, edits, queries and deletes warehouses, and the add and update paths allow at most
 * one warehouse per department. Stock lives in WareHouseMaterials rows keyed by material and
 * warehouse; the increase and decrease methods change those counts and can log each change through
 * AddWareHouseTransactionAsync. That method only stages the transaction, so the caller's
 * SaveChangesAsync writes the new count and its transaction in one save.
 * RollBackWareHouseOperationAsync reverses logged transactions by calling the same increase and
 * decrease methods with logging turned off.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Responses.WareHouse;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class WarehouseService : IWarehouseService, IScopedDependency
{
    /// <summary>
    /// Every method stages its work on this one context, so entities loaded by one call stay
    /// tracked for later calls on the same instance.
    /// </summary>
    private ApplicationDbContext _context;
    /// <summary>
    /// Supplies the current office and clinic ids that InventoryInquiryByCentersAsync filters on.
    /// </summary>
    private ICenterService _centerService;
    private IMapper _mapper;

    public WarehouseService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task<Warehouse> AddAsync(CreateWareHouseDto createWareHouseDto)
    {
        Ensure.ArgumentNotNull(createWareHouseDto, nameof(createWareHouseDto));

        // The department must exist before a warehouse can be tied to it.
        if (!await _context.Departments.AnyAsync(x => x.Id == createWareHouseDto.DepartmentId))
        {
            throw new BadRequestException("کد دپارتمان صحیح نمی باشد");
        }

        // Each department may own only one warehouse, so a second add for the same DepartmentId is
        // rejected here.
        if (await _context.Warehouse.AnyAsync(x => x.DepartmentId == createWareHouseDto.DepartmentId))
        {
            throw new BadRequestException("برای این دپارتمان قبلا انبار ایجاد شده");
        }

        var wareHouse = _mapper.Map<Warehouse>(createWareHouseDto);

        await _context.Warehouse.AddAsync(wareHouse);
        // After SaveChangesAsync the returned entity carries the values the database generated,
        // such as its key.
        await _context.SaveChangesAsync();
        return wareHouse;
    }

    public async Task UpdateAsync(EditWareHouseDto editWareHouseDto)
    {
        Ensure.ArgumentNotNull(editWareHouseDto, nameof(editWareHouseDto));

        // The department is checked before the warehouse is loaded, so a request with both ids
        // wrong reports the department error.
        if (!await _context.Departments.AnyAsync(x => x.Id == editWareHouseDto.DepartmentId))
        {
            throw new BadRequestException("کد دپارتمان صحیح نمی باشد");
        }

        var wareHouse = await _context.Warehouse.FindAsync(editWareHouseDto.Id);

        if (wareHouse is null)
        {
            throw new BadRequestException("اطلاعات انبار یافت نشد");
        }

        // A room moved to another department may not join one that already owns a stock room.
        if (wareHouse.DepartmentId != editWareHouseDto.DepartmentId &&
            await _context.Warehouse.AnyAsync(x => x.DepartmentId == editWareHouseDto.DepartmentId))
        {
            throw new BadRequestException("برای این دپارتمان قبلا انبار ایجاد شده");
        }

        // Mapping onto the tracked entity lets change tracking pick up the altered properties, so
        // the save below needs no explicit Update call.
        _mapper.Map(editWareHouseDto, wareHouse);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<WareHouseResponse>> GetAsync(GetWareHouseParams getWareHouseParams)
    {
        Ensure.ArgumentNotNull(getWareHouseParams, nameof(getWareHouseParams));

        // At least one of clinic, office or department must be given; a request carrying only Name
        // is rejected.
        if (!getWareHouseParams.ClinicId.HasValue && !getWareHouseParams.OfficeId.HasValue &&
            !getWareHouseParams.DepartmentId.HasValue)
        {
            throw new BadRequestException("ارسال حداقل یک پارامتر الزامی می باشد");
        }

        var query = _context.Warehouse.AsQueryable();

        // The filters combine with AND: DepartmentId 4 with ClinicId 2 returns department 4's
        // warehouse only if that department belongs to clinic 2.
        if (getWareHouseParams.DepartmentId.HasValue)
        {
            query = query.Where(x => x.DepartmentId == getWareHouseParams.DepartmentId);
        }

        if (getWareHouseParams.ClinicId.HasValue)
        {
            query = query.Where(x => x.Department.ClinicId == getWareHouseParams.ClinicId);
        }

        if (getWareHouseParams.OfficeId.HasValue)
        {
            query = query.Where(x => x.Department.OfficeId == getWareHouseParams.OfficeId);
        }

        // Name is a substring match on Title, and a blank or whitespace-only name adds no filter.
        if (!string.IsNullOrWhiteSpace(getWareHouseParams.Name))
        {
            query = query.Where(x => x.Title.Contains(getWareHouseParams.Name));
        }

        return _mapper.Map<IEnumerable<WareHouseResponse>>(await query.ToListAsync());
    }

    public async Task<WareHouseResponse> GetByIdAsync(int id)
    {
        var wareHouse = await _context.Warehouse.FindAsync(id);
        if (wareHouse is null)
        {
            throw new BadRequestException("اطلاعات انبار یافت نشد");
        }

        return _mapper.Map<WareHouseResponse>(wareHouse);
    }

    public async Task DeleteAsync(int id)
    {
        // All four collections are loaded so the usage check below sees every transfer in or out,
        // purchase factor and sale factor that points at this warehouse.
        var warehouse = await _context.Warehouse
            .Include(x => x.WarehouseTransferOfDestination)
            .Include(x => x.WarehouseTransferOfSource)
            .Include(x => x.PurchaseFactors)
            .Include(x => x.SaleFactors)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (warehouse is null)
        {
            throw new BadRequestException("اطلاعات انبار یافت نشد");
        }

        // A single reference of any kind blocks the delete; only a warehouse with none is removed.
        if (warehouse.WarehouseTransferOfDestination.Any() ||
            warehouse.WarehouseTransferOfSource.Any() ||
            warehouse.PurchaseFactors.Any() ||
            warehouse.SaleFactors.Any())
        {
            throw new BadRequestException("اطلاعات  این انبار در برنامه استفاده شده است و قابل حذف نمی باشد");
        }

        _context.Warehouse.Remove(warehouse);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Subtracts SubUnitCount from one material's stock in one warehouse and, unless
    /// ignoreTransaction is set, stages an outgoing transaction. The stock row must already exist
    /// even when validation is skipped, and the count and transaction are written by the single
    /// save at the end.
    /// </summary>
    public async Task DecreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory,
        bool ignoreInventoryCountValidation = false, bool ignoreTransaction = false, bool isPurchaseFactor = false)
    {
        var wareHouseMaterial = await _context.WareHouseMaterials
            .Include(x => x.Material)
            .ThenInclude(y => y.SubUnitType)
            .ThenInclude(x => x.Parent)
            .FirstOrDefaultAsync(x =>
                x.MaterialId == updateInventory.MaterialId && x.WarehouseId == updateInventory.WareHouseId);

        // The material is read only so its name can appear in the error below; an unknown material
        // id leaves the name empty.
        var material = await _context.Materials.FindAsync(updateInventory.MaterialId);

        if (wareHouseMaterial == null)
        {
            throw new BadRequestException(
                $"مواد مصرفی  {material?.Name} در سیستم انبارداری این بخش به ثبت نرسیده است ");
        }

        var inventory = updateInventory.SubUnitCount;

        // With stock 5 and a request of 8 this throws; with ignoreInventoryCountValidation set, 5
        // - 8 = -3 goes through and is clamped to 0 below.
        if (!ignoreInventoryCountValidation && wareHouseMaterial.InventoryCount < inventory)
        {
            throw new BadRequestException("موجودی کالا کافی نمی باشد");
        }

        wareHouseMaterial.InventoryCount = wareHouseMaterial.InventoryCount - inventory;

        // Stock never stays negative after a skipped validation.
        wareHouseMaterial.InventoryCount =
            wareHouseMaterial.InventoryCount < 0 ? 0 : wareHouseMaterial.InventoryCount;

        if (!ignoreTransaction)
        {
            // Count keeps the requested amount while CurrentInventory holds the stock after the
            // change, so in the clamped case (stock 5, request 8) the transaction shows Count 8
            // and CurrentInventory 0.
            await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto()
            {
                TransactionType = WareHouseTransactionType.Outgoing,
                Count = updateInventory.SubUnitCount,
                MaterialId = updateInventory.MaterialId,
                PurchaseFactorId = updateInventory.PurchaseFactorId,
                ReceptionId = updateInventory.ReceptionId,
                WareHouseId = updateInventory.WareHouseId,
                WareHouseTransferId = updateInventory.WareHouseTransferId,
                SaleFactorId = updateInventory.SaleFactorId,
                CurrentInventory = wareHouseMaterial.InventoryCount,
                WareHouseReleaseId = updateInventory.WareHouseReleaseId,
                UnitPrice = updateInventory.UnitPrice,
                CreateDate = updateInventory.CreateDate
            });
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Adds SubUnitCount to one material's stock in one warehouse. If no stock row exists yet, one
    /// is created holding exactly that count, so this method never fails for a missing row.
    /// </summary>
    public async Task IncreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory,
        bool ignoreTransaction = false, bool isPurchaseFactor = false)
    {
        var wareHouseMaterial = await _context.WareHouseMaterials
            .Include(wareHouseMaterials => wareHouseMaterials.Material)
            .ThenInclude(material => material.SubUnitType)
            .ThenInclude(material => material.Parent)
            .FirstOrDefaultAsync(x =>
                x.MaterialId == updateInventory.MaterialId && x.WarehouseId == updateInventory.WareHouseId);

        var inventory = updateInventory.SubUnitCount;


        if (wareHouseMaterial is null)
        {
            wareHouseMaterial = new WareHouseMaterials()
            {
                WarehouseId = updateInventory.WareHouseId,
                MaterialId = updateInventory.MaterialId,
                InventoryCount = inventory,
            };
            _context.WareHouseMaterials.Add(wareHouseMaterial);
        }
        else
        {
            wareHouseMaterial.InventoryCount += inventory;
        }

        if (!ignoreTransaction)
        {
            // CurrentInventory records the count after the addition, whether the row is new or
            // existing.
            await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto()
            {
                TransactionType = WareHouseTransactionType.Incoming,
                Count = inventory,
                MaterialId = updateInventory.MaterialId,
                PurchaseFactorId = updateInventory.PurchaseFactorId,
                ReceptionId = updateInventory.ReceptionId,
                WareHouseId = updateInventory.WareHouseId,
                WareHouseTransferId = updateInventory.WareHouseTransferId,
                SaleFactorId = updateInventory.SaleFactorId,
                CurrentInventory = wareHouseMaterial.InventoryCount,
                WareHouseReleaseId = updateInventory.WareHouseReleaseId,
                CreateDate = updateInventory.CreateDate
            });
        }


        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Takes Count of a material from a department's warehouses together and spreads the withdrawal
    /// across them, logging one outgoing transaction per warehouse it draws from.
    /// </summary>
    public async Task DecreaseMaterialInventoryCountByDepartmentAsync(
        UpdateMaterialInventoryCountByDepartmentDto updateInventory,
        bool ignoreTransaction = false, bool isPurchaseFactor = false)
    {
        var wareHouseMaterial = await _context.WareHouseMaterials
            .Include(wareHouseMaterials => wareHouseMaterials.Material)
            .ThenInclude(material => material.SubUnitType)
            .ThenInclude(material => material.Parent)
            .Where(x => x.MaterialId == updateInventory.MaterialId &&
                        x.Warehouse.DepartmentId == updateInventory.DepartmentId)
            .ToListAsync();

        var material = await _context.Materials.FindAsync(updateInventory.MaterialId);

        // ToListAsync yields an empty list when nothing matches, so the Any check is what rejects
        // a material with no stock row in this department.
        if (wareHouseMaterial is null || !wareHouseMaterial.Any())
        {
            throw new BadRequestException(
                $"مواد مصرفی  {material?.Name} در سیستم انبارداری این بخش به ثبت نرسیده است ");
        }

        var inventory = updateInventory.Count;

        // The total is checked before any row changes, so a request larger than the whole
        // department's stock leaves every warehouse untouched.
        var totalInventory = wareHouseMaterial.Sum(x => x.InventoryCount);

        if (totalInventory < inventory)
        {
            throw new BadRequestException(
                $"موجودی مواد مصرفی {material?.Name} کافی نمی باشد ");
        }

        // Warehouses are drained greedily in the order the query returns them, which no OrderBy
        // fixes. With stocks 3 and 5 and a request of 6, the first drops to 0, leaving 3 to take;
        // the second then goes from 5 to 2. That produces two transactions of 3 each.
        foreach (var warehouseMaterials in wareHouseMaterial.Where(x => x.InventoryCount > 0))
        {
            // This warehouse can cover what remains, so it takes all of it and the loop ends.
            if (warehouseMaterials.InventoryCount >= inventory)
            {
                warehouseMaterials.InventoryCount -= inventory;
                if (!ignoreTransaction)
                {
                    await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto()
                    {
                        TransactionType = WareHouseTransactionType.Outgoing,
                        Count = inventory,
                        MaterialId = updateInventory.MaterialId,
                        ReceptionId = updateInventory.ReceptionId,
                        WareHouseId = warehouseMaterials.WarehouseId,
                        CurrentInventory = warehouseMaterials.InventoryCount,
                    });
                }

                break;
            }

            // This warehouse cannot cover the rest, so it is emptied and the shortfall carries to
            // the next one.
            if (warehouseMaterials.InventoryCount != 0)
            {
                var needToDecrease = warehouseMaterials.InventoryCount;
                inventory -= warehouseMaterials.InventoryCount;
                warehouseMaterials.InventoryCount = 0;
                // These transactions carry only the reception id, with no factor, transfer,
                // release, price or date.
                if (!ignoreTransaction)
                {
                    await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto()
                    {
                        TransactionType = WareHouseTransactionType.Outgoing,
                        Count = needToDecrease,
                        MaterialId = updateInventory.MaterialId,
                        ReceptionId = updateInventory.ReceptionId,
                        WareHouseId = warehouseMaterials.WarehouseId,
                        CurrentInventory = warehouseMaterials.InventoryCount,
                    });
                }

                if (inventory == 0)
                {
                    break;
                }
            }
        }

        await _context.SaveChangesAsync();
    }

    public async ValueTask<decimal> InventoryInquiryByDepartmentAsync(int materialId, int departmentId)
    {
        // This sums the stock across every warehouse whose department matches. The nullable cast
        // with the ?? 0 below returns zero when no row matches.
        var inventory = await _context.WareHouseMaterials.Where(x => x.Warehouse.DepartmentId == departmentId &&
                                                                     x.MaterialId ==
                                                                     materialId)
            .SumAsync(x => (decimal?)x.InventoryCount);

        return inventory ?? 0;
    }

    public async ValueTask<decimal> InventoryInquiryByWareHouseAsync(int materialId, int wareHouseId)
    {
        // Reads the single stock row for this pair and returns 0 when none exists.
        var inventory = await _context.WareHouseMaterials.FirstOrDefaultAsync(x => x.WarehouseId == wareHouseId &&
            x.MaterialId ==
            materialId);

        return inventory?.InventoryCount ?? 0;
    }

    public async ValueTask<decimal> InventoryInquiryByCentersAsync(int materialId, int? wareHouseId = null)
    {
        // The center ids are only used in the sum below; when a warehouse id is given, that
        // warehouse is read without any center filter.
        var centerInfo = _centerService.GetCenterId();

        if (wareHouseId.HasValue)
        {
            // The projection reads only the count column, and a missing row yields 0.
            return (await _context.WareHouseMaterials.Where(x => x.MaterialId == materialId &&
                    x.WarehouseId == wareHouseId)
                .Select(x => new
                {
                    InventoryCount = x.InventoryCount
                })
                .FirstOrDefaultAsync())?.InventoryCount ?? 0;
        }

        // Sums the material over every warehouse whose department belongs to the current office
        // and clinic.
        var inventory = await _context.WareHouseMaterials.Where(x => x.MaterialId == materialId &&
                x.Warehouse.Department.OfficeId == centerInfo.OfficeId &&
                x.Warehouse.Department.ClinicId == centerInfo.ClinicId)
            .SumAsync(x => (decimal?)x.InventoryCount);

        return inventory ?? 0;
    }

    public async Task<IEnumerable<int>> WareHousesReachedOrderLimitAsync(int materialId, int? clinicId,
        int? officeId)
    {
        // The limit is inclusive, so stock 10 with OrderLimit 10 matches. The result is the Id of
        // each matching stock row, and rows without a limit are skipped.
        return await _context.WareHouseMaterials.Where(x => x.MaterialId == materialId &&
                                                            x.Warehouse.Department.OfficeId == officeId &&
                                                            x.Warehouse.Department.ClinicId == clinicId &&
                                                            x.OrderLimit != null &&
                                                            x.InventoryCount <= x.OrderLimit
        ).Select(x => x.Id).ToListAsync();
    }

    public async Task<IEnumerable<MaterialsReachedOrderLimitResponse>>
        MaterialsReachedOrderLimitAsync(BaseCenterDto baseCenterDto)
    {
        // The query projects into an anonymous type, and the response objects are built in memory
        // afterwards.
        var res = await _context.WareHouseMaterials.Where(x => x.Warehouse.Department.ClinicId == baseCenterDto.ClinicId &&
                                                               x.Warehouse.Department.OfficeId == baseCenterDto.OfficeId &&
                                                               x.OrderLimit != null &&
                                                               x.InventoryCount <= x.OrderLimit)
            .Select(x => new
            {
                MaterialId = x.MaterialId,
                MaterialName = x.Material.Name,
                WarehouseId = x.WarehouseId,
                WarehouseName = x.Warehouse.Title,
                DepartmentId = x.Warehouse.DepartmentId,
                DepartmentName = x.Warehouse.Department.Title,
                InventoryCount = x.InventoryCount,
                OrderLimit = x.OrderLimit,
            })
            .AsSplitQuery()
            .ToListAsync();

        return res.Select(x => new MaterialsReachedOrderLimitResponse()
        {
            MaterialId = x.MaterialId,
            MaterilName = x.MaterialName,
            WareHouseId = x.WarehouseId,
            WareHouseName = x.WarehouseName,
            DepartmentId = x.DepartmentId,
            DepartmentName = x.DepartmentName,
            InventoryCount = x.InventoryCount,
            OrderLimit = x.OrderLimit.GetValueOrDefault()
        });
    }

    /// <summary>
    /// Only stages the transaction, so it is saved with the caller's next SaveChangesAsync; saveNow
    /// saves it at once for callers that make no other change.
    /// </summary>
    public async Task AddWareHouseTransactionAsync(AddWareHouseTransactionDto warehouseTransaction,
        bool saveNow = false)
    {
        Ensure.ArgumentNotNull(warehouseTransaction, nameof(warehouseTransaction));

        var transaction = _mapper.Map<WarehouseTransaction>(warehouseTransaction);

        await _context.WarehouseTransactions.AddAsync(transaction);

        if (saveNow)
        {
            await _context.SaveChangesAsync();
        }
    }

    public async Task RollBackWareHouseOperationAsync(RollbackWarehouseOperationDto request)
    {
        // The transactions are matched on every reference id at once. Under EF Core's null
        // comparison, a null id in the request matches only transactions whose id is also null.
        var transactions = await _context.WarehouseTransactions.Where(x =>
                x.MaterialId == request.MaterialId && x.ReceptionId == request.ReceptionId &&
                x.PurchaseFactorId == request.PurchaseFactorId && x.SaleFactorId == request.SaleFactorId &&
                x.WareHouseTransferId == request.WareHouseTransferId &&
                x.WareHouseReleaseId == request.WareHouseReleaseId)
            .ToListAsync();

        // The removals are only staged here. The first reversal's own SaveChangesAsync commits
        // them together with its stock change.
        _context.WarehouseTransactions.RemoveRange(transactions);

        foreach (var transaction in transactions)
        {
            // Outgoing moves are added back. Incoming moves are subtracted with validation off, so
            // stock that was received as 10 but now stands at 4 ends at 0 instead of throwing.
            if (transaction.TransactionType == WareHouseTransactionType.Outgoing)
            {
                // The two flags are ignoreTransaction and isPurchaseFactor, so a reversal logs no
                // new transaction.
                await IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
                {
                    MaterialId = transaction.MaterialId,
                    WareHouseId = transaction.WareHouseId,
                    SubUnitCount = transaction.Count,
                    ReceptionId = request.ReceptionId,
                    PurchaseFactorId = request.PurchaseFactorId,
                    SaleFactorId = request.SaleFactorId,
                    WareHouseTransferId = request.WareHouseTransferId,
                    WareHouseReleaseId = request.WareHouseReleaseId,
                }, true, true);
            }
            else
            {
                // The first flag skips the stock check and the second suppresses logging; the
                // stock row must still exist or this throws.
                await DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
                {
                    MaterialId = transaction.MaterialId,
                    WareHouseId = transaction.WareHouseId,
                    SubUnitCount = transaction.Count,
                    ReceptionId = request.ReceptionId,
                    PurchaseFactorId = request.PurchaseFactorId,
                    SaleFactorId = request.SaleFactorId,
                    WareHouseTransferId = request.WareHouseTransferId,
                    WareHouseReleaseId = request.WareHouseReleaseId,
                }, true, true, true);
            }
        }

        // This saves whatever is still staged, which includes the removals when no transaction
        // matched a reversal.
        await _context.SaveChangesAsync();
    }
}
