/*
 * Manages the records that link a service detail to a clinic or office and an insurance fund, and
 * computes how the cost of such a service splits between the patient, the base insurer and a
 * supplementary insurer. All reads and writes go through one ApplicationDbContext, and many
 * queries are narrowed to the current center from ICenterService.GetCenterId via FilterCenter.
 * CalculateServiceAmountAsync hands off to GetCenterServiceCostUseTariffAsync. That method reads
 * the insurance contract and an optional difference tariff, then calls
 * CalculateSupplementInsuranceAmount, applies a rounding offset and ends with
 * GetCouponDiscountAsync. GetServicePriceWithKAsync prices a service from technical and
 * professional K parts, using a per-center K value held in the cache.
 */
using System;
using System.Collections.Generic;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.DataContext;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using System.Linq;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses.CenterService;
using VelraNo.Application.Extensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.Threading.Tasks;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using System.IO;
using VelraNo.Domain.Entities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using VelraNo.Application.Models;
using Microsoft.Extensions.Hosting;
using VelraNo.Domain.Entities.RecentlyAdded;
using DNTCommon.Web.Core;
using VelraNo.Shared;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Application.DTOs.Requests.DoctorService;
using VelraNo.Application.DTOs.Responses.DoctorService;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Every method in an instance shares the injected context, so entities loaded by one call stay
/// tracked for later calls in the same scope, and each SaveChangesAsync writes every pending
/// change, not just the current method's.
/// </summary>
public class CenterServiceDetailService : ICenterServiceDetailService, IScopedDependency
{
    /// <summary>
    /// Entities read without AsNoTracking are tracked, so mapping onto them and then calling
    /// SaveChangesAsync is enough to persist an update.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    /// <summary>
    /// Holds K prices under the keys kOffice_{id} and kClinic_{id}, read and written only by
    /// GetServicePriceWithKAsync.
    /// </summary>
    private readonly ICacheService _cacheService;
    private readonly IDocumentService _documentService;
    /// <summary>
    /// GetCenterId returns the current clinic or office as a BaseCenterDto, which FilterCenter,
    /// SetCenter and the filtered includes use to scope data.
    /// </summary>
    private readonly ICenterService _centerService;

    public CenterServiceDetailService(ApplicationDbContext context, IMapper mapper, ICacheService cacheService, IDocumentService documentService, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _cacheService = cacheService;
        _documentService = documentService;
        _centerService = centerService;
    }

    /// <summary>
    /// Validates the request in a fixed order (service detail exists, no duplicate for the same
    /// center and fund, fund exists), then maps and inserts the row and returns it with the key
    /// that SaveChangesAsync assigns.
    /// </summary>
    public async Task<CenterServiceDetail> AddAsync(AddCenterServiceDto addCenterServiceDto)
    {

        // The first check rejects an unknown ServiceDetailId before any duplicate or fund lookup
        // runs.
        if (!await _context.ServiceDetails.AnyAsync(x => x.Id == addCenterServiceDto.ServiceDetailId))
        {
            throw new BadRequestException("کد خدمت صحیح نمی باشد");
        }
        // A duplicate is a row with the same service detail, clinic, office and fund. The same
        // service may exist several times for one center, once per insurance fund.
        if (await _context.CenterServiceDetails.AnyAsync(x =>
           x.ServiceDetailId == addCenterServiceDto.ServiceDetailId &&
           x.ClinicId == addCenterServiceDto.ClinicId &&
           x.OfficeId == addCenterServiceDto.OfficeId &&
           x.InsuranceFundsId == addCenterServiceDto.InsuranceFundsId))
        {
            // The message shows OfficeId when it is set and falls back to ClinicId otherwise.
            throw new BadRequestException(
                $"این خدمت با این صندوق برای مرکز {addCenterServiceDto.OfficeId ?? addCenterServiceDto.ClinicId} قبلا به ثبت رسیده است");
        }

        // AllAsync with an inequality is true when no fund has the requested id, and also when the
        // table is empty, so both cases are rejected.
        if (await _context.InsuranceFunds.AllAsync(x => x.Id != addCenterServiceDto.InsuranceFundsId))
        {
            throw new BadRequestException("کد صندوق بیمه صحیح نمی باشد");
        }

        // Mapping happens before the transaction opens, so a mapping failure leaves nothing to
        // roll back.
        var data = _mapper.Map<CenterServiceDetail>(addCenterServiceDto);

        // If AddCenterService throws, the using block disposes the uncommitted transaction and the
        // insert is rolled back.
        await using (var transaction = await _context.Database.BeginTransactionAsync())
        {
            await AddCenterService(data);

            await transaction.CommitAsync();
            return data;
        }

    }

    /// <summary>
    /// Loads the row only within the current center, so an id from another center is reported as
    /// not found. The request is then mapped onto the tracked entity and saved.
    /// </summary>
    public async Task UpdateAsync(UpdateCenterServiceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var data = await _context.CenterServiceDetails
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (data is null)
        {
            throw new BadRequestException("اطلاعات خدمت یافت نشد");
        }

        // Mapping onto the tracked instance lets the change tracker detect the modified
        // properties, and no explicit Update call is needed.
        _mapper.Map(request, data);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Deletes a center service together with its tooth rows in one save, and does not scope the
    /// lookup by center.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        // Teeth are included so they can be removed in the same SaveChangesAsync as their parent.
        var data = await _context.CenterServiceDetails.Include(x => x.Teeth).FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
        {
            throw new BadRequestException("اطلاعات خدمت یافت نشد");
        }

        // The child tooth rows are removed explicitly, in the same change set as the parent.
        _context.CenterServiceDetailTeeth.RemoveRange(data.Teeth);
        _context.CenterServiceDetails.Remove(data);

        // Any exception from SaveChangesAsync is swallowed and replaced by a BadRequestException
        // with a fixed message, and the original exception is not attached.
        try
        {
            await _context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این خدمت در برنامه استفاده شده است و قابل حذف نمی باشد");
        }

    }

    /// <summary>
    /// Loads one row by id with office, clinic, service detail custom ids, fund with its insurance,
    /// and teeth, untracked, then maps it to the response. A missing id throws BadRequestException.
    /// </summary>
    public async Task<GetCenterServicesResponse> GetByIdAsync(int id)
    {
        var data = await _context.CenterServiceDetails
      .Include(x => x.Office)
      .Include(x => x.Clinic)
      .Include(x => x.ServiceDetail).ThenInclude(x => x.ServiceDetailCustomIds)
      .Include(x => x.InsuranceFunds).ThenInclude(x => x.Insurance)
      .Include(x => x.Teeth)
      .AsNoTracking()
      .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
        {
            throw new BadRequestException("اطلاعات خدمت یافت نشد");
        }

        var result = _mapper.Map<GetCenterServicesResponse>(data);

        return result;
    }

    /// <summary>
    /// Builds the filtered query, loads every matching row, collapses rows to one per
    /// ServiceDetailId, pages in memory, and then overlays the center's price limits onto the page
    /// items.
    /// </summary>
    public async Task<PagedList<GetCenterServicesResponse>> GetServicesAsync(GetCenterServiceParamteres request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The whole filtered result is materialized before paging. Rows are ordered by group id
        // descending, then by service detail id, so the DistinctBy that follows keeps the first
        // row per service detail in that order and paging counts distinct service details, not
        // fund rows.
        var servicesExcelExport = await (await GetServicesQuery(request)).OrderByDescending(x => x.ServiceDetail.GroupId).ThenBy(x => x.ServiceDetailId).ToListAsync();


        // Get Result
        var result = servicesExcelExport.DistinctBy(x => x.ServiceDetailId).ToList().ToPagedList<CenterServiceDetail, GetCenterServicesResponse>(_mapper, request.PageNumber, request.PageSize);

        var centerInfo = _centerService.GetCenterId();

        // Only the ServiceDetailIds on the returned page are used, so price settings are fetched
        // for at most one page of items.
        List<int> serviceDetailIds = result.List.Select(s => s.ServiceDetailId).Distinct().ToList();

        // All matching settings are loaded in a single query and then matched in memory per item,
        // which avoids a query per row.
        var serviceDetailPriceSettings = await _context.ServiceDetailPriceSettings.FilterCenter(centerInfo)
            .Where(x => serviceDetailIds.Contains(x.ServiceDetailId)).AsTracking().ToListAsync();

        foreach (var item in result.List)
        {
            // Items with no price setting for their service detail keep whatever DeductibleAmount,
            // IncreasableAmount and MaxDiscountAmount the mapper gave them.
            var priceSetting = serviceDetailPriceSettings.FirstOrDefault(x => x.ServiceDetailId == item.ServiceDetailId);
            if (priceSetting is not null)
            {
                item.DeductibleAmount = priceSetting.DeductibleAmount;
                item.IncreasableAmount = priceSetting.IncreasableAmount;
                item.MaxDiscountAmount = priceSetting.MaxDiscountAmount;

            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same filters and ordering as GetServicesAsync but projects in SQL and applies
    /// neither DistinctBy nor paging, so every fund row of a service detail appears in the sheet.
    /// </summary>
    public async Task<MemoryStream> GetServicesExportToExcelAsync(GetCenterServiceParamteres getCenterServiceParamteres)
    {
        var data = await (await GetServicesQuery(getCenterServiceParamteres)).OrderByDescending(x => x.ServiceDetail.GroupId).ThenBy(x => x.ServiceDetailId).ProjectTo<GetCenterServiceExportToExcelResponse>(_mapper.ConfigurationProvider).ToListAsync();

        return _documentService.ExportReportToExcel(new ExportToExcelModel<GetCenterServiceExportToExcelResponse>()
        {
            Items = data,
            SheetName = "Sheet1",
            Title = "خدمات مرکز"
        });
    }

    /// <summary>
    /// Builds, but does not execute, the shared query for listing and export. It is async only
    /// because the two skip filters first load id lists from the database.
    /// </summary>
    private async Task<IQueryable<CenterServiceDetail>> GetServicesQuery(GetCenterServiceParamteres request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // The filtered includes load only the custom ids and steps belonging to the current clinic
        // and office. They shape the loaded navigations but do not restrict which rows the query
        // returns. Rows without an InsuranceContractId are always excluded.
        var query = _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds.Where(c => c.ClinicId == centerInfo.ClinicId &&
                                                c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x.Steps.Where(s => s.ClinicId == centerInfo.ClinicId &&
                                           s.OfficeId == centerInfo.OfficeId))
            .AsSplitQuery()
            .Include(x => x.ServiceDetail.ServiceDetailGroup)
            .Where(x => x.InsuranceContractId != null)
            .AsNoTracking();

        #region Skip These 
        // The doctor's service detail ids are loaded into a list first, and the Contains in the
        // next filter becomes a SQL IN over that list. For example, a doctor with services 5 and 9
        // removes every row whose ServiceDetailId is 5 or 9.
        if (request.SkipDoctorService.HasValue)
        {
            var doctorServicesIds = await _context.DoctorCenterServices.FilterCenter(centerInfo)
                                         .Where(x => x.DoctorId == request.SkipDoctorService)
                                         .Select(x => x.ServiceDetailId)
                                         .ToListAsync();

            query = query.Where(x => !doctorServicesIds.Contains(x.ServiceDetailId));
        }

        // The same exclusion pattern as the doctor filter, using the assistant's assigned service
        // details.
        if (request.SkipAssistantService.HasValue)
        {
            var assistantServicesIds = await _context.AssistantCenterServices.FilterCenter(centerInfo)
                                         .Where(x => x.AssistantId == request.SkipAssistantService)
                                         .Select(x => x.ServiceDetailId)
                                         .ToListAsync();

            query = query.Where(x => !assistantServicesIds.Contains(x.ServiceDetailId));
        }
        #endregion


        // When IsDelete is null, both flagged and unflagged rows are returned.
        if (request.IsDelete.HasValue)
        {
            query = query.Where(x => x.IsDelete == request.IsDelete.Value);
        }
        if (request.ServiceDetailId.HasValue)
        {
            query = query.Where(x => x.ServiceDetailId == request.ServiceDetailId.Value);
        }
        // Matches the text against the service detail title or the CustomName of the first custom
        // id that the database returns for that service detail.
        if (!string.IsNullOrWhiteSpace(request.Title))
        {
            query = query.Where(x => x.ServiceDetail.Title.Contains(request.Title) ||
                (x.ServiceDetail.ServiceDetailCustomIds.FirstOrDefault() != null &&
                x.ServiceDetail.ServiceDetailCustomIds.FirstOrDefault().CustomName.Contains(request.Title)));
        }
        // The center condition is repeated here because the filtered include above does not apply
        // inside a Where clause.
        if (request.CustomId.HasValue)
        {
            query = query.Where(x => x.ServiceDetail.ServiceDetailCustomIds
                      .Any(c => c.CustomId == request.CustomId && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId));
        }
        if (request.ServiceDetailNationalCode != null)
        {
            query = query.Where(x => x.ServiceDetail.NationalCode == request.ServiceDetailNationalCode);
        }

        if (request.ServiceDetailGroupId.HasValue)
        {
            query = query.Where(x => x.ServiceDetail.GroupId == request.ServiceDetailGroupId.Value);
        }

        // Only an explicit false narrows the results. It keeps rows whose contract start and end
        // dates include today, with both ends counted, while null or true leaves the query
        // unfiltered.
        if (request.ShowOverdue.HasValue && request.ShowOverdue == false)
        {
            var today = DateTime.Today;
            query = query.Where(x => x.InsuranceContractId != null && today.Date >= x.InsuranceContract.StartDate.Date && today.Date <= x.InsuranceContract.EndDate.Date);
        }

        return query;
    }

    /// <summary>
    /// Flips IsDelete on the row found by primary key, with no center filter, and saves. A missing
    /// id throws BadRequestException.
    /// </summary>
    public async Task ToggleAsync(int id)
    {
        var data = await _context.CenterServiceDetails.FindAsync(id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات خدمت یافت نشد");
        }

        data.IsDelete = !data.IsDelete;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Prices one center service through the tariff calculation and copies its parts, together with
    /// several discount fields echoed from the input, into the response.
    /// </summary>
    public async Task<CalculateDoctorServiceAmountResponse> CalculateServiceAmountAsync(
              CalculateDoctorServiceAmountDto calculateDto)
    {
        Ensure.ArgumentNotNull(calculateDto, nameof(calculateDto));

        // When UseK is true, the K-based price is written back into the caller's
        // calculateDto.ServiceCost. GetServicePriceWithKAsync throws if either K part or the
        // center's K value is missing.
        if (calculateDto.UseK == true)
        {
            calculateDto.ServiceCost = await GetServicePriceWithKAsync(
                new GetCenterServicePriceWithKDto
                {
                    ProfessionalK = calculateDto.ProfessionalK,
                    TechnicalK = calculateDto.TechnicalK,
                    ClinicId = calculateDto.ClinicId,
                    OfficeId = calculateDto.OfficeId
                });
        }

        var centerService = await _context.CenterServiceDetails
                                          .AsNoTracking()
                                          .FirstOrDefaultAsync(x => x.Id == calculateDto.CenterServiceDetailId);

        if (centerService is null)
        {
            throw new BadRequestException("اطلاعات خدمت مرکز یافت نشد");
        }

        // Discount is passed as 0, so the request's Discount, ServiceDiscount and CenterDiscount
        // only appear in the response and do not change the computed shares.
        var result = await GetCenterServiceCostUseTariffAsync(
                          new GetCenterServiceCostUserTariffDto
                          {
                              CenterServiceDetail = centerService,
                              Count = calculateDto.Count,
                              Discount = 0,
                              SupplementInsuranceContractId = calculateDto.SupplementInsuranceContractId,
                              LimitOfSupplementInsuranceAmount = calculateDto.LimitOfSupplementInsuranceAmount,
                              CustomServiceCost = calculateDto.CustomServiceCost,
                              CouponCode = calculateDto.CouponCode,
                              PatientId = calculateDto.PatientId,
                              IgnoreSupplementInsuranceContractDiscount = calculateDto.IgnoreSupplementInsuranceContractDiscount,
                          });

        // MainPrice prefers the caller's CustomServiceCost over the contract price, and a null
        // DiffAmount becomes 0.
        var response = new CalculateDoctorServiceAmountResponse
        {
            InsuranceShareAmount = result.InsuranceShare,
            PatientShareAmount = result.PatientShare,
            DiffAmount = result.DiffAmount ?? 0,
            MainPrice = calculateDto.CustomServiceCost ?? result.MainPrice,
            DiffTariffPrice = result.DiffTariffPrice,
            Discount = calculateDto.Discount,
            ServiceDiscount = calculateDto.ServiceDiscount,
            CustomServiceCost = calculateDto.CustomServiceCost,
            CenterDiscount = calculateDto.CenterDiscount,
            SupplemetntInsuranceShareAmount = result.SupplemetntInsuranceShareAmount,
            InsuranceContractDiscount = result.ContractDiscountAmount,
            UnitServiceCost = result.UnitServiceCost,
            UnitDiffTariffPrice = result.UnitDiffTariffPrice,
            SupplementInsuranceContractDiscount = result.SupplementContractDiscountAmount,
            RoundingOffset = result.RoundingOffset,
            CouponDiscount = result.CouponDiscount,
            CouponDiscountPercent = result.CouponDiscountPercent,
            DiscountAmountForInsurance = result.DiscountAmountForInsurance,
            DiscountAmountForSupplementInsurance = result.DiscountAmountForSupplementInsurance,
        };

        return response;
    }
    /// <summary>
    /// Copies each listed center service to every listed office and clinic inside one transaction.
    /// The first missing service or existing duplicate aborts the whole batch.
    /// </summary>
    public async Task CopyCenterServiceAsync(CopyCenterServiceDto copyCenterServiceDto)
    {
        Ensure.ArgumentNotNull(copyCenterServiceDto, nameof(copyCenterServiceDto));

        // At least one of the two target lists must be non-empty, while the other may be null or
        // empty.
        if ((copyCenterServiceDto.Offices is null || !copyCenterServiceDto.Offices.Any()) && (copyCenterServiceDto.Clinics is null || !copyCenterServiceDto.Clinics.Any()))
        {
            throw new BadRequestException("لیست مراکز نمی تواند خالی باشد");
        }
        if (copyCenterServiceDto.CenterServiceIds is null || !copyCenterServiceDto.CenterServiceIds.Any())
        {
            throw new BadRequestException("لیست خدمات نمی تواند خالی باشد");
        }

        // The finally block disposes the transaction. If an exception skips the commit, disposal
        // rolls back every copy already inserted.
        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            // Distinct prevents the same source from being copied twice, which would otherwise
            // trip the duplicate check on the second pass.
            foreach (var item in copyCenterServiceDto.CenterServiceIds.Distinct())
            {
                // The source is read untracked, and that single instance is then reused as the
                // entity added for every target.
                var centerService = await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.Id == item);

                if (centerService is null)
                {
                    throw new BadRequestException($"خدمتی با کد {item} یافت نشد");
                }

                if (copyCenterServiceDto.Offices is not null &&
                    copyCenterServiceDto.Offices.Any())
                {
                    foreach (var officeId in copyCenterServiceDto.Offices.Distinct())
                    {
                        // For copies, the duplicate rule is service detail plus office only, and
                        // the fund is not compared as it is in AddAsync.
                        if (await _context.CenterServiceDetails.AnyAsync(x =>
                           x.ServiceDetailId == centerService.ServiceDetailId &&
                           x.OfficeId == officeId))
                        {
                            throw new BadRequestException($"این خدمت برای  مرکز {officeId} قبلا به ثبت رسیده است");
                        }

                        // The key is set to 0 and the center switched to this office with ClinicId
                        // cleared, so the same object is inserted as a new row for the target.
                        centerService.Id = 0;
                        (centerService.OfficeId, centerService.ClinicId) = (officeId, null);

                        await AddCenterService(centerService);
                    }
                }

                if (copyCenterServiceDto.Clinics is not null &&
                    copyCenterServiceDto.Clinics.Any())
                {
                    // Clinic targets mirror the office loop, setting ClinicId and clearing
                    // OfficeId.
                    foreach (var clinicId in copyCenterServiceDto.Clinics.Distinct())
                    {
                        if (await _context.CenterServiceDetails.AnyAsync(x =>
                           x.ServiceDetailId == centerService.ServiceDetailId &&
                           x.ClinicId == clinicId))
                        {
                            throw new BadRequestException($"این خدمت برای  مرکز {clinicId} قبلا به ثبت رسیده است");
                        }

                        centerService.Id = 0;
                        (centerService.ClinicId, centerService.OfficeId) = (clinicId, null);

                        await AddCenterService(centerService);
                    }
                }
            }

            // The commit runs only after every source has been copied to every target.
            await transaction.CommitAsync();
        }
        finally
        {
            if (transaction is not null)
            {
                await transaction.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Adds and saves immediately, one SaveChangesAsync per row. Callers that need several inserts
    /// to succeed or fail together wrap calls in a transaction, as AddAsync and
    /// CopyCenterServiceAsync do.
    /// </summary>
    private async Task AddCenterService(CenterServiceDetail data)
    {
        await _context.CenterServiceDetails.AddAsync(data);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns K × TechnicalK + K × ProfessionalK. Both parts are required, and K comes from the
    /// cache or the database.
    /// </summary>
    public async Task<long> GetServicePriceWithKAsync(GetCenterServicePriceWithKDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        if (!request.TechnicalK.HasValue)
        {
            throw new BadRequestException("برای محاسبه هزینه خدمت ارسال جزء فنی خدمت الزامی می باشد");
        }

        if (!request.ProfessionalK.HasValue)
        {
            throw new BadRequestException("برای محاسبه هزینه خدمت ارسال جزء حرفه ای  خدمت الزامی می باشد");
        }

        long? k;

        // OfficeId takes precedence. When it is null, the clinic branch runs with ClinicId, even
        // if that is null too.
        if (request.OfficeId.HasValue)
        {
            string cacheKey = $"kOffice_{request.OfficeId}";
            if (!_cacheService.TryGetValue(cacheKey, out k))
            {
                // The center's own setting is tried first.
                k = (await _context.CenterSettings.AsNoTracking()
                     .FirstOrDefaultAsync(x => x.OfficeId == request.OfficeId))?.KPrice;

                // If the center setting is missing or has no KPrice, the price comes from the
                // organization of the office's city's state.
                k ??= (await _context.Offices.AsNoTracking().Include(x => x.City).ThenInclude(x => x.State).ThenInclude(x => x.Organization)
                    .Where(x => x.Id == request.OfficeId).AsSplitQuery().Select(x => x.City.State.Organization).FirstOrDefaultAsync())?.KPrice;

                // The looked-up value is stored under the key even when it is null, so later calls
                // read the cached result instead of querying.
                _cacheService.Set(cacheKey, k);
            }
        }
        else
        {
            string cacheKey = $"kClinic_{request.ClinicId}";
            if (!_cacheService.TryGetValue(cacheKey, out k))
            {
                k = (await _context.CenterSettings.AsNoTracking()
                     .FirstOrDefaultAsync(x => x.ClinicId == request.ClinicId))?.KPrice;

                k ??= (await _context.Clinics.AsNoTracking().Include(x => x.City).ThenInclude(x => x.State).ThenInclude(x => x.Organization)
                                .Where(x => x.Id == request.ClinicId).AsSplitQuery().Select(x => x.City.State.Organization).FirstOrDefaultAsync())?.KPrice;

                _cacheService.Set(cacheKey, k);
            }
        }


        // A K that is still null after both sources, or null from the cache, throws
        // BadRequestException.
        if (!k.HasValue)
        {
            throw new BadRequestException("مقدار K برای این سازمان مشخص نشده است");
        }

        // For example, K 5000, TechnicalK 2 and ProfessionalK 3 give 10000 + 15000 = 25000.
        long technicalPartCost = (k.Value * request.TechnicalK.Value);
        long professionalPartCost = (k.Value * request.ProfessionalK.Value);

        return technicalPartCost + professionalPartCost;
    }

    /// <summary>
    /// Returns the stored ServiceCost unless a rule overrides it. Contract-bound rows always keep
    /// ServiceCost, rows with UseK are priced from K, and otherwise a NewServiceCost may replace
    /// it.
    /// </summary>
    public async Task<long> GetCenterServiceCostAsync(CenterServiceDetail centerServiceDetail)
    {
        Ensure.ArgumentNotNull(centerServiceDetail, nameof(centerServiceDetail));

        var result = centerServiceDetail.ServiceCost;

        // The contract check comes first, so a contract-bound row that also has UseK set is not
        // priced by K.
        if (centerServiceDetail.InsuranceContractId is not null)
        {
            return result;
        }
        else if (centerServiceDetail.UseK)
        {
            result = await GetServicePriceWithKAsync(
                              new GetCenterServicePriceWithKDto
                              {
                                  ClinicId = centerServiceDetail.ClinicId,
                                  OfficeId = centerServiceDetail.OfficeId,
                                  ProfessionalK = centerServiceDetail.ProfessionalK,
                                  TechnicalK = centerServiceDetail.TechnicalK,
                              });
        }
        else if (centerServiceDetail?.NewServiceCostStartDate != null)
        {
            // NewServiceCost is used only when it has a value and its start date is today or
            // later. Otherwise ServiceCost is returned.
            if (centerServiceDetail.NewServiceCost.HasValue && centerServiceDetail.NewServiceCostStartDate.Value.Date >= DateTime.Today)
            {
                result = centerServiceDetail.NewServiceCost.Value;
            }
        }

        return result;
    }

    /// <summary>
    /// Computes the main price and the patient, insurer and supplementary shares for a
    /// contract-bound center service. It has two branches: a difference tariff when the contract
    /// names one and no custom cost is given, or the contract price alone.
    /// </summary>
    public async Task<GetCenterServicePriceWithTariffDto> GetCenterServiceCostUseTariffAsync(GetCenterServiceCostUserTariffDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // A null CenterServiceDetail and a row with no contract are both rejected here.
        if (request.CenterServiceDetail?.InsuranceContractId is null)
        {
            throw new BadRequestException("هزینه این خدمت بصورت تعرفه ای قابل محاسبه نمی باشد");
        }

        var centerInfo = _centerService.GetCenterId();

        // The filtered include loads only the contract's services for this service detail, so
        // contract.Services is either empty or holds just that service detail's entries.
        var contract = await _context.InsuranceContracts.AsNoTracking().Include(x => x.Services.Where(s => s.ServiceDetailId == request.CenterServiceDetail.ServiceDetailId)).FirstOrDefaultAsync(x => x.Id == request.CenterServiceDetail.InsuranceContractId);

        if (contract is null)
        {
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");
        }

        if (!contract.Services.Any())
        {
            throw new BadRequestException($"اطلاعات خدمت  با کد {request.CenterServiceDetail.ServiceDetailId} در قراداد مرکز یافت نشد");
        }

        // When several entries exist for the service detail, the first one loaded is used.
        var contractService = contract.Services.First();


        var unitServiceCost = contractService.ServiceCost;
        // The contract's unit price times Count. For example, 100000 × 2 = 200000.
        var serviceCost = unitServiceCost * request.Count;


        // The discount ceiling is the contract's DiffPrice × Count when DiffPrice is set, and the
        // contract price × Count otherwise.
        long mostImportantShare;

        if (contractService.DiffPrice is not null)
        {
            mostImportantShare = (contractService.DiffPrice.Value * request.Count);
        }
        else
        {
            mostImportantShare = (contractService.ServiceCost * request.Count);
        }

        if (request.Discount > mostImportantShare)
        {
            throw new BadRequestException("مبلغ تخفیف نمی تواند بیشتر از هزینه خدمت باشد");
        }


        // The contract discount is a percentage of serviceCost plus a fixed amount, using integer
        // division. For example, 10% of 200000 plus 5000 gives 25000.
        var contractDiscountAmount = ((serviceCost * (contract.DiscountPercent ?? 0)) / 100) + (contract.DiscountAmount ?? 0);

        long supplementInsuranceCanPay = 0;
        long supplementContractDiscountAmount = 0;
        // This amount is subtracted from InsuranceShare in both returned results, but it is not
        // added to the patient's share.
        long discountAmountForInsurance = (contract.DiscountPercentForInsurance) * serviceCost / 100;
        long discountAmountForSupplementInsurance = 0;

        // A custom service cost disables the difference tariff path, even when the contract has
        // one.
        if (contract.DiffCenterTariffId is not null && request.CustomServiceCost is null)
        {
            // The tariff is loaded with all its services, and the matching service is picked in
            // memory, skipping rows flagged IsDelete.
            var contractDifferenceTariff = await _context.CenterTariffs.AsNoTracking()
                .Include(x => x.Services).FirstOrDefaultAsync(x => x.Id == contract.DiffCenterTariffId);

            var difftTariffService = contractDifferenceTariff.Services.FirstOrDefault(x => x.ServiceDetailId == request.CenterServiceDetail?.ServiceDetailId && !x.IsDelete);

            if (difftTariffService is null)
            {
                throw new BadRequestException($"اطلاعات خدمت با کد {request.CenterServiceDetail?.ServiceDetailId} در تعرفه مابه التفاوت یافت نشد");
            }

            long insuranceShare;
            // A positive fixed amount overrides the percentage. Otherwise serviceCost × percent /
            // 100 is rounded by ToRoundMoney.
            if (contractService.InsuranceFixedAmount > 0)
            {
                insuranceShare = contractService.InsuranceFixedAmount;
            }
            else
            {
                insuranceShare = ((long)serviceCost * (decimal)contractService.InsurancePercent / 100).ToRoundMoney();
            }

            long diffCost = difftTariffService.Price * request.Count;
            // The patient covers the gap between the tariff price and the insurer share. For
            // example, tariff 150000, cost 100000 and 70% give insuranceShare 70000, patientShare
            // 80000 and diffAmount 50000.
            long patientShare = Math.Abs(diffCost - insuranceShare);
            long diffAmount = Math.Abs(diffCost - serviceCost);

            // A nonzero ceiling below the computed share caps the insurer, and the patient pays
            // the rest of the tariff price.
            if (contractService.InsurancePaymentCeiling != 0 && contractService.InsurancePaymentCeiling < insuranceShare)
            {
                patientShare = diffCost - contractService.InsurancePaymentCeiling;
                insuranceShare = contractService.InsurancePaymentCeiling;
            }

            // Here the contract discount plus the request discount may not exceed the patient's
            // share, while the earlier check compared the discount against the whole cost.
            if (contractDiscountAmount + request.Discount > patientShare)
            {
                throw new BadRequestException("مبلغ تخفیف نمی تواند بیشتر از سهم بیمار باشد");
            }


            long patientShareAfterDiscount = patientShare - contractDiscountAmount - request.Discount;

            if (request.SupplementInsuranceContractId is not null)
            {
                // In this branch the supplementary calculation is based on the tariff price
                // (diffCost), not the contract cost.
                var (cantPay, canPay, discountAmount, ignoreRestOfPayment, discountAmountForSupplementaryInsurance) = await CalculateSupplementInsuranceAmount((int)request.SupplementInsuranceContractId, (int)request.CenterServiceDetail.ServiceDetailId, diffCost, request.LimitOfSupplementInsuranceAmount ?? 0, patientShareAfterDiscount, request.Count, request.IgnoreSupplementInsuranceContractDiscount);

                supplementInsuranceCanPay = canPay;
                supplementContractDiscountAmount = discountAmount;
                discountAmountForSupplementInsurance = discountAmountForSupplementaryInsurance;

                // The flag is true only for the WithOutBaseInsurance order type. In that case the
                // shares are rebuilt from the price minus what the supplementary insurer pays.
                if (ignoreRestOfPayment)
                {
                    patientShare = diffCost - supplementInsuranceCanPay;

                    // If the insurer's share exceeds what remains, it is cut to that remainder and
                    // the patient's part becomes zero.
                    if (insuranceShare > patientShare)
                    {
                        insuranceShare = patientShare;
                        patientShare -= patientShare;
                    }
                    else
                    {
                        patientShare -= insuranceShare;
                    }

                    // The insurer ceiling is applied again, and the capped amount is subtracted
                    // from patientShare. A negative result is lifted to zero just below.
                    if (contractService.InsurancePaymentCeiling != 0 &&
                    contractService.InsurancePaymentCeiling < insuranceShare)
                    {
                        insuranceShare = contractService.InsurancePaymentCeiling;

                        patientShare -= insuranceShare;
                    }

                    if (patientShare < 0)
                    {
                        patientShare = 0;
                    }

                    // When nothing is left for the patient, both contract discounts are cleared.
                    if (patientShare == 0)
                    {
                        supplementContractDiscountAmount = 0;
                        contractDiscountAmount = 0;
                    }

                    // Discounts are capped in order, contract first and then supplementary. For
                    // example, patientShare 30000, contract 20000 and supplementary 15000 keep
                    // 20000 and cut the supplementary discount to 10000.
                    if (patientShare > 0 && supplementContractDiscountAmount + contractDiscountAmount > patientShare)
                    {
                        var calcData = patientShare;
                        if (contractDiscountAmount > calcData)
                        {
                            contractDiscountAmount = calcData;
                            calcData = calcData - contractDiscountAmount;
                        }
                        else
                        {
                            calcData = calcData - contractDiscountAmount;
                        }
                        if (supplementContractDiscountAmount > calcData)
                        {
                            supplementContractDiscountAmount = calcData;
                            calcData = calcData - supplementContractDiscountAmount;
                        }
                        else
                        {
                            calcData = calcData - supplementContractDiscountAmount;
                        }

                    }

                    // The supplementary payment is added back, so PatientShare reports the part
                    // the supplementary insurer covers as well.
                    patientShare += supplementInsuranceCanPay;

                }
            }

            // The offset is applied only when something is left after the supplementary discount
            // and payment. Otherwise it is reported as 0.
            var roundingOffset = contractService.RoundingOffset;
            if (patientShare - supplementContractDiscountAmount - supplementInsuranceCanPay > 0)
            {
                var roundingOffsetCost = roundingOffset * request.Count;

                if (roundingOffsetCost < 0)
                {
                    // A negative total offset cannot push the share below zero. For example,
                    // offset −300 × 2 = −600 against a share of 400 gives −400 and a share of 0. A
                    // positive offset adds the total but reports the per-unit value.
                    roundingOffset = Math.Max(roundingOffsetCost, -(patientShare));
                    patientShare = patientShare + roundingOffset;
                }
                else
                {
                    patientShare = patientShare + roundingOffsetCost;
                }
            }
            else
            {
                roundingOffset = 0;
            }

            // The coupon is priced on the full serviceCost, capped at a positive patient share,
            // and reported without being subtracted from PatientShare.
            var couponDiscount = await GetCouponDiscountAsync(request.CenterServiceDetail.ServiceDetailId, request.PatientId, request.CouponCode, serviceCost, centerInfo);
            if (patientShare > 0 && couponDiscount.Item1 > patientShare)
            {
                couponDiscount.Item1 = patientShare;
            }

            // InsuranceShare is reported net of discountAmountForInsurance, and
            // UnitDiffTariffPrice is the tariff's per-unit price.
            return new GetCenterServicePriceWithTariffDto
            {
                MainPrice = serviceCost,
                DiffAmount = diffAmount,
                PatientShare = patientShare,
                InsuranceShare = insuranceShare - discountAmountForInsurance,
                DiffTariffPrice = diffCost,
                SupplemetntInsuranceShareAmount = supplementInsuranceCanPay,
                ContractDiscountAmount = contractDiscountAmount,
                UnitServiceCost = unitServiceCost,
                IsCustomServiceCost = request.CustomServiceCost is not null,
                UnitDiffTariffPrice = difftTariffService.Price,
                SupplementContractDiscountAmount = supplementContractDiscountAmount,
                RoundingOffset = roundingOffset,
                DiscountAmountForInsurance = discountAmountForInsurance,
                DiscountAmountForSupplementInsurance = discountAmountForSupplementInsurance,
                CouponDiscount = couponDiscount.Item1,
                CouponDiscountPercent = couponDiscount.Item2
            };
        }
        else
        {
            // Without a difference tariff, the insurer share comes from the contract price alone
            // and DiffAmount is 0.
            long insuranceShare = 0;

            if (contractService.InsuranceFixedAmount > 0)
            {
                insuranceShare = contractService.InsuranceFixedAmount;
            }
            else
            {
                insuranceShare = ((long)serviceCost * (decimal)contractService.InsurancePercent / 100).ToRoundMoney();
            }
            // For example, cost 200000 at 70% gives an insurer share of 140000 and a patient share
            // of 60000.
            long patientShare = serviceCost - insuranceShare;
            // This is computed before the ceiling below, so it reflects the uncapped insurer
            // share.
            long patientShareAfterDiscount = patientShare - contractDiscountAmount - request.Discount;

            // With a ceiling of 100000, the shares above become insurer 100000 and patient 100000,
            // while patientShareAfterDiscount stays based on 60000.
            if (contractService.InsurancePaymentCeiling != 0 && contractService.InsurancePaymentCeiling < insuranceShare)
            {
                insuranceShare = contractService.InsurancePaymentCeiling;
                patientShare = serviceCost - insuranceShare;
            }

            // The supplementary insurer is consulted only when the patient still owes something
            // after the discounts.
            if (patientShareAfterDiscount > 0)
            {
                if (request.SupplementInsuranceContractId is not null)
                {
                    // This branch passes the contract serviceCost as the base, where the tariff
                    // branch passed diffCost.
                    var (cantPay, canPay, discountAmount, ignoreRestOfPayment, discountAmountForSupplementaryInsurance) = await CalculateSupplementInsuranceAmount((int)request.SupplementInsuranceContractId, (int)request.CenterServiceDetail.ServiceDetailId, serviceCost, request.LimitOfSupplementInsuranceAmount ?? 0, patientShareAfterDiscount, request.Count, request.IgnoreSupplementInsuranceContractDiscount);

                    supplementInsuranceCanPay = canPay;
                    supplementContractDiscountAmount = discountAmount;
                    discountAmountForSupplementInsurance = discountAmountForSupplementaryInsurance;

                    // Same rebuild as in the tariff branch, with serviceCost in place of diffCost.
                    if (ignoreRestOfPayment)
                    {
                        patientShare = serviceCost - supplementInsuranceCanPay;
                        if (insuranceShare > patientShare)
                        {
                            insuranceShare = patientShare;
                            patientShare -= patientShare;
                        }
                        else
                        {
                            patientShare -= insuranceShare;
                        }

                        if (contractService.InsurancePaymentCeiling != 0 &&
                            contractService.InsurancePaymentCeiling < insuranceShare)
                        {
                            insuranceShare = contractService.InsurancePaymentCeiling;

                            patientShare -= insuranceShare;
                        }

                        if (patientShare < 0)
                        {
                            patientShare = 0;
                        }

                        if (patientShare == 0)
                        {
                            supplementContractDiscountAmount = 0;
                            contractDiscountAmount = 0;
                        }

                        if (patientShare > 0 && supplementContractDiscountAmount + contractDiscountAmount > patientShare)
                        {
                            var calcData = patientShare;
                            if (contractDiscountAmount > calcData)
                            {
                                contractDiscountAmount = calcData;
                                calcData = calcData - contractDiscountAmount;
                            }
                            else
                            {
                                calcData = calcData - contractDiscountAmount;
                            }
                            if (supplementContractDiscountAmount > calcData)
                            {
                                supplementContractDiscountAmount = calcData;
                                calcData = calcData - supplementContractDiscountAmount;
                            }
                            else
                            {
                                calcData = calcData - supplementContractDiscountAmount;
                            }

                        }

                        patientShare += supplementInsuranceCanPay;

                    }
                }
            }

            // Same rounding rules as the tariff branch, applied to this branch's patientShare.
            var roundingOffset = contractService.RoundingOffset;
            if (patientShare - supplementContractDiscountAmount - supplementInsuranceCanPay > 0)
            {
                var roundingOffsets = roundingOffset * request.Count;

                if (roundingOffsets < 0)
                {
                    roundingOffset = Math.Max(roundingOffsets, -(patientShare));
                    patientShare += roundingOffset;
                }
                else
                {
                    patientShare = patientShare + roundingOffsets;
                }
            }
            else
            {
                roundingOffset = 0;
            }

            // The coupon rules are the same as in the tariff branch: priced on serviceCost, capped
            // at a positive share, and not deducted.
            var couponDiscount = await GetCouponDiscountAsync(request.CenterServiceDetail.ServiceDetailId, request.PatientId, request.CouponCode, serviceCost, centerInfo);
            if (patientShare > 0 && couponDiscount.Item1 > patientShare)
            {
                couponDiscount.Item1 = patientShare;
            }

            return new GetCenterServicePriceWithTariffDto
            {
                MainPrice = serviceCost,
                DiffAmount = 0,
                PatientShare = patientShare,
                InsuranceShare = insuranceShare - discountAmountForInsurance,
                SupplemetntInsuranceShareAmount = supplementInsuranceCanPay,
                ContractDiscountAmount = contractDiscountAmount,
                UnitServiceCost = unitServiceCost,
                IsCustomServiceCost = request.CustomServiceCost is not null,
                SupplementContractDiscountAmount = supplementContractDiscountAmount,
                RoundingOffset = roundingOffset,
                DiscountAmountForInsurance = discountAmountForInsurance,
                DiscountAmountForSupplementInsurance = discountAmountForSupplementInsurance,
                CouponDiscount = couponDiscount.Item1,
                CouponDiscountPercent = couponDiscount.Item2
            };
        }
    }

    /// <summary>
    /// A synchronous split for a preloaded contract and optional tariff service. It uses the first
    /// contract service without any count, discount, supplementary insurance, rounding or coupon.
    /// </summary>
    public GetCenterServicePriceWithTariffDto GetCenterServiceCostUseTariff(InsuranceContract contract, Domain.Entities.CenterService.CenterTariffService diffTariffService)
    {
        if (contract?.Services?.Any() is not true)
        {
            throw new BadRequestException("اطلاعات قرارداد یا خدمات یافت نشد");
        }

        // The guard above ensures at least one service exists, so this is never null.
        var contractService = contract.Services.FirstOrDefault();

        var serviceCost = contractService.ServiceCost;

        // With no tariff service, the patient pays the contract price minus the insurer share.
        if (diffTariffService is null)
        {
            long share = 0;

            if (contractService.InsuranceFixedAmount > 0)
            {
                share = contractService.InsuranceFixedAmount;
            }
            else if (contractService.InsurancePercent > 0)
            {
                // Unlike the async method, a zero or negative percentage leaves the share at 0
                // instead of computing it.
                share = ((long)serviceCost * (decimal)contractService.InsurancePercent / 100).ToRoundMoney();
            }

            // For example, price 80000 at 50% gives insurer 40000 and patient 40000. A ceiling of
            // 30000 changes that to insurer 30000 and patient 50000.
            long patientShare = (serviceCost - share);
            if (contractService.InsurancePaymentCeiling != 0 && contractService.InsurancePaymentCeiling < share)
            {
                patientShare = serviceCost - contractService.InsurancePaymentCeiling;
                share = contractService.InsurancePaymentCeiling;
            }

            return new GetCenterServicePriceWithTariffDto
            {
                MainPrice = serviceCost,
                InsuranceShare = share,
                PatientShare = patientShare,
                DiffAmount = 0
            };
        }
        else
        {
            long insuranceShare = 0;

            if (contractService.InsuranceFixedAmount > 0)
            {
                insuranceShare = contractService.InsuranceFixedAmount;
            }
            else if (contractService.InsurancePercent > 0)
            {
                insuranceShare = ((long)serviceCost * (decimal)contractService.InsurancePercent / 100).ToRoundMoney();
            }

            // With a tariff service, the patient covers the tariff price minus the insurer share,
            // and diffAmount is the absolute gap between tariff and contract price.
            long diffTariffPrice = diffTariffService.Price;
            long patientShare = (diffTariffPrice - insuranceShare);
            long diffAmount = Math.Abs(diffTariffPrice - serviceCost);

            if (contractService.InsurancePaymentCeiling != 0 && contractService.InsurancePaymentCeiling < insuranceShare)
            {
                patientShare = diffTariffPrice - contractService.InsurancePaymentCeiling;
                insuranceShare = contractService.InsurancePaymentCeiling;
            }

            return new GetCenterServicePriceWithTariffDto
            {
                MainPrice = serviceCost,
                DiffAmount = diffAmount,
                PatientShare = patientShare,
                InsuranceShare = insuranceShare,
                DiffTariffPrice = diffTariffPrice,
                UnitServiceCost = serviceCost,
                UnitDiffTariffPrice = diffTariffPrice,
            };
        }
    }
    /// <summary>
    /// Returns, in order, the patient share still unpaid, the supplementary insurer's payment, the
    /// supplementary contract discount, whether the base-insurance shares must be rebuilt, and the
    /// discount credited to the supplementary insurer.
    /// </summary>
    private async Task<(long, long, long, bool, long)> CalculateSupplementInsuranceAmount(int supplemetInuranceContractId, int serviceDetailId, long serviceCost, long limitOfSupplementaryinsuranceAmount, long pShare, int requestCount, bool ignoreSupplementInsuranceContractDiscount)
    {
        var contract = await _context.SupplementaryInsuranceContracts.AsNoTracking()
            .Include(x => x.Services).FirstOrDefaultAsync(x => x.Id == supplemetInuranceContractId);
        if (contract is null)
        {
            throw new BadRequestException("اطلاعات قرارداد بیمه تکمیلی یافت نشد");
        }

        // When the contract has no entry for this service detail, contractService is null and the
        // share stays 0.
        var contractService = contract?.Services?.FirstOrDefault(x => x.ServiceDetailId == serviceDetailId);
        // Under WithSupplementTariff, a positive service price from the supplementary contract
        // replaces the incoming cost, multiplied by the count.
        if (contractService?.Price > 0 && contract.CalculationOrderType == SupplementInsuranceCalculationOrderType.WithSupplementTariff)
        {
            serviceCost = contractService.Price * requestCount;
        }

        long contractDiscountAmount = 0;

        // The caller can suppress this contract's discount, which leaves it at 0.
        if (!ignoreSupplementInsuranceContractDiscount)
        {
            contractDiscountAmount = ((serviceCost * (contract.DiscountPercent ?? 0)) / 100) + (contract.DiscountAmount ?? 0);
        }

        // The discount never exceeds the patient's share, so pShare cannot go negative here.
        if (contractDiscountAmount > pShare)
        {
            contractDiscountAmount = pShare;
        }

        pShare -= contractDiscountAmount;

        long share = 0;
        long mostImportantShare = 0;
        long discountAmountForSupplementaryInsurance = serviceCost * contract.DiscountPercentForSupplementInsurance / 100;
        // The order type picks the base for a percentage. WithBaseInsurance uses the patient's
        // remaining share, while SupplementWithBaseInsurance and WithSupplementTariff use the full
        // cost. Any type without a case label, including WithOutBaseInsurance, uses the cost minus
        // this contract's insurer discount.
        switch (contract.CalculationOrderType)
        {
            case SupplementInsuranceCalculationOrderType.WithBaseInsurance:
                mostImportantShare = pShare;
                break;
            case SupplementInsuranceCalculationOrderType.SupplementWithBaseInsurance:
            case SupplementInsuranceCalculationOrderType.WithSupplementTariff:
                mostImportantShare = serviceCost;
                break;
            case SupplementInsuranceCalculationOrderType.WithBaseInsuranceUnlimited:
                // The unlimited type pays the whole remaining share and returns before any
                // contract service, limit or percentage is looked at.
                return (0, pShare, contractDiscountAmount, false, discountAmountForSupplementaryInsurance);
            default:
                mostImportantShare = serviceCost - discountAmountForSupplementaryInsurance;
                break;
        }



        if (contractService != null)
        {
            switch (contract.CalculationType)
            {
                case SupplementaryInsuranceContractType.Percentage:
                    // Because ?? binds looser than *, a null percent makes the product null, which
                    // becomes 0. For example, base 60000 at 50% gives 30000.
                    share = (mostImportantShare * (long?)contractService.SupplementInsurancePercent ?? 0) / 100;
                    break;
                case SupplementaryInsuranceContractType.FixAmount:
                    // A fixed amount per unit times the count. A null amount gives 0.
                    share = (contractService.SupplementInsuranceFixedAmount * (long)requestCount) ?? 0;
                    break;
                case SupplementaryInsuranceContractType.PercentageWithFixAmount:
                    // The percentage share is capped by the payment ceiling. A null ceiling makes
                    // the comparison false, so the plain percentage share is used.
                    share = (((mostImportantShare * (long?)contractService.SupplementInsurancePercent ?? 0) / 100)
                           >= contractService.SupplementInsurancePaymentCeiling)
                           ? contractService.SupplementInsurancePaymentCeiling ?? 0
                           : (mostImportantShare * (long?)contractService.SupplementInsurancePercent ?? 0) / 100;
                    break;
            }

            // The caller's limit caps the share for every calculation type.
            if (share > limitOfSupplementaryinsuranceAmount)
            {
                share = limitOfSupplementaryinsuranceAmount;
            }

            // This order type returns before the pShare comparison. The payment is the share minus
            // the discount, and the flag tells the caller to rebuild the base shares.
            if (contract.CalculationOrderType == SupplementInsuranceCalculationOrderType.WithOutBaseInsurance)
            {
                return (0, share - contractDiscountAmount, contractDiscountAmount, true, discountAmountForSupplementaryInsurance);
            }



            // The supplementary payment cannot exceed what the patient still owes. For example,
            // share 30000 against pShare 60000 leaves 30000 unpaid.
            if (share > pShare)
            {
                share = pShare;
                pShare = 0;
            }
            else
            {
                pShare -= share;
            }
        }

        // When contractService is null, this returns the discounted pShare with a payment of 0.
        return (pShare, share, contractDiscountAmount, false, discountAmountForSupplementaryInsurance);
    }

    public async Task ToggleChangeablePrice(int centerServiceDetailId)
    {
        var service = await _context.CenterServiceDetails.FirstOrDefaultAsync(x => x.Id == centerServiceDetailId);
        await ToggleChangeablePrice(service.ChangeablePrice);
    }

    /// <summary>
    /// Runs one set-based UPDATE without loading entities, so entities already tracked by the
    /// context keep their old value. Every row whose ChangeablePrice equals canChange is set to the
    /// opposite.
    /// </summary>
    public async Task ToggleChangeablePrice(bool canChange)
    {
        await _context.CenterServiceDetails.Where(x => x.ChangeablePrice == canChange).ExecuteUpdateAsync(s => s.SetProperty(x => x.ChangeablePrice, x => !canChange));
    }

    /// <summary>
    /// Sets the same delivery duration on every row of the current center that shares the target
    /// row's service detail, such as its other fund rows.
    /// </summary>
    public async Task UpdateDeliveryDurationAsync(UpdateDeliveryTimeDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // Only the ServiceDetailId is projected, and this also confirms that the id belongs to the
        // current center.
        var centerServiceDetail = await _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Where(x => x.Id == request.Id).Select(x => new { x.ServiceDetailId }).FirstOrDefaultAsync();

        if (centerServiceDetail is null)
        {
            throw new BadRequestException("اطلاعات خدمات مرکز یافت نشد");
        }

        // These rows are loaded tracked, so the ForEach assignment below is saved by
        // SaveChangesAsync.
        var centerServicesDetail = await _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == centerServiceDetail.ServiceDetailId).ToListAsync();

        centerServicesDetail.ForEach(x => x.DeliveryDurationInMinutes = request.DeliveryDurationInMinutes);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Upserts the price setting for one service detail in the current center, inserting when none
    /// exists and mapping onto the tracked row otherwise.
    /// </summary>
    public async Task UpdatePriceSettingAsync(UpdateCenterServicePriceSettingDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var data = await _context.ServiceDetailPriceSettings
                                 .FilterCenter(centerInfo)
                                 .FirstOrDefaultAsync(x => x.ServiceDetailId == request.ServiceDetailId);

        if (data is null)
        {
            // A new setting receives the current center through SetCenter before it is added, so
            // later FilterCenter lookups find it.
            data = _mapper.Map<ServiceDetailPriceSetting>(request);
            data.SetCenter(centerInfo);
            _context.ServiceDetailPriceSettings.Add(data);
        }
        else
        {
            _mapper.Map(request, data);
        }

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Lists the current center's rows that are not flagged IsDelete, optionally filtered by a
    /// title substring, one entry per service detail.
    /// </summary>
    public async Task<IEnumerable<CenterServiceDetailSelectListResponse>> GetSelectListAsync(string q)
    {
        var centerInfo = _centerService.GetCenterId();
        var query = _context.CenterServiceDetails
            .FilterCenter(centerInfo)
            .Where(x => !x.IsDelete);

        if (!string.IsNullOrWhiteSpace(q))
        {
            query = query.Where(x => x.ServiceDetail.Title.Contains(q));
        }

        // Distinct runs in SQL on the projected pair. DistinctBy then keeps the first entry per
        // ServiceDetailId in memory.
        return (await query.Select(x => new CenterServiceDetailSelectListResponse()
        {
            ServiceDetailId = x.ServiceDetailId,
            Title = x.ServiceDetail.Title
        }).Distinct().ToListAsync()).DistinctBy(x => x.ServiceDetailId);
    }

    /// <summary>
    /// Loads the row with its ServiceDetail, which the other overload needs for the title in its
    /// messages, and throws if the id is unknown.
    /// </summary>
    public async Task ValidatePriceInUsageAsync(int centerServiceDetailId, long? customServiceCost, long serviceDiscount, bool ignoreCustomServiceCostValidation = false)
    {
        var service = await _context.CenterServiceDetails.AsNoTracking()
            .Include(x => x.ServiceDetail).FirstOrDefaultAsync(x => x.Id == centerServiceDetailId);

        if (service is null)
        {
            throw new BadRequestException($"کد خدمت {centerServiceDetailId} صحیح نمی باشد ");
        }

        await ValidatePriceInUsageAsync(service, customServiceCost, serviceDiscount, ignoreCustomServiceCostValidation);
    }

    /// <summary>
    /// Checks a custom price and a per-service discount against the current center's price setting
    /// for the service detail. The passed entity must have ServiceDetail loaded.
    /// </summary>
    public async Task ValidatePriceInUsageAsync(CenterServiceDetail service, long? customServiceCost, long serviceDiscount, bool ignoreCustomServiceCostValidation = false)
    {
        if (ignoreCustomServiceCostValidation)
        {
            return;
        }

        var centerInfo = _centerService.GetCenterId();

        // When there is no custom price and the discount is 0, no setting is read and nothing is
        // checked.
        if (customServiceCost.HasValue || serviceDiscount > 0)
        {
            var priceSetting = await _context.ServiceDetailPriceSettings.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.ServiceDetailId == service.ServiceDetailId);

            if (customServiceCost.HasValue)
            {
                // Any custom price is rejected for a row whose ChangeablePrice is false, whether
                // or not a price setting exists.
                if (!service.ChangeablePrice)
                {
                    throw new BadRequestException("قیمت خدمت " + service.ServiceDetail.Title + "  قابل تغییر نمی باشد ");
                }

                if (priceSetting != null)
                {
                    // The reference price is DiffPrice when it is positive and ServiceCost
                    // otherwise.
                    long? baseCustomServiceCost = service.DiffPrice > 0 ? service.DiffPrice : service.ServiceCost;

                    // A limit of 0 disables that direction. For example, base 100000,
                    // IncreasableAmount 20000 and custom 130000 give a difference of 30000, which
                    // raises a WarningException.
                    if (customServiceCost > baseCustomServiceCost && priceSetting.IncreasableAmount > 0 &&
                        customServiceCost - baseCustomServiceCost > priceSetting.IncreasableAmount)
                    {
                        throw new WarningException($"ماکزیمم افزایش قیمت قابل ثبت برای خدمت {service.ServiceDetail.Title} {priceSetting.IncreasableAmount:#,0} ریال می باشد");
                    }
                    if (customServiceCost < baseCustomServiceCost && priceSetting.DeductibleAmount > 0 &&
                        baseCustomServiceCost - customServiceCost > priceSetting.DeductibleAmount)
                    {
                        throw new WarningException($"ماکزیمم کاهش قیمت قابل ثبت برای خدمت {service.ServiceDetail.Title} {priceSetting.DeductibleAmount:#,0} ریال می باشد");
                    }
                }
            }

            if (serviceDiscount > 0)
            {
                // A null MaxDiscountAmount, or a missing setting, places no limit on the discount.
                if (priceSetting?.MaxDiscountAmount is not null && serviceDiscount > priceSetting.MaxDiscountAmount)
                {
                    throw new WarningException($"ماکزیمم تخفیف قابل ثبت برای خدمت {service.ServiceDetail.Title} {priceSetting.MaxDiscountAmount:#,0} ریال می باشد");
                }
            }
        }
    }

    /// <summary>
    /// A set-based UPDATE within the current center flips HasQuestionnaire. An unknown id updates
    /// no rows and raises no error.
    /// </summary>
    public async Task ToggleHasQuestionnaireAsync(int centerServiceDetailId)
    {
        var centerInfo = _centerService.GetCenterId();

        await _context.CenterServiceDetails.FilterCenter(centerInfo)
            .Where(x => x.Id == centerServiceDetailId).ExecuteUpdateAsync(s => s.SetProperty(x => x.HasQuestionnaire, x => !x.HasQuestionnaire));
    }

    /// <summary>
    /// Projects only the service detail id and title for a row in the given center.
    /// </summary>
    public async Task<(int, string)> GetById(BaseCenterDto centerInfo, int centerServiceDetailId)
    {
        var service = await _context.CenterServiceDetails.FilterCenter(centerInfo)
                                         .Where(x => x.Id == centerServiceDetailId)
                                         .Select(x => new
                                         {
                                             x.ServiceDetailId,
                                             x.ServiceDetail.Title
                                         })
                                         .FirstOrDefaultAsync();

        return (service.ServiceDetailId, service.Title);
    }

    /// <summary>
    /// Returns null when no row has the id, and does not filter by center.
    /// </summary>
    public async Task<(string, bool)?> GetById(int centerServiceDetailId)
    {
        var service = await _context.CenterServiceDetails.Where(x => x.Id == centerServiceDetailId)
                                                 .Select(x => new
                                                 {
                                                     x.ServiceDetail.Title,
                                                     x.ChangeablePrice
                                                 })
                                                 .FirstOrDefaultAsync();

        if (service is null)
        {
            return null;
        }

        return (service.Title, service.ChangeablePrice);
    }

    /// <summary>
    /// Returns the untracked row with its ServiceDetail, or null when the id is unknown.
    /// </summary>
    public async Task<CenterServiceDetail> GetWithServiceDetails(int centerServiceDetailId)
    {
        return await _context.CenterServiceDetails.AsNoTracking().Include(x => x.ServiceDetail)
            .FirstOrDefaultAsync(x => x.Id == centerServiceDetailId);
    }

    /// <summary>
    /// Returns the coupon discount amount and the percent used. A blank code, a non-positive cost
    /// or no patient yields (0, 0) without touching the database.
    /// </summary>
    private async Task<(long, decimal)> GetCouponDiscountAsync(int serviceDetailId, int? patientId, string couponCode, long serviceCost, BaseCenterDto centerInfo)
    {
        if (string.IsNullOrWhiteSpace(couponCode) || serviceCost <= 0 || patientId is null)
        {
            return (0, 0);
        }

        // The code is trimmed, converted with PersianToEnglish and upper-cased before the exact
        // match, so stored codes must already be in that form.
        string normalizeCode = couponCode.Trim().PersianToEnglish().ToUpper();

        var coupon = await _context.Coupons
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Code == normalizeCode);

        if (coupon is null)
        {
            throw new BadRequestException("اطلاعات کد تخفیف یافت نشد");
        }

        // The coupon must belong to the requesting patient and must not be marked spent. This
        // method only reads the coupon and never marks it spent.
        if (coupon.PatientId != patientId)
        {
            throw new BadRequestException("این کد تخفیف متعلق به این بیمار نمی باشد");
        }

        if (coupon.IsSpent)
        {
            throw new BadRequestException("این کد تخفیف قبلا استفاده شده است");
        }

        var serviceDetailSetting = await _context.ServiceDetailSettings
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.ServiceDetailId == serviceDetailId);

        decimal discountPercent = coupon.DiscountPercent;

        // The center's MaxDiscountPercent for the service detail caps the coupon's percent when it
        // is lower.
        if (serviceDetailSetting?.MaxDiscountPercent is not null && serviceDetailSetting.MaxDiscountPercent < coupon.DiscountPercent)
        {
            discountPercent = serviceDetailSetting.MaxDiscountPercent.Value;
        }

        // For example, cost 200000 with a 20% coupon capped at 10% gives 20000, rounded by
        // ToRoundMoney.
        long discountAmount = (serviceCost * discountPercent / 100).ToRoundMoney();

        return (discountAmount, discountPercent);
    }
}
