/*
 * Lets users who belong to a shared folder list, claim and deliver the done services of that
 * folder's receptions in the current clinic and office. It also lists the center service details
 * that the folder's assistants offer for a reception. Each public method resolves the center
 * through ICenterService and the user through IUserService. GetServicesAsync and GrabAsync first
 * require folder membership through CheckFolderAccess. A service must be grabbed before it can be
 * delivered, because DeliverAsync only finds services grabbed by the same user and not yet
 * delivered.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.SharedFolderService;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.SharedFolderService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class SharedFolderServiceService : ISharedFolderServiceService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IUserService _userService;
    private readonly IMapper _mapper;
    private readonly ICenterSettingService _centerSettingService;
    private readonly ICenterServiceDetailService _centerServiceDetailService;
    private readonly IMaterialService _materialService;
    private readonly IReceptionService _receptionService;


    public SharedFolderServiceService(ApplicationDbContext context,
        ICenterService centerService,
        IUserService userService,
        IMapper mapper,
        ICenterSettingService centerSettingService,
        ICenterServiceDetailService centerServiceDetailService,
        IMaterialService materialService,
        IReceptionService receptionService,
        IWalletService walletService
    )
    {
        _context = context;
        _centerService = centerService;
        _userService = userService;
        _mapper = mapper;
        _centerSettingService = centerSettingService;
        _centerServiceDetailService = centerServiceDetailService;
        _materialService = materialService;
        _receptionService = receptionService;
    }

    /// <summary>
    /// Returns the done services of the requested folder's receptions in the current center.
    /// Optional filters narrow the list before one split, untracked query loads each service with
    /// its detail, reception, patient, user and wallets.
    /// </summary>
    public async Task<IEnumerable<GetSharedFolderServiceDto>> GetServicesAsync(
        GetSharedFolderServiceParams request)
    {
        var centerInfo = _centerService.GetCenterId();

        // Runs before any data is read, so a non-member gets a BadRequestException and no results.
        await CheckFolderAccess(request.FolderId);


        var query = _context.DoneServices
            .Include(x => x.CenterServiceDetail)
            .ThenInclude(x => x!.ServiceDetail)
            .Include(x => x.Reception)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.User)
            .ThenInclude(x => x.Wallets)
            .AsSplitQuery()
            .AsNoTracking()
            .Where(x => x.Reception.SharedFolderId == request.FolderId &&
                        x.Reception.ClinicId == centerInfo.ClinicId && 
                        x.Reception.OfficeId == centerInfo.OfficeId);

        // Both bounds compare the day part only and are inclusive. For example, a From of 10:30 on
        // a given day still returns services created earlier that day.
        if (request.From != null)
            query = query.Where(x => x.CreateDate.Date >= request.From.Value.Date);

        if (request.UpTo != null)
            query = query.Where(x => x.CreateDate.Date <= request.UpTo.Value.Date);

        // True keeps delivered services, false keeps undelivered ones, and null applies no filter.
        if (request.IsDone is not null)
        {
            query = request.IsDone.Value
                ? query.Where(x => x.DeliveredBy != null)
                : query.Where(x => x.DeliveredBy == null);
        }

        // True keeps only services grabbed by the current user, not those grabbed by anyone. False
        // keeps unclaimed services.
        if (request.IsGrabbed is not null)
        {
            query = request.IsGrabbed.Value
                ? query.Where(x => x.GrabbedBy == _userService.CurrentUserId())
                : query.Where(x => x.GrabbedBy == null);
        }

        var services = await query.ToListAsync();

        var items = _mapper.Map<IEnumerable<GetSharedFolderServiceDto>>(services);

        return items;
    }

    /// <summary>
    /// Claims a done service for the current user. The caller must be in the service's folder and
    /// must have that service in their own doctor or assistant service list.
    /// </summary>
    public async Task GrabAsync(int serviceId)
    {
        var centerInfo = _centerService.GetCenterId();


        // Matches only services whose reception is in some shared folder in the current clinic and
        // office. Any other id ends in the BadRequestException below.
        var doneService = await _context.DoneServices
            .Include(x => x.CenterServiceDetail)
            .Include(x => x.Reception)
            .Include(x => x.Reception.Patient)
            .FirstOrDefaultAsync(x => x.Id == serviceId
                                      && x.Reception.SharedFolderId != null
                                      && x.Reception.ClinicId == centerInfo.ClinicId && 
                                      x.Reception.OfficeId == centerInfo.OfficeId);

        if (doneService == null)
            throw new BadRequestException("اطلاعات خدمت مورد نظر یافت نشد");

        // The query above already required a non-null SharedFolderId, so Value is present here.
        await CheckFolderAccess(doneService.Reception.SharedFolderId!.Value);


        var userId = _userService.CurrentUserId();
        var userTypes =
            await _context.UserType.Where(x => x.UserId == userId).Select(x => x.UserTypeId).ToListAsync();

        // The doctor type is checked first. A user who is both doctor and assistant is checked
        // only against the doctor's services.
        if (userTypes.Exists(x => x == AppUserType.Doctor) is true)
        {
            var hasService = await _context.DoctorCenterServices
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.Doctor.UserId == userId && x.ServiceDetailId == doneService.CenterServiceDetail.ServiceDetailId);
            
            if(hasService is false) 
                throw new BadRequestException(" خدمت مورد نظر در لیست خدمات پزشک یافت نشد ");
        }
        else if (userTypes.Exists(x => x == AppUserType.Assistant) is true)
        {
            // Here the assistant row is matched on AssistantId against the user id directly,
            // whereas the doctor path goes through Doctor.UserId.
            var hasService = await _context.AssistantCenterServices
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.AssistantId == userId &&
                               x.ServiceDetailId == doneService.CenterServiceDetail.ServiceDetailId);
            
            if(hasService is false) 
                throw new BadRequestException(" خدمت مورد نظر در لیست خدمات دستیار یافت نشد ");
        }
        else
        {
            // Users who are neither doctor nor assistant can never grab a service.
            throw new BadRequestException("شما مجاز به ارائه این خدمت نمی باشید");
        }

        // A service that another user has already claimed cannot be claimed again here.
        if (doneService.GrabbedBy != null && doneService.GrabbedBy != userId)
            throw new BadRequestException("این خدمت قبلا توسط کاربر دیگری برداشته شده است");

        // If the same user grabs again, the check above passes and only GrabbedAt is refreshed,
        // using local time.
        doneService.GrabbedBy = userId;
        doneService.GrabbedAt = DateTime.Now;

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Marks a service as delivered by the user who grabbed it and makes that user the reception's
    /// assistant. It then asks the reception service to deliver the reception.
    /// </summary>
    public async Task DeliverAsync(int serviceId)
    {
        var centerInfo = _centerService.GetCenterId();
        var userId = _userService.CurrentUserId();

        // Matches only a service that the caller grabbed and that is not yet delivered. A second
        // delivery, or delivering a service grabbed by someone else, throws.
        var doneService = await _context.DoneServices.Include(x=> x.Reception).FirstOrDefaultAsync(x =>
            x.Id == serviceId && x.GrabbedBy == userId && x.DeliveredBy == null &&
            x.Reception.ClinicId == centerInfo.ClinicId && 
            x.Reception.OfficeId == centerInfo.OfficeId);
        if (doneService == null)
            throw new BadRequestException("اطلاعات خدمت مورد نظر جهت ارائه یافت نشد");

        doneService.DeliveredBy = userId;
        doneService.DeliveredAt = DateTime.Now;
        doneService.Reception.AssistantId = userId;

        // The service is saved before the reception call, so it stays delivered even if that call
        // fails. Any exception from the call is caught and ignored.
        await _context.SaveChangesAsync();

        try
        {
            await _receptionService.DeliverReceptionServicesAsync(new UpdateIsVisitedStatusDto() { ReceptionIds = [doneService.ReceptionId] });
        }
        catch
        {
        }
    }

    /// <summary>
    /// Validates the ids, then lists the non-deleted center service details of the current center
    /// whose ServiceDetailId is offered by any assistant of the folder. Costs and material prices
    /// are filled in afterwards.
    /// </summary>
    public async Task<IEnumerable<GetAssistantCenterServiceForReceptionResponse>>
        GetSharedFolderServiceForReceptionAsync(
            GetSharedFolderServiceForReceptionParams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));
        
        // When the center uses tariffs, a contract id is required.
        var isUseTariff = await _centerSettingService.IsCenterUseTariffAsync();

        if (isUseTariff == true)
        {
            if (parameters.InsuranceContractId == null)
            {
                throw new BadRequestException(
                    "ارسال کد قرارداد در زمان استفاده مرکز از تعرفه جهت دریافت لیست خدمات پزشک الزامی می باشد");
            }
        }
        if (parameters.InsuranceContractId != null)
        {
            // AllAsync with != is true only when no contract has this id, so an unknown id throws.
            var isExistInsuranceContract = await _context.InsuranceContracts
                .AllAsync(x => x.Id != parameters.InsuranceContractId);

            if (isExistInsuranceContract)
                throw new BadRequestException("کد قرارداد صحیح نمی باشد");
        }

        // Same pattern as the contract check: the call throws when no shared folder has the given
        // id.
        var isExistSharedFolder = await _context.SharedFolders
            .AllAsync(x => x.Id != parameters.SharedFolderId);

        if (isExistSharedFolder)
            throw new BadRequestException("کد دستیار صحیح نمی باشد");

        // The insurance id is validated only when no contract id was sent.
        if (parameters.InsuranceContractId is null)
        {
            var isExistInsurance = await _context.Insurances
                .AllAsync(x => x.Id != parameters.InsuranceId);

            if (isExistInsurance)
                throw new BadRequestException("کد بیمه صحیح نمی باشد");
        }


        var centerInfo = _centerService.GetCenterId();

        // Assistant ids that are members of the folder.
        var shareUsers = await _context.SharedFolderUsers
            .Where(x => x.SharedFolderId == parameters.SharedFolderId)
            .Select(x => x.AssistantId)
            .ToListAsync();

        // Distinct applies to the (row Id, ServiceDetailId) pair, so one service detail can appear
        // once for each assistant row offering it.
        var assitNurses = await _context.AssistantCenterServices.FilterCenter(centerInfo)
            .Where(x => shareUsers.Contains(x.AssistantId))
            .Select(x => new { x.Id, x.ServiceDetailId })
            .Distinct()
            .ToListAsync();

        var query = _context.CenterServiceDetails
            .FilterCenter(centerInfo)
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x!.ServiceDetailCustomIds)
            .Include(x => x.Office)
            .Include(x => x.Clinic)
            .Include(x => x.InsuranceFunds)
            .Include(x => x.InsuranceFunds)
            .ThenInclude(x => x!.Insurance)
            .Include(x => x.CenterServiceMaterials)
            .ThenInclude(x => x.MaterialInsuranceAmount.Material)
            .Include(x => x.Teeth)
            .Where(x =>
                assitNurses.Select(s=> s.ServiceDetailId).Contains(x.ServiceDetailId)
                && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId
                && !x.IsDelete)
            .AsSplitQuery();

        // Keeps details of the requested insurance or of InsuranceId 1, and only those without a
        // contract.
        if (parameters.InsuranceId != null)
            query = query.Where(x =>
                (x.InsuranceFunds.InsuranceId == parameters.InsuranceId ||
                 x.InsuranceFunds.InsuranceId == 1) &&
                x.InsuranceContractId == null);

        if (parameters.InsuranceContractId != null)
            query = query.Where(x => x.InsuranceContractId == parameters.InsuranceContractId);

        if (parameters.ServiceDetailId != null)
            query = query.Where(x => x.ServiceDetailId == parameters.ServiceDetailId);

        if (!string.IsNullOrWhiteSpace(parameters.Title))
            query = query.Where(x => x.ServiceDetail.Title.Contains(parameters.Title));
        // The custom id must match inside the current clinic and office, not just anywhere.
        if (parameters.CustomCenterServiceId != null)
            query = query.Where(x =>
                x.ServiceDetail.ServiceDetailCustomIds.Any(c => c.CustomId == parameters.CustomCenterServiceId &&
                    c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId));
        // A contract-type filter drops every detail that has no contract.
        if (parameters.ContractType != null)
            query = query.Where(x =>
                x.InsuranceContractId != null &&
                x.InsuranceContract!.ContractType == parameters.ContractType.Value);

        var result = await query.ToListAsync();

        // Cost is set on each entity before mapping so that the mapped response carries it. This
        // makes one awaited call per row.
        foreach (var item in result)
            item.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(item);

        var items = _mapper.Map<List<GetAssistantCenterServiceForReceptionResponse>>(result);
        foreach (var item in items)
        {
            // The response Id becomes the first matching assistant-service row Id, or 0 when there
            // is none. If two assistants offer the same detail, the earlier one in assitNurses
            // wins.
            item.Id = assitNurses.FirstOrDefault(x => x.ServiceDetailId == item.ServiceDetailId)
                ?.Id ?? 0;
            foreach (var material in item.CenterServiceMaterials)
            {
                // Each material's price is fetched with its own call, replacing whatever the
                // mapping produced.
                material.Price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto()
                { MaterialId = material.MaterialId });
            }
        }

        return items;
    }

    /// <summary>
    /// Throws BadRequestException unless a SharedFolderUsers row links this folder to the current
    /// user as AssistantId.
    /// </summary>
    private async Task CheckFolderAccess(int folderId)
    {
        var userId = _userService.CurrentUserId();

        if (!await _context.SharedFolderUsers.AnyAsync(x => x.SharedFolderId == folderId && x.AssistantId == userId))
        {
            await _context.SharedFolderUsers.ToListAsync();

            throw new BadRequestException("شما مجوز دسترسی به خدمات این کارتابل را ندارید");
        }
    }
}
