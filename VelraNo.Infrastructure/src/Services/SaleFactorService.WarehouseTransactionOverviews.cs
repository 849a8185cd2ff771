/*
 * Builds two date-range sale reports from warehouse transactions and sale invoice lines, and
 * re-posts the stock rows and financial document of one saved invoice. The per-warehouse report
 * runs one query and does all its summing in memory. The profit report passes invoice lines and
 * stock movements through _commonService.GetSortWithProfitSettingAsync, then prices each material
 * against its average purchase price over input rows that still hold stock. Re-posting runs inside
 * one database transaction: it rewrites the warehouse transaction row of each invoice line,
 * deletes the invoice's financial document lines, rebuilds them through _commonService and
 * recalculates shareholder accounts. Failures there are not thrown but recorded on _unitOfWork's
 * error list.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Common;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Financial;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.Utilities.Api;
using VelraNo.Application.Utilities.Common;
using VelraNo.Application.Utilities.Interface;
using VelraNo.Application.Utilities.Utils.Convertor;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Access;
using VelraNo.Domain.Entities.Product;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Enums;
using VelraNo.Persistence.Context;
using System.Data;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    /// <summary>
    /// Returns one summary row per warehouse that has transactions in the requested range, ordered
    /// by warehouse id.
    /// </summary>
    public async Task<SaleOverviewByWareHouseResponse> SaleOverviewByWareHouse(SalesOverviewRequest request)
    {
        var centerId = _commonService.GetCenterId();

        // Both date bounds are inclusive. Type 1 rows feed only the input columns and type 2 rows
        // only the output columns, so any other type adds zero to both; the second-unit columns
        // are always zero.
        var data = await _context.WarehouseTransactions.AsNoTracking()
            .Where(x => x.CreateDate >= request.From && x.CreateDate <= request.UpTo)
            .Select(x => new
            {
                x.Id,
                WarehouseId = x.WareHouseId,
                WareHouseName = x.Warehouse.Title,
                InputFirstUnitPrice = (decimal)(x.TransactionType == 1 ? x.UnitPrice ?? 0 : 0),
                InputSecondUnitPrice = 0,
                InputFirstUnitCount = x.TransactionType == 1 ? x.Count : 0,
                InputSecondUnitCount = 0,
                OutputFirstUnitPrice = (decimal)(x.TransactionType == 2 ? x.UnitPrice ?? 0 : 0),
                OutputSecondUnitPrice = 0,
                OutputFirstUnitCount = x.TransactionType == 2 ? x.Count : 0,
                OutputSecondUnitCount = 0,
            })
            .ToListAsync();

        // Grouping runs in memory on the loaded list. Price columns are plain sums of unit prices,
        // not averages, while the amount columns weight each row by its count: input rows of 3 at
        // 10 and 2 at 20 give InputFirstUnitPrice 30, InputFirstUnitCount 5 and InputAmount 70.
        var list = data
            .GroupBy(x => new { x.WarehouseId, x.WareHouseName })
            .Select(g => new SaleOverviewByWareHouseResponse.Detail
                    {
                        WareHouseId = g.Key.WarehouseId,
                        WareHouseName = g.Key.WareHouseName,
                        InputFirstUnitPrice = g.Sum(x => x.InputFirstUnitPrice),
                        InputSecondUnitPrice = g.Sum(x => x.InputSecondUnitPrice),
                        InputFirstUnitCount = g.Sum(x => x.InputFirstUnitCount),
                        InputSecondUnitCount = g.Sum(x => x.InputSecondUnitCount),

                        OutputFirstUnitPrice = g.Sum(x => x.OutputFirstUnitPrice),
                        OutputSecondUnitPrice = g.Sum(x => x.OutputSecondUnitPrice),

                        OutputFirstUnitCount = g.Sum(x => x.OutputFirstUnitCount),
                        OutputSecondUnitCount = g.Sum(x => x.OutputSecondUnitCount),

                        InputAmount = g.Sum(x => x.InputFirstUnitCount * x.InputFirstUnitPrice) + g.Sum(x => x.InputSecondUnitCount * x.InputSecondUnitPrice),
                        OutputAmount = g.Sum(x => x.OutputFirstUnitCount * x.OutputFirstUnitPrice) + g.Sum(x => x.OutputSecondUnitCount * x.OutputSecondUnitPrice)
                    }
                   )
            .OrderBy(x => x.WareHouseId)
            .ToList();

        return new SaleOverviewByWareHouseResponse()
        {
            List = list
        };
    }
    /// <summary>
    /// Returns one profit row per material sold in the range, with a reporting profit measured
    /// against the average open purchase price and a calculated profit from each row's profit
    /// settings.
    /// </summary>
    public async Task<SaleOverviewByProfitAndLossResponse> SaleOverviewByProfitAndLoss(SalesOverviewRequest request)
    {
        var centerId = _commonService.GetCenterId();

        // Only lines whose invoice has TypeId 1 and whose LastActionDate falls in the inclusive
        // range are read; a null fee, count, price or discount becomes 0 and a null IsFee becomes
        // false.
        var detailQuery = await _unitOfWork.DetailFactors
            .Where(x => x.SaleFactor.TypeId == 1)
            .Where(x => x.LastActionDate >= request.From && x.LastActionDate <= request.UpTo)
            .Select(x => new FactorDetailByProfitAndLossDto
            {
                DocumentStatusId = x.SaleFactor.DocumentStatusId,
                AccountingStatus = x.AccountingStatus,
                CreateDate = x.LastActionDate,
                MaterialId = x.MaterialFlatId,
                Fee = x.Fee ?? 0,
                IsFee = x.IsFee ?? false,
                Per1 = x.Count ?? 0,
                StdPrice = x.Price ?? 0,
                DscAmount = x.DscAmount ?? 0,
            }).ToListAsync();

        // Only these four transaction types, created within the same inclusive range, are read; a
        // null unit price becomes 0.
        var warehouseTransactionQuery = await _context.WarehouseTransactions.AsNoTracking()
            .Where(x => x.TransactionType == AppConstants.Warehouse.ToList ||
                        x.TransactionType == AppConstants.Warehouse.Output ||
                        x.TransactionType == AppConstants.Warehouse.OutputObsolete ||
                        x.TransactionType == AppConstants.Warehouse.Input)
            .Where(x => x.CreateDate >= request.From && x.CreateDate <= request.UpTo)
            .Select(x => new OverviewTransactionDto()
            {
                WareHouseId = x.WareHouseId,
                MaterialFlatId = x.MaterialFlatId,
                TransactionType = x.TransactionType,
                Price = x.UnitPrice ?? 0,
                Count = x.Count,
                UnitId = x.UnitId,
                MaterialType = x.MaterialType,
                SecondPerFirst = x.SecondPerFirst,
                RemainingThreshold = x.RemainingThreshold,
            })
            .ToListAsync();

        // The rows this returns, built from both lists and the range, are what the grouping below
        // works on.
        var sales = await _commonService.GetSortWithProfitSettingAsync(warehouseTransactionQuery, detailQuery, request.From, request.UpTo);

        // Computed in the database over every input row still holding stock (RemainingThreshold
        // above 0), regardless of the request dates; rows whose unit price is null count as 0 in
        // the average.
        var data = await _context.WarehouseTransactions.AsNoTracking()
            .Where(x => x.RemainingThreshold > 0)
            .Where(x => x.TransactionType == AppConstants.Warehouse.Input)
            .Select(x => new
            {
                Id = x.MaterialFlatId,
                UnitPrice = x.UnitPrice ?? 0
            })
            .GroupBy(x => x.Id)
            .Select(x => new
            {
                Id = x.Key,
                Avg = (decimal)x.Average(p => p.UnitPrice)
            }).ToListAsync();

        var list = sales.GroupBy(x => x.MaterialFlatId)
            .Select(g =>
            {
                // A material with no open input rows gets an average of 0, so its reporting profit
                // becomes its full sale price times its second-unit count.
                var avg = data.FirstOrDefault(x => x.Id == g.Key)?.Avg ?? 0;

                var reportingProfit = g.Sum(x => (x.UnitPrice-avg) * x.SecondUnitCount);

                // Each row picks one rule: a PurchasePriceCoefficient strictly between 0 and 100
                // gives that percent of UnitPrice (20 on a price of 500 gives 100); otherwise
                // ProfitChange 0 takes DetailDscAmount as is, 1 uses InvoicePrice minus
                // DetailDscAmount times SecondUnitCount, and any other value uses UnitPrice in
                // place of InvoicePrice. A coefficient of exactly 0 or 100 falls through to the
                // ProfitChange rules.
                var calculatedProfit = g.Sum(x =>
                                            x.PurchasePriceCoefficient > 0 &&
                                            x.PurchasePriceCoefficient < 100
                                                ? x.PurchasePriceCoefficient * x.UnitPrice / 100
                                                : x.ProfitChange == 0
                                                    ? x.DetailDscAmount
                                                    : x.ProfitChange == 1 
                                                         ? (x.InvoicePrice - x.DetailDscAmount) * x.SecondUnitCount
                                                         : (x.UnitPrice - x.DetailDscAmount) * x.SecondUnitCount);

                // ActualProfit receives the same value as CalculatedProfit; UnitPrice is an
                // unweighted mean of row prices and the title is taken from the group's first row.
                return new SaleOverviewByProfitAndLossResponse.Detail()
                {
                    MaterialFlatId = g.Key,
                    MaterialFlatTitle = g.First().ShowTitle,

                    UnitPrice = g.Average(x => x.UnitPrice),
                    Count = g.Sum(x => x.FirstCount),

                    ReportingProfit = reportingProfit,
                    CalculatedProfit = calculatedProfit,
                    ActualProfit = calculatedProfit,
                };
            }
          ).ToList();

        return new SaleOverviewByProfitAndLossResponse()
        {
            List = list
        };
    }
    /// <summary>
    /// Rewrites the stored warehouse transactions of a saved invoice from its current lines, then
    /// rebuilds its financial document, all within one transaction.
    /// </summary>
    public async Task RepeatAccountingByFactor(EditSaleFactorDto editSaleFactorDto)
    {
        await using var dbContextTransaction = await _context.Database.BeginTransactionAsync();

        try
        {
            // Both reads are untracked, so edits to these objects are never saved; the warehouse
            // is the first one found with CenterRef 1, with no ordering applied.
            var warehouse = await _context.Warehouses.AsNoTracking().FirstOrDefaultAsync(x => x.CenterRef == 1);
            var saleFactor = await _context.SaleFactors.AsNoTracking()
                .Include(x => x.Details)
                .FirstOrDefaultAsync(x => x.Id == editSaleFactorDto.Id);


            // Picks which warehouse transaction belongs to each invoice line: the row with
            // RemainingThreshold 1 for a return and 4 for every other type.
            var remainingCount = saleFactor.TypeId == AppConstants.SaleFactor.Return ? 1 : 4;

            // A return posts to the warehouse named on the invoice given in RelToRef, not to the
            // center's default warehouse. Guid.Parse throws on a malformed RelToRef, and a null
            // WarehouseId becomes 0. The id is set on an untracked copy, so it is never saved back
            // to the warehouse row.
            if (saleFactor.TypeId == AppConstants.SaleFactor.Return)
                warehouse.Id = await _invoiceContext
                        .Invoices.AsNoTracking()
                        .Where(r => r.Id == Guid.Parse(saleFactor.RelToRef))
                        .Select(r => r.WarehouseId)
                        .FirstOrDefaultAsync()
                    ?? 0;

            foreach (var item in saleFactor.Details)
            {
                var untId = item.UnitId;
                var count = item.Count ?? 0;

                // This query is tracked, so the edits below are written by SaveChangesAsync.
                var warehouseTransaction = await _context.WarehouseTransactions.FirstOrDefaultAsync(x => x.RemainingThreshold == remainingCount && x.SaleFactorDetailRef == item.Id);

                // For a sale, Discount holds a per-unit amount. The assignments run in order and
                // each later one replaces the earlier: base discount, then fee, then percent
                // discount, then free discount.
                if (saleFactor.TypeId == AppConstants.SaleFactor.Factor)
                {
                    warehouseTransaction.WareHouseId = warehouse.Id;
                    warehouseTransaction.UnitId = item.UnitId;
                    warehouseTransaction.UnitPrice = item.Price ?? 0;
                    warehouseTransaction.Discount = item.DscAmount ?? 0;

                    if (item.IsFee == true)
                    {
                        warehouseTransaction.Fee = item.Fee;
                        warehouseTransaction.Discount = (item.Price ?? 0) - (item.Fee ?? 0);
                    }

                    if (item.DscType == AppConstants.SaleFactorDetail.Percent)
                    {
                        if (item.DscAmount > 0)
                        {
                            // Taking the percent of the line total and dividing by the count gives
                            // a per-unit discount: price 200, count 3 and 10 percent give 600 * 10
                            // / 100 = 60, then 20 per unit. Any null operand makes the result
                            // null.
                            warehouseTransaction.Discount = ((item.Price * item.Count) * item.DscAmount / 100) / item.Count;
                        }
                    }

                    if (item.FreeDscType == AppConstants.SaleFactorDetail.Percent)
                        warehouseTransaction.Discount = ((item.Price * item.Count) * item.FreeDscAmount / 100) / item.Count;
                    else if (item.FreeDscType == AppConstants.SaleFactorDetail.Rial)
                        warehouseTransaction.Discount = item.FreeDscAmount;
                }
                else if (saleFactor.TypeId == AppConstants.SaleFactor.Return)
                {
                    // For a return, Discount holds the line total rather than a per-unit amount
                    // and Count is rewritten too; price 200, count 3 and 10 percent give a
                    // Discount of 60.
                    warehouseTransaction.WareHouseId = warehouse.Id;
                    warehouseTransaction.UnitPrice = item.Price ?? 0;
                    warehouseTransaction.Count = item.Count ?? 0;
                    warehouseTransaction.Discount = (item.DscAmount ?? 0) * (item.Count ?? 0);
                    warehouseTransaction.UnitId = item.UnitId;

                    if (item.IsFee == true)
                    {
                        warehouseTransaction.Fee = item.Fee;
                    }

                    if (item.DscType == AppConstants.SaleFactorDetail.Percent)
                    {
                        if (item.DscAmount > 0)
                        {
                            warehouseTransaction.Discount = ((item.Price * item.Count) * item.DscAmount / 100);
                        }
                    }

                    if (item.FreeDscType == AppConstants.SaleFactorDetail.Percent)
                        warehouseTransaction.Discount = ((item.Price * item.Count) * item.FreeDscAmount / 100);
                    else if (item.FreeDscType == AppConstants.SaleFactorDetail.Rial)
                        warehouseTransaction.Discount = (item.FreeDscAmount ?? 0) * (item.Count ?? 0);
                }

                // Saves after each line inside the open transaction, so nothing is permanent until
                // the commit; invoice types other than sale and return are not edited but still
                // reach this save.
                await _context.SaveChangesAsync();
            }

            //-- Delete All Finalcial Doc --//
            var docId = saleFactor.FinancialDocRef;

            // ExecuteDeleteAsync issues a bulk delete straight to the database without loading
            // rows into the change tracker, removing every line of the invoice's financial
            // document before it is rebuilt.
            await _unitOfWork.DocumentDetailMains.Where(x => x.DocRef == docId).ExecuteDeleteAsync();

            // Every type other than a sale is posted through the return path.
            if (saleFactor.TypeId == AppConstants.SaleFactor.Factor)
                await _commonService.TurnsOverSale(editSaleFactorDto);
            else
                await _commonService.TurnsOverSaleReturn(editSaleFactorDto);

            await _commonService.ReCalculateShareholdersAccounts();

            await dbContextTransaction.CommitAsync();
        }
        catch (Exception ex)
        {
            // Nothing is rethrown: the transaction is rolled back, earlier errors on _unitOfWork
            // are cleared and one error is recorded. It holds the inner exception's message, or
            // the exception's own, so callers must check _unitOfWork's errors to learn of a
            // failure.
            await dbContextTransaction.RollbackAsync();
            _unitOfWork.ClearErrors();

            var item = new ErrorItem();
            item.ErrorMessageList.Add(ex.InnerException?.Message ?? ex.Message);
            _unitOfWork.AddError(item);
        }
    }
}
