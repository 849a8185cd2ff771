using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using AutoMapper;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.DTOs.Requests.PharmacyFactor;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
#if BRANCH_ACCOUNTING_OBJECTS
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountItems;
#endif
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialAccountItem;
using System.Text.Json;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Services.Dto.Requests;
using AccountingAddMaterialModel = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials.AccountingAddMaterialModel;
using AccountingAddSaleFactorModel = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingAddSaleFactorModel;
using AccountGetSaleFactorModel = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingGetSaleFactorsModel;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    private async Task<AccountingAddSaleFactorModel.Response> SetSaleFactor(AddSaleFactorDto model)
    {
        var request = new AccountingAddSaleFactorModel.Request
        {
            Title = model.Title,
            TitleCode = model.TitleCode,
            Rows = model.Rows.Select(x => new AccountingAddSaleFactorModel.Row
            {
                MaterialTitle = x.MaterialTitle,
                MaterialCustomCode = x.MaterialCustomCode,
                Serial = x.Serial,
                Mod = x.Mod,
                Qty = x.Qty,
                Price = x.MaterialPrice!.Value,
                Dscnt = (int)x.Dscnt,
                TotalDscnt = (int)x.TotalDscnt,
                DscntPrice = (int)x.DscntPrice,
                Vat = (int)x.Vat,
                TotalPrice = (int)x.TotalPrice
            }).ToList(),

            MaterialGroupTitle = model.MaterialGroupTitle,
            ExactlyReceiverPersonName = model.ExactlyReceiverPersonName,
            ExactlyDonatorPersonName = model.ExactlyDonatorPersonName,
            ToWarehouseTitle = model.ToWarehouseTitle,
            InvoiceCode = model.InvoiceCode,
            InvoiceDate = DateHelper.ToPersianDate(model.CreateDatePersian),
            AccountCodeDetail = model.AccountCode,
            AccountTpes = model.AccountTypes,
            Dscnt = model.Dscnt,
            TotalDscnt = model.TotalDscnt,
            DscntPrice = model.DscntPrice,
            Vat = model.Vat
        };

        // Every row gets the invoice date plus 15 seconds. A missing date becomes `DateTime`
        // default plus 15 seconds, not an error.
        request.Rows.ForEach(x => x.DateTime = model.CreateDatePersian.GetValueOrDefault().AddSeconds(15));

        // The first row's mode is overwritten so the accounting side treats the whole invoice as a
        // final movement. The count check keeps an empty row list from throwing.
        if (request.Rows.Count != 0)
            request.Rows[0].Mod = MaterialTransferType.MovementFinalOnInAccounting;
        await SetAccessToken(request);
        var result = await _accountingApi.AddSaleFactorAsync(request);
        return result;
    }

    /// <summary>
    /// Builds the sale invoice from the module's rows and posts it. Without a refund DTO only the
    /// sale is posted. With one, a return of the earlier invoice is posted first, then the sale is
    /// posted again with its rows re-marked as income.
    /// </summary>
    public async Task<AccountingAddSaleFactorModel.Response> AddSaleFactor(BaseAddSaleFactorDto model, BusinessModule businessModule, BaseAddSaleFactorDto? refundDto = null)
    {
        // Quantities and row discounts are negated here because the accounting side takes stock
        // leaving the warehouse as negative quantities. A count of 3 is sent as Qty -3.
        var saleFactorDto = new AddSaleFactorDto
        {
            TitleCode = model.FactorSetting,
            Title = businessModule == BusinessModule.Pharmacy ? "فاکتور فروش داروخانه" : "فاکتور فروش مراکز درمانی",
            Rows = model.Rows.Select(mv => new AddSaleFactorRowDto
            {
                Mod = MaterialTransferType.Invoice,
                MaterialTitle = mv.MaterialTitle,
                Serial = mv.MaterialCustomCode,
                MaterialCustomCode = mv.MaterialCustomCode,
                MaterialCode = mv.MaterialCode,
                Qty = mv.Count * -1,
                MaterialGroupCode = mv.MaterialGroupCode,
                MaterialPrice = mv.TotalPrice,
                Dscnt = mv.Dscnt,
                TotalDscnt = mv.TotalDscnt * -1,
                DscntPrice = mv.DscntPrice,
                Vat = mv.TotalVat,
                TotalPrice = mv.TotalPrice,
                OperatingRoomPercent = mv.OperatingRoomPercent,
                OperatingRoomPrice = mv.OperatingRoomPrice,
                ConsumableRoomPercent = mv.ConsumableRoomPercent,
                ConsumableRoomPrice = mv.ConsumableRoomPrice
            }).ToList(),
            MaterialGroupTitle = businessModule == BusinessModule.Center ? (model.Rows.Count <= 3 ? "بدون گروه" : "پزشکی مستهلک") : null,
            InvoiceCode = model.InvoiceCode,
            ToWarehouseTitle = "مرکزی",
            CreateDatePersian = model.CreateDatePersian.AddHours(5),
            AccountCode = model.AccountCode,
            AccountTypes = model.AccountTypes,
            Dscnt = model.Dscnt,
            TotalDscnt = model.TotalDscnt * -1,
            DscntPrice = model.DscntPrice,
            Vat = model.Vat,
            ExactlyReceiverPersonName = model.ReceiverPerson,
            ExactlyDonatorPersonName = model.DonatorPerson
        };

        // Only the first row is touched, and `Rows[0]` throws when the model has no rows. For
        // pharmacy sales the room fields are cleared so the two checks below never fire for them.
        if (businessModule == BusinessModule.Pharmacy)
        {
            saleFactorDto.Rows[0].ConsumableRoomPercent = saleFactorDto.Rows[0].OperatingRoomPercent = null;
            saleFactorDto.Rows[0].ConsumableRoomPrice = saleFactorDto.Rows[0].OperatingRoomPrice = null;
        }
        // Both checks read only the first row. When it has both an operating-room price and a
        // consumable-room price above zero, `SetOperationAndConsumableRoomPrice` runs twice on the
        // same DTO.
        if (saleFactorDto.Rows[0].OperatingRoomPrice is > 0)
            saleFactorDto = SetOperationAndConsumableRoomPrice(saleFactorDto);
        if (saleFactorDto.Rows[0].ConsumableRoomPrice is > 0)
            saleFactorDto = SetOperationAndConsumableRoomPrice(saleFactorDto);

        // A plain sale goes straight to the accounting side. Everything below runs only when a
        // refund is being netted against this sale.
        if (refundDto == null)
            return await SetSaleFactor(saleFactorDto);

        var extraAmount = await CalculateRefundAmount(model.Rows, refundDto.Rows, businessModule);

        // The difference from `CalculateRefundAmount` is added only for treatment centers. It goes
        // onto the last row still marked as an invoice, so that row's total absorbs the whole
        // amount.
        if (extraAmount > 0 && businessModule == BusinessModule.Center)
            saleFactorDto.Rows.Last(x => x.Mod == MaterialTransferType.Invoice).TotalPrice += (double)extraAmount;

        // Each header amount is sent only when it differs from the refund's value by more than 10.
        // Otherwise 0 is sent. A discount of 500 against a refunded 495 sends 0, and 500 against
        // 480 sends 500. Return rows carry positive quantities, because `AddReturnSaleFactor`
        // negates them again.
        var result = await AddReturnSaleFactor(new ReturnSaleFactorDto
        {
            InvoiceNumber = refundDto.FactorCode?.ToLong() ?? 0,
            Title = saleFactorDto.Title,
            TitleCode = saleFactorDto.TitleCode,
            AccountCode = model.AccountCode,
            AccountTypes = model.AccountTypes,
            Dscnt = Math.Abs(model.Dscnt - refundDto.Dscnt) > 10 ? model.Dscnt : 0,
            TotalDscnt = Math.Abs(model.TotalDscnt - refundDto.TotalDscnt) > 10 ? model.TotalDscnt : 0,
            DscntPrice = Math.Abs(model.DscntPrice - refundDto.DscntPrice) > 10 ? model.DscntPrice : 0,
            Vat = Math.Abs(model.Vat - refundDto.Vat) > 10 ? model.Vat : 0,
            ExactlyReceiverPersonName = model.ReceiverPerson,
            ExactlyDonatorPersonName = model.DonatorPerson,
            CreateDatePersian = model.CreateDatePersian,
            Rows = model.Rows.Select(x => new AddReturnSaleFactorRowDto
            {
                Mod = MaterialTransferType.InvoiceReturn,
                MaterialTitle = x.MaterialTitle,
                MaterialCustomCode = x.MaterialCustomCode,
                MaterialCode = x.MaterialCode,
                MaterialGroupCode = x.MaterialGroupCode,
                FromWarehouseTitle = "مرکزی",
                Qty = x.Count,
                MaterialPrice = x.TotalPrice,
                Dscnt = x.Dscnt,
                TotalDscnt = x.TotalDscnt,
                DscntPrice = x.DscntPrice,
                Vat = x.TotalVat,
                TotalPrice = x.TotalPrice,
                OperatingRoomPrice = x.OperatingRoomPrice,
                ConsumableRoomPrice = x.ConsumableRoomPrice
            }).ToList()
        });

        // The returned invoice-return rows are reversed and paired with the sale rows by position.
        // The first sale row takes the serial of the last return row. `ElementAt` throws when
        // there are fewer return rows than sale rows.
        if (!string.IsNullOrEmpty(result.ErrorMassage))
            return result;
        var invoiceReturns = result.Rows.Where(mv => mv.Mod == MaterialTransferType.InvoiceReturn).Reverse().ToList();
        for (var i = 0; i < saleFactorDto.Rows.Count; i++)
        {
            var invoiceReturn = invoiceReturns.ElementAt(i);
            // The rows are re-marked as income and take the return rows' serials. The second
            // posting then refers to the stock brought back by the return.
            saleFactorDto.Rows[i].Mod = MaterialTransferType.Income;
            saleFactorDto.Rows[i].Serial = invoiceReturn.Serial;
            saleFactorDto.Rows[i].ToWarehouseTitle = "مرکزی";
        }

        result = await SetSaleFactor(saleFactorDto);
        return result;
    }

    /// <summary>
    /// Rows are matched to refund rows by custom code and unit price, which is TotalPrice / Count.
    /// A total of 300 for 3 units gives a unit price of 100. Only rows whose refunded quantity
    /// differs from their own count are summed. Centers multiply by the row's count and pharmacies
    /// by the refunded count. A row with no matching refund row has a RefundQty of 0.
    /// </summary>
    private async Task<decimal> CalculateRefundAmount(List<AddSaleFactorRowDto> rows, List<AddSaleFactorRowDto> refundRows, BusinessModule businessModule)
    {
        return (decimal)rows.Select(p => new
        {
            MaterialCustomCode = p.MaterialCustomCode,
            Qty = p.Count,
            TotalPrice = p.TotalPrice / p.Count
        }).GroupJoin(refundRows.Select(p => new
        {
            MaterialCustomCode = p.MaterialCustomCode,
            Qty = p.Count,
            TotalPrice = p.TotalPrice / p.Count
        }),
        p => new { p.MaterialCustomCode, p.TotalPrice },
        p => new { p.MaterialCustomCode, p.TotalPrice },
        (x, y) => new
        {
            x.TotalPrice,
            x.MaterialCustomCode,
            RefundQty = y.Sum(t => t.Qty),
            Qty = x.Qty
        }).Where(mt => mt.Qty != mt.RefundQty).Sum(x => x.TotalPrice * (businessModule == BusinessModule.Center ? x.Qty : x.RefundQty));
    }

    public async Task<AccountingAddSaleFactorModel.Response> AddReturnSaleFactor(ReturnSaleFactorDto model)
    {
        // A missing or non-positive invoice number returns an error response without calling the
        // accounting side.
        if (model.InvoiceNumber <= 0)
        {
            return new AccountingAddSaleFactorModel.Response
            {
                ErrorMassage = "شماره فاکتور وارد نشده است"
            };
        }

        var getRowsRequest = new AccountGetSaleFactorModel.Request
        {
            InvoiceNumber = model.InvoiceNumber
        };
        await SetAccessToken(getRowsRequest);
        // Only rows with a positive count from the original invoice are kept, so rows that were
        // already fully returned cannot supply codes.
        var rows = (await _accountingApi.GetSaleFactorsAsync(getRowsRequest)).Where(x => x.Count > 0).ToList();

        for (var i = 0; i < model.Rows.Count; i++)
        {
            var row = model.Rows[i];
            // Rows are matched by title only, and the first match wins. Codes, purchase mode and
            // purchase date are copied from the original sale so the return points at the same
            // stock. Rows with no match keep their own codes.
            var saleRow = rows.FirstOrDefault(x => x.MaterialTitle == row.MaterialTitle);
            if (saleRow == null)
                continue;
            row.MaterialGroupCode = saleRow.MaterialGroupCode;
            row.MaterialCode = saleRow.MaterialCode;
            row.MaterialCustomCode = saleRow.MaterialCustomCode;
            row.PurchaseMod = saleRow.Mod;
            row.PurchaseDate = saleRow.Date;
        }

        // The return is posted through the same path as a sale. Negating the quantities again
        // turns the positive counts into the sign the sale path expects.
        var addModel = new AddSaleFactorDto
        {
            Title = model.Title,
            TitleCode = model.TitleCode,
            Rows = model.Rows.Select(x => new AddSaleFactorRowDto
            {
                MaterialTitle = x.MaterialTitle,
                MaterialCustomCode = x.MaterialCustomCode,
                MaterialCode = x.MaterialCode,
                MaterialGroupCode = x.MaterialGroupCode,
                PurchaseMod = x.PurchaseMod,
                PurchaseDate = x.PurchaseDate,
                Qty = x.Qty * -1,
                MaterialPrice = x.MaterialPrice,
                Dscnt = x.Dscnt,
                TotalDscnt = x.TotalDscnt * -1,
                DscntPrice = x.DscntPrice,
                Vat = x.Vat,
                TotalPrice = x.TotalPrice,
                OperatingRoomPrice = x.OperatingRoomPrice,
                ConsumableRoomPrice = x.ConsumableRoomPrice
            }).ToList(),
            InvoiceCode = $"بازگشت از فاکتور {model.InvoiceNumber}",
            ToWarehouseTitle = "مرکزی",
            CreateDatePersian = model.CreateDatePersian,
            AccountCode = model.AccountCode,
            AccountTypes = model.AccountTypes,
            Dscnt = model.Dscnt,
            TotalDscnt = model.TotalDscnt * -1,
            DscntPrice = model.DscntPrice,
            Vat = model.Vat,
            ExactlyReceiverPersonName = model.ExactlyReceiverPersonName,
            ExactlyDonatorPersonName = model.ExactlyDonatorPersonName
        };

        var result = await SetSaleFactor(addModel);
        return result;
    }

    public async Task<AccountingAddAccountingObjectModel.Response> AddAccountingObject(AccountingAddAccountingObjectModel.Request request)
    {
        await SetAccessToken(request);
        var result = await _accountingApi.AddAccountingObjectAsync(request);
        return result;
    }

    public async Task<AccountingAddMaterialModel.Response> AddMaterial(CreateMaterialDto model)
    {
        var request = _mapper.Map<AccountingAddMaterialModel.Request>(model);
        await SetAccessToken(request);
        var result = await _accountingApi.AddMaterialAsync(request);
        return result;
    }

    public async Task<AccountingAddMaterialGroupModel.Response> AddMaterialGroup(AddMaterialGroupDto model)
    {
        var center = _centerService.GetCenterId();
        var request = new AccountingAddMaterialGroupModel.Request
        {
            Title = model.Title,
            ClinicId = center.ClinicId,
            OfficeId = center.OfficeId
        };
        await SetAccessToken(request);
        var res = await _accountingApi.AddMaterialGroupAsync(request);
        return res;
    }

    public async Task<AccountingAddMaterialCustomCodeModel.Response> AddMaterialCustomCode(AddMaterialCustomCodeDto model)
    {
        var request = _mapper.Map<AccountingAddMaterialCustomCodeModel.Request>(model);
        await SetAccessToken(request);
        var res = await _accountingApi.AddMaterialCustomCodeAsync(request);
        return res;
    }

    public async Task<AccountingAddMaterialInsuranceAmountModel.Response> AddMaterialInsuranceAmount(AddMaterialInsuranceAmountDto model)
    {
        var center = _centerService.GetCenterId();
        var request = _mapper.Map<AccountingAddMaterialInsuranceAmountModel.Request>(model);
        await SetAccessToken(request);
        var res = await _accountingApi.AddMaterialInsuranceAmountAsync(request);
        return res;
    }

    public async Task<AccountingAddMaterialModel.Response> MakeInactiveMaterialCustomCode(AddMaterialCustomCodeDto model)
    {
        await SetAccessToken(model);
        var res = await _accountingApi.MakeInactiveMaterialCustomCodeAsync(model);
        return res;
    }

    public async Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitType(AccountingAddMaterialUnitTypeModel.Request request)
    {
        await SetAccessToken(request);
        var result = await _accountingApi.AddMaterialUnitTypeAsync(request);
        return result;
    }

    public async Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitType(CreateMaterialUnitTypeRequest model)
    {
        var request = _mapper.Map<AccountingAddMaterialUnitTypeModel.Request>(model);
        await SetAccessToken(request);
        var result = await _accountingApi.AddMaterialUnitTypeAsync(request);
        return result;
    }

#if BRANCH_ACCOUNTING_OBJECTS
    /// <summary>
    /// برای داروخانه که چند باند جداگانه دارن
    /// </summary>
    public async Task<List<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjects(long branchId, bool isSuper)
    {
        // Super users get every accounting object of type "112". Other users get only the objects
        // already linked to the branch locally.
        var result = new List<AccountingGetAccountingObjectsModel.Response>();
        var request = new AccountingGetAccountingObjectsModel.Request();
        await SetAccessToken(request);

        if (isSuper)
        {
            var accountResult = await _accountingApi.GetAccountingObjectsAsync(request);
            accountResult = accountResult.Where(ao => ao.Type.Contains("112")).ToList();
            result.AddRange(accountResult);
        }
        else
        {
            var dbAccounts = await _unitOfWork.Query<AccountingObject>().Where(x => x.BranchId == branchId).AsNoTracking().ToListAsync();
            // With no local links the method returns an empty list. Without this, an empty filter
            // list would be sent to the accounting side.
            if (dbAccounts.Count == 0)
                return result;
            var currentAccounts = dbAccounts.Select(x => x.AlbenorAccountingId).ToList();
            var filterItems = new List<filter>();
            filterItems.AddRange(currentAccounts.Select(p => new filter { property = "id", value = p.ToString() }));

            var payload = new payload
            {
                filter = new filters
                {
                    filters = filterItems
                }
            };

            // The filter is sent as JSON that is Base64-encoded and then URL-encoded. The limit of
            // 1000 means any objects past the first page are not returned.
            request.QueryParamters = $"encodedFilter={JsonSerializer.Serialize(payload).Base64Encode().UrlEncoded()}&page=1&start=1&limit=1000";
            var accountResult = await _accountingApi.GetAccountingObjectsAsync(request);
            accountResult = accountResult.Where(ao => ao.Type.Contains("112")).ToList();
            result.AddRange(accountResult);
        }
        // `Distinct` removes duplicates only by the response type's equality. For a class without
        // overridden equality that is reference equality.
        return result.Distinct().ToList();
    }

    /// <summary>
    /// برای مراکز درمانی که باند یکتا دارن
    /// </summary>
    public async Task<List<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjects()
    {
        var request = new AccountingGetAccountingObjectsModel.Request();
        await SetAccessToken(request);
        var accountResult = await _accountingApi.GetAccountingObjectsAsync(request);
        accountResult = accountResult.Where(ao => ao.Type.Contains("112")).ToList();
        return accountResult;
    }

    /// <summary>
    /// Updates the titles and reference codes of local type-"112" objects for this center and
    /// branch from the accounting side. Local rows missing there are then deleted.
    /// </summary>
    private async Task SyncAccountingObjects(long branchId, bool isSuper)
    {
        var centerInfo = _centerService.GetCenterInfo();
        var accountItems = isSuper ? await GetAccountingObjects() : await GetAccountingObjects(branchId, isSuper);
        var currentAccounts = new List<int>();
        foreach (var item in accountItems)
        {
            var acc = await _unitOfWork.Query<AccountingObject>().FirstOrDefaultAsync(x =>
                x.AlbenorAccountingId == item.Id
                && x.BaseCenterId == centerInfo.CenterId
                && x.OfficeId == centerInfo.OfficeId
                && x.ClinicId == centerInfo.ClinicId
                && x.BranchId == branchId
                && x.Type.Contains("112"));

            // The id is recorded before the null check, so objects that exist remotely but not
            // locally are never deleted. They are also not inserted.
            currentAccounts.Add(item.Id);
            if (acc == null)
                continue;
            acc.Title = item.Title;
            acc.ReferenceCode = item.ReferenceCode;
            await _unitOfWork.UpdateAsync(acc);
        }

        var accToDelete = await _unitOfWork.Query<AccountingObject>().Where(x => x.BaseCenterId == centerInfo.CenterId
                && x.OfficeId == centerInfo.OfficeId
                && x.ClinicId == centerInfo.ClinicId && x.BranchId == branchId && x.Type.Contains("112")).Select(x => x.AlbenorAccountingId).ToListAsync();

        // `ExecuteDeleteAsync` runs immediately in the database. It filters by accounting id,
        // center and branch, so rows with those ids in other branches are kept.
        var accsShouldRemove = accToDelete.Except(currentAccounts).ToList();
        await _unitOfWork.Query<AccountingObject>().Where(x => accsShouldRemove.Contains(x.AlbenorAccountingId)
                && x.BaseCenterId == centerInfo.CenterId
                && x.OfficeId == centerInfo.OfficeId
                && x.ClinicId == centerInfo.ClinicId && x.BranchId == branchId && x.Type.Contains("112")).ExecuteDeleteAsync();
    }
#endif
}
