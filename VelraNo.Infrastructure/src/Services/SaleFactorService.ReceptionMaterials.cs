/*
 * Records the consumable materials used in a patient reception, adjusting warehouse stock and
 * storing insurance-split prices. In edit mode it first clears the usage rows not bound to a done
 * service and undoes their stock moves. For each submitted item it then looks up the
 * insurance-amount row, deducts stock from the reception's department, prices the item and adds a
 * usage row. Finally it rewrites the reception's material totals from the rows the context holds
 * after these changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Responses;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using VelraNo.Shared.Constants;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Options;
using VelraNo.Application.Exceptions;
using System.Threading.Tasks;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services
{
    public partial class SaleFactorService : ISaleFactorService, IScopedDependency
    {
        /// <summary>
        /// Every change is made through the shared context and warehouse service, and this method
        /// does not itself save the context.
        /// </summary>
        public async Task SaveMaterialsAsync(int receptionId, List<SaleFactorDetailDto> materials, bool editMode)
        {
            Ensure.ArgumentNotNull(materials, nameof(materials));

            // The reception is loaded as a tracked entity, so the total assignments at the end
            // become changes on it.
            var reception = await _context.Receptions.FirstOrDefaultAsync(x => x.Id == receptionId);
            if (reception is null)
            {
                throw new BadRequestException($"اطلاعات  پذیرش  یافت نشد");
            }


            if (editMode)
            {
                // Only usage rows not tied to a done service are cleared, so materials recorded
                // against a service survive an edit and are not priced twice. The stock move of
                // each cleared material is undone, so one dropped from the list goes back to stock.
                var usedMaterials = await _context.UsedMaterials.Include(x => x.MaterialInsuranceAmount).Where(x =>
                    x.ReceptionId == receptionId && x.DoneServiceId == null).ToListAsync();
                // Removed rows are marked deleted, so they drop out of the Local view used for the
                // totals below.
                _context.UsedMaterials.RemoveRange(usedMaterials);
                // Distinct rolls each material back once, even when several cleared rows share it.
                foreach (var materialId in usedMaterials.Select(x => x.MaterialInsuranceAmount.MaterialId).Distinct())
                {
                    await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
                    {
                        MaterialId = materialId,
                        ReceptionId = receptionId
                    });
                }
            }


            foreach (var material in materials)
            {
                // The row is read untracked and only its fields are copied into the pricing
                // request.
                var materialInsuranceAmount = await _context.MaterialInsuranceAmount.AsNoTracking()
                    .FirstOrDefaultAsync(x => x.Id == material.MaterialInsuranceAmountId);

                // An unknown id throws at that item, after earlier items have already been
                // deducted and added.
                if (materialInsuranceAmount is null)
                {
                        throw new BadRequestException($"اقلام مصرفی با کد بیمه ای {material.MaterialInsuranceAmountId} یافت نشد ");
                }

                if (editMode)
                {
                    // In edit mode the earlier stock move for this material is undone before
                    // deducting again; without it the same visit would reduce stock twice.
                    // Materials dropped from the list were rolled back with their cleared rows.
                    await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
                    {
                        MaterialId = materialInsuranceAmount.MaterialId,
                        ReceptionId = receptionId
                    });
                }

                // The ! operator only silences the compiler: a reception without a department
                // makes Value throw InvalidOperationException here. Stock is taken per item, so
                // two entries for one material deduct twice.
                await _warehouseService.DecreaseMaterialInventoryCountByDepartmentAsync(new UpdateMaterialInventoryCountByDepartmentDto
                {
                    MaterialId = materialInsuranceAmount.MaterialId,
                    ReceptionId = receptionId,
                    DepartmentId = reception.DepartmentId!.Value,
                    Count = material.Count
                });


                // The price comes from the count plus the payment method, percents, ceilings and
                // fixed amounts of the main and supplementary insurance on the looked-up row.
                var response = await _materialInsuranceService.CalculatePriceAsync(new CalculateMaterialInsuranceAmountDto()
                {
                    Count = material.Count,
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

                // The row stores the computed unit cost, total and each party's share, so later
                // reads need not price again.
                _context.UsedMaterials.Add(new UsedMaterial
                {
                    Count = material.Count,
                    MaterialInsuranceAmountId = material.MaterialInsuranceAmountId,
                    ReceptionId = receptionId,
                    UnitCost = response.UnitPrice,
                    MaterialCost = response.Price,
                    InsuranceShareAmount = response.InsuranceShareAmount,
                    SupplementInsuranceShareAmount = response.SupplementInsuranceShareAmount,
                    PatientShareAmount = response.PatientShareAmount,
                });
            }

            // The reception carries the totals of its used materials (kept and added rows).
            await _context.UsedMaterials.Where(x => x.ReceptionId == receptionId).LoadAsync();
            // Local is used because the new rows are not yet in the database and the deleted ones
            // must not count. Local holds tracked rows that are not marked deleted, so it covers
            // both kept rows and new rows.
            var used = _context.UsedMaterials.Local.Where(x => x.ReceptionId == receptionId).ToList();
            // With a kept row of cost 500 and new rows of 200 and 300, UsedMaterialCost becomes
            // 1000. An empty list leaves only the service-bound rows in each sum.
            reception.UsedMaterialCost = used.Sum(x => x.MaterialCost);
            reception.UsedMaterialPatientShareAmount = used.Sum(x => x.PatientShareAmount);
            reception.UsedMaterialInsuranceShareAmount = used.Sum(x => x.InsuranceShareAmount);
            reception.UsedMaterialSupplementInsuranceShareAmount = used.Sum(x => x.SupplementInsuranceShareAmount);
        }
    }
}
