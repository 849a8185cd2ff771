using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The helpers the other pieces of the accounting service call: the accounting objects a filter
/// asks for, a material's price and the candidates that still lack an accounting object.
/// </summary>
public partial class AlbenorAccountingService
{
    /// <summary>
    /// The accounting server's filter for the objects the DTO asks for: by id when ids are given,
    /// and of the DTO's AccountingObjectType when it is set.
    /// </summary>
    private static AccountingGetAccountingObjectsModel.Request ToApiRequest(GetAccountingObjectsDto request) => new()
    {
        Ids = request.Ids,
        FilterByIds = request.Ids != null,
        CalculateBalance = request.CalculateBalance,
        CalculationType = request.CalculationType ?? AccountingGetAccountingObjectsModel.CalculationTypeName.Both,
        Type = request.AccountingObjectType == 0 ? null : (AccountingObjectType)request.AccountingObjectType
    };

    /// <summary>
    /// Returns the sale price of one material as registered in the accounting system for the
    /// current center; throws when that center has no such material.
    /// </summary>
    private async Task<long> GetMaterialPriceAsync(GetMaterialPriceDto getMaterialPriceDto)
    {
        Ensure.ArgumentNotNull(getMaterialPriceDto, nameof(getMaterialPriceDto));

        var materialResult = await GetMaterialsAsync(new AccountingGetMaterialsModel.Request
        {
            MaterialId = getMaterialPriceDto.MaterialId
        });
        var selectedMaterial = materialResult.FirstOrDefault(d => d.Id == getMaterialPriceDto.MaterialId);
        if (selectedMaterial is null)
            throw new BadRequestException($"اقلام مصرفی با کد {getMaterialPriceDto.MaterialId} در این مرکز به ثبت نرسیده است");
        return (long)(selectedMaterial.SalePrice ?? 0);
    }

    /// <summary>
    /// Adds to validResult the candidates of the given type that have no accounting object among the
    /// center's objects yet; doctors and patients are matched through their user.
    /// </summary>
    private async Task CreateAccountingObject(List<AccountingObject> accObjects, List<NoneGeneratedAccObjectResponseDto> validResult,
        List<NoneGeneratedAccObjectResponseDto> candidates, AccountingObjectType type)
    {
        foreach (var item in candidates)
        {
            int? userId = type switch
            {
                AccountingObjectType.Doctor => await _context.Doctors.Where(x => x.Id == item.Id).Select(x => (int?)x.UserId).FirstOrDefaultAsync(),
                AccountingObjectType.Patient => await _context.Patients.Where(x => x.Id == item.Id).Select(x => (int?)x.UserId).FirstOrDefaultAsync(),
                _ => item.Id
            };
            var exists = type switch
            {
                AccountingObjectType.Bank => accObjects.Any(x => x.BankId == item.Id),
                AccountingObjectType.AdministrativeCost => accObjects.Any(x => x.AdministrativeCostId == item.Id),
                AccountingObjectType.Insurance => accObjects.Any(x => x.InsuranceId == item.Id),
                AccountingObjectType.SupplementInsurance => accObjects.Any(x => x.SupplementInsuranceId == item.Id),
                _ => accObjects.Any(x => x.UserId == userId)
            };
            if (!exists && validResult.All(x => x.Id != item.Id))
                validResult.Add(item);
        }
    }
}
