/*
 * Builds sales reports for one center from confirmed sale invoices, plus two lookups used around a
 * single invoice or patient. The overview methods each open a fresh context from _contextFactory
 * and read with AsNoTracking. They project each sale into a flat
 * SaleOverviewByAccountingPersonResponse.tmp row, group the rows in memory, and sum the numeric
 * fields per group into a Detail whose WareHouseId/WareHouseName carry the group's id and label.
 * The profit-and-loss report and the warning lookup go through _factorRepository instead of
 * querying the context directly. No method writes to the database.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.Contracts.Persistence.Repositories;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services.Dashboard;
using VelraNo.Application.Contracts.Services.ExtraFactor;
using VelraNo.Application.Contracts.Services.Patients;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Extensions;
using VelraNo.Common;
using VelraNo.Common.Exceptions;
using VelraNo.Common.Utilities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.Factors;
using VelraNo.Domain.Entities.PriceObjects;
using VelraNo.Domain.Entities.Safir;
using VelraNo.Domain.Entities.Settings;
using VelraNo.Domain.Enums.Factor;
using VelraNo.Domain.Enums.Financial;
using VelraNo.Infrastructure.CustomExceptions;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;
#endregion

namespace VelraNo.Infrastructure.Services
{
    public partial class SaleFactorService : ISaleFactorService, IScopedDependency
    {
        /// <summary>
        /// Groups confirmed sales of the center by accounting person, one Detail per person, sorted
        /// by accounting person id. Unlike the other overview methods, the reception date is
        /// compared as a full timestamp, so a sale later in the ToDate day than ToDate's time of
        /// day is left out.
        /// </summary>
        public async Task<List<SaleOverviewByAccountingPersonResponse.Detail>> CalculateSaleOverviewByAccountPerson(BaseCenterDto centerInfo, SalesOverviewRequest request)
        {
            await using var ctx = await _contextFactory.CreateDbContextAsync();

            #region Get Safir

            // The "yyyyMMdd" strings are fixed-width digits, so the ordinal string comparisons
            // below order them the same way as the days they encode, and the range is inclusive at
            // both ends.
            var startDate = request.FromDate.ToMiladiDateTime().ToString("yyyyMMdd");
            var endDate = request.ToDate.ToMiladiDateTime().ToString("yyyyMMdd");
            var safir = await ctx.Safir.AsNoTracking().Where(c => c.Date != null && string.Compare(c.Date, startDate, StringComparison.Ordinal) >= 0 && string.Compare(c.Date, endDate, StringComparison.Ordinal) <= 0).ToListAsync();

            #endregion Get Safir

            // Rows come back newest Id first; every numeric field is set in the projection itself,
            // so nothing from the database feeds the sums below except through these assignments.
            var sales = await ctx.Sales.AsNoTracking()
                .OrderByDescending(x => x.Id)
                .Where(x => x.IsConfirmed)
                .Where(x => x.ReceptionDate >= request.FromDate && x.ReceptionDate <= request.ToDate && x.CenterId == centerInfo.Id)
                .Select(x => new SaleOverviewByAccountingPersonResponse.tmp
                {
                    Createduser = x.Createduser,
                    Lastmodifieduser = x.Lastmodifieduser,
                    AccountingPersonId = x.AccountingPersonId,
                    AccountingPersonName = x.AccountingPerson!.Label,
                    SaleId = x.Id,
                    IsActiveStatus = true,
                    InputFirstUnitPrice = 0,
                    OutputFirstUnitPrice = 0,
                    InputSecondUnitCount = 0,
                    InputSecondUnitPrice = 0,
                    OutputSecondUnitCount = 0,
                    OutputSecondUnitPrice = 0,
                    InputFirstUnitCount = 0,
                    OutputFirstUnitCount = 0,
                    UseForAccount = x.UseForAccount,
                    NeedToRegistrationInSafir = x.NeedToRegistrationInSafir,
                })
                .ToListAsync();

            #region Get Sales Details

            var saleIds = sales.Select(c => c.SaleId).ToList();
            var salesDetails = await ctx.SaleDetails.AsNoTracking().Where(c => saleIds.Contains(c.SaleId)).ToListAsync();

            #endregion Get Sales Details

            // The key is the id together with the label, so the same id seen with two different
            // labels would produce two Detail rows. Each amount adds the first-unit count×price
            // sum to the second-unit one; for example, rows (2×5) and (3×4) give 10 + 12 = 22.
            return sales
                .GroupBy(x => new
                {
                    x.AccountingPersonId,
                    x.AccountingPersonName
                })
                .Select(g => new SaleOverviewByAccountingPersonResponse.Detail()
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
                    InputAmount = g.Sum(x => x.InputFirstUnitCount * x.InputFirstUnitPrice) + g.Sum(x => x.InputSecondUnitCount * x.InputSecondUnitPrice),
                    OutputAmount = g.Sum(x => x.OutputFirstUnitCount * x.OutputFirstUnitPrice) + g.Sum(x => x.OutputSecondUnitCount * x.OutputSecondUnitPrice)

                })
                .OrderBy(x => x.WareHouseId)
                .ToList();
        }
        /// <summary>
        /// Lists each sold line returned by the repository for the center and period as a Detail
        /// keyed by material id, ordered by sale date. centerInfo.Id must have a value, or the
        /// `!.Value` access throws before the repository is called.
        /// </summary>
        public async Task<List<SaleOverviewByProfitAndLossResponse.Detail>> CalculateSaleOverviewByProfitAndLoss(BaseCenterDto centerInfo, SalesOverviewRequest request)
        {
            await using var ctx = await _contextFactory.CreateDbContextAsync();
            #region Get Sale Details

            var saleDetails = await _factorRepository.GetSalesToCalculateSalesAmount(
                request.FromDate.ToMiladiDateTime(), request.ToDate.ToMiladiDateTime(), centerInfo.Id!.Value);

            #endregion Get Sale Details

            #region MapDetails

            // SaleAmount is UnitPrice converted to decimal and multiplied by Count before rounding
            // with ToRoundMoney; a line with UnitPrice 2.5 and Count 4 gives 10 before rounding.
            List<SaleOverviewByProfitAndLossResponse.Detail> result = saleDetails
                .Select(x => new SaleOverviewByProfitAndLossResponse.Detail()
                {
                    Id = x.MaterialId,
                    MaterialName = x.MaterialName,
                    SaleAmount = ((decimal)x.UnitPrice * x.Count).ToRoundMoney(),
                    Count = x.Count,
                    MainUnitName = x.UnitType,
                    SubUnitName = x.SubUnitType,
                    SaleDate = x.SaleDate
                })
                .ToList();

            #endregion MapDetails

            // Distinct keeps the receipt query to one entry per material even when the same
            // material sold on several lines.
            var materialIds = result.Select(x => x.Id).Distinct().ToList();

            #region AveragePricesForMaterial

            List<decimal> averageWarePrices = new();

            // Receipt averages are computed only when consumable receipts are not disabled;
            // otherwise averageWarePrices stays an empty list.
            if (request.DisableConsumableReceipts == false)
            {
                #region GetWarehouseReceiptsDetails

                var warehouseReceiptsDetails = await _factorRepository.GetWarehouseReceiptsToCalculatePurchaseAveragePrice(

                    request.FromDate.ToMiladiDateTime(),
                    request.ToDate.ToMiladiDateTime(),
                    centerInfo.Id!.Value,
                    materialIds);

                #endregion GetWarehouseReceiptsDetails

                #region CalculateAveragePrices

                // Each entry is the mean SubUnitPurchasePrice of one material's receipts, in
                // ascending material id order; the material id itself is dropped, so the position
                // in the list is the only link back to the material.
                averageWarePrices = warehouseReceiptsDetails
                    .GroupBy(x => x.MaterialId)
                    .Select(x => new
                    {
                        MaterialId = x.Key,
                        AvereagePurchasePrice = x.Average(p => p.SubUnitPurchasePrice)
                    })
                    .OrderBy(k => k.MaterialId)
                    .Select(v => v.AvereagePurchasePrice)
                    .ToList();

                #endregion CalculateAveragePrices
            }

            #endregion AveragePricesForMaterial

            // OrderBy is a stable sort, so lines sharing a SaleDate keep the order the repository
            // returned them in.
            return result.OrderBy(x => x.SaleDate).ToList();
        }
        /// <summary>
        /// Groups confirmed sales of the center by patient, comparing only the date part of
        /// ReceptionDate, so the whole FromDate and ToDate days are included regardless of time of
        /// day.
        /// </summary>
        public async Task<List<SaleOverviewByAccountingPersonResponse.Detail>> CalculateSaleOverviewByPatient(BaseCenterDto centerInfo, SalesOverviewRequest request)
        {
            await using var ctx = await _contextFactory.CreateDbContextAsync();

            #region Get Safir

            var startDate = request.FromDate.ToMiladiDateTime().ToString("yyyyMMdd");
            var endDate = request.ToDate.ToMiladiDateTime().ToString("yyyyMMdd");
            var safir = await ctx.Safir.AsNoTracking().Where(c => c.Date != null && string.Compare(c.Date, startDate, StringComparison.Ordinal) >= 0 && string.Compare(c.Date, endDate, StringComparison.Ordinal) <= 0).ToListAsync();

            #endregion Get Safir

            var sales = await ctx.Sales.AsNoTracking()
                .OrderByDescending(x => x.Id)
                .Where(x => x.IsConfirmed)
                .Where(x => x.ReceptionDate.Date >= request.FromDate.Date && x.ReceptionDate.Date <= request.ToDate.Date && x.CenterId == centerInfo.Id)
                .Select(x => new SaleOverviewByAccountingPersonResponse.tmp
                {
                    PatientId = x.PatientId,
                    PatientName = x.Patient.PatientInfo.ConcatedFullName,
                    SaleId = x.Id,
                    IsActiveStatus = true,
                    InputFirstUnitPrice = 0,
                    OutputFirstUnitPrice = 0,
                    InputSecondUnitCount = 0,
                    InputSecondUnitPrice = 0,
                    OutputSecondUnitCount = 0,
                    OutputSecondUnitPrice = 0,
                    InputFirstUnitCount = 0,
                    OutputFirstUnitCount = 0,
                    UseForAccount = x.UseForAccount,
                    NeedToRegistrationInSafir = x.NeedToRegistrationInSafir,
                })
                .ToListAsync();

            #region Get Sales Details

            var saleIds = sales.Select(c => c.SaleId).ToList();
            var salesDetails = await ctx.SaleDetails.AsNoTracking().Where(c => saleIds.Contains(c.SaleId)).ToListAsync();

            #endregion Get Sales Details

            // The group's label is taken from its first row; a group is never empty, so
            // FirstOrDefault does not return null here. With no OrderBy, groups appear in the
            // order their first row occurs, which is the patient's highest sale Id first.
            return sales
                .GroupBy(x => x.PatientId)
                .Select(g => new SaleOverviewByAccountingPersonResponse.Detail()
                {
                    WareHouseId = g.Key,
                    WareHouseName = g.FirstOrDefault()!.PatientName,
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
                ).ToList();
        }
        /// <summary>
        /// Returns a printable summary for one invoice: reception date, total material cost and
        /// patient identification. The invoice must belong to the given center and not be deleted;
        /// otherwise a not-found ApiException is raised. SingleOrDefaultAsync also throws if more
        /// than one row matches.
        /// </summary>
        public async Task<SaleFactorMaterialSumResponse> GetSumOfSaleFactorMaterials(BaseCenterDto centerInfo, int saleId)
        {
            #region Get Sale Factor
            using var ctx = await _contextFactory.CreateDbContextAsync();
            var sale = await ctx.Sales.SingleOrDefaultAsync(x => x.Id == saleId && x.CenterId == centerInfo.Id && !x.IsDeleted);
            if (sale is null)
            {
                throw ApiException.NotFoundException(ErrorMessages.FactorNotFound);
            }
            #endregion Get Sale Factor

            #region Get Sale Details

            // The detail rows are loaded first and summed in memory. When the invoice has no detail
            // rows the sum is zero, so a cost of zero is reported instead of failing.
            var materialsCost = (await ctx.SaleDetails
                .OrderByDescending(x => x.Id)
                .Where(x => x.SaleId == saleId)
                .ToListAsync())
                .Select(x => ((decimal?)x.UnitPrice * x.GetFirstRemainedCount()))
                .Sum() ?? 0;

            #endregion Get Sale Details

            // "N0" formats the cost with the current culture's group separators and no decimals,
            // so 12345.6 becomes "12,346" under an English culture. In "yyyy/MM/dd" the slashes
            // are replaced by the culture's date separator.
            return new SaleFactorMaterialSumResponse()
            {
                Date = sale.ReceptionDate.ToString("yyyy/MM/dd"),
                MaterialsCost = materialsCost.ToString("N0"),
                PatientName = $"{sale.Patient.GetFullNameWithTitle()} - {sale.Patient.MelliCode}",
                PatientOldFileNumber = $"{sale.Patient.OldFileNumber}"
            };
        }
        /// <summary>
        /// Checks for this patient's sale orders at the center that the repository reports as not
        /// registered in daily services since dateFrom, and turns any it finds into a warning
        /// payload.
        /// </summary>
        public async Task<SignalRFactorWarningDto> GetSalesSignalRWarningMessage(int centerId, int patientId)
        {
            string warningMessage = "";
            // The window starts at midnight UTC two days before the current UTC day, so a call at
            // any time on day D looks back to the start of day D-2.
            var dateFrom = DateTime.UtcNow.Date.AddDays(-2);

            #region CheckSaleFactorOrders

            var notRegisteredInDailyServicesList = await _factorRepository.GetNotRegisteredInDailyService(centerId, patientId, dateFrom);
            if (notRegisteredInDailyServicesList.Any())
            {
                warningMessage = GetNotRegisteredInDailyServiceMessage(notRegisteredInDailyServicesList);
            }

            #endregion CheckSaleFactorOrders

            // HaveWarning follows the message text rather than the list, so if the formatter
            // returns blank or whitespace text the payload reports no warning.
            return new SignalRFactorWarningDto()
            {
                HaveWarning = !string.IsNullOrWhiteSpace(warningMessage),
                WarningMessage = warningMessage
            };
        }
        /// <summary>
        /// One overview that covers both groupings: WithPatients groups by patient, and any other
        /// ResultMode groups by accounting person. Dates are compared by day only, as in the
        /// patient overview. Groups keep first-appearance order from the Id-descending list, not an
        /// id sort.
        /// </summary>
        public async Task<List<SaleOverviewByAccountingPersonResponse.Detail>> CalculateSalesOverview(BaseCenterDto centerInfo, SalesOverviewRequest request)
        {
            await using var ctx = await _contextFactory.CreateDbContextAsync();

            #region Get Safir

            // Both bounds use the fixed-width "yyyyMMdd" form, so the ordinal comparisons below
            // act as an inclusive day range.
            string startDate = request.FromDate.ToMiladiDateTime().ToString("yyyyMMdd"),
                endDate = request.ToDate.ToMiladiDateTime().ToString("yyyyMMdd");
            var safir = await ctx.Safir.AsNoTracking()
                .Where(c => c.Date != null && string.Compare(c.Date, startDate, StringComparison.Ordinal) >= 0 &&
                            string.Compare(c.Date, endDate, StringComparison.Ordinal) <= 0)
                .ToListAsync();

            #endregion Get Safir

            // Null creator and modifier names are replaced with empty strings here, unlike the
            // accounting-person overview, which copies them as they are.
            List<SaleOverviewByAccountingPersonResponse.tmp> sales = await ctx.Sales.AsNoTracking()
                .OrderByDescending(x => x.Id)
                .Where(x => x.IsConfirmed)
                .Where(x => x.ReceptionDate.Date >= request.FromDate.Date && x.ReceptionDate.Date <= request.ToDate.Date &&
                            x.CenterId == centerInfo.Id)
                .Select(x => new SaleOverviewByAccountingPersonResponse.tmp
                {
                    Createduser = x.Createduser ?? "",
                    Lastmodifieduser = x.Lastmodifieduser ?? "",
                    AccountingPersonId = x.AccountingPersonId,
                    AccountingPersonName = x.AccountingPerson.Label,
                    PatientId = x.PatientId,
                    PatientName = x.Patient.PatientInfo.ConcatedFullName,
                    SaleId = x.Id,
                    IsActiveStatus = true,
                    InputFirstUnitPrice = 0,
                    OutputFirstUnitPrice = 0,
                    InputSecondUnitCount = 0,
                    InputSecondUnitPrice = 0,
                    OutputSecondUnitCount = 0,
                    OutputSecondUnitPrice = 0,
                    InputFirstUnitCount = 0,
                    OutputFirstUnitCount = 0,
                    UseForAccount = x.UseForAccount,
                    NeedToRegistrationInSafir = x.NeedToRegistrationInSafir
                })
                .ToListAsync();

            #region Get Sales Details

            List<int> saleIds = sales.Select(c => c.SaleId).ToList();
            var salesDetails = await ctx.SaleDetails.AsNoTracking().Where(c => saleIds.Contains(c.SaleId))
                .ToListAsync();

            #endregion Get Sales Details

            var materials = await ctx.Materials.AsNoTracking().ToListAsync();
            // The mode is read once into a local so the key selector and the projection below
            // always agree on which grouping is in effect.
            var resultMode = request.ResultMode;
            // Both branches of the key selector must have the same type for the conditional to
            // compile, so PatientId and AccountingPersonId are grouped under one key type. In
            // accounting-person mode WareHouseId is read back from the group's first row, falling
            // back to 0 when that value is missing.
            var result = sales
                .GroupBy(x => resultMode == SalesOverviewResultModeEnum.WithPatients
                    ? x.PatientId
                    : x.AccountingPersonId)
                .Select(g => new SaleOverviewByAccountingPersonResponse.Detail
                {
                    WareHouseId = resultMode == SalesOverviewResultModeEnum.WithPatients
                        ? g.Key
                        : g.FirstOrDefault()?.AccountingPersonId ?? 0,
                    WareHouseName = resultMode == SalesOverviewResultModeEnum.WithPatients
                        ? g.FirstOrDefault()?.PatientName
                        : g.FirstOrDefault()?.AccountingPersonName,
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
                })
                .ToList();
            // The list is returned unsorted, in the order groups were first met.
            return result;
        }
    }
}
