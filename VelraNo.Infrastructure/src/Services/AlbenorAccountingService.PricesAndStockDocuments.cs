/*
 * Prices materials against insurance coverage and posts accounting documents for sale factors,
 * warehouse transfers and warehouse releases. CalculateFactorDetailsAsync looks up each requested
 * material's insurance settings and passes them to CalculatePriceAsync, which splits a material's
 * price into insurance, supplementary insurance and patient shares. Creating and deleting a
 * sale-factor document keeps the factor's AccountDocumentId in step with the accounting document
 * and then saves through _context. Transfer and release documents both value stock with
 * CalcMaterialCostForWareHouseReleaseAsync, which uses a supplied unit price or the average
 * purchase price for the current office and clinic, and book that cost as two transactions of
 * equal amount.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDeleteAccountDocumentModel;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts.AccountingGetMaterialInsuranceAmountsModel;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingGetSaleFactorByIdModel;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// Builds one MaterialInfo per request item, in request order, so a repeated
    /// MaterialInsuranceAmountId gives repeated entries. The first unknown id throws, so the caller
    /// never gets a partial result.
    /// </summary>
    public async Task<CalculateFactorDetailsResponse> CalculateFactorDetailsAsync(
        CalculateFactorDetailsDto request)
    {
        var result = new CalculateFactorDetailsResponse();

        foreach (var item in request.Materials)
        {
            // Each item costs its own lookup and its own price calculation, so the number of calls
            // grows with the item count.
            var materials = await GetMaterialInsuranceAmountsAsync(new GetMaterialInsuranceAmountDto()
            {
                Id = item.MaterialInsuranceAmountId
            });
            // The returned records are filtered on the exact id again, so only the requested
            // record is used; when nothing matches, FirstOrDefault yields null and the check below
            // rejects the item.
            var materialInsuranceAmount = materials
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .Select(x => new
                {
                    x.MaterialId,
                    x.PaymentMethod,
                    x.InsurancePercent,
                    x.InsurancePaymentCeiling,
                    x.InsuranceFixedAmount,

                    x.SupplementInsurancePaymentMethod,
                    x.SupplementInsurancePercent,
                    x.SupplementInsurancePaymentCeiling,
                    x.SupplementInsuranceFixedAmount,

                    x.SupplementInsuranceName,
                    x.InsuranceName,
                    x.MaterialName
                })
                .FirstOrDefault();
            if (materialInsuranceAmount == null)
                throw new BadRequestException($"اطلاعات مواد مصرفی با کد {item.MaterialInsuranceAmountId} یافت نشد");
            // Only the count and the record's coverage settings are passed; CalculatePriceAsync
            // fetches the material's current price itself.
            var calculatePriceResult = await CalculatePriceAsync(new CalculateMaterialInsuranceAmountDto()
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
                SupplementInsuranceFixedAmount = materialInsuranceAmount.SupplementInsuranceFixedAmount,
            });

            var materialInsuranceName = materialInsuranceAmount.InsuranceName;
            var materialSupplementInsuranceName = materialInsuranceAmount.SupplementInsuranceName;

            var itemMaterialInfo = new CalculateFactorDetailsResponse.MaterialInfo(
                item.MaterialInsuranceAmountId,
                materialInsuranceAmount.MaterialName,
                materialInsuranceName,
                materialSupplementInsuranceName,
                item.Count,
                calculatePriceResult.UnitPrice,
                calculatePriceResult.Price,
                calculatePriceResult.PatientShareAmount,
                calculatePriceResult.InsuranceShareAmount,
                calculatePriceResult.SupplementInsuranceShareAmount
            );

            result.Materials.Add(itemMaterialInfo);
        }

        return result;
    }

    /// <summary>
    /// Posts an accounting document for an existing sale factor and links it back. The document is
    /// added first, then its id is recorded on the factor, then changes are saved; a factor without
    /// CustomId is posted with 0 through GetValueOrDefault.
    /// </summary>
    public async Task CreateSaleFactorAccountDocumentAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await GetSaleFactorByIdAsync(factorId);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        // A factor that already has a document is refused, so it has to go through
        // DeleteSaleFactorAccountDocumentAsync before it can be posted again.
        if (data.AccountDocumentId != null)
            throw new BadRequestException("برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");

        var accountDocumentId = await AddSaleFactorAccountDocumentAsync(new AddSaleFactorDto()
        {
            WareHouseId = data.WareHouseId,
            Description = data.Description,
            AccountingPersonId = data.AccountingPersonId,
            DoctorId = data.DoctorId,
            PatientId = data.PatientId,
            SecretaryId = data.SecretaryId,
            AssistantId = data.AssistantId,
            SaleDate = data.SaleDate,
            InsuranceId = data.InsuranceId,
            TechnicalAmount = data.TechnicalAmount,
            SupplementInsuranceId = data.SupplementInsuranceId,
            Payments = data.Payments.Select(x => new FactorPayments()
            {
                Amount = x.Amount,
                BankId = x.BankId
            }).ToList(),
            SaleFactorDetails = data.SaleFactorDetails.Select(x => new SaleFactorDetailDto()
            {
                MaterialInsuranceAmountId = x.MaterialInsuranceAmountId,
                UnitPrice = x.UnitPrice,
                InsuranceShareAmount = x.InsuranceShareAmount,
                SupplementInsuranceShareAmount = x.SupplementInsuranceShareAmount,
                UserShareAmount = x.UserShareAmount,
                Count = x.Count,
                Discount = x.Discount
            }).ToList()
        }, data.CustomId.GetValueOrDefault());

        // Stores the id returned by AddSaleFactorAccountDocumentAsync on the factor, which is what
        // the AccountDocumentId checks in both create and delete rely on.
        await SetAccountDocumentForSaleFactorAsync(
            new VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingSetAccountDocumentForSaleFactor.Request()
            {
                Id = data.Id,
                AccDocumentId = accountDocumentId,
            });
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Reverses CreateSaleFactorAccountDocumentAsync: it requires a linked document, deletes that
    /// document, then clears the factor's link and saves.
    /// </summary>
    public async Task DeleteSaleFactorAccountDocumentAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await GetSaleFactorByIdAsync(factorId);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (data.AccountDocumentId == null)
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");

        await DeleteAccountDocumentAsync(new AccountingDeleteAccountDocumentModel.Request()
        {
            AccountDocumentId = data.AccountDocumentId.Value
        });

        // Clearing the id is what allows CreateSaleFactorAccountDocumentAsync to accept this
        // factor again.
        data.AccountDocumentId = null;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Needs a current HttpContext with an authenticated identity, since the creator id is read
    /// from it with null-forgiving operators.
    /// </summary>
    public async Task<int> AddWareHouseTransferAccountDocumentAsync(AddWarehouseTransferDto request, int wareHouseTransferId)
    {
        var accountDocument = new VelraNo.Application.DTOs.Requests.Accounting.AddAccountDocumentDto()
        {
            Type = AccountingDocumentType.Accountant,
            CreatorId = _contextAccessor.HttpContext!.User.Identity!.GetUserId().ToString(),
            CustomType = 6,
            RegisterDate = DateTime.Now,
            Status = AccountDocumentStatus.Permanent,
            Description = "سند انتقال بین انبار ",
        };
        long factorCost = 0;
        // Each material is valued alone through a new one-item list that sets only Count and
        // MaterialId, so no UnitPrice from the request is used and the computed unit price is not
        // written back to request.Materials.
        foreach (var material in request.Materials)
        {
            factorCost += await CalcMaterialCostForWareHouseReleaseAsync(
                new List<WareHouseReleaseItemDto>()
                {
                    new()
                    {
                        Count = material.Count,
                        MaterialId = material.MaterialId,
                    }
                });
        }
        // Both lines carry the same factorCost, one on the outgoing-cost account as Buy and one on
        // the warehouse-material account as Debtor, so the document balances.
        var transactions = new List<VelraNo.Application.DTOs.Requests.Accounting.AddAccountDocumentDto.TransactionDto>()
        {
            new()
            {
                SubsidiaryAccountId =
                    AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseOutGoingCost),
                Description = $"بابت انتقال بین انبار شماره {wareHouseTransferId}",
                Amount = factorCost,
                TransactionType = AccountTransactionType.Buy
            },
            new()
            {
                SubsidiaryAccountId =
                    AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseMaterial),
                Description = $"بابت انتقال بین انبار شماره {wareHouseTransferId}",
                Amount = factorCost,
                TransactionType = AccountTransactionType.Debtor
            }
        };
        // The order comes from the underlying values of TransactionType, descending, not from the
        // order of the list above.
        accountDocument.Transactions = transactions.OrderByDescending(x => x.TransactionType).ToList();

        return await AddAccountDocumentAsync(accountDocument);
    }

    /// <summary>
    /// Same document shape as the transfer, but the whole request.Materials list is valued in one
    /// call, so items without a UnitPrice get it filled in on the caller's objects.
    /// </summary>
    public async Task<int> AddWareHouseReleaseAccountDocumentAsync(AddWareHouseReleaseDto request, int wareHouseReleaseId)
    {
        var accountDocument = new VelraNo.Application.DTOs.Requests.Accounting.AddAccountDocumentDto()
        {
            Type = AccountingDocumentType.Accountant,
            CreatorId = _contextAccessor.HttpContext!.User.Identity!.GetUserId().ToString(),
            CustomType = 6,
            RegisterDate = DateTime.Now,
            Status = AccountDocumentStatus.Permanent,
            Description = "سند خروج از انبار ",
        };

        var factorCost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials);

        var transactions = new List<VelraNo.Application.DTOs.Requests.Accounting.AddAccountDocumentDto.TransactionDto>()
        {
            new()
            {
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseOutGoingCost),
                Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                Amount = factorCost,
                TransactionType = AccountTransactionType.Buy
            },
            new()
            {
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseMaterial),
                Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                Amount = factorCost,
                TransactionType = AccountTransactionType.Debtor
            }
        };

        accountDocument.Transactions = transactions.OrderByDescending(x => x.TransactionType).ToList();

        return await AddAccountDocumentAsync(accountDocument);
    }

    /// <summary>
    /// Returns the sum of rounded per-item costs, or 0 for an empty list. An item with a UnitPrice
    /// costs UnitPrice times Count; otherwise the average SubUnitPurchasePrice over purchase factor
    /// details of that material in the current office and clinic is used and written to
    /// item.UnitPrice, which changes the caller's list.
    /// </summary>
    public async Task<long> CalcMaterialCostForWareHouseReleaseAsync(List<WareHouseReleaseItemDto> materials)
    {
        var centerInfo = _centerService.GetCenterId();
        long cost = 0;
        foreach (var item in materials)
        {
            // Any exception raised for an item, including one from the query or from averaging, is
            // replaced by the same BadRequestException, so the original cause is not passed on.
            try
            {
                if (item.UnitPrice != null)
                {
                    // The price is cast to decimal before multiplying, and each item's product is
                    // rounded on its own before it is added to the total.
                    cost += ((decimal)item.UnitPrice * item.Count).ToRoundMoney();
                    continue;
                }
                var unitPurchase = (await _context.PurchaseFactorDetails
                    .Where(x => x.Factor.OfficeId == centerInfo.OfficeId && x.Factor.ClinicId == centerInfo.ClinicId && x.MaterialId == item.MaterialId)
                    .Select(x => x.SubUnitPurchasePrice)
                    .ToListAsync()).Average();
                // The stored unit price is rounded, but the cost below multiplies the unrounded
                // average; with an average of 1000.4 and Count 3, the product 3001.2 is rounded
                // once rather than rounding 1000.4 first.
                item.UnitPrice = unitPurchase.ToRoundMoney();
                var multiplySum = (unitPurchase) * item.Count;
                cost += multiplySum.ToRoundMoney();
            }
            catch (Exception)
            {
                throw new BadRequestException("برای کالا مورد نظر رسید انباری ثبت نشده و ارزش کالا قابل محاسبه نمی باشد");
            }
        }

        return cost;
    }

    /// <summary>
    /// Splits a material's price in three. The insurance share is capped at the price, the
    /// supplementary share is taken from what remains for the patient and is capped at it, and the
    /// patient pays the rest. Example with fixed amounts: price 100000 and insurance 30000 leave
    /// 70000; a supplementary 50000 then leaves the patient 20000.
    /// </summary>
    public async Task<CalculateMaterialInsuranceAmountResponse> CalculatePriceAsync(CalculateMaterialInsuranceAmountDto calculateDto)
    {
        Ensure.ArgumentNotNull(calculateDto, nameof(calculateDto));
        var materialPriceResponse = await GetMaterialPriceAsync(new GetMaterialPriceDto()
        {
            MaterialId = calculateDto.MaterialId,
        });
        // The price is the unrounded unit price times Count, rounded once; the response's
        // UnitPrice keeps the unrounded decimal.
        var price = ((decimal)materialPriceResponse * calculateDto.Count).ToRoundMoney();
        long patientShare = 0;

        // NotDefined and any unknown method give no insurance share, so the patient share starts
        // at the whole price.
        long insuranceShare = calculateDto.PaymentMethod switch
        {
            ComputingDoctorServiceAmountType.PercentOfAmount => CalculateValueFromPercent(price,
                (decimal)calculateDto.InsurancePercent),
            ComputingDoctorServiceAmountType.FixedAmount => calculateDto.InsuranceFixedAmount,
            ComputingDoctorServiceAmountType.PercentWithCeiling => CalculateValueFromPercent(price,
                (decimal)calculateDto.InsurancePercent, calculateDto.InsurancePaymentCeiling),
            ComputingDoctorServiceAmountType.NotDefined => 0,
            _ => 0
        };
        patientShare = price - insuranceShare;
        // A fixed amount above the price, for example 120000 against 100000, is cut to 100000 and
        // the patient share becomes 0, so no share can go negative.
        if (insuranceShare > price)
        {
            patientShare = 0;
            insuranceShare = price;
        }

        // The supplementary percent is applied to the patient share left after insurance, not to
        // the full price; a null method means no supplementary share.
        long supInsuranceShare = calculateDto.SupplementInsurancePaymentMethod != null
            ? (ComputingDoctorServiceAmountType)calculateDto.SupplementInsurancePaymentMethod switch
            {
                ComputingDoctorServiceAmountType.PercentOfAmount => CalculateValueFromPercent(patientShare,
                    (decimal)calculateDto.SupplementInsurancePercent),
                ComputingDoctorServiceAmountType.FixedAmount => calculateDto.SupplementInsuranceFixedAmount,
                ComputingDoctorServiceAmountType.PercentWithCeiling => CalculateValueFromPercent(
                    patientShare,
                    (decimal)calculateDto.SupplementInsurancePercent,
                    calculateDto.SupplementInsurancePaymentCeiling),
                ComputingDoctorServiceAmountType.NotDefined => 0,
                _ => 0
            }
            : 0;
        // Keeps the supplementary share from exceeding what the patient still owes, so the
        // subtraction below never makes the patient share negative.
        if (supInsuranceShare > patientShare)
        {
            supInsuranceShare = patientShare;
        }

        patientShare -= supInsuranceShare;
        return new CalculateMaterialInsuranceAmountResponse()
        {
            InsuranceShareAmount = insuranceShare,
            SupplementInsuranceShareAmount = supInsuranceShare,
            PatientShareAmount = patientShare,
            Price = price,
            UnitPrice = (decimal)materialPriceResponse
        };
    }
}
