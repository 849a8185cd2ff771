/*
 * Manages supplementary insurance contracts through ApplicationDbContext: it creates, updates,
 * toggles, reads, lists and deletes them, reports on services delivered under a contract and
 * exports those reports to Excel. Most operations get the center from ICenterService.GetCenterId
 * and narrow their queries with FilterCenter. GetInsuranceContractsAsync takes the center as an
 * argument instead, and IsExist and IsUnlimitedPayment apply no center filter. Add and update run
 * ValidateAsync first, so the referenced tariff, insurance, service details and patient group are
 * checked before AutoMapper touches an entity. The Excel methods reuse the report methods and pass
 * their rows to IDocumentService.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Extensions;
using VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract;
using VelraNo.Services.Dto.Requests;
using System.IO;
using VelraNo.Application.DTOs.Responses.SupplementInsurance;

namespace VelraNo.Infrastructure.Services;

public class SupplementInsuranceContractService : ISupplementInsuranceContractService, ISupplementaryInsuranceContractService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IDocumentService _documentService;
    /// <summary>
    /// Supplies the current center, which scopes the contract, tariff and patient group queries in
    /// this class.
    /// </summary>
    private readonly ICenterService _centerService;

    public SupplementInsuranceContractService(
        ApplicationDbContext context,
        IMapper mapper,
         IDocumentService documentService,
         ICenterService centerService)
    {
        this._context = context;
        this._mapper = mapper;
        _documentService = documentService;
        _centerService = centerService;
    }

    public async Task<SupplementaryInsuranceContract> AddInsuranceContractAsync
        (AddSupplementaryInsuranceContractDto request)
    {
        // Validation runs before mapping, so a rejected request never adds an entity to the
        // context or saves anything.
        Ensure.ArgumentNotNull(request, nameof(request));

        await ValidateAsync(request);
        var data = _mapper.Map<SupplementaryInsuranceContract>(request);

        // The center comes from the service, not from the request, so a new contract is attached
        // to whatever center GetCenterId returns at call time.
        var baseCenterDto = _centerService.GetCenterId();
        data.SetCenter(baseCenterDto);

        _context.SupplementaryInsuranceContracts.Add(data);

        await _context.SaveChangesAsync();
        return data;
    }

    public async Task UpdateInsuranceContractAsync(UpdateSupplementaryInsuranceContractDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The update DTO goes through the same checks as an add, so an update can't point a
        // contract at a missing tariff, insurance, service detail or patient group.
        await ValidateAsync(request);

        var baseCenterDto = _centerService.GetCenterId();

        // This query is tracked and includes Services, so the collection is loaded when the
        // request is mapped onto the entity. SaveChangesAsync then persists whatever the mapping
        // changed. A contract that belongs to another center is not found and is reported as
        // missing.
        var insurance = await _context.SupplementaryInsuranceContracts
            .FilterCenter(baseCenterDto)
            .Include(x => x.Services)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (insurance is null)
        {
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");
        }

        _mapper.Map(request, insurance);
        await _context.SaveChangesAsync();
    }

    public async Task ToggleActiveAsync(int id)
    {
        var baseCenterDto = _centerService.GetCenterId();
        SupplementaryInsuranceContract? supplementaryInsuranceContract = await _context.SupplementaryInsuranceContracts
            .FilterCenter(baseCenterDto)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (supplementaryInsuranceContract is null)
        {
            throw new BadRequestException("دیتا موجود نیست");
        }
        // This is a plain flip with no date or delete check, so two calls in a row restore the
        // original state.
        supplementaryInsuranceContract.IsActive = !supplementaryInsuranceContract.IsActive;
        await _context.SaveChangesAsync();
    }

    public async Task<GetSupplementaryInsuranceContractsByIdResponse> GetInsuranceContractByIdAsync(int id)
    {
        var baseCenterDto = _centerService.GetCenterId();
        // This query is read-only, so it skips tracking and loads each contract service together
        // with its ServiceDetail in the same query.
        var supplementaryInsuranceContract = await _context
              .SupplementaryInsuranceContracts
              .FilterCenter(baseCenterDto)
              .AsNoTracking()
              .Include(x => x.Services).ThenInclude(x => x.ServiceDetail)
              .FirstOrDefaultAsync(x => x.Id == id);

        if (supplementaryInsuranceContract is null)
        {
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");
        }
        var response = _mapper.Map<GetSupplementaryInsuranceContractsByIdResponse>(supplementaryInsuranceContract);

        //set the insurance discount for FE
        response.Services.ToList().ForEach(x => x.DiscountPercentForSupplementInsurance = response.DiscountPercentForSupplementInsurance);

        return response;
    }

    public async Task<IEnumerable<GetSupplementaryInsuranceContractsResponse>> GetInsuranceContractsAsync(
        BaseCenterDto baseCenterDto, bool isReception = false, bool getFreeContracts = false)
    {
        Ensure.ArgumentNotNull(baseCenterDto, nameof(baseCenterDto));

        // The time is read once, and the reception filter and the placeholder item's dates use
        // this value. The IsActive and HasTimeValidation filters read DateTime.Now again inside
        // their expressions.
        var today = DateTime.Now;
        // The center is matched here on OfficeId and ClinicId from the argument rather than
        // through FilterCenter and GetCenterId.
        var query = _context.SupplementaryInsuranceContracts.AsNoTracking()
            .Include(x => x.SupplementaryInsurance).Include(x => x.MainCenterTariff)
            .Where(x => x.OfficeId == baseCenterDto.OfficeId &&
            x.ClinicId == baseCenterDto.ClinicId);

        if (isReception)
        {
            // Reception mode keeps only contracts whose date range contains now, with both ends
            // inclusive. For example, a contract ending today at this exact moment is still
            // listed.
            query = query.Where(x => x.StartDate <= today && x.EndDate >= today);
        }

        if (baseCenterDto.IsActive.HasValue)
        {
            if (baseCenterDto.IsActive.Value)
            {
                // The true and false branches are exact complements. Active means IsActive, not
                // yet ended and not deleted; any contract failing one of these conditions lands in
                // the false branch.
                query = query.Where(x => x.IsActive == true && x.EndDate >= System.DateTime.Now
                && x.IsDelete == false);
            }
            else
            {
                query = query.Where(x => x.IsActive == false || x.EndDate < System.DateTime.Now
                || x.IsDelete == true);
            }
        }

        if (baseCenterDto.HasTimeValidation.HasValue)
        {
            // The comparisons are strict on both sides, so a contract whose EndDate equals the
            // current time matches neither true nor false.
            query = baseCenterDto.HasTimeValidation.Value
                ? query.Where(x => x.EndDate > System.DateTime.Now)
                : query.Where(x => x.EndDate < System.DateTime.Now);
        }

        var result = await query.ToListAsync();

        var insuranceContracts = _mapper.Map<IEnumerable<GetSupplementaryInsuranceContractsResponse>>(result);

        // The placeholder is appended after the query and mapping, so none of the filters above
        // ever remove it, and it always comes last. Its Id and SupplementaryInsuranceId of -1 keep
        // it apart from stored rows.
        if (getFreeContracts)
        {
            var freeItem = new GetSupplementaryInsuranceContractsResponse
            {
                Id = -1,
                Title = "فاقد قرارداد",
                SupplementaryInsuranceId = -1,
                StartDate = today,
                EndDate = today,
                MainCenterTariffId = 0,
                Comment = string.Empty,
                CalculationType = SupplementaryInsuranceContractType.Percentage,
                UnlimitedPayment = false,
                SupplementaryInsuranceName = string.Empty,
                MainCenterTariffName = string.Empty,
                DiscountPercentForInsurance = 0,
                IsActive = true
            };

            insuranceContracts = insuranceContracts.Append(freeItem);
        }

        return insuranceContracts;
    }

    /// <summary>
    /// Neither this check nor IsUnlimitedPayment filters by center. An unknown id returns false.
    /// </summary>
    public async Task<bool> IsExist(int supplemetInuranceContractId) =>
        await _context.SupplementaryInsuranceContracts.AnyAsync(x => x.Id == supplemetInuranceContractId);

    /// <summary>
    /// A false result covers two cases: the contract does not exist, or its UnlimitedPayment is
    /// off.
    /// </summary>
    public async Task<bool> IsUnlimitedPayment(int supplementInsuranceContractId) =>
        await _context.SupplementaryInsuranceContracts.AnyAsync(x => x.Id == supplementInsuranceContractId && x.UnlimitedPayment);

    public async Task DeleteInsuranceContractAsync(int id)
    {
        var baseCenterDto = _centerService.GetCenterId();
        // The contract is loaded with its Services so both can be removed together. The service
        // rows are marked for removal before the contract, and a single SaveChangesAsync commits
        // both.
        var insurance = await _context.SupplementaryInsuranceContracts
        .FilterCenter(baseCenterDto)
        .AsNoTracking()
        .Include(x => x.Services)
        .FirstOrDefaultAsync(x => x.Id == id);


        if (insurance is null)
        {
            throw new BadRequestException("اطلاعات قرارداد یافت نشد");
        }
        _context.SupplementaryInsuranceContractsServices.RemoveRange(insurance.Services);

        _context.SupplementaryInsuranceContracts.Remove(insurance);

        await _context.SaveChangesAsync();
    }

    public IEnumerable<SelectListItemDto> GetCalculationTypes()
    {
        // Lists every value of the enum as an id and display name pair. The id is the enum's
        // numeric value and the title comes from GetDisplayName.
        return Enum.GetValues(typeof(SupplementaryInsuranceContractType))
           .Cast<int>().Select(p => new SelectListItemDto()
           {
               Id = p,
               Title = ((SupplementaryInsuranceContractType)p).GetDisplayName()
           }).ToList();
    }


    public async Task<IEnumerable<GetSupplementInsuranceReportWithDetailsResponse>>
        GetDeliveredServicesAsync(GetSupplementInsuranceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        var baseCenterDto = _centerService.GetCenterId();
        // A contract outside the current center gives an empty result instead of an exception, so
        // the caller can't tell it apart from a contract with no services in range.
        var contractExists = await _context.SupplementaryInsuranceContracts
            .FilterCenter(baseCenterDto)
            .AnyAsync(x => x.Id == getParams.SupplementInsuranceContractId);
        if (!contractExists)
        {
            return Array.Empty<GetSupplementInsuranceReportWithDetailsResponse>();
        }

        var doneServices = await _context.DoneServices.AsNoTracking()
            .Include(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception.Patient.User)
            .Include(x => x.Reception.Doctor.User)
            .Where(x => x.CreateDate.Date >= getParams.From.Date &&
            x.CreateDate.Date <= getParams.UpTo.Date &&
            x.Reception.SupplemetInuranceContractId == getParams.SupplementInsuranceContractId)
            .ToListAsync();

        if (doneServices.Count == 0)
        {
            return Array.Empty<GetSupplementInsuranceReportWithDetailsResponse>();
        }

        // One row is built per done service, with no grouping. Names are joined as first name,
        // space, last name.
        return doneServices.Select(service => new GetSupplementInsuranceReportWithDetailsResponse
        {
            PatientFullName = $"{service.Reception.Patient.User.FirstName} {service.Reception.Patient.User.LastName}",
            DoctorFullName = $"{service.Reception.Doctor.User.FirstName} {service.Reception.Doctor.User.LastName}",
            PatientNationalNumber = service.Reception.Patient.User.NationalCode,
            CreateDate = service.CreateDate,
            ServiceCost = service.ServiceCost,
            SupplementInsuranceShare = service.SupplementInsuranceShareAmount,
            ServiceName = service.CenterServiceDetail.ServiceDetail.Title
        }).ToList();
    }

    public async Task<IEnumerable<GetSupplementDeliveredServiceSummaryResponse>>
       GetDeliveredServicesSummaryAsync(GetSupplementInsuranceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        var baseCenterDto = _centerService.GetCenterId();
        var contractExists = await _context.SupplementaryInsuranceContracts
            .FilterCenter(baseCenterDto)
            .AnyAsync(x => x.Id == getParams.SupplementInsuranceContractId);
        if (!contractExists)
        {
            return Array.Empty<GetSupplementDeliveredServiceSummaryResponse>();
        }

        // The filter is the same as in GetDeliveredServicesAsync, so the summary and the detailed
        // report cover the same rows.
        var doneServices = await _context.DoneServices.AsNoTracking()
            .Include(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception.Patient.User)
            .Include(x => x.Reception.Doctor.User)
            .Where(x => x.CreateDate.Date >= getParams.From.Date &&
            x.CreateDate.Date <= getParams.UpTo.Date &&
            x.Reception.SupplemetInuranceContractId == getParams.SupplementInsuranceContractId)
            .ToListAsync();

        if (doneServices.Count == 0)
        {
            return Array.Empty<GetSupplementDeliveredServiceSummaryResponse>();
        }

        // Rows are grouped by center service detail together with its title. Count adds up each
        // row's Count rather than counting rows, so two rows with Count 1 and 3 give 4.
        return doneServices
            .GroupBy(x => new
            {
                x.CenterServiceDetailId,
                x.CenterServiceDetail.ServiceDetail.Title
            })
            .Select(item => new GetSupplementDeliveredServiceSummaryResponse()
            {
                ServiceName = item.Key.Title,
                TotalServiceCost = item.Sum(x => x.ServiceCost),
                TotalInsuranceShareAmount = item.Sum(x => x.SupplementInsuranceShareAmount),
                Count = item.Sum(x => x.Count),

            })
            .ToList();
    }

    public async Task<MemoryStream> GetDeliveredServicesExportToExcelAsync(GetSupplementInsuranceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        // This reuses the detailed report, so the center check and date filter are the same. A
        // missing contract or an empty range yields an empty Items list rather than an exception.
        var deliveredServices = (await GetDeliveredServicesAsync(getParams))
            .Select(x => new GetSupplementInsuranceContractServicesReportExportToExcel()
            {
                PatientFullName = x.PatientFullName,
                DoctorFullName = x.DoctorFullName,
                PatientNationalNumber = x.PatientNationalNumber,
                CreateDate = x.CreateDate,
                ServiceCost = x.ServiceCost,
                SupplementInsuranceShare = x.SupplementInsuranceShare,
                ServiceName = x.ServiceName
            }).ToList();

        return _documentService.ExportReportToExcel(new ExportToExcelModel<GetSupplementInsuranceContractServicesReportExportToExcel>()
        {
            Items = deliveredServices,
            Title = "لیست خدمات انجام شده",
            SheetName = "Sheet1"
        });
    }

    public async Task<MemoryStream> GetDeliveredServicesSummaryExportToExcelAsync(GetSupplementInsuranceReportParams getParams)
    {
        Ensure.ArgumentNotNull(getParams, nameof(getParams));

        // The summary fields are copied across one for one, with TotalInsuranceShareAmount renamed
        // to TotalSupplementInsuranceShareAmount for the export type.
        var deliveredServices = (await GetDeliveredServicesSummaryAsync(getParams))
            .Select(x => new GetSupplementInsuranceContractDeliveredServiceSummaryResponseExportToExcel()
            {
                ServiceName = x.ServiceName,
                Count = x.Count,
                TotalServiceCost = x.TotalServiceCost,
                TotalSupplementInsuranceShareAmount = x.TotalInsuranceShareAmount
            }).ToList();

        return _documentService.ExportReportToExcel(new ExportToExcelModel<GetSupplementInsuranceContractDeliveredServiceSummaryResponseExportToExcel>()
        {
            Items = deliveredServices,
            Title = "لیست خدمات انجام شده",
            SheetName = "Sheet1"
        });
    }
    /// <summary>
    /// Update requests also arrive here, and only the fields of the add DTO are checked. Each check
    /// throws BadRequestException at the first failure, so later checks are skipped.
    /// </summary>
    private async Task ValidateAsync(AddSupplementaryInsuranceContractDto request)
    {
        var centerInfo = _centerService.GetCenterId();
        var tariffExists = await _context.CenterTariffs.FilterCenter(centerInfo)
            .AnyAsync(x => x.Id == request.MainCenterTariffId);
        if (!tariffExists)
        {
            throw new BadRequestException("کد تعرفه  صحیح نمی باشد");
        }

        // AllAsync with != is true when no row has the requested id, which includes an empty
        // table. In that case the insurance code is rejected.
        var insuranceExists = await _context.SupplementaryInsurances
            .AllAsync(x => x.Id != request.SupplementaryInsuranceId);
        if (insuranceExists)
        {
            throw new BadRequestException("کد بیمه تکمیلی صحیح نمی باشد");
        }

        // Each service detail is checked in its own query, so a request with N services costs N
        // round trips. The exception names the first missing id.
        foreach (var service in request.Services)
        {
            var notExists = await _context.ServiceDetails
                .AllAsync(x => x.Id != service.ServiceDetailId);
            if (notExists)
            {
                throw new BadRequestException($"کد خدمت {service.ServiceDetailId} یافت نشد");
            }
        }
        // The patient group is optional. It is only checked against the current center when one is
        // supplied.
        if (request.PatientGroupId.HasValue)
        {
            var exists = await _context.PatientGroups
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.Id == request.PatientGroupId.Value);
            if (!exists)
            {
                throw new BadRequestException("کد گروه بیماران صحیح نمی باشد");
            }
        }
    }

    public List<SelectListItemDto> GetCalculationOrderType()
    {
        // Lists the order-type enum the same way as GetCalculationTypes, but returns a List
        // instead of an IEnumerable.
        return Enum.GetValues(typeof(SupplementInsuranceCalculationOrderType))
          .Cast<int>().Select(p => new SelectListItemDto()
          {
              Id = p,
              Title = ((SupplementInsuranceCalculationOrderType)p).GetDisplayName()
          }).ToList();
    }
}
