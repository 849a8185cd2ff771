/*
 * Manages insurance contracts for the current clinic and office, along with the per-service
 * pricing rows (CenterServiceDetail) that each contract carries. Adding and updating a contract
 * share one path: validate the tariff ids against the current center, price each requested service
 * from its main tariff, save the contract, then attach zero-priced child services for any service
 * that has children, and write an audit log entry. The same private price calculation also serves
 * the detail view, the price preview endpoint and the Excel export. The class also builds a
 * center's default tariff and contracts inside one transaction, and reports delivered services per
 * contract.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Requests.InsuranceContract;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.InsuranceContract;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Registered as a scoped dependency, so one instance and its DbContext live for one request.
/// Several methods call SaveChangesAsync more than once on that shared context.
/// </summary>
public class InsuranceContractService : IInsuranceContractService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterServiceDetailService _centerServiceDetailService;
    private readonly IDocumentService _documentService;
    /// <summary>
    /// Most methods read the current clinic and office from this service.
    /// GetInsuranceContractsAsync instead filters by the center passed to it.
    /// </summary>
    private readonly ICenterService _centerService;
    private readonly ILogger<InsuranceContractService> _logger;
    private readonly IAlbenorLogService _albenorLogService;

    public InsuranceContractService(ApplicationDbContext context, IMapper mapper, ICenterServiceDetailService centerServiceDetailService, IDocumentService documentService, ICenterService centerService, ILogger<InsuranceContractService> logger, IAlbenorLogService albenorLogService)
    {
        _context = context;
        _mapper = mapper;
        _centerServiceDetailService = centerServiceDetailService;
        _documentService = documentService;
        _centerService = centerService;
        _logger = logger;
        _albenorLogService = albenorLogService;
    }

    /// <summary>
    /// Creates a contract from the request and returns the saved entity with its generated Id.
    /// Every requested service must price to a non-zero cost on the chosen main tariff, otherwise
    /// nothing is saved.
    /// </summary>
    public async Task<InsuranceContract> AddInsuranceContractAsync(AddInsuranceContractDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // Runs before any pricing, so a tariff or patient group from another center fails fast.
        await ValidateAsync(request, centerInfo);

        // Loaded once and reused for every service and for the child rows, rather than queried per
        // item.
        var hasFormulaServices = await GetServiceDetailsHasFormulaAsync();

        foreach (var item in request.Services)
        {
            // DoNotValidate is set because ValidateAsync has just run. The request's discounts are
            // not copied here, so these prices carry no contract discount. For example, with
            // DiscountPercent null, GetValueOrDefault gives 0 and discountAmount depends only on
            // DiscountAmount, which is also unset.
            var serviceItem = await CalculateServicePriceAsync(new CalculateServicePriceDto
            {
                DiffCenterTariffId = request.DiffCenterTariffId,
                MainCenterTariffId = request.MainCenterTariffId,
                WithoutInsuranceCenterTariffId = request.WithoutInsuranceCenterTariffId,
                DoNotValidate = true
            }, new CalculateServicePriceDto.CalcServiceDto(
                item.ServiceDetailId,
                item.InsurancePercent,
                item.InsuranceFixedAmount,
                item.InsurancePaymentCeiling,
                item.RoundingOffset
            ));

            // A service with no row in the main tariff comes back with only its name and id, so
            // ServiceCost is null and the whole add is rejected. A tariff price of 0 is rejected
            // the same way.
            if (serviceItem?.ServiceCost is null or 0)
                throw new BadRequestException("خدمات ثبت و یا محاسبه نشده در تعرفه انتخابی قابل ثبت نمی باشند");

            // These values are written onto the request DTO items, and the mapper below copies
            // them into the CenterServiceDetail rows of the new contract.
            item.ClinicId = centerInfo.ClinicId;
            item.OfficeId = centerInfo.OfficeId;
            item.ServiceCost = serviceItem.ServiceCost;
            item.DiffPrice = serviceItem.DiffPrice;
            item.InsuranceFundsId = request.InsuranceFundId;
            item.InsuranceFixedAmount = item.InsuranceFixedAmount;
            item.TechnicalKCost = serviceItem.TechnicalKCost;
            item.ProfessionalKCost = serviceItem.ProfessionalKCost;
            item.AnesthesiologistKCost = serviceItem.AnesthesiologistKCost;
            item.DentalKCost = serviceItem.DentalKCost;
            item.RoundingOffset = serviceItem.RoundingOffset;
            item.HasFormula = hasFormulaServices.Contains(item.ServiceDetailId);
        }

        // SetCenter stamps the clinic and office after mapping, so the stored center always comes
        // from the current context and never from the request.
        var data = _mapper.Map<InsuranceContract>(request);
        data.SetCenter(centerInfo);

        _context.InsuranceContracts.Add(data);
        // The first save is needed before the next step, because it generates data.Id and the
        // child rows reference that id.
        await _context.SaveChangesAsync();

        // Adds child services only after the contract's own services exist in the database.
        await AddContractServicesChildAsync(data, hasFormulaServices);

        await _albenorLogService.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.CreateInsuranceContract,
            Description = data.Title,
            InsuranceContractId = data.Id
        });

        return data;
    }

    /// <summary>
    /// Updates a contract and merges its services by ServiceDetailId. Matching rows are updated and
    /// revived, new ids are added, and rows missing from the request are soft-deleted, never
    /// removed.
    /// </summary>
    public async Task UpdateInsuranceContractAsync(UpdateInsuranceContractDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        await ValidateAsync(request, centerInfo);

        // Tracked load with services and their teeth, so the edits below are saved by the single
        // SaveChangesAsync call. The center filter makes a contract of another center look like a
        // missing one.
        var data = await _context.InsuranceContracts
            .FilterCenter(centerInfo)
            .Include(x => x.Services)
            .ThenInclude(x => x.Teeth)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (data is null) throw new BadRequestException("اطلاعات قرارداد یافت نشد");

        var hasFormulaServices = await GetServiceDetailsHasFormulaAsync();

        foreach (var item in request.Services)
        {
            var serviceItem = await CalculateServicePriceAsync(new CalculateServicePriceDto
            {
                DiffCenterTariffId = request.DiffCenterTariffId,
                MainCenterTariffId = request.MainCenterTariffId,
                WithoutInsuranceCenterTariffId = request.WithoutInsuranceCenterTariffId,
                DoNotValidate = true
            }, new CalculateServicePriceDto.CalcServiceDto(
                item.ServiceDetailId,
                item.InsurancePercent,
                item.InsuranceFixedAmount,
                item.InsurancePaymentCeiling,
                item.RoundingOffset
            ));

            // Same rule as on add: a service that cannot be priced on the main tariff aborts the
            // whole update before anything is saved.
            if (serviceItem?.ServiceCost is null or 0)
                throw new BadRequestException("خدمات محاسبه نشده قابل ثبت در قرارداد نیستند");

            item.ServiceCost = serviceItem.ServiceCost;
            item.DiffPrice = serviceItem.DiffPrice;

            // Matching is by ServiceDetailId, so if the loaded services contained two rows with
            // the same id, only the first would be updated.
            var service = data.Services.FirstOrDefault(x => x.ServiceDetailId == item.ServiceDetailId);
            var serviceTeeth = _mapper.Map<List<CenterServiceDetailTeeth>>(item.Teeth);
            if (service is not null)
            {
                // Clearing IsDelete brings back a service that an earlier update had soft-deleted.
                service.IsDelete = false;
                service.ServiceCost = serviceItem.ServiceCost;
                service.DiffPrice = serviceItem.DiffPrice;
                service.InsuranceFundsId = data.InsuranceFundId;
                service.InsurancePercent = item.InsurancePercent;
                // The patient share is the complement of the insurer share. For example,
                // InsurancePercent 70 gives PatientPercent 30.
                service.PatientPercent = 100 - item.InsurancePercent;
                service.InsurancePaymentCeiling = item.InsurancePaymentCeiling;
                service.FeedBackAmount = item.FeedBackAmount;
                // Replaces the tooth list with the one mapped from the request instead of merging
                // the two.
                service.Teeth = serviceTeeth;
                service.InsuranceFixedAmount = item.InsuranceFixedAmount;
                service.TechnicalKCost = serviceItem.TechnicalKCost;
                service.ProfessionalKCost = serviceItem.ProfessionalKCost;
                service.AnesthesiologistKCost = serviceItem.AnesthesiologistKCost;
                service.DentalKCost = serviceItem.DentalKCost;
                service.RoundingOffset = serviceItem.RoundingOffset;
                service.HasFormula = hasFormulaServices.Contains(item.ServiceDetailId);
            }
            else
            {
                // New services default to PercentOfAmount. Auto-added child rows use FixedAmount
                // instead.
                data.Services.Add(new CenterServiceDetail
                {
                    ClinicId = data.ClinicId,
                    OfficeId = data.OfficeId,
                    DiffPrice = serviceItem.DiffPrice,
                    ServiceCost = serviceItem.ServiceCost,
                    InsuranceFundsId = data.InsuranceFundId,
                    InsurancePercent = item.InsurancePercent,
                    InsurancePaymentCeiling = item.InsurancePaymentCeiling,
                    PatientPercent = 100 - item.InsurancePercent,
                    PaymentMethod = ComputingDoctorServiceAmountType.PercentOfAmount,
                    ServiceDetailId = item.ServiceDetailId,
                    FeedBackAmount = item.FeedBackAmount,
                    Teeth = serviceTeeth,
                    InsuranceFixedAmount = item.InsuranceFixedAmount,
                    TechnicalKCost = serviceItem.TechnicalKCost,
                    ProfessionalKCost = serviceItem.ProfessionalKCost,
                    AnesthesiologistKCost = serviceItem.AnesthesiologistKCost,
                    DentalKCost = serviceItem.DentalKCost,
                    RoundingOffset = serviceItem.RoundingOffset,
                    HasFormula = hasFormulaServices.Contains(item.ServiceDetailId)
                });
            }
        }

        // Runs after the loop, so services added in this call are never flagged. Every loaded
        // service whose ServiceDetailId is absent from request.Services is marked deleted.
        data.Services
            .Where(c => request.Services.All(x => x.ServiceDetailId != c.ServiceDetailId))
            .ToList()
            .ForEach(x => x.IsDelete = true);

        // Items
        data.StartDate = request.StartDate;
        data.EndDate = request.EndDate;
        data.MainCenterTariffId = request.MainCenterTariffId;
        data.WithoutInsuranceCenterTariffId = request.WithoutInsuranceCenterTariffId;
        data.DiffCenterTariffId = request.DiffCenterTariffId;
        data.Comment = request.Comment;
        data.ContractType = request.ContractType;
        data.Title = request.Title;
        data.DiscountAmount = request.DiscountAmount;
        data.DiscountPercent = request.DiscountPercent;
        data.InsuranceId = request.InsuranceId;
        data.InsuranceFundId = request.InsuranceFundId;
        data.DiscountPercentForInsurance = request.DiscountPercentForInsurance;
        data.FromTime = request.FromTime;
        data.ToTime = request.ToTime;
        data.PatientGroupId = request.PatientGroupId;
        data.IsActive = request.IsActive;

        await _context.SaveChangesAsync();

        // Reads contract.Services, which still holds the rows just flagged deleted, so their
        // children are considered as well.
        await AddContractServicesChildAsync(data, hasFormulaServices);

        await _albenorLogService.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.UpdateInsuranceContract,
            Description = data.Title,
            InsuranceContractId = data.Id
        });
    }

    /// <summary>
    /// Flips IsActive on a contract of the current center. A contract of another center throws as
    /// if it did not exist.
    /// </summary>
    public async Task ToggleActiveAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var contract = await _context.InsuranceContracts
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (contract == null)
            throw new BadRequestException("دیتا موجود نیست");

        contract.IsActive = !contract.IsActive;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns a contract with its visible services and recomputes each service's payable,
    /// insurance share, patient share, diff and discount from the current tariffs.
    /// </summary>
    public async Task<InsuranceContractResponse> GetInsuranceContractByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.InsuranceContracts
            .FilterCenter(centerInfo)
            .AsNoTracking().AsSplitQuery()
            .Include(x => x.Services.Where(s => !s.AutoAddAsChild).OrderBy(s => s.ServiceDetailId))
            .ThenInclude(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds)
            .Include(x => x.Services)
            .ThenInclude(x => x.Teeth)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");

        var response = _mapper.Map<InsuranceContractResponse>(data);

        // Prices are recalculated on every read from the stored percentages and ceilings, so they
        // follow later tariff changes rather than the values saved with the contract.
        foreach (var item in response.Services)
        {
            try
            {
                var result = await CalculateServicePriceAsync(new CalculateServicePriceDto()
                {
                    DiffCenterTariffId = data.DiffCenterTariffId,
                    MainCenterTariffId = data.MainCenterTariffId,
                    WithoutInsuranceCenterTariffId = data.WithoutInsuranceCenterTariffId,
                    DoNotValidate = true
                }, new CalculateServicePriceDto.CalcServiceDto(
                       item.ServiceDetailId,
                       item.InsurancePercent,
                       item.InsuranceFixedAmount,
                       item.InsurancePaymentCeiling,
                       item.RoundingOffset
                   ));

                item.Payable = result.Payable;
                item.InsuranceShare = result.InsuranceShare;
                item.PatientShare = result.PatientShare;
                // A null DiffAmount, for example when no diff tariff is set, is shown as 0.
                item.DiffAmount = result.DiffAmount ?? 0;
                item.DiscountAmount = result.DiscountAmount;
            }
            catch (BadRequestException exception)
            {
                // A BadRequestException for one service is logged and skipped. That service keeps
                // the mapped values and the rest still get priced.
                _logger.LogError(exception, "Error on GetInsuranceContractByIdAsync -> Calculation Services");
            }
        }

        return response;
    }

    /// <summary>
    /// Lists the contracts of the center passed in, not the center read from _centerService. Both
    /// optional filters combine with AND.
    /// </summary>
    public async Task<IEnumerable<GetInsuranceContractsResponseDto>> GetInsuranceContractsAsync(BaseCenterDto baseCenterDto)
    {
        Ensure.ArgumentNotNull(baseCenterDto, nameof(baseCenterDto));

        var query = _context.InsuranceContracts.AsNoTracking()
            .Include(x => x.InsuranceFund)
            .Include(x => x.Insurance)
            .Where(x => x.OfficeId == baseCenterDto.OfficeId && x.ClinicId == baseCenterDto.ClinicId);

        if (baseCenterDto.IsActive.HasValue)
        {
            // "Active" means IsActive, an end date not yet passed and not deleted. The false
            // branch returns exactly the complement of that.
            if (baseCenterDto.IsActive.Value)
                query = query.Where(x => x.IsActive == true && x.EndDate >= DateTime.Now && x.IsDelete == false);
            else
                query = query.Where(x => x.IsActive == false || x.EndDate < DateTime.Now || x.IsDelete == true);
        }

        if (baseCenterDto.HasTimeValidation.HasValue)
        {
            // A contract whose EndDate equals DateTime.Now at query time matches neither branch.
            query = baseCenterDto.HasTimeValidation.GetValueOrDefault()
                ? query.Where(x => x.EndDate > DateTime.Now)
                : query.Where(x => x.EndDate < DateTime.Now);
        }

        var result = await query
            .OrderBy(x => x.InsuranceId)
            .ThenBy(x => x.Order)
            .ToListAsync();

        if (result is null)
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");

        return _mapper.Map<IEnumerable<GetInsuranceContractsResponseDto>>(result);
    }

    /// <summary>
    /// Hard-deletes a contract and all its service rows, but only while none of its services has a
    /// done service recorded against it.
    /// </summary>
    public async Task DeleteInsuranceContractAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.InsuranceContracts
            .FilterCenter(centerInfo)
            .AsNoTracking()
            .Include(x => x.Services)
            .ThenInclude(x => x.DoneServices)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");

        // Any service with at least one DoneServices entry blocks the delete, because patient
        // history refers to those rows.
        if (data.Services.Any(x => x.DoneServices?.Any() == true))
            throw new BadRequestException("اطلاعات این قرارداد در برنامه استفاده شده و قابل حذف نمی باشد");

        // The graph was loaded with AsNoTracking, so these calls attach the untracked entities in
        // the Deleted state before the save.
        _context.CenterServiceDetails.RemoveRange(data.Services);
        _context.InsuranceContracts.Remove(data);
        await _context.SaveChangesAsync();

        // data still holds Id and Title after the delete, so the log can name the removed
        // contract.
        await _albenorLogService.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.DeleteInsuranceContract,
            Description = data.Title,
            InsuranceContractId = data.Id
        });
    }

    /// <summary>
    /// Preview pricing for a set of services on the given tariffs. Tariff ownership is checked
    /// unless DoNotValidate is set, and each ServiceDetailId is priced once.
    /// </summary>
    public async Task<IEnumerable<CalculateInsuranceContractServiceResponse>> CalculateServicePriceAsync(CalculateServicePriceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        if (!request.DoNotValidate)
        {
            // A throwaway add DTO carries only the tariff ids into ValidateAsync. PatientGroupId
            // stays unset, so the patient group check is skipped.
            await ValidateAsync(new AddInsuranceContractDto()
            {
                MainCenterTariffId = request.MainCenterTariffId,
                WithoutInsuranceCenterTariffId = request.WithoutInsuranceCenterTariffId,
                DiffCenterTariffId = request.DiffCenterTariffId,
                Services = []
            }, centerInfo);
        }

        List<CalculateInsuranceContractServiceResponse> result = [];

        // DistinctBy keeps the first entry for each ServiceDetailId, so duplicates with other
        // percentages are ignored.
        foreach (var service in request.Services.DistinctBy(x => x.ServiceDetailId))
        {
            var item = await CalculateServicePriceAsync(request, service);
            result.Add(item);
        }

        return result.OrderBy(x => x.ServiceDetailId);
    }

    /// <summary>
    /// Builds a select list from every InsuranceContractType value, using its int value as Id and
    /// its display name as Title. The Cast to int assumes the enum's underlying type is int.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetContractTypes()
        => Enum.GetValues(typeof(InsuranceContractType))
                .Cast<int>()
                .Select(p => new SelectListResponseDto
                {
                    Id = p,
                    Title = ((InsuranceContractType)p).GetDisplayName()
                }).ToList();

    #region Private

    /// <summary>
    /// Prices one service. It reads the main tariff row, and the diff tariff row when one is set,
    /// wraps them in an unsaved one-service contract, and passes that to
    /// GetCenterServiceCostUseTariff. Contract discounts are then applied on top of the result. It
    /// does not read DoNotValidate and saves nothing.
    /// </summary>
    private async Task<CalculateInsuranceContractServiceResponse> CalculateServicePriceAsync(CalculateServicePriceDto request, CalculateServicePriceDto.CalcServiceDto calcServiceDto)
    {
        // The tariff rows are matched by tariff id and service only, with no center filter. Center
        // checks rely on ValidateAsync.
        var serviceWithTariff = await _context.CenterTariffServices
            .Include(x => x.ServiceDetail)
            .FirstOrDefaultAsync(x => x.ServiceDetailId == calcServiceDto.ServiceDetailId && x.CenterTariffId == request.MainCenterTariffId);

        // No price exists for this service on the main tariff. The response carries only the name
        // and id, and callers read the missing ServiceCost as "not priced".
        if (serviceWithTariff is null)
        {
            var serviceName = await _context.ServiceDetails
                .Where(x => x.Id == calcServiceDto.ServiceDetailId)
                .Select(x => x.Title)
                .FirstOrDefaultAsync();

            return new CalculateInsuranceContractServiceResponse()
            {
                ServiceName = serviceName,
                ServiceDetailId = calcServiceDto.ServiceDetailId,
            };
        }

        Domain.Entities.CenterService.CenterTariffService? diffCenterTariffPrice = null;
        if (request.DiffCenterTariffId != null)
        {
            diffCenterTariffPrice = await _context.CenterTariffServices
                .FirstOrDefaultAsync(x => x.ServiceDetailId == calcServiceDto.ServiceDetailId && x.CenterTariffId == request.DiffCenterTariffId);
        }

        // serviceWithTariff is non-null from here on, so the null fallback never applies.
        var price = serviceWithTariff?.Price ?? 0;
        // Example: Price 1,000,000, DiscountPercent 5 and DiscountAmount 20,000 give 50,000 +
        // 20,000 = 70,000. A null percent or amount counts as 0.
        var discountAmount = (serviceWithTariff.Price * request.DiscountPercent.GetValueOrDefault() / 100)
        + request.DiscountAmount.GetValueOrDefault();

        var contract = new InsuranceContract
        {
            Services = [
                    new CenterServiceDetail()
                        {
                            // A stub ServiceDetail holding only the Id is attached for the cost
                            // service. It is never saved, because this contract is never added to
                            // the context.
                            ServiceDetail = new ServiceDetail { Id = calcServiceDto.ServiceDetailId },
                            ServiceDetailId = calcServiceDto.ServiceDetailId,
                            InsurancePercent = calcServiceDto.InsurancePercent,
                            InsurancePaymentCeiling = calcServiceDto.InsurancePaymentCeiling,
                            InsuranceFixedAmount =  calcServiceDto.InsuranceFixedAmount,
                            ServiceCost = price,
                            TechnicalKCost =  serviceWithTariff.TechnicalKCost,
                            ProfessionalKCost =  serviceWithTariff.ProfessionalKCost,
                            AnesthesiologistKCost =  serviceWithTariff.AnesthesiologistKCost,
                            DentalKCost =  serviceWithTariff.DentalKCost,
                            DiffPrice = diffCenterTariffPrice?.Price ?? 0,
                        }
                ]
        };

        var result = _centerServiceDetailService.GetCenterServiceCostUseTariff(contract, diffCenterTariffPrice);
        // The discount comes off the patient's share. Example: PatientShare 300,000 with
        // discountAmount 70,000 leaves 230,000.
        var patientPayable = result.PatientShare - discountAmount;

        // The insurer discount uses the raw tariff price. Example: Price 1,000,000 at
        // DiscountPercentForInsurance 10 gives 100,000.
        var discountAmountForInsurance = serviceWithTariff.Price * request.DiscountPercentForInsurance / 100;

        return new CalculateInsuranceContractServiceResponse()
        {
            ServiceName = serviceWithTariff.ServiceDetail.Title,
            ServiceDetailId = calcServiceDto.ServiceDetailId,
            ServiceCost = price,
            DiffPrice = diffCenterTariffPrice?.Price,
            DiffAmount = result.DiffAmount,
            InsuranceShare = Math.Abs(result.InsuranceShare - discountAmountForInsurance),
            DiscountAmount = discountAmount,
            Payable = (patientPayable < 0 ? 0 : patientPayable) + calcServiceDto.RoundingOffset,
            RoundingOffset = calcServiceDto.RoundingOffset,
            TechnicalKCost = serviceWithTariff.TechnicalKCost,
            ProfessionalKCost = serviceWithTariff.ProfessionalKCost,
            AnesthesiologistKCost = serviceWithTariff.AnesthesiologistKCost,
            DentalKCost = serviceWithTariff.DentalKCost,
            DiscountAmountForInsurance = discountAmountForInsurance
        };
    }

    /// <summary>
    /// Checks that every referenced tariff and patient group belongs to the current clinic and
    /// office. The main tariff is always checked. The other tariffs and the group are checked only
    /// when they are set. Each failure throws a BadRequestException.
    /// </summary>
    private async Task ValidateAsync(AddInsuranceContractDto request, BaseCenterDto centerInfo)
    {
        if (!await _context.CenterTariffs.AnyAsync(x => x.Id == request.MainCenterTariffId && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId))
            throw new BadRequestException("کد تعرفه اصلی صحیح نمی باشد");

        if (request.WithoutInsuranceCenterTariffId.HasValue)
        {
            if (!await _context.CenterTariffs.AnyAsync(x => x.Id == request.WithoutInsuranceCenterTariffId.Value && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId))
                throw new BadRequestException("کد تعرفه آزاد صحیح نمی باشد");
        }

        if (request.DiffCenterTariffId.HasValue)
        {
            if (!await _context.CenterTariffs.AnyAsync(x => x.Id == request.DiffCenterTariffId.Value && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId))
                throw new BadRequestException("کد تعرفه مابه التفاوت صحیح نمی باشد");
        }

        if (request.PatientGroupId.HasValue)
        {
            if (!await _context.PatientGroups.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.PatientGroupId.Value))
                throw new BadRequestException("کد گروه بیماران صحیح نمی باشد");
        }
    }

    /// <summary>
    /// Lists the contracts usable at reception right now: the current center's contracts that are
    /// active, not deleted and whose date range contains today. It throws instead of returning an
    /// empty list.
    /// </summary>
    public async Task<IEnumerable<GetInsuranceContractForReceptionResponse>> GetInsuranceContractsForReceptionAsync(bool ignoreTimeFilter = false)
    {
        var centerInfo = _centerService.GetCenterId();
        var now = DateTime.Now;
        var today = now.Date;
        var time = now.TimeOfDay;

        var query = _context.InsuranceContracts
                .FilterCenter(centerInfo)
                .Where(x => x.StartDate <= today && x.EndDate >= today && x.IsDelete == false && x.IsActive == true)
                .OrderBy(x => x.InsuranceId)
                .ThenBy(x => x.Order)
                .AsQueryable();

        if (!ignoreTimeFilter)
        {
            // Both times null means all day. Otherwise the current time must lie between FromTime
            // and ToTime, so a contract with only one of them set never matches. A window that
            // crosses midnight, such as FromTime 22:00 with ToTime 02:00, also never matches. At
            // 23:00, 22:00 <= 23:00 holds but 02:00 >= 23:00 does not.
            query = query
                    .Where(x =>
                        (x.FromTime == null && x.ToTime == null)
                        || (x.FromTime <= time && x.ToTime >= time)
                    );
        }

        var result = await query.ToListAsync();

        if (!result.Any())
            throw new BadRequestException("هیچ قرارداد فعالی یافت نشد");

        return _mapper.Map<IEnumerable<GetInsuranceContractForReceptionResponse>>(result);
    }

    /// <summary>
    /// Copies the system's default tariff, the one with no clinic and no office, to the given
    /// center. It then creates a one-year cash contract on that copy for each insurance fund whose
    /// InsuranceId is 1, 7 or 11. All of this runs in one transaction.
    /// </summary>
    public async Task CreateDefaultContractForCenterAsync(BaseCenterDto baseCenterDto)
    {
        var data = await _context.CenterTariffs
                .AsNoTracking()
                .Include(x => x.Services.OrderBy(s => s.ServiceDetailId))
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.ServiceDetailCustomIds.Where(c => c.ClinicId == baseCenterDto.ClinicId && c.OfficeId == baseCenterDto.OfficeId))
                .FirstOrDefaultAsync(x => x.ClinicId == null && x.OfficeId == null);

        if (data is null) throw new BadRequestException("تعرفه پیشفرض در سیستم تعریف نشده است");

        // Everything up to CommitAsync, including the saves made inside AddInsuranceContractAsync,
        // shares this transaction. An exception before the commit leaves nothing behind when the
        // transaction is disposed.
        await using var transaction = await _context.Database.BeginTransactionAsync();

        // Resetting the ids on the untracked graph makes EF insert a new tariff for this center.
        // Its loaded services are inserted along with it, under their existing service details.
        data.Id = 0;
        // Clearing the ServiceDetail navigation keeps EF from inserting the loaded service details
        // as new rows. Only ServiceDetailId links each copied service to its existing detail.
        foreach (var service in data.Services) (service.Id, service.ServiceDetail) = (0, null);
        data.ClinicId = baseCenterDto.ClinicId;
        data.OfficeId = baseCenterDto.OfficeId;

        _context.CenterTariffs.Add(data);
        // Saving here generates data.Id, and every contract below uses it as MainCenterTariffId.
        await _context.SaveChangesAsync();

        var ids = await _context.InsuranceFunds.Where(x => x.InsuranceId == 1 || x.InsuranceId == 7 || x.InsuranceId == 11).ToListAsync();
        if (ids.Any())
        {
            foreach (var insurance in ids)
            {
                // The nested call takes its center from _centerService, not from baseCenterDto.
                // Its tariff check therefore passes only when baseCenterDto is the current center.
                // A copied service with a price of 0 also makes it throw, which rolls back the
                // whole setup.
                await AddInsuranceContractAsync(new AddInsuranceContractDto
                {
                    ContractType = InsuranceContractType.Cash,
                    StartDate = DateTime.Now,
                    EndDate = DateTime.Now.AddMonths(12),
                    InsuranceFundId = insurance.Id,
                    InsuranceId = insurance.InsuranceId,
                    Title = $"قراداد سال {DateTime.Now.ToShamsiYear()} ",
                    MainCenterTariffId = data.Id,
                    Services = data.Services.Select(x => new InsuranceContractServiceDto()
                    {
                        InsurancePercent = 0,
                        ServiceDetailId = x.ServiceDetailId
                    }).ToList()
                });
            }
        }

        await transaction.CommitAsync();
    }

    /// <summary>
    /// Exports a contract's priced services to an Excel stream. Each service is priced with the
    /// contract's discounts, and its ceiling, percent, national code and feedback amount are taken
    /// from the stored row.
    /// </summary>
    public async Task<MemoryStream> GetInsuranceContractByIdExportToExcelAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.InsuranceContracts
            .FilterCenter(centerInfo)
            .AsNoTracking()
            .Include(x => x.Services.OrderBy(s => s.ServiceDetailId))
            .ThenInclude(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");

        // DoNotValidate is left false, so the contract's tariffs are checked against the current
        // center before pricing. Duplicate service ids are priced once.
        var calculateServices = await CalculateServicePriceAsync(new CalculateServicePriceDto
        {
            DiscountAmount = data.DiscountAmount,
            DiffCenterTariffId = data.DiffCenterTariffId,
            DiscountPercent = data.DiscountPercent,
            MainCenterTariffId = data.MainCenterTariffId,
            WithoutInsuranceCenterTariffId = data.WithoutInsuranceCenterTariffId,
            Services = data.Services.Select(x => new CalculateServicePriceDto.CalcServiceDto(x.ServiceDetailId,
                x.InsurancePercent,
                x.InsuranceFixedAmount,
                x.InsurancePaymentCeiling,
                x.RoundingOffset)).ToList()
        });

        var exportPrintData = _mapper
            .Map<List<CalculateInsuranceContractServiceResponseExportToExcel>>(calculateServices);

        foreach (var item in exportPrintData)
        {
            // The calculation output does not carry these stored fields, so each row is matched
            // back to its service by ServiceDetailId.
            var service = data.Services.FirstOrDefault(x => x.ServiceDetailId == item.ServiceDetailId);
            if (service is not null)
            {
                item.InsurancePaymentCeiling = service.InsurancePaymentCeiling;
                item.InsurancePercent = service.InsurancePercent;
                item.ServiceDetailNationalCode = service.ServiceDetail.NationalCode;
                item.FeedBackAmount = service.FeedBackAmount;
            }
        }

        var printResult = _documentService.ExportReportToExcel(
            new ExportToExcelModel<CalculateInsuranceContractServiceResponseExportToExcel>()
            {
                Items = exportPrintData,
                Title = data.Title,
                SheetName = "Sheet1"
            });

        return printResult;
    }

    /// <summary>
    /// Lists the done services recorded against receptions of one contract between two dates,
    /// inclusive by day. The contract must belong to the current center, otherwise the result is
    /// empty rather than an error.
    /// </summary>
    public async Task<IEnumerable<GetInsuranceContractServicesReport>> GetDeliveredServicesAsync(GetInsuranceContractServiceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        var centerInfo = _centerService.GetCenterId();
        if (!await _context.InsuranceContracts.FilterCenter(centerInfo).AnyAsync(x => x.Id == getParams.InsuranceContractId))
            return Enumerable.Empty<GetInsuranceContractServicesReport>();

        var data = await _context.DoneServices.AsNoTracking()
            .Include(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception.Patient.User)
            .Include(x => x.Reception.Doctor.User)
            .Where(x => x.CreateDate.Date >= getParams.From.Date
                        && x.CreateDate.Date <= getParams.UpTo.Date
                        && x.Reception.InsuranceContractId == getParams.InsuranceContractId)
            .ToListAsync();

        if (data.Count == 0)
            return Enumerable.Empty<GetInsuranceContractServicesReport>();

        // Names are built as first name, a space, then last name.
        return data.Select(GetInsuranceContractServicesReport (service) => new GetInsuranceContractServicesReport
        {
            PatientFullName = service.Reception.Patient.User.FirstName + " " + service.Reception.Patient.User.LastName,
            DoctorFullName = service.Reception.Doctor.User.FirstName + " " + service.Reception.Doctor.User.LastName,
            PatientNationalNumber = service.Reception.Patient.User.NationalCode,
            CreateDate = service.CreateDate,
            ServiceCost = service.ServiceCost,
            InsuranceShare = service.InsuranceShareAmount,
            ServiceName = service.CenterServiceDetail.ServiceDetail.Title
        }).ToList();
    }

    /// <summary>
    /// Same selection as GetDeliveredServicesAsync, but grouped per contract service row with
    /// summed costs, insurer shares and counts.
    /// </summary>
    public async Task<IEnumerable<GetInsuranceContractDeliveredServiceSummaryResponse>> GetDeliveredServicesSummaryAsync(
        GetInsuranceContractServiceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        var centerInfo = _centerService.GetCenterId();
        if (!await _context.InsuranceContracts.FilterCenter(centerInfo).AnyAsync(x => x.Id == getParams.InsuranceContractId))
            return Enumerable.Empty<GetInsuranceContractDeliveredServiceSummaryResponse>();

        var data = await _context.DoneServices.AsNoTracking()
            .Include(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception.Patient.User)
            .Include(x => x.Reception.Doctor.User)
            .Where(x => x.CreateDate.Date >= getParams.From.Date
                        && x.CreateDate.Date <= getParams.UpTo.Date
                        && x.Reception.InsuranceContractId == getParams.InsuranceContractId)
            .ToListAsync();

        if (data.Count == 0)
            return Enumerable.Empty<GetInsuranceContractDeliveredServiceSummaryResponse>();

        // The grouping key is the CenterServiceDetailId together with the service title. Two
        // contract rows for the same service therefore give two lines with the same name.
        return data.GroupBy(x => new { x.CenterServiceDetailId, x.CenterServiceDetail.ServiceDetail.Title }).Select(
            item => new GetInsuranceContractDeliveredServiceSummaryResponse
            {
                ServiceName = item.Key.Title,
                TotalServiceCost = item.Sum(x => x.ServiceCost),
                TotalInsuranceShareAmount = item.Sum(x => x.InsuranceShareAmount),
                Count = item.Sum(x => x.Count)
            }).ToList();
    }

    /// <summary>
    /// Builds the Excel stream from GetDeliveredServicesAsync, so it has the same center check and
    /// date rules. A foreign or empty contract gives a sheet with no rows.
    /// </summary>
    public async Task<MemoryStream> GetDeliveredServicesExportToExcelAsync(GetInsuranceContractServiceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        var report = (await GetDeliveredServicesAsync(getParams))
        .Select(x => new GetInsuranceContractServicesReportExportToExcel()
        {
            PatientFullName = x.PatientFullName,
            DoctorFullName = x.DoctorFullName,
            PatientNationalNumber = x.PatientNationalNumber,
            CreateDate = x.CreateDate,
            ServiceCost = x.ServiceCost,
            InsuranceShare = x.InsuranceShare,
            ServiceName = x.ServiceName
        }).ToList();



        var result = _documentService.ExportReportToExcel(
            new ExportToExcelModel<GetInsuranceContractServicesReportExportToExcel>
            {
                Items = report,
                Title = "لیست خدمات انجام شده",
                SheetName = "Sheet1"
            });

        return result;
    }

    /// <summary>
    /// Builds the Excel stream from the grouped summary, one row per contract service.
    /// </summary>
    public async Task<MemoryStream> GetDeliveredServicesSummaryExportToExcelAsync(GetInsuranceContractServiceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        var report = (await GetDeliveredServicesSummaryAsync(getParams)).Select(x => new GetInsuranceContractDeliveredServiceSummaryResponseExportToExcel()
        {
            ServiceName = x.ServiceName,
            Count = x.Count,
            TotalServiceCost = x.TotalServiceCost,
            TotalInsuranceShareAmount = x.TotalInsuranceShareAmount
        }).ToList();

        var result = _documentService.ExportReportToExcel(
            new ExportToExcelModel<GetInsuranceContractDeliveredServiceSummaryResponseExportToExcel>
            {
                Items = report,
                Title = "لیست خدمات انجام شده",
                SheetName = "Sheet1"
            });

        return result;
    }

    /// <summary>
    /// Sets the manual sort position that the contract lists use after InsuranceId. The contract
    /// must belong to the current center.
    /// </summary>
    public async Task UpdateOrderAsync(UpdateInsuranceContractOrderRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var data = await _context.InsuranceContracts
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.InsuranceContractId);

        if (data is null) throw new BadRequestException("اطلاعات قرارداد یافت نشد");

        data.Order = request.Order;

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns true only when no contract has the given id, and false when one does, across all
    /// centers.
    /// </summary>
    public async Task<bool> IsInsuranceContractExist(int? insuranceContractId)
    {
        return await _context.InsuranceContracts.AllAsync(x => x.Id != insuranceContractId);
    }

    /// <summary>
    /// Returns the ids of the service details that have a formula in the current center. Callers
    /// use them to set HasFormula.
    /// </summary>
    private async Task<List<int>> GetServiceDetailsHasFormulaAsync()
    {
        var centerInfo = _centerService.GetCenterId();
        return await _context.ServiceDetailFormulas.FilterCenter(centerInfo).Select(x => x.ServiceDetailId).ToListAsync();
    }

    /// <summary>
    /// For each service of the contract, adds its child services as zero-priced rows flagged
    /// AutoAddAsChild, skipping children the contract already has. It needs a saved contract.Id.
    /// </summary>
    private async Task AddContractServicesChildAsync(InsuranceContract contract, List<int> hasFormulaIds)
    {
        // Child ids the contract already has are read from InsuranceContractServicesChildren, so
        // repeated updates do not add them again.
        var contractServiceDetailIds = await _context.InsuranceContractServicesChildren
            .Where(x => x.InsuranceContractId == contract.Id)
            .Select(x => x.ServiceChildId)
            .ToListAsync();

        var serviceDetailIds = contract.Services.Select(x => x.ServiceDetailId).ToList();

        //add children
        var children = await _context.ServiceChildren
            .Where(x => serviceDetailIds.Contains(x.ParentId))
            .ToListAsync();

        // Distinct keeps a child shared by two parents from being added twice in one call.
        var services = children.Where(x => contractServiceDetailIds.Contains(x.ChildId) == false).Select(x => x.ChildId).Distinct().ToList();

        if (services.Count > 0)
        {
            var centerInfo = _centerService.GetCenterId();
            var childCenterServices = services.Select(sId =>
            {
                CenterServiceDetail service = new()
                {
                    ServiceDetailId = sId
                };

                service.OfficeId = centerInfo.OfficeId;
                service.ClinicId = centerInfo.ClinicId;
                service.InsuranceFundsId = contract.InsuranceFundId;
                service.InsuranceContractId = contract.Id;
                // Child rows carry no price or insurer share. Every amount is 0 and the payment
                // method is FixedAmount, unlike the PercentOfAmount used for services added by
                // hand.
                service.PaymentMethod = ComputingDoctorServiceAmountType.FixedAmount;
                service.HasFormula = hasFormulaIds.Contains(sId);
                service.ServiceCost = 0;
                service.InsurancePercent = 0;
                service.PatientPercent = 0;
                service.InsuranceFixedAmount = 0;
                service.InsurancePaymentCeiling = 0;
                // This flag hides the row from GetInsuranceContractByIdAsync and marks it as
                // generated.
                service.AutoAddAsChild = true;

                return service;
            });

            // The Select is lazy, so the rows are built here when AddRangeAsync enumerates them.
            // They are then saved in one call.
            await _context.CenterServiceDetails.AddRangeAsync(childCenterServices);
            await _context.SaveChangesAsync();
        }

        // Runs even when no child was added, with the saved contract id.
        await _context.ServiceChildProximcity(contract.Id);
    }

    #endregion
}
