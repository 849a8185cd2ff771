/*
 * Manages the per-insurance price settings for consumable materials, scoped to the caller's
 * center, and splits a material's cost between basic insurance, supplementary insurance and the
 * patient. Add and update run ValidateAsync first. Reads and writes go through FilterCenter with
 * the center info from ICenterService. Prices are not read from the stored row: every response
 * takes the unit price from IMaterialService. The listing adds warehouse stock, custom ids and
 * usage counts to each row, and sorts by usage so the most used settings come first.
 */
using AutoMapper;

using Microsoft.EntityFrameworkCore;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

using VelraNo.Domain.Entities.SupplementaryInsurances;

using WareHouseMaterials = VelraNo.Domain.Entities.WareHouseMaterials;

namespace VelraNo.Infrastructure.Services;
/// <summary>
/// Dependencies come in through the primary constructor. IScopedDependency marks the service for
/// scoped registration, so it shares the request's DbContext.
/// </summary>
public class MaterialInsuranceAmountService(ApplicationDbContext context, IMapper mapper
    , IMaterialService materialService, ICenterService centerService
    , IWarehouseService warehouseService, ICustomIdService customIdService)
    : IMaterialInsuranceAmountService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly IMaterialService _materialService = materialService;
    private readonly ICenterService _centerService = centerService;
    private readonly IWarehouseService _warehouseService = warehouseService;
    private readonly ICustomIdService _customIdService = customIdService;
    /// <summary>
    /// The row is saved before the material custom id is created, so the settings row exists even
    /// if the custom id call throws afterwards. The center is stamped from the caller, never from
    /// the request.
    /// </summary>
    public async Task<MaterialInsuranceAmount> AddAsync(AddMaterialInsuranceAmountDto request)
    {
        await ValidateAsync(request);
        var centerInfo = _centerService.GetCenterId();
        var materialInsurance = _mapper.Map<MaterialInsuranceAmount>(request);
        materialInsurance.SetCenter(centerInfo);
        _context.MaterialInsuranceAmount.Add(materialInsurance);
        await _context.SaveChangesAsync();
        await _customIdService.AddMaterialCustomIdAsync(new GetCustomIdObj(request.MaterialId));
        return materialInsurance;
    }

    /// <exception cref="BadRequestException"></exception>
    public async Task UpdateAsync(UpdateMaterialInsuranceAmountDto request)
    {
        // Passing the id tells ValidateAsync to leave this row out of its duplicate check, so
        // saving an unchanged material/insurance pair does not count as a duplicate.
        await ValidateAsync(request, request.Id);
        var centerInfo = _centerService.GetCenterId();
        MaterialInsuranceAmount? materialInsurance = await _context.MaterialInsuranceAmount.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (materialInsurance == null)
        {
            throw new BadRequestException("اطلاعاتی جهت ویرایش یافت نشد");
        }

        // AutoMapper copies the request onto the tracked entity, so SaveChangesAsync writes only
        // the columns that changed.
        _mapper.Map(request, materialInsurance);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The material group, insurance and supplementary insurance are included so the mapped
    /// response can show them. A missing or other-center id throws BadRequestException.
    /// </summary>
    public async Task<MaterialInsuranceAmountForResponse> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        MaterialInsuranceAmount? materialInsuranceAmount = await _context.MaterialInsuranceAmount.FilterCenter(centerInfo)
             .Include(x => x.Material.MaterialGroup).Include(x => x.Insurance).Include(x => x.SupplementInsurance)
             .FirstOrDefaultAsync(x => x.Id == id);
        if (materialInsuranceAmount == null)
        {
            throw new BadRequestException("اطلاعات اقلام مصرفی یافت نشد");
        }
        var data = _mapper.Map<MaterialInsuranceAmountForResponse>(materialInsuranceAmount);
        // The price is read fresh from the material service each time, not taken from the stored
        // settings.
        data.Price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = materialInsuranceAmount.MaterialId });
        return data;
    }

    /// <summary>
    /// Rows that nothing references are removed for good. Rows whose references are all
    /// soft-deleted are only flagged IsDelete. If any live service material or used material still
    /// points at the row, the delete throws.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        MaterialInsuranceAmount? materialInsuranceAmount = await _context.MaterialInsuranceAmount.FilterCenter(centerInfo)
            .Include(x => x.CenterServiceMaterials)
            .Include(x => x.UsedMaterials)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (materialInsuranceAmount == null)
        {
            throw new BadRequestException("اطلاعات اقلام مصرفی یافت نشد");
        }

        // The collections are loaded by the Include calls above, so these Any checks run in
        // memory.
        if (!materialInsuranceAmount.CenterServiceMaterials.Any()
            && !materialInsuranceAmount.UsedMaterials.Any())
        {
            _context.MaterialInsuranceAmount.Remove(materialInsuranceAmount);
            await _context.SaveChangesAsync();
            return;
        }

        if (materialInsuranceAmount.CenterServiceMaterials.Any(x => !x.IsDelete)
            || materialInsuranceAmount.UsedMaterials.Any(x => !x.IsDelete))
        {
            throw new BadRequestException("اطلاعات این مواد مصرفی در برنامه استفاده شده است و قابل حذف نمی باشد");
        }
        // This point is reached only when every referencing row is already soft-deleted.
        materialInsuranceAmount.IsDelete = true;
        await _context.SaveChangesAsync();
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The split runs in three stages: the total, then the insurance share, then the supplementary
    /// share taken from what remains; the patient pays the rest. Example: an original amount of
    /// 3000 with PercentOfAmount at 70 gives an insurance share of 2100 (before ToRoundMoney),
    /// leaving 900. A supplementary PercentWithCeiling at 50 with a ceiling of 300 gives 450, which
    /// is capped to 300, so the patient pays 600.
    /// </summary>
    public async Task<CalculateMaterialInsuranceAmountResponse> CalculatePriceAsync(CalculateMaterialInsuranceAmountDto calculateDto)
    {
        Ensure.ArgumentNotNull(calculateDto, nameof(calculateDto));

        decimal price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = calculateDto.MaterialId });

        // The total is rounded once here, and every later share is worked from this rounded
        // amount.
        long originalCalculateAmount = (price * calculateDto.Count).ToRoundMoney();

        var specializedCalculateAmount = 0L;
        long insuranceShareAmount
               = calculateDto.PaymentMethod switch
               {
                   ComputingDoctorServiceAmountType.PercentOfAmount => CalculateByPercentage(originalCalculateAmount, (decimal)calculateDto.InsurancePercent),
                   ComputingDoctorServiceAmountType.FixedAmount => calculateDto.InsuranceFixedAmount,
                   ComputingDoctorServiceAmountType.PercentWithCeiling => CalculateByPercentageWithCeiling(originalCalculateAmount, (decimal)calculateDto.InsurancePercent, calculateDto.InsurancePaymentCeiling),
                   ComputingDoctorServiceAmountType.NotDefined => 0,
                   _ => 0
               };



        // The subtraction comes first. If a fixed amount or percentage exceeds the total, the
        // check below caps the insurance share at the total and sets the remainder to zero, so it
        // never goes negative.
        specializedCalculateAmount = originalCalculateAmount - insuranceShareAmount;
        if (insuranceShareAmount > originalCalculateAmount)
        {
            specializedCalculateAmount = 0;
            insuranceShareAmount = originalCalculateAmount;
        }

        // Supplementary percentages are applied to the remainder after basic insurance, not to the
        // original total.
        long supplementInsuranceShareAmount =
             calculateDto.SupplementInsurancePaymentMethod switch
             {
                 ComputingDoctorServiceAmountType.PercentOfAmount => CalculateByPercentage(specializedCalculateAmount, (decimal)calculateDto.SupplementInsurancePercent),
                 ComputingDoctorServiceAmountType.FixedAmount => calculateDto.SupplementInsuranceFixedAmount,
                 ComputingDoctorServiceAmountType.PercentWithCeiling => CalculateByPercentageWithCeiling(specializedCalculateAmount, (decimal)calculateDto.SupplementInsurancePercent, calculateDto.SupplementInsurancePaymentCeiling),
                 ComputingDoctorServiceAmountType.NotDefined => 0,
                 _ => 0
             };
        // Capping keeps the patient share at zero or above, for example when a fixed supplementary
        // amount is larger than the remainder.
        if (supplementInsuranceShareAmount > specializedCalculateAmount)
        {
            supplementInsuranceShareAmount = specializedCalculateAmount;
        }
        specializedCalculateAmount -= supplementInsuranceShareAmount;

        return new CalculateMaterialInsuranceAmountResponse
        {
            InsuranceShareAmount = insuranceShareAmount,
            SupplementInsuranceShareAmount = supplementInsuranceShareAmount,
            PatientShareAmount = specializedCalculateAmount,
            Price = originalCalculateAmount,
            UnitPrice = price
        };
    }

    /// <summary>
    /// قیمت بیمه محاسبه میشود <paramref name="percentage"/> مبلغ بر اساس درصد
    /// </summary>
    internal static long CalculateByPercentage(long price, decimal percentage)
    {
        // Multiplying before dividing keeps precision in decimal. Example: price 3000 at 70
        // percent gives 2100 before rounding.
        return (percentage * price / 100).ToRoundMoney();
    }

    /// <summary>
    /// قیمت بیمه محاسبه میشود <paramref name="percentage"/>  مبلغ بر اساس درصد
    /// در صورتی که بیشتر از سقف پرداخت باشد مساوی سقف پرداخت در نظر گرفته میشود <paramref name="paymentCeiling"/>
    /// </summary>
    internal static long CalculateByPercentageWithCeiling(long price, decimal percentage, long paymentCeiling)
    {
        // The ceiling is compared with the rounded percentage share. Example: 450 against a
        // ceiling of 300 returns 300, while 250 is returned unchanged.
        long insuranceShareAmount = CalculateByPercentage(price, percentage);
        if (insuranceShareAmount > paymentCeiling)
        {
            return paymentCeiling;
        }

        return insuranceShareAmount;
    }


    /// <summary>
    /// Filters are added only when supplied: empty or null id arrays and a blank name are ignored.
    /// AsSplitQuery loads the includes in separate SQL queries, and AsNoTracking keeps the result
    /// read-only.
    /// </summary>
    public async Task<IEnumerable<MaterialInsuranceAmountForResponse>> GetAsync(GetMaterialInsuranceAmountDto dto)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.MaterialInsuranceAmount.FilterCenter(centerInfo).Include(x => x.Material).ThenInclude(x => x.MaterialGroup)
            .Include(x => x.Material.CustomIds.Where(m => m.ClinicId == centerInfo.ClinicId && m.OfficeId == centerInfo.OfficeId))
            .Include(x => x.Insurance)
            .AsNoTracking()
            .Include(x => x.SupplementInsurance)
            .AsSplitQuery()
            .AsQueryable();
        if (dto.InsuranceIds != null && dto.InsuranceIds.Length > 0)
        {
            query = query.Where(x => dto.InsuranceIds.Contains(x.InsuranceId));
        }

        if (dto.SupplementInsuranceIds != null && dto.SupplementInsuranceIds.Length > 0)
        {
            // With a supplementary filter, rows that have no supplementary insurance are excluded.
            query = query.Where(x => x.SupplementInsuranceId != null && dto.SupplementInsuranceIds.Contains(x.SupplementInsuranceId.Value));
        }

        if (!string.IsNullOrWhiteSpace(dto.Name))
        {
            query = query.Where(x => x.Material.Name.Contains(dto.Name));
        }

        if (dto.WareHouseId.HasValue)
        {
            // Material ids in the warehouse are loaded into memory first, and the list is then
            // used inside the main query.
            List<int> wareHouseMaterials = await _context.WareHouseMaterials.Where(x => x.WarehouseId == dto.WareHouseId).Select(x => x.MaterialId).ToListAsync();

            query = query.Where(x => wareHouseMaterials.Any(m => m == x.MaterialId));
        }
        if (dto.CustomId.HasValue)
        {
            // A material matches only if it has this custom id within the caller's own clinic and
            // office.
            query = query.Where(x => x.Material.CustomIds.Any(c => c.CustomId == dto.CustomId.Value && c.OfficeId == centerInfo.OfficeId && c.ClinicId == centerInfo.ClinicId));
        }
        var datas = await query.ToListAsync();

        IEnumerable<MaterialInsuranceAmountForResponse> data = _mapper.Map<List<MaterialInsuranceAmountForResponse>>(datas);
        // فقط جهت نمایش صفر نشود و میتوان قیمت تعرفه را نمایش داد
        var usagesCounts = await GetMaterialInsuranceAmountsUsagesCountAsync();
        foreach (var item in data ?? [])
        {
            item.Price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = item.MaterialId });
            // Price and stock are fetched with one awaited call per row, so the cost grows with
            // the number of rows returned.
            item.WareHouseInventoryCount = await _warehouseService.InventoryInquiryByCentersAsync(item.MaterialId, dto.WareHouseId);
            // Rows never used keep the UsagesCount value set by the mapper.
            if (usagesCounts.TryGetValue(item.Id, out int usagesCount))
            {
                item.UsagesCount = usagesCount;
            }
            // CustomId falls back to 0 when the material has no custom id in this center.
            // Otherwise it takes the first match the database returns.
            item.CustomId = _context.MaterialCustomIds.FilterCenter(centerInfo).Any(x => x.MaterialId == item.MaterialId) == false ? 0
                                : _context.MaterialCustomIds.FilterCenter(centerInfo).FirstOrDefault(x => x.MaterialId == item.MaterialId)!.CustomId;
        }

        // The list is ordered after all rows are filled in, because the sort key is the usage
        // count added above.
        return data?.OrderByDescending(x => x.UsagesCount).ToList() ?? [];
    }

    public async Task<MaterialInsuranceAmount?> FindAsync(int id)
    {
        // DbSet.FindAsync returns an already tracked entity without a query when it can. Unlike
        // the other reads here, it applies no FilterCenter.
        return await _context.MaterialInsuranceAmount.FindAsync(id);
    }

    /// <summary>
    /// AllAsync(x =&gt; x.Id != value) is true when no row has that id, including when the table is
    /// empty, so each check throws only for ids that do not exist. Material ids are checked within
    /// the caller's center; insurance and supplementary insurance ids are checked across all rows.
    /// A pair is unique per center by material and insurance, and the supplementary insurance is
    /// not part of that key.
    /// </summary>
    private async Task ValidateAsync(AddMaterialInsuranceAmountDto request, int? id = null)
    {
        var centerInfo = _centerService.GetCenterId();

        if (await _context.Materials.FilterCenter(centerInfo).AllAsync(x => x.Id != request.MaterialId))
        {
            throw new BadRequestException("کد  مواد مصرفی صحیح نمی باشد");
        }

        if (await _context.Insurances.AllAsync(x => x.Id != request.InsuranceId))
        {
            throw new BadRequestException("کد بیمه صحیح نمی باشد");
        }

        // The supplementary insurance is optional, so it is checked only when an id is given.
        if (request.SupplementInsuranceId.HasValue)
        {
            if (await _context.SupplementaryInsurances.AllAsync(x => x.Id != request.SupplementInsuranceId))
            {
                throw new BadRequestException("کد بیمه تکمیلی صحیح نمی باشد");
            }
        }

        if (id == null)
        {
            if (await _context.MaterialInsuranceAmount.FilterCenter(centerInfo).AnyAsync(x => x.InsuranceId == request.InsuranceId && x.MaterialId == request.MaterialId))
            {
                throw new BadRequestException("این مواد مصرفی برای این بیمه قبلا به ثبت رسیده است");
            }
        }
        else if (await _context.MaterialInsuranceAmount.FilterCenter(centerInfo).AnyAsync(x => x.Id != id && x.InsuranceId == request.InsuranceId && x.MaterialId == request.MaterialId))
        {
            throw new BadRequestException("این مواد مصرفی برای این بیمه قبلا به ثبت رسیده است");
        }
    }


    /// <summary>
    /// A usage is counted for each used-material row and each sale invoice line that belong to the
    /// caller's clinic and office. Example: 3 used-material rows and 2 sale lines for the same
    /// settings id give a count of 5.
    /// </summary>
    private async Task<Dictionary<int, int>> GetMaterialInsuranceAmountsUsagesCountAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        var materialInsuranceAmountIds = await _context.UsedMaterials.Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId)
            .Select(x => new { x.MaterialInsuranceAmountId }).ToListAsync();

        // Grouping happens in memory after only the ids are projected, so the query returns a
        // single column.
        var dictionary = materialInsuranceAmountIds
            .GroupBy(x => x.MaterialInsuranceAmountId)
            .ToDictionary(x => x.Key, x => x.Count());

        var saleMaterialIds = await _context.SaleFactorDetails
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
            .Select(x => new { x.MaterialInsuranceAmountId }).ToListAsync();

        foreach (var groupData in saleMaterialIds.GroupBy(x => x.MaterialInsuranceAmountId))
        {
            var count = groupData.Count();
            // TryAdd fails when the id already has a used-material count, and in that case the
            // sale count is added onto it.
            if (!dictionary.TryAdd(groupData.Key, count))
            {
                dictionary[groupData.Key] += count;
            }
        }

        return dictionary;
    }
}
