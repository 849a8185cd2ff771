/*
 * Edits an existing sale invoice. The request is validated and priced, then the stored invoice is
 * loaded and refused if it is linked to an accounting document. Inside a database transaction, the
 * old invoice's warehouse operations are rolled back, stock is decreased for the new lines, the
 * old detail rows are removed, the DTO is mapped onto the entity, and an accounting document is
 * optionally created. If saving fails, that document is deleted, because it was created outside
 * the transaction.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.Exceptions;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDeleteAccountDocumentModel;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public partial class SaleFactorService
    {
        public async Task UpdateAsync(EditSaleFactorDto editSaleFactorDto)
        {
            Ensure.ArgumentNotNull(editSaleFactorDto, nameof(editSaleFactorDto));
            // Insurance validation runs only when the invoice is not flagged as without insurance.
            if (!editSaleFactorDto.WithoutInsurance)
            {
                await ValidateAsync(editSaleFactorDto);
            }

            var warehouse = await _context.Warehouse.AsNoTracking()
                .Include(x => x.Department)
                .FirstOrDefaultAsync(x => x.Id == editSaleFactorDto.WareHouseId);

            if (warehouse == null)
                throw new BadRequestException("کد انبار وارد شده صحیح نمی باشد");


            // This call runs before the payment check, so that comparison sees whatever this call
            // writes into the DTO.
            await CalculateMaterialPrice(editSaleFactorDto);

            if (editSaleFactorDto.Paid > editSaleFactorDto.Payable)
                throw new BadRequestException("مجموع مبلغ پرداختی نمی تواند بیشتر از مبلغ فاکتور باشد");


            // The query is tracked, so the RemoveRange, mapping and Update below all act on this
            // instance. The ThenInclude is needed because the rollback loop reads MaterialId
            // through each detail.
            var saleFactor = await _context.SaleFactors
                .Include(x => x.SaleFactorDetails).ThenInclude(x => x.MaterialInsuranceAmount)
                .Include(x => x.Payments)
                .FirstOrDefaultAsync(x => x.Id == editSaleFactorDto.Id);

            if (saleFactor == null)
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");

            // The linked accounting document must be deleted first before the invoice can be
            // edited.
            if (saleFactor.AccountDocumentId != null)
                throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید");

            // With await using, the transaction is disposed without commit if an exception is
            // thrown before CommitAsync.
            await using var transaction = await _context.Database.BeginTransactionAsync();

            // There is one rollback per old detail line, keyed by material and this invoice.
            foreach (var item in saleFactor.SaleFactorDetails)
            {
                await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
                {
                    MaterialId = item.MaterialInsuranceAmount.MaterialId,
                    SaleFactorId = saleFactor.Id
                });
            }

            // With a reception, SaveMaterialsAsync handles all new lines. Otherwise each line's
            // material is looked up and decreased individually.
            if (editSaleFactorDto.ReceptionId != null)
            {
                await SaveMaterialsAsync(editSaleFactorDto.ReceptionId.Value, editSaleFactorDto.SaleFactorDetails, true);
            }
            else
            {
                foreach (var item in editSaleFactorDto.SaleFactorDetails)
                {
                    var materialInsuranceAmount = await _context.MaterialInsuranceAmount
                  .Where(x => x.Id == item.MaterialInsuranceAmountId)
                  .Select(x => new
                  {
                      x.MaterialId
                  })
                  .FirstOrDefaultAsync();

                    // An unknown id throws inside the transaction, so nothing is committed.
                    if (materialInsuranceAmount == null)
                        throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

                    await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
                    {
                        MaterialId = materialInsuranceAmount.MaterialId,
                        WareHouseId = editSaleFactorDto.WareHouseId,
                        SubUnitCount = item.Count,
                        SaleFactorId = saleFactor.Id
                    }, false, false, false);
                }
            }



            _context.SaleFactorDetails.RemoveRange(saleFactor.SaleFactorDetails);

            // If no date is sent, the stored date is kept. For example, a null request date with
            // stored date D sets the DTO to D, so both the mapper and the accounting call see D.
            var saleDate = editSaleFactorDto.SaleDate ?? saleFactor.SaleDate;
            editSaleFactorDto.SaleDate = saleDate;

            _mapper.Map(editSaleFactorDto, saleFactor);
            // A warehouse without a department sets both ids to null.
            saleFactor.ClinicId = warehouse.Department?.ClinicId;
            saleFactor.OfficeId = warehouse.Department?.OfficeId;
            int? accountDocumentId = null;
            if (await _warHouseAccService.AutoAddSaleFactorAccountDocumentAsync())
            {
                // A null CustomId is passed as 0.
                accountDocumentId = await _warHouseAccService.AddSaleFactorAccountDocumentAsync(editSaleFactorDto, saleFactor.CustomId ?? 0);
                saleFactor.AccountDocumentId = accountDocumentId;
            }

            _context.SaleFactors.Update(saleFactor);
            try
            {

                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
            }
            catch (Exception)
            {
                // The external document is not covered by the database rollback, so it is removed
                // explicitly before the original exception is rethrown.
                if (accountDocumentId != null)
                    await _albenorAccountingService.DeleteAccountDocumentAsync(new Request
                    {
                        AccountDocumentId = accountDocumentId.Value
                    });

                throw;
            }

        }
    }
}
