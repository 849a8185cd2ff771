/*
 * Builds a per-accounting-person summary of warehouse transactions in a date range. Rows tied to a
 * purchase factor with a positive accounting person id are loaded, and each row's unit price and
 * count go into input or output columns by transaction type. Each person's display name is then
 * fetched from the external accounting service. Finally rows are grouped, summed and ordered by
 * person id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialBuy;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    public async Task<SaleOverviewByAccountingPersonResponse> SalesOverviewByAccountingPersonAsync(
        SalesOverviewRequest request)
    {
        var centerId = _centerService.GetCenterId();

        // Both ends of the date range are inclusive. A row whose type is neither Incoming nor
        // Outgoing adds only zeros, and the second-unit columns are always zero here.
        var items = await _context.WarehouseTransactions
            .AsNoTracking()
            .Include(x => x.PurchaseFactor)
            .Where(x => x.CreateDate >= request.From
                        && x.CreateDate <= request.UpTo
                        && x.PurchaseFactor.AccountingPersonId > 0)
            .Select(x => new SaleOverviewByAccountingPersonResponse.tmp
            {
                Id = x.Id,
                WareHouseId = x.WareHouseId,
                WareHouseName = x.Warehouse.Title,
                AccountingPersonId = x.PurchaseFactor.AccountingPersonId,
                AccountingPersonName = "",
                InputFirstUnitPrice = x.TransactionType == WareHouseTransactionType.Incoming ? x.UnitPrice ?? 0 : 0,
                InputSecondUnitPrice = 0,
                InputFirstUnitCount = x.TransactionType == WareHouseTransactionType.Incoming ? x.Count : 0,
                InputSecondUnitCount = 0,
                OutputFirstUnitPrice = x.TransactionType == WareHouseTransactionType.Outgoing ? x.UnitPrice ?? 0 : 0,
                OutputSecondUnitPrice = 0,
                OutputFirstUnitCount = x.TransactionType == WareHouseTransactionType.Outgoing ? x.Count : 0,
                OutputSecondUnitCount = 0,
            }).ToListAsync();

        // The lookup runs once per transaction row, not once per distinct person, so a person with
        // many rows is fetched many times.
        foreach (var item in items)
        {
            try
            {
                // The query filter requires an id greater than zero, which guarantees the nullable
                // id has a value here.
                var accountingPerson =
                    await _albenorAccountingService.GetAccountingPersonByIdAsync(new() { Id = item.AccountingPersonId!.Value });
                // If Name is empty, the name is built as first name, a space, then last name. If
                // the lookup throws, the name stays empty, and those rows group under that id with
                // an empty name.
                item.AccountingPersonName = string.IsNullOrEmpty(accountingPerson.Name)
                    ? accountingPerson.FirstName + " " + accountingPerson.LastName
                    : accountingPerson.Name;
            }
            catch
            {
            }
        }

        // Amounts are the sums of count times price per row. For example, incoming rows of 3 at 10
        // and 2 at 5 give an InputAmount of 40, while InputFirstUnitPrice sums to 15.
        var res = items.GroupBy(x => new { x.AccountingPersonId, x.AccountingPersonName }).Select(g =>
            new SaleOverviewByAccountingPersonResponse.Detail
            {
                WareHouseId = g.Key.AccountingPersonId,
                WareHouseName = g.Key.AccountingPersonName,
                InputFirstUnitPrice = g.Sum(x => x.InputFirstUnitPrice),
                InputSecondUnitPrice = g.Sum(x => x.InputSecondUnitPrice),
                InputFirstUnitCount = g.Sum(x => x.InputFirstUnitCount),
                InputSecondUnitCount = g.Sum(x => x.InputSecondUnitCount),
                OutputFirstUnitPrice = g.Sum(x => x.OutputFirstUnitPrice),
                OutputSecondUnitPrice = g.Sum(x => x.OutputSecondUnitPrice),
                OutputFirstUnitCount = g.Sum(x => x.OutputFirstUnitCount),
                OutputSecondUnitCount = g.Sum(x => x.OutputSecondUnitCount),
                InputAmount = g.Sum(x => x.InputFirstUnitCount * x.InputFirstUnitPrice) +
                              g.Sum(x => x.InputSecondUnitCount * x.InputSecondUnitPrice),
                OutputAmount = g.Sum(x => x.OutputFirstUnitCount * x.OutputFirstUnitPrice) +
                               g.Sum(x => x.OutputSecondUnitCount * x.OutputSecondUnitPrice)
            }).OrderBy(x => x.WareHouseId).ToList();

        return new SaleOverviewByAccountingPersonResponse()
        {
            List = res
        };
    }
}
