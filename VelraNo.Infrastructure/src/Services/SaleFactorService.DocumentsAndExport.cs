/*
 * Deletes sale factors along with their warehouse effects, payments and detail lines, reads a
 * factor's detail lines by custom id, exports filtered detail lines as an Excel stream, creates or
 * removes a factor's accounting document, and totals sales per material. Every query is limited to
 * the current center from _centerService, so a factor belonging to another clinic or office
 * behaves as not found. A factor's AccountDocumentId links the accounting methods. Creating a
 * document is refused when it is set, removing one is refused when it is null, and deleting the
 * factor also deletes any linked document.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    public async Task DeleteAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        // Details are loaded with MaterialInsuranceAmount because the rollback loop reads
        // MaterialId from it. Payments are included so RemoveRange can remove them as tracked
        // rows.
        var data = await _context.SaleFactors
            .Include(x => x.SaleFactorDetails).ThenInclude(x => x.MaterialInsuranceAmount)
            .Include(x => x.WareHouseTransactions).Include(x => x.Payments)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // The warehouse rollback is called once per detail line, keyed by factor id and material
        // id. Two lines for the same material therefore make two calls with identical arguments.
        foreach (var model in data.SaleFactorDetails)
        {
            await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                SaleFactorId = data.Id, MaterialId = model.MaterialInsuranceAmount.MaterialId
            });
        }

        // The payments, details and factor are only marked here; all three are removed together by
        // the single SaveChangesAsync below.
        _context.SaleFactorPayments.RemoveRange(data.Payments);
        _context.SaleFactorDetails.RemoveRange(data.SaleFactorDetails);
        _context.SaleFactors.Remove(data);

        await _context.SaveChangesAsync();

        // The accounting document is deleted after the factor removal is saved. If that call
        // throws, the factor rows are already gone.
        if (data.AccountDocumentId != null)
        {
            await _albenorAccountingService.DeleteAccountDocumentAsync(new()
            {
                AccountDocumentId = data.AccountDocumentId.Value,
            });
        }
    }

    /// <summary>
    /// Filters on clinic and office directly instead of FilterCenter. Every detail line of every
    /// factor in the center with this custom id is returned, and the result is empty when none
    /// match.
    /// </summary>
    public async Task<IEnumerable<SaleFactorDetailResponse>> GetDetailByCustomIdAsync(int customId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.SaleFactorDetails
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId &&
                        x.Factor.CustomId == customId)
            .Include(x => x.MaterialInsuranceAmount.Material);

        return _mapper.Map<IEnumerable<SaleFactorDetailResponse>>(await query.AsNoTracking().ToListAsync())!;
    }


    public async Task<MemoryStream> ExportToExcelAsync(SearchFactorParams searchFactorParams)
    {
        Ensure.ArgumentNotNull(searchFactorParams, nameof(searchFactorParams));

        var centerInfo = _centerService.GetCenterId();

        // Rows are sorted newest detail first, then by factor custom id. AsSingleQuery fetches all
        // included navigations in one joined query.
        var query = _context.SaleFactorDetails.AsNoTracking().Where(x =>
            x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
            .Include(x => x.Factor.Insurance)
            .Include(x => x.Factor.SupplementInsurance)
            .Include(x => x.Factor.Doctor.User)
            .Include(x => x.Factor.Patient.User).Include(x => x.Factor.Secretary).Include(x => x.Factor.Assistant)
            .Include(x => x.MaterialInsuranceAmount.Material)
            .OrderByDescending(x => x.CreateDate)
            .ThenBy(x => x.Factor.CustomId)
            .AsSingleQuery();

        // Only the date part of SaleDate is compared, so both bounds are inclusive of whole days.
        // A sale late on the UpTo day still passes.
        if (searchFactorParams.From != null)
        {
            query = query.Where(x => x.Factor.SaleDate.Date >= searchFactorParams.From);
        }

        if (searchFactorParams.UpTo != null)
        {
            query = query.Where(x => x.Factor.SaleDate.Date <= searchFactorParams.UpTo);
        }

        if (searchFactorParams.MaterialId != null)
        {
            query = query.Where(x => x.MaterialInsuranceAmount.MaterialId == searchFactorParams.MaterialId);
        }

        // The filtered rows are materialized first, then projected asynchronously because of
        // GetPersonName. WhenAll returns the results in the same order as the sorted rows.
        // FactorDiscount sums the discounts of all lines in the row's factor, so it repeats on
        // each row of that factor.
        var dto = await Task.WhenAll((await query.ToListAsync()).Select(async x => new ExportSaleFactorDetailsToExcelDto
        {
            FactorCustomId = x.Factor.CustomId,
            SaleDate = x.Factor.SaleDate.ToJalaliDate(),
            Count = x.Count,
            Discount = x.Discount,
            PersonName = await GetPersonName(x),
            FactorDiscount = x.Factor.SaleFactorDetails.Sum(c => c.Discount),
            FactorSum = x.Factor.FactorSum,
            MaterialName = x.MaterialInsuranceAmount.Material.Name,
            UnitPrice = x.UnitPrice,
            InsuranceShareAmount = x.InsuranceShareAmount,
            SupplementInsuranceShareAmount = x.SupplementInsuranceShareAmount,
            TechnicalAmount = x.Factor.TechnicalAmount
        }).ToList());


        // The title and sheet name are fixed; only the items vary with the search parameters.
        var model = new ExportToExcelModel<ExportSaleFactorDetailsToExcelDto>()
        {
            Title = "گزارش فروش کالا",
            Items = dto.ToList(),
            SheetName = "sheet1"
        };

        return _documentService.ExportReportToExcel(model);
    }

    public async Task CreateAccountDocumentAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        // Payments and details are loaded because both are copied into the accounting request.
        var data = await _context.SaleFactors.Include(x => x.Payments)
            .Include(x => x.SaleFactorDetails).ThenInclude(x => x.MaterialInsuranceAmount).FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Refuses to create a second document. The existing one must be removed through
        // DeleteAccountDocumentAsync first.
        if (data.AccountDocumentId != null)
        {
            throw new BadRequestException(
                "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");
        }

        // Sends the factor's totals, parties, payments (amount and bank only) and per-line prices,
        // shares and discounts. A null CustomId is passed as 0.
        var accoundDocumentId = await _warHouseAccService.AddSaleFactorAccountDocumentAsync(new()
        {
            SaleDate = data.SaleDate,
            Paid = data.Paid, Payable = data.Payable, Discount = data.Discount, FactorSum = data.FactorSum, InsuranceShareAmount = data.InsuranceShareAmount, SupplementInsuranceShareAmount = data.SupplementInsuranceShareAmount,
            TechnicalAmount = data.TechnicalAmount,
            Description = data.Description,
            WareHouseId = data.WareHouseId,
            AccountingPersonId = data.AccountingPersonId,
            DoctorId = data.DoctorId,
            PatientId = data.PatientId,
            SecretaryId = data.SecretaryId,
            AssistantId = data.AssistantId,
            InsuranceId = data.InsuranceId,
            SupplementInsuranceId = data.SupplementInsuranceId,
            Payments = data.Payments.Select(x => new FactorPayments { Amount = x.Amount, BankId = x.BankId }).ToList(),
            SaleFactorDetails = data.SaleFactorDetails.Select(x => new SaleFactorDetailDto
            {
                MaterialInsuranceAmountId = x.MaterialInsuranceAmountId,
                UnitPrice = x.UnitPrice,
                InsuranceShareAmount = x.InsuranceShareAmount,
                SupplementInsuranceShareAmount = x.SupplementInsuranceShareAmount,
                UserShareAmount = x.UserShareAmount,
                Count = x.Count,
                Discount = x.Discount
            }).ToList()
        }, data.CustomId ?? 0);

        // The returned document id is stored only after the accounting service succeeds, so a
        // failed call leaves the factor unchanged.
        data.AccountDocumentId = accoundDocumentId;
        await _context.SaveChangesAsync();
    }

    public async Task DeleteAccountDocumentAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        // No navigations are included because only AccountDocumentId is read and cleared.
        var data = await _context.SaleFactors
            .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        if (data.AccountDocumentId == null)
        {
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");
        }

        await _albenorAccountingService.DeleteAccountDocumentAsync(new()
        {
            AccountDocumentId = data.AccountDocumentId.Value
        });

        // Clearing the id allows CreateAccountDocumentAsync to run again for this factor.
        data.AccountDocumentId = null;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Totals sales per material, each line's payable computed from its price, shares, count and
    /// discount.
    /// </summary>
    public async Task<SaleOverviewByMaterialResponse> SalesOverviewByMaterialAsync(SalesOverviewRequest request)
    {
        var centerInfo = _centerService.GetCenterId();

       // Lines are loaded into memory before grouping because MathExtentions.Calculate runs on the
       // client. FilterCorrections narrows them by SaleDate using the request's Year and Month.
       var result = (await _context.SaleFactorDetails.AsNoTracking()
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
            .Include(x => x.MaterialInsuranceAmount).FilterCorrections(x => x.Factor.SaleDate, request.Year, request.Month)
            .ToListAsync())
            .GroupBy(x => x.MaterialInsuranceAmount.MaterialId)
           .Select(x => new
           {
               merterialId = x.Key,
               factorSum = x.Sum(c => MathExtentions.Calculate(c.UnitPrice, c.InsuranceShareAmount, c.SupplementInsuranceShareAmount,
                       c.UserShareAmount, c.Count, c.Discount))
           }).ToList();

        // Names are fetched in a second query only for the materials that appear in the grouped
        // result.
        var materialIds = result.Select(x => x.merterialId).ToList();
        
        var materials = await _context.Materials.Where(x => materialIds.Contains(x.Id))
            .Select(x => new
            {
                x.Id, x.Name
            }).ToListAsync();

        // Sum covers every material before the MinimumSum filter is applied. With material totals
        // of 500 and 50 and a MinimumSum of 100, Sum is 550 but only the first material is listed.
        // Name is null when no material row matches the id.
        return new SaleOverviewByMaterialResponse
        {
            Sum = result.Sum(x => x.factorSum),
            Materials = result.Select(x => new SaleOverviewMaterialResponse()
            {
                Id = x.merterialId,
                Sum = x.factorSum,
                Name = materials.Where(c => c.Id == x.merterialId).Select(c => c.Name).FirstOrDefault()
            }).Where(x => x.Sum >= request.MinimumSum).ToList()
        };
    }
}
