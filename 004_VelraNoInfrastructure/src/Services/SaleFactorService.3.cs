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
using VelraNo.Application.DTOs.Requests.SalePrescriptionFactors;
using VelraNo.Application.DTOs.Requests.Sale;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Responses.SaleFactors;
using VelraNo.Application.DTOs.Responses.SalePrescriptionFactors;
using VelraNo.Application.DTOs.Responses.WareHouseling;
using VelraNo.Application.Extensions;
using VelraNo.Application.Utils;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.Patients;
using VelraNo.Domain.Entities.SalePrescriptionFactors;
using VelraNo.Domain.Entities.Warehousing;
using VelraNo.Domain.Entities.Warehousing.Enums;
using VelraNo.Domain.Enums;
using VelraNo.License.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services;
using VelraNo.Services.Api;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Dto.Responses;
using VelraNo.Services.Dto.Responses.Accounting.GetAccountingSubject;
using VelraNo.Shared;
using VelraNo.Shared.Constants.Constants;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.DTOs.Requests.Warehousing;
using VelraNo.Application.DTOs.Responses.Warehousing;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingPersonById;
using VelraNo.Shared.Constants.Enums;
using VelraNo.Shared.Wrapper;
using DNTCommon.Web.Core;
using VelraNo.Domain.Entities;
using VelraNo.Shared.Constants.Constants.Permission;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    public async Task<SaleOverviewByWareHouseResponse>
        SalesOverviewByWareHouseAsync(SalesOverviewRequest request)
    {
        // Every query below is limited to the current center through FilterCenter.
        var centerId = _centerService.GetCenterId();
        var cacheQuery = _context.WareHouseInventoryOperationDetails.AsNoTracking()
            .FilterCenter(centerId)
            .Where(x => x.WareHouseInventoryOperation.WareHouseInventoryOperationTypeId
                        == (int)WareHouseInventoryOperationTypeEnum.CachierInventory)
            .Where(x => x.WareHouseInventoryOperation.WareHouseInventoryOperationStatusId
                        == (int)WareHouseInventoryOperationStatusEnum.Done);

        if (request.FromDate != null && request.ToDate != null)
        {
            // Both bounds compare only the date part and are inclusive, so a single-day range
            // covers that whole day.
            cacheQuery = cacheQuery.Where(
                x => x.WareHouseInventoryOperation.RegDateTime.Date >= request.FromDate.Value.Date &&
                     x.WareHouseInventoryOperation.RegDateTime.Date <= request.ToDate.Value.Date);
        }
        else
        {
            if (request.FromDate != null)
                cacheQuery = cacheQuery.Where(
                    x => x.WareHouseInventoryOperation.RegDateTime.Date >= request.FromDate.Value.Date);
            if (request.ToDate != null)
                cacheQuery = cacheQuery.Where(
                    x => x.WareHouseInventoryOperation.RegDateTime.Date <= request.ToDate.Value.Date);
        }

        // Type and status are checked on the operation header, but the input/output split below
        // uses each detail's own type id. A detail whose type is neither Input nor Output adds
        // zero to every column.
        var cache = await cacheQuery.Select(x => new
        {
            WarehouseId = x.WareHouseInventoryOperation.WareHouseId,
            WareHouseName = x.WareHouseInventoryOperation.WareHouse.Name,
            InputFirstUnitPrice = x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Input
                ? x.FirstUnitPrice
                : 0,
            InputSecondUnitPrice = x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Input
                ? x.SecondUnitPrice
                : 0,
            InputFirstUnitCount =
                x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Input
                    ? x.FirstUnitCount
                    : 0,
            InputSecondUnitCount =
                x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Input
                    ? x.SecondUnitCount
                    : 0,

            OutputFirstUnitPrice =
                x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Output
                    ? x.FirstUnitPrice
                    : 0,
            OutputSecondUnitPrice =
                x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Output
                    ? x.SecondUnitPrice
                    : 0,
            OutputFirstUnitCount =
                x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Output
                    ? x.FirstUnitCount
                    : 0,
            OutputSecondUnitCount =
                x.WareHouseInventoryOperationTypeId == (int)WareHouseInventoryOperationTypeEnum.Output
                    ? x.SecondUnitCount
                    : 0
        }).ToListAsync();

        // Grouping and summing run in memory on the fetched rows. Each amount is count times price
        // per row, so 3 at 100 plus 2 at 50 gives an InputAmount of 400.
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

        // Warehouses are listed in ascending id order.
        return new SaleOverviewByWareHouseResponse
        {
            Details = groups
        };
    }

    public async Task<SaleOverviewByAccountingPersonResponse> SalesOverviewByAccountingPersonAsync(
        SalesOverviewRequest request)
    {
        var centerId = _centerService.GetCenterId();
        var cacheQuery =
            _context.SalePrescriptionFactorDetails.Include(x => x.ReceptionQueueAccountingPerson)
                .ThenInclude(x => x.AccountingPerson)
                .AsNoTracking()
                .FilterCenter(centerId)
                .Where(x => x.SaleFactor.SalePrescriptionFactor.SalePrescriptionFactorStatusId ==
                            (int)SalePrescriptionFactorStatusEnum.Finalized);

        // Dates are compared against the sale factor's SaleDate, not the operation date used in
        // the warehouse overview.
        if (request.FromDate != null && request.ToDate != null)
        {
            cacheQuery = cacheQuery.Where(
                x => x.SaleFactor.SaleDate.Date >= request.FromDate.Value.Date
                     && x.SaleFactor.SaleDate.Date <= request.ToDate.Value.Date);
        }
        else
        {
            if (request.FromDate != null)
                cacheQuery =
                    cacheQuery.Where(x => x.SaleFactor.SaleDate.Date >= request.FromDate.Value.Date);
            if (request.ToDate != null)
                cacheQuery =
                    cacheQuery.Where(x => x.SaleFactor.SaleDate.Date <= request.ToDate.Value.Date);
        }

        IQueryable<SalePrescriptionFactorDetail>? query;
        // With a non-empty id list, only rows linked to an accounting person are kept. With no
        // list, rows without one stay in and are grouped under a null id and an empty name.
        if (request.AccountingPersonId is { Count: > 0 })
        {
            query = cacheQuery.Where(x => x.ReceptionQueueAccountingPerson != null)?
                .Where(x => (bool)request.AccountingPersonId?.Contains(x.ReceptionQueueAccountingPerson.AccountingPersonId)!);
        }
        else
        {
            query = cacheQuery;
        }

        // Each row carries its whole sale factor's amounts, so a factor with several detail rows
        // is counted once per row in the sums below.
        var cache = await query.Select(x => new SaleOverviewByAccountingPersonResponse.tmp
            {
                AccountingPersonId = x.ReceptionQueueAccountingPerson != null
                    ? x.ReceptionQueueAccountingPerson.AccountingPersonId
                    : (int?)null,
                AccountingPersonName = x.ReceptionQueueAccountingPerson != null
                    ? x.ReceptionQueueAccountingPerson.AccountingPersonName
                    : "",
                SaleAmount = x.SaleFactor.Amount,
                PaidAmount = x.SaleFactor.Amount - x.SaleFactor.Balance,
                OwnShareAmount = x.SaleFactor.UserShareAmount,
                OwnShareAmount_Paid = x.SaleFactor.Amount - x.SaleFactor.OwnerShareBalance,
                InsuranceShare_OwnShareAmount = x.SaleFactor.InsuranceShareAmount,
                InsuranceShare_OwnShareAmount_Paid = x.SaleFactor.Amount - x.SaleFactor.InsurerShareBalance,
                HealthCenterCoveredInsuranceAmount = x.SaleFactor.Amount < x.SaleFactor.InsuranceShareAmount
                    ? x.SaleFactor.Amount
                    : x.SaleFactor.InsuranceShareAmount,
                HealthCenterCoveredInsuranceAmount_Paid = x.SaleFactor.Amount < x.SaleFactor.InsuranceShareAmount
                    ? x.SaleFactor.Amount - x.SaleFactor.Balance
                    : x.SaleFactor.InsuranceShareAmount - x.SaleFactor.Balance,
                SupplementInsuranceAmount =
                    x.SaleFactor.Amount < (x.SaleFactor.UserShareAmount + x.SaleFactor.InsuranceShareAmount)
                        ? x.SaleFactor.Amount - (x.SaleFactor.InsuranceShareAmount + x.SaleFactor.UserShareAmount)
                        : x.SaleFactor.SupplementInsuranceShareAmount,
                SupplementInsuranceAmount_Paid =
                    x.SaleFactor.Amount < (x.SaleFactor.UserShareAmount + x.SaleFactor.InsuranceShareAmount)
                        ? x.SaleFactor.Amount - (x.SaleFactor.InsuranceShareAmount + x.SaleFactor.UserShareAmount)
                        : x.SaleFactor.SupplementInsuranceShareAmount - x.SaleFactor.Balance
            }).ToListAsync();

        // Count is the number of detail rows in the group, not the number of distinct sale
        // factors. Each balance is the sum of that row's amount minus its paid part.
        var groups = cache.GroupBy(x => new
            {
                x.AccountingPersonId,
                x.AccountingPersonName
            })
            .Select(g => new SaleOverviewByAccountingPersonResponse.Detail
            {
                AccountingPersonId = g.Key.AccountingPersonId,
                AccountingPersonName = g.Key.AccountingPersonName,
                Count = g.Count(),
                SaleAmount = g.Sum(x => x.SaleAmount),
                PaidAmount = g.Sum(x => x.PaidAmount),
                UnpaidAmount = g.Sum(x => x.SaleAmount - x.PaidAmount),
                OwnShareAmount = g.Sum(x => x.OwnShareAmount),
                OwnShareAmount_Paid = g.Sum(x => x.OwnShareAmount_Paid),
                OwnShareAmount_Balance = g.Sum(x => x.OwnShareAmount - x.OwnShareAmount_Paid),
                InsuranceShare_OwnShareAmount = g.Sum(x => x.InsuranceShare_OwnShareAmount),
                InsuranceShare_OwnShareAmount_Paid = g.Sum(x => x.InsuranceShare_OwnShareAmount_Paid),
                InsuranceShare_OwnShareAmount_Balance =
                    g.Sum(x => x.InsuranceShare_OwnShareAmount - x.InsuranceShare_OwnShareAmount_Paid),
                HealthCenterCoveredInsuranceAmount = g.Sum(x => x.HealthCenterCoveredInsuranceAmount),
                HealthCenterCoveredInsuranceAmount_Paid = g.Sum(x => x.HealthCenterCoveredInsuranceAmount_Paid),
                HealthCenterCoveredInsuranceAmount_Balance = g.Sum(x =>
                    x.HealthCenterCoveredInsuranceAmount - x.HealthCenterCoveredInsuranceAmount_Paid),
                SupplementInsuranceAmount = g.Sum(x => x.SupplementInsuranceAmount),
                SupplementInsuranceAmount_Paid = g.Sum(x => x.SupplementInsuranceAmount_Paid),
                SupplementInsuranceAmount_Balance =
                    g.Sum(x => x.SupplementInsuranceAmount - x.SupplementInsuranceAmount_Paid)
            });

        // Null ids sort before any number, so rows with no accounting person come first.
        return new SaleOverviewByAccountingPersonResponse
        {
            Details = groups.OrderBy(x => x.AccountingPersonId).ToList()
        };
    }

    public async Task<SaleOverviewByProfitAndLossResponse> SalesOverviewByProfitAndLossAsync(
        SalesOverviewRequest request)
    {
        var balancedBefore = await GetBalanceBeforeAsync(
            request.FromDate ?? DateTime.Now,
            request.AccountingPersonId?.FirstOrDefault(),
            null);

        var centerId = _centerService.GetCenterId();

        // Deleted factors and factors whose prescription is not finalized are left out.
        var cacheQuery = _context.SaleFactors.AsNoTracking()
            .FilterCenter(centerId)
            .Where(x => x.SaleFactorStatusId != (int)SaleFactorStatusEnum.Deleted &&
                        x.SalePrescriptionFactor.SalePrescriptionFactorStatusId ==
                        (int)SalePrescriptionFactorStatusEnum.Finalized);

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
        if (request.AccountingPersonId != null && request.AccountingPersonId.Any())
        {
            // Here the filter is on the factor's own AccountingPersonId, not on a reception queue
            // link.
            query = cacheQuery.Where(x => request.AccountingPersonId.Contains(x.AccountingPersonId));
        }
        else
        {
            query = cacheQuery;
        }

        // Concat translates to SQL only if both projections have the same property names, order
        // and types. That is why Count is 1L here and the literal strings fill the unused fields.
        var cache = await query.Select(x => new
            {
                Id = x.Id,
                MaterialName = "",
                Count = 1L,
                UnitPrice = x.Amount < x.InsuranceShareAmount ? x.Amount : x.InsuranceShareAmount,
                SaleDate = x.SaleDate,
                UnitRoundPrice = x.Amount < x.InsuranceShareAmount
                    ? (decimal)x.Amount.ToRoundValue()
                    : (decimal)x.InsuranceShareAmount.ToRoundValue(),
                InsuranceName = x.Record.InsuranceBase.Name ?? "",
                IssuedType = "پیش فاکتور ترخیص"
            }).AsQueryable()
            .Concat(_context.SaleFactorDetails.AsNoTracking()
                .FilterCenter(centerId)
                .Where(x => x.Factor.SaleFactorStatusId != (int)SaleFactorStatusEnum.Deleted &&
                            x.Factor.SalePrescriptionFactor.SalePrescriptionFactorStatusId ==
                            (int)SalePrescriptionFactorStatusEnum.Finalized)
                .Where(x => query.Select(m => m.Id).Contains(x.FactorId))
                .Select(x => new
                {
                    Id = x.Factor.Id,
                    MaterialName = x.Material.Title,
                    Count = x.Count,
                    UnitPrice = x.Factor.Amount < x.Factor.InsuranceShareAmount
                        ? x.Factor.Amount
                        : x.Factor.InsuranceShareAmount,
                    SaleDate = x.Factor.SaleDate,
                    UnitRoundPrice = x.Factor.Amount < x.Factor.InsuranceShareAmount
                        ? (decimal)x.Factor.Amount.ToRoundValue()
                        : (decimal)x.Factor.InsuranceShareAmount.ToRoundValue(),
                    InsuranceName = "",
                    IssuedType = "کالای ترخیص"
                }))
            .ToListAsync();

        // Header and detail rows are both grouped by the day part of SaleDate. Each row adds the
        // capped factor amount, so a factor with two detail lines adds it three times.
        var data = cache.GroupBy(x => x.SaleDate.Date)
            .Select(g => new SaleOverviewByProfitAndLossResponse.Detail
            {
                ListName = g.Key.DateToString(),
                Income = g.Sum(x => x.UnitPrice),
                Outcome = g.Sum(x => x.UnitPrice)
            });

        return new SaleOverviewByProfitAndLossResponse
        {
            Details = data.ToList()
        };
    }

    /// <summary>
    /// The sum covers factors of this center strictly before the given day. The ids are compared
    /// with ==, so a null id matches only factors whose id is null too.
    /// </summary>
    private async Task<long> GetBalanceBeforeAsync(DateTime date, int? accountingPersonId, int? patientId)
    {
        var centerId = _centerService.GetCenterId();
        var balanced = await _context.SaleFactors.FilterCenter(centerId).Where(
                x => x.PatientId == patientId &&
                     x.AccountingPersonId == accountingPersonId &&
                     x.SaleDate.Date < date.Date)
            .SumAsync(x => x.Balance);

        // The result is never positive. A sum of 500 becomes -500, and -200 is returned as it is.
        if (balanced > 0)
            return -balanced;
        return balanced;
    }

    /// <summary>
    /// Non-edit mode takes counts out of the reception's stock and adds each detail straight to the
    /// context. Edit mode puts counts back and adds the collected details at the end. Either way
    /// nothing is saved here.
    /// </summary>
    private async Task AddReceptionMaterials(List<SaleFactorDetailDto> materials, int receptionId,
        bool editMode = false)
    {
        var validItems = new List<SaleFactorDetail>();
        // Entries with a zero reception material id or zero insurance amount id are skipped
        // without error.
        var itemReceptionMaterials = materials.Where(x =>
            x.ReceptionMaterialId != 0 && x.MaterialInsuranceAmountId != 0).ToList();
        var receptionMaterial = new List<ReceptionMaterial>();
        foreach (var dtoItem in itemReceptionMaterials)
        {
            // One query per entry. The match also requires the given reception, so a material
            // belonging to another reception is reported as not found.
            var item = await _context.ReceptionMaterials.Include(x => x.Reception).Include(x => x.Material)
                .Include(x => x.Material.CensusTransactionType)
                .FirstOrDefaultAsync(x =>
                    x.Id == dtoItem.ReceptionMaterialId
                    && x.ReceptionId == receptionId);

            if (item == null)
            {
                throw new BadRequestException(GlobalMessage.MaterialNotFound);
            }

            if (!editMode)
            {
                // A count above what is left on the reception is rejected before any change is
                // made to this item. Items handled earlier in the loop may already be changed.
                if (dtoItem.Count > item.Count)
                    throw new BadRequestException(
                        $"{MessageConstants.MaterialCountOverLimitMessage} : {item?.Material?.Title}");
                // The tracked entity is changed, so the new count is written when the caller
                // saves.
                item.Count -= dtoItem.Count;
                await _context.SaleFactorDetails.AddAsync(new SaleFactorDetail
                {
                    ReceptionMaterialId = dtoItem.ReceptionMaterialId,
                    Count = dtoItem.Count,
                    Description = dtoItem.Description,
                    MaterialId = item.MaterialId,
                    MaterialInsuranceAmountId = item.MaterialInsuranceAmountId,
                    NationalCode = item.Material.NationalCode
                });
                receptionMaterial.Add(item);
            }
            else
            {
                var sum = dtoItem.Count + item.Count;
                // The sum is below the requested count only when the stored count is negative or
                // the addition wraps around, and both are rejected.
                if (sum < dtoItem.Count)
                    throw new BadRequestException(
                        $"{MessageConstants.MaterialCountOverLimitMessage} : {item?.Material?.Title}");

                item.Count = sum;
                validItems.Add(new SaleFactorDetail
                {
                    ReceptionMaterialId = item.Id,
                    Count = dtoItem.Count,
                    Description = dtoItem.Description,
                    MaterialId = item.MaterialId,
                    MaterialInsuranceAmountId = dtoItem.MaterialInsuranceAmountId,
                    NationalCode = item.Material.NationalCode
                });
                receptionMaterial.Add(item);
            }
        }

        if (receptionMaterial.Any())
        {
            // Every item was loaded with the same receptionId, so the first one's reception stands
            // for all of them.
            var reception = receptionMaterial.FirstOrDefault().Reception;
            // The delivered status changes only on confirmed receptions. It is set to fully
            // delivered whatever counts remain.
            if (reception.Confirm)
            {
                reception.DeliveredStatusCode = 100;
                reception.DeliveredStatus = "کاملا تحویل شده";
            }
        }

        await _context.SaleFactorDetails.AddRangeAsync(validItems);
    }

    /// <summary>
    /// Prices are worked out per detail line, one lookup and one calculation each. A line whose
    /// insurance amount id matches no row fails when its fields are read.
    /// </summary>
    private async Task CalculateMaterialPrice(AddSaleFactorDto request)
    {
        foreach (var item in request.SaleFactorDetails)
        {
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
            // Without insurance the insurer shares on the item are left as they came in, and the
            // patient pays the whole line.
            if (!request.WithoutInsurance)
            {
                item.UserShareAmount = calculate.PatientShareAmount;
                item.InsuranceShareAmount = calculate.InsuranceShareAmount;
                item.SupplementInsuranceShareAmount = calculate.SupplementInsuranceShareAmount;
            }
            else
            {
                // With a unit price of 12000 and a count of 3, the patient share is 36000 after
                // ToRoundMoney.
                item.UserShareAmount = (calculate.UnitPrice * item.Count).ToRoundMoney();
            }
        }
    }

    /// <summary>
    /// The user must exist. The patient is optional and is checked only when an id is given.
    /// </summary>
    private async Task ValidateAsync(AddSaleFactorDto request)
    {
        if (!await _context.Users.AnyAsync(x => x.Id == request.UserId, default))
            throw new BadRequestException($"{GlobalMessage.NotFoundMessage} : {GlobalMessage.User}");

        if (request.PatientId != null)
            if (!await _context.Patients.AnyAsync(x => x.Id == request.PatientId))
                throw new BadRequestException(
                    $"{GlobalMessage.NotFoundMessage} : {GlobalMessage.Patient}");
    }

    /// <summary>
    /// The name comes from the first party present on the factor: doctor, patient, assistant,
    /// secretary, then accounting person. Factor and these navigations must be loaded beforehand,
    /// or the name parts come out empty.
    /// </summary>
    private async Task<string> GetPersonName(SaleFactorDetail detail)
    {
        if (detail.Factor.DoctorId.HasValue)
        {
            return detail.Factor.Doctor?.User?.FirstName + " " + detail.Factor.Doctor?.User?.LastName;
        }

        if (detail.Factor.PatientId.HasValue)
        {
            // Only Patient is null-guarded here. If Patient is loaded, its User must be too.
            return detail.Factor.Patient?.User.FirstName + " " + detail.Factor.Patient?.User.LastName;
        }
        if (detail.Factor.AssistantId.HasValue)
        {
            return detail.Factor.Assistant?.FirstName + " " + detail.Factor.Assistant?.LastName;
        }
        if (detail.Factor.Secretary != null)
        {
            return detail.Factor.Secretary?.FirstName + " " + detail.Factor.Secretary?.LastName;
        }
        else if (detail.Factor.AccountingPersonId.HasValue)
        {
            // The accounting person's name comes from the external accounting service. Any failure
            // there gives an empty name instead of an exception.
            try
            {
                var person = await _albenorAccountingService.GetAccountingPersonByIdAsync(new()
                {
                    Id = detail.Factor.AccountingPersonId.Value
                });

                // The full name is used when present. Otherwise the first and last names are
                // joined with a space.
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
