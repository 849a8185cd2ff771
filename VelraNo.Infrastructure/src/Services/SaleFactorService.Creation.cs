/*
 * Creates a sale factor from a request inside one database transaction. The request is validated
 * unless it is marked WithoutInsurance, and its warehouse is loaded. Prices are calculated and the
 * paid amount is checked against the payable amount. The factor is then saved to get its Id, given
 * a custom number and optionally linked to an external accounting document. Stock is consumed
 * either through the reception or by direct inventory decreases. If a step inside the try fails
 * after the accounting document exists, that document is deleted and the error is rethrown.
 */
#region

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using AutoMapper;
using DNTCommon.Web.Core;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence;
using VelraNo.Shared;
using System;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Application.Helpers;
using VelraNo.Application.Exceptions;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using Microsoft.Data.SqlClient;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Domain.Entities.Departments;

#endregion

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    #region Add

    public async Task<SaleFactor> CreateAsync(AddSaleFactorDto addSaleFactorDto)
    {
        Ensure.ArgumentNotNull(addSaleFactorDto, nameof(addSaleFactorDto));

        // Requests flagged WithoutInsurance skip ValidateAsync entirely.
        if (!addSaleFactorDto.WithoutInsurance)
        {
            await ValidateAsync(addSaleFactorDto);
        }

        // The Department is included because its ClinicId and OfficeId are copied onto the factor
        // below.
        var warehouse = await _context.Warehouse.Include(x => x.Department).AsNoTracking().FirstOrDefaultAsync(x => x.Id == addSaleFactorDto.WareHouseId);
        if (warehouse == null)
        {
            throw new BadRequestException("کد انبار وارد شده صحیح نمی باشد");
        }

        // Disposing without CommitAsync rolls back every save made through this transaction,
        // including the early save that creates the factor row.
        await using var dbContextTransaction = await _context.Database.BeginTransactionAsync();
        int? accountDocumentId = null;

        // This must run before the Paid/Payable comparison, which reads the request after pricing.
        await CalculateMaterialPrice(addSaleFactorDto);

        if (addSaleFactorDto.Paid > addSaleFactorDto.Payable)
        {
            throw new BadRequestException("مجموع مبلغ پرداختی نمی تواند بیشتر از مبلغ فاکتور باشد");
        }

        var saleFactor = _mapper.Map<SaleFactor>(addSaleFactorDto);
        saleFactor.ClinicId = warehouse.Department?.ClinicId;
        saleFactor.OfficeId = warehouse.Department?.OfficeId;

        _context.SaleFactors.Add(saleFactor);

        // This first save assigns saleFactor.Id, which the custom id and the inventory decreases
        // both need.
        await _context.SaveChangesAsync();

        // The returned number is passed to the accounting document.
        var amendmentNumber = await _customIdService.AddNewSaleFactorIdAsync(new GetCustomIdObj(saleFactor.Id));


        if (await _warHouseAccService.AutoAddSaleFactorAccountDocumentAsync())
        {
            accountDocumentId = await _warHouseAccService.AddSaleFactorAccountDocumentAsync(addSaleFactorDto, amendmentNumber);
            // The factor is still tracked, so the final save persists this link.
            saleFactor.AccountDocumentId = accountDocumentId;
        }

        try
        {
            // With a reception, materials go through SaveMaterialsAsync; otherwise each detail
            // decreases warehouse stock directly.
            if (addSaleFactorDto.ReceptionId != null)
            {
                await SaveMaterialsAsync(addSaleFactorDto.ReceptionId.Value, addSaleFactorDto.SaleFactorDetails, false);
            }
            else
            {
                foreach (var item in addSaleFactorDto.SaleFactorDetails)
                {
                    var materialId = await _context.MaterialInsuranceAmount.Where(x => x.Id == item.MaterialInsuranceAmountId).Select(x => new { x.MaterialId }).FirstOrDefaultAsync();
                    if (materialId == null)
                    {
                        throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");
                    }
                    await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
                    {
                        MaterialId = materialId.MaterialId,
                        WareHouseId = addSaleFactorDto.WareHouseId,
                        SubUnitCount = item.Count,
                        SaleFactorId = saleFactor.Id
                    }, false, false, false);
                }
            }

            // SaveMaterialsAsync leaves its used-material rows for the caller to save.
            await _context.SaveChangesAsync();
            await dbContextTransaction.CommitAsync();
        }
        catch (Exception)
        {
            // The external accounting document is not part of the database transaction, so the
            // rollback alone would leave it in place.
            if (accountDocumentId != null)
            {
                await _albenorAccountingService.DeleteAccountDocumentAsync(new AccountingDeleteAccountDocumentModel.Request
                {
                    AccountDocumentId = accountDocumentId.Value
                });
            }
            // Rethrowing leaves the transaction uncommitted, so it rolls back when disposed.
            throw;
        }

        return saleFactor;
    }

    #endregion
}
