/*
 * Builds sales and warehouse overview reports and holds helpers used when a sale factor is added.
 * Every query is scoped to the current clinic and office from _centerService and reads _context
 * without tracking. The warehouse report groups transactions per warehouse in memory. The
 * profit-and-loss report merges factor headers and factor detail rows into one SQL query, then
 * groups them by calendar day. The pricing, validation and naming helpers work on one request or
 * detail at a time; CalculateMaterialPrice writes its prices back into the request it receives.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared;
using VelraNo.Shared.Constants;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using DNTCommon.Web.Core;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    /// <summary>
    /// Totals incoming and outgoing warehouse movements per warehouse within the optional date
    /// range and returns one row per warehouse, ordered by warehouse id.
    /// </summary>
    public async Task<SaleOverviewByWareHouseResponse>
        SalesOverviewByWareHouseAsync(SalesOverviewRequest request)
    {
        // Every query below is limited to the warehouses of the current center.
        var centerId = _centerService.GetCenterId();
        var cacheQuery = _context.WarehouseTransactions.AsNoTracking()
            .Where(x => x.Warehouse.Department.ClinicId == centerId.ClinicId &&
                        x.Warehouse.Department.OfficeId == centerId.OfficeId);

        // Dates are compared on their Date part, so both bounds include whole days. When FromDate
        // and ToDate are the same day, all of that day's transactions are kept. When only one
        // bound is given, the range is open on the other side. When neither is given, no date
        // filter is applied.
        if (request.FromDate != null && request.ToDate != null)
        {
            cacheQuery = cacheQuery.Where(
                x => x.CreateDate.Date >= request.FromDate.Value.Date &&
                     x.CreateDate.Date <= request.ToDate.Value.Date);
        }
        else
        {
            if (request.FromDate != null)
                cacheQuery = cacheQuery.Where(
                    x => x.CreateDate.Date >= request.FromDate.Value.Date);
            if (request.ToDate != null)
                cacheQuery = cacheQuery.Where(
                    x => x.CreateDate.Date <= request.ToDate.Value.Date);
        }

        // Incoming movements fill the input columns and outgoing ones the output columns. A
        // movement has one unit and one price, so the second-unit columns stay zero.
        var cache = await cacheQuery.Select(x => new
        {
            WarehouseId = x.WareHouseId,
            WareHouseName = x.Warehouse.Title,
            InputFirstUnitPrice = x.TransactionType == WareHouseTransactionType.Incoming
                ? x.UnitPrice ?? 0
                : 0,
            InputSecondUnitPrice = x.TransactionType == WareHouseTransactionType.Incoming
                ? 0L
                : 0,
            InputFirstUnitCount =
                x.TransactionType == WareHouseTransactionType.Incoming
                    ? x.Count
                    : 0,
            InputSecondUnitCount =
                x.TransactionType == WareHouseTransactionType.Incoming
                    ? 0m
                    : 0,

            OutputFirstUnitPrice =
                x.TransactionType == WareHouseTransactionType.Outgoing
                    ? x.UnitPrice ?? 0
                    : 0,
            OutputSecondUnitPrice =
                x.TransactionType == WareHouseTransactionType.Outgoing
                    ? 0L
                    : 0,
            OutputFirstUnitCount =
                x.TransactionType == WareHouseTransactionType.Outgoing
                    ? x.Count
                    : 0,
            OutputSecondUnitCount =
                x.TransactionType == WareHouseTransactionType.Outgoing
                    ? 0m
                    : 0
        }).ToListAsync();

        // Grouping and summing run in memory on the loaded rows. The price columns are sums of
        // unit prices, not averages, while the amounts sum count times price row by row. Example:
        // two incoming rows, 3 at 100 and 2 at 50, give InputFirstUnitPrice 150,
        // InputFirstUnitCount 5 and InputAmount 400.
        var groups = cache.GroupBy(x => new
            {
                x.WarehouseId,
                x.WareHouseName
            })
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
                InputAmount = g.Sum(x => (x.InputFirstUnitCount * x.InputFirstUnitPrice))
                              + g.Sum(x => (x.InputSecondUnitCount * x.InputSecondUnitPrice)),
                OutputAmount = g.Sum(x => (x.OutputFirstUnitCount * x.OutputFirstUnitPrice))
                               + g.Sum(x => (x.OutputSecondUnitCount * x.OutputSecondUnitPrice))
            }).OrderBy(x => x.WareHouseId).ToList();

        return new SaleOverviewByWareHouseResponse
        {
            Details = groups
        };
    }

    /// <summary>
    /// Produces one income row per sale day for the center's factors, optionally limited to a date
    /// range and to a set of accounting persons.
    /// </summary>
    public async Task<SaleOverviewByProfitAndLossResponse> SalesOverviewByProfitAndLossAsync(
        SalesOverviewRequest request)
    {
        // Uses FromDate, or the current time when it is missing, as the cut-off, and passes only
        // the first accounting person id in the list.
        var balancedBefore = await GetBalanceBeforeAsync(
            request.FromDate ?? DateTime.Now,
            request.AccountingPersonId?.FirstOrDefault(),
            null);

        var centerId = _centerService.GetCenterId();

        var cacheQuery = _context.SaleFactors.AsNoTracking()
            .FilterCenter(centerId);

        // Same whole-day date rules as the warehouse report, applied here to SaleDate.
        if (request.FromDate != null && request.ToDate != null)
        {
            cacheQuery = cacheQuery.Where(
                x => x.SaleDate.Date >= request.FromDate.Value.Date
                     && x.SaleDate.Date <= request.ToDate.Value.Date);
        }
        else
        {
            if (request.FromDate != null)
                cacheQuery =
                    cacheQuery.Where(x =>
                        x.SaleDate.Date >= request.FromDate.Value.Date);
            if (request.ToDate != null)
                cacheQuery =
                    cacheQuery.Where(x =>
                        x.SaleDate.Date <= request.ToDate.Value.Date);
        }

        IQueryable<SaleFactor>? query;
        // A null or empty list means no filter by person. Otherwise, only factors whose
        // AccountingPersonId is in the list are kept.
        if (request.AccountingPersonId != null && request.AccountingPersonId.Any())
        {
            query = cacheQuery.Where(x => request.AccountingPersonId.Contains(x.AccountingPersonId));
        }
        else
        {
            query = cacheQuery;
        }

        // Concat translates to SQL only if both projections have the same property names, order
        // and types. That is why Count is 1m here and the literal strings fill the unused fields.
        var cache = await query.Select(x => new
            {
                Id = x.Id,
                MaterialName = "",
                Count = 1m,
                UnitPrice = x.FactorSum < x.InsuranceShareAmount ? x.FactorSum : x.InsuranceShareAmount,
                SaleDate = x.SaleDate,
                UnitRoundPrice = x.FactorSum < x.InsuranceShareAmount
                    ? (decimal)x.FactorSum
                    : (decimal)x.InsuranceShareAmount,
                InsuranceName = x.Insurance.Name ?? "",
                IssuedType = "پیش فاکتور ترخیص"
            }).AsQueryable()
            .Concat(_context.SaleFactorDetails.AsNoTracking()
                .Where(x => x.Factor.ClinicId == centerId.ClinicId && x.Factor.OfficeId == centerId.OfficeId)
                .Where(x => query.Select(m => m.Id).Contains(x.FactorId))
                .Select(x => new
                {
                    Id = x.Factor.Id,
                    MaterialName = x.MaterialInsuranceAmount.Material.Name,
                    Count = x.Count,
                    UnitPrice = x.Factor.FactorSum < x.Factor.InsuranceShareAmount
                        ? x.Factor.FactorSum
                        : x.Factor.InsuranceShareAmount,
                    SaleDate = x.Factor.SaleDate,
                    UnitRoundPrice = x.Factor.FactorSum < x.Factor.InsuranceShareAmount
                        ? (decimal)x.Factor.FactorSum
                        : (decimal)x.Factor.InsuranceShareAmount,
                    InsuranceName = "",
                    IssuedType = "کالای ترخیص"
                }))
            .ToListAsync();

        // Header rows and detail rows are grouped together by day, and each row adds its factor's
        // smaller value of FactorSum and InsuranceShareAmount. Example: a factor with FactorSum
        // 800, InsuranceShareAmount 300 and two detail rows contributes three rows of 300, which
        // is 900 for its day.
        var data = cache.GroupBy(x => x.SaleDate.Date)
            .Select(g => new SaleOverviewByProfitAndLossResponse.Detail
            {
                ListName = g.Key.ToJalaliDate(),
                Income = g.Sum(x => x.UnitPrice),
                Outcome = g.Sum(x => x.UnitPrice)
            });

        return new SaleOverviewByProfitAndLossResponse
        {
            Details = data.ToList()
        };
    }

    /// <summary>
    /// Sums Balance over the center's factors dated strictly before the day of the given date. The
    /// patient and accounting person must match exactly, so a null argument selects only factors
    /// where that column is also null. The result is never positive.
    /// </summary>
    private async Task<long> GetBalanceBeforeAsync(DateTime date, int? accountingPersonId = null, int? patientId = null)
    {
        var centerId = _centerService.GetCenterId();
        var balanced = await _context.SaleFactors.FilterCenter(centerId).Where(
                x => x.PatientId == patientId &&
                     x.AccountingPersonId == accountingPersonId &&
                     x.SaleDate.Date < date.Date)
            .SumAsync(x => x.Balance);

        // A positive sum is returned negated, and zero or a negative sum is returned as is. For
        // example, 500 becomes -500 and -200 stays -200.
        if (balanced > 0)
            return -balanced;
        return balanced;
    }

    /// <summary>
    /// Fills the prices and shares of each detail in the request in place. It makes one database
    /// lookup and one pricing call per detail, so it must run before the details are used to build
    /// the factor.
    /// </summary>
    private async Task CalculateMaterialPrice(AddSaleFactorDto request)
    {
        foreach (var item in request.SaleFactorDetails)
        {
            // Each detail must refer to an existing MaterialInsuranceAmount row, because its
            // insurance settings are copied field by field into the pricing request.
            var materialInsuranceAmount = await _context.MaterialInsuranceAmount.AsNoTracking()
                .FirstOrDefaultAsync(x => x.Id == item.MaterialInsuranceAmountId);
            var calculate =
                await _materialInsuranceService.CalculatePriceAsync(new CalculateMaterialInsuranceAmountDto
                {
                    Count = item.Count,
                    MaterialId = materialInsuranceAmount.MaterialId,
                    PaymentMethod = materialInsuranceAmount.PaymentMethod,
                    InsurancePercent = materialInsuranceAmount.InsurancePercent,
                    InsurancePaymentCeiling = materialInsuranceAmount.InsurancePaymentCeiling,
                    InsuranceFixedAmount = materialInsuranceAmount.InsuranceFixedAmount,
                    SupplementInsurancePaymentMethod = materialInsuranceAmount.SupplementInsurancePaymentMethod,
                    SupplementInsurancePercent = materialInsuranceAmount.SupplementInsurancePercent,
                    SupplementInsurancePaymentCeiling = materialInsuranceAmount.SupplementInsurancePaymentCeiling,
                    SupplementInsuranceFixedAmount = materialInsuranceAmount.SupplementInsuranceFixedAmount
                });
            item.UnitPrice = calculate.UnitPrice;
            // With insurance, all three shares are taken from the calculation. Without insurance,
            // only the user share is set, and the insurance shares keep whatever values the
            // request already held.
            if (!request.WithoutInsurance)
            {
                item.UserShareAmount = calculate.PatientShareAmount;
                item.InsuranceShareAmount = calculate.InsuranceShareAmount;
                item.SupplementInsuranceShareAmount = calculate.SupplementInsuranceShareAmount;
            }
            else
            {
                // The user pays the full unit price times the count, rounded by ToRoundMoney. For
                // example, a unit price of 1200 and a count of 3 give 3600 before rounding.
                item.UserShareAmount = (calculate.UnitPrice * item.Count).ToRoundMoney();
            }
        }
    }

    /// <summary>
    /// Throws BadRequestException when the user does not exist, or when a patient id is given that
    /// does not exist. The user is checked first, so a request with both missing reports only the
    /// user.
    /// </summary>
    private async Task ValidateAsync(AddSaleFactorDto request)
    {
        if (!await _context.Users.AnyAsync(x => x.Id == request.UserId, default))
            throw new BadRequestException($"{GlobalMessage.NotFoundMessage} : {GlobalMessage.User}");

        // The patient check runs only when a patient id is supplied.
        if (request.PatientId != null)
            if (!await _context.Patients.AnyAsync(x => x.Id == request.PatientId))
                throw new BadRequestException(
                    $"{GlobalMessage.NotFoundMessage} : {GlobalMessage.Patient}");
    }

    /// <summary>
    /// Picks a display name for the factor's owner in a fixed order: doctor, then patient, then
    /// assistant, then secretary, then accounting person. It returns an empty string when none
    /// applies. The first four come from navigation properties on the factor.
    /// </summary>
    private async Task<string> GetPersonName(SaleFactorDetail detail)
    {
        if (detail.Factor.DoctorId.HasValue)
        {
            // If the navigation is not loaded, the null-conditional parts give empty strings and
            // the result is a single space.
            return detail.Factor.Doctor?.User?.FirstName + " " + detail.Factor.Doctor?.User?.LastName;
        }

        if (detail.Factor.PatientId.HasValue)
        {
            return detail.Factor.Patient?.User.FirstName + " " + detail.Factor.Patient?.User.LastName;
        }
        if (detail.Factor.AssistantId.HasValue)
        {
            return detail.Factor.Assistant?.FirstName + " " + detail.Factor.Assistant?.LastName;
        }
        // Unlike the branches above, the secretary branch tests the navigation itself rather than
        // an id.
        if (detail.Factor.Secretary != null)
        {
            return detail.Factor.Secretary?.FirstName + " " + detail.Factor.Secretary?.LastName;
        }
        else if (detail.Factor.AccountingPersonId.HasValue)
        {
            // The accounting person is fetched from the external accounting service. Any exception
            // from that call yields an empty name, so a lookup failure never stops the caller.
            try
            {
                var person = await _albenorAccountingService.GetAccountingPersonByIdAsync(new()
                {
                    Id = detail.Factor.AccountingPersonId.Value
                });

                // Prefers the person's Name and falls back to first and last name when Name is
                // null or empty.
                return string.IsNullOrEmpty(person.Name) ? person.FirstName + " " + person.LastName : person.Name;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        else
        {
            return string.Empty;
        }
    }
}
