/*
 * Handles a patient's reception at a center: pricing its services, writing and editing it,
 * revoking it, taking and settling payments, and reading it back for screens, receipts and
 * reports. Most writes load the reception through GetTrackedAsync, which is filtered by the center
 * _centerService reports, change the tracked entity and commit through _unitOfWork. Pricing goes
 * through CalculateAsync, which asks centerServiceDetailService for each row's amounts and records
 * them in _serviceAmounts. ValidateReceptionAsync and AddReceptionServices later read those
 * recorded amounts, so pricing must run before validation and before the rows are written.
 * Payments are staged by AddReceptionPaymentsAsync and posted to banks or the wallet by
 * PostPaymentAsync; replacing them first reverses the reception's postings with
 * RollBackPaymentsAsync, and ProcessReceptionBalanceAsync then works the balance out again from
 * PayAble and Paid.
 */
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.DoctorService;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Application.DTOs.Responses.DoctorService;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The reception's contract members that no other piece holds, the steps CreateReceptionAsync
/// runs, and the dependencies the other pieces name with an underscore.
/// </summary>
public partial class ReceptionService
{
    /// <summary>
    /// Each field keeps one primary-constructor parameter under an underscore name. The other
    /// dependencies used below (context, walletService, bankTransactionService,
    /// waitingVisitRepository and the rest) are used directly as the captured parameters, so both
    /// forms reach the same instances.
    /// </summary>
    private readonly ICenterService _centerService = centerService;
    private readonly ICenterSettingService _centerSettingService = centerSettingService;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly IMapper _mapper = mapper;
    private readonly IHttpContextAccessor _httpContextAccessor = httpContextAccessor;
    private readonly IReceptionRepository _receptionRepository = receptionRepository;
    private readonly ICustomIdService _customIdService = customIdService;
    private readonly IAlbenorLogService _logService = logService;
    private readonly IAssistantDepartmentService _assistantDepartmentService = assistantDepartmentService;
    private readonly IDoctorDepartmentService _doctorDepartmentService = doctorDepartmentService;
    private readonly IReceptionAccountDocumentService _accountDocumentService = accountDocumentService;
    private readonly IPatientRepository _patientRepository = patientRepository;
    private readonly ISmsService _smsSender = smsService;
    private readonly IOptions<AppConfiguration> _siteSettings = siteSettings;

    /// <summary>Per-service amounts worked out by the pricing step, read again when the rows are written.</summary>
    private readonly Dictionary<ReceptionServiceDto, CalculateDoctorServiceAmountResponse> _serviceAmounts = new();

    #region Contract members

    /// <summary>
    /// Takes a user id, not a patient id, and only asks the repository; nothing is loaded or
    /// changed. It returns quietly when no unpaid balance is reported and throws a
    /// BadRequestException otherwise.
    /// </summary>
    public async Task EnsureNoUnpaidBalanceAsync(int userId)
    {
        if (await _receptionRepository.ExistsUnpaidBalanceForUserAsync(userId))
            throw new BadRequestException("بیمار دارای بدهی پرداخت نشده است");
    }

    /// <summary>
    /// Prices a request without writing anything, for the screen that shows the amounts before a
    /// reception is submitted. The answer date is added afterwards because CalculateAsync does not
    /// work it out.
    /// </summary>
    public async Task<CalculateReceptionResponse> CalculateReceptionAmountAsync(CalculateReceptionAmountDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The per-row list is thrown away here, but CalculateAsync still records each row's
        // amounts in _serviceAmounts as a side effect.
        var (response, _) = await CalculateAsync(request, _centerService.GetCenterId());
        // The answer date is counted from the moment of this call, so two calls a minute apart
        // give answer dates a minute apart.
        response.AnswerDate = await CalculateReceptionAnswerDateAsync(request.DoneServices, request.ReceptionInfo.DepartmentId);
        return response;
    }

    /// <summary>
    /// With throwIfNull false a missing reception comes back as null instead of an exception. No
    /// center is passed to the repository, unlike the GetTrackedAsync path used by most writes.
    /// </summary>
    public async Task<Reception?> GetReceptionAsync(int receptionId, bool throwIfNull = true, bool loadDoneServiceUsers = true)
    {
        var reception = await _receptionRepository.GetReceptionAsync(receptionId, loadDoneServiceUsers);
        if (reception is null && throwIfNull)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        return reception;
    }

    /// <summary>
    /// Marks the reception revoked (soft delete), keeps who revoked it and why, rolls back what it
    /// put into banks and the patient's wallet, deletes its own (not consolidated) vouchers, and
    /// takes its patients out of the waiting list. A visited reception cannot be revoked.
    /// </summary>
    public async Task RevokeReceptionAsync(RevokeReceptionDto revokeReceptionDto)
    {
        Ensure.ArgumentNotNull(revokeReceptionDto, nameof(revokeReceptionDto));
        var centerInfo = _centerService.GetCenterId();
        // GetTrackedAsync skips revoked receptions, so revoking the same reception a second time
        // fails with the not-found message rather than revoking it again.
        var reception = await GetTrackedAsync(revokeReceptionDto.ReceptionId, centerInfo);

        if (reception.IsVisited)
            throw new BadRequestException("پذیرش ویزیت شده قابل ابطال نیست");

        // Revoking is a soft delete: the row stays, and the queries below that filter on IsDelete
        // stop returning it.
        reception.IsDelete = true;
        reception.RevokerId = _httpContextAccessor.CurrentUserId();
        reception.RevokeDescription = revokeReceptionDto.Description;
        // Bank and wallet postings of the reception are reversed before its vouchers are revoked,
        // and all of it is committed by the single save at the end.
        await bankTransactionService.RollBackReceptionTransactionAsync(reception.Id);
        await walletService.RollBackReceptionTransactionAsync(reception.Id);
        // GetTrackedAsync loads only ReceptionPayments, so the vouchers are loaded explicitly
        // here; without this the reception would reach the voucher service with its
        // AccountDocuments collection not loaded.
        await context.Entry(reception).Collection(x => x.AccountDocuments).LoadAsync();
        await _accountDocumentService.RevokeNoneConsolidatedReceptionAsync(reception, null);

        // Only waiting rows not yet visited are removed; a patient already called in keeps the
        // queue history.
        foreach (var waiting in await waitingVisitRepository.GetAllNotVisitedByReceptionAsync([reception.Id]))
            waitingVisitRepository.Remove(waiting);

        await _logService.AddLogsAsync(new()
        {
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
            ReceptionId = reception.Id,
            PatientId = reception.PatientId,
            DoctorId = reception.DoctorId,
            LogType = PrilalorLogType.RevokeReception,
            Description = revokeReceptionDto.Description,
            CreatorId = _httpContextAccessor.CurrentUserId()
        });

        await _unitOfWork.SaveChangesAsync();
    }

    public async Task<GetReceptionInfoResponse> GetReceptionInfoAsync(int receptionId)
    {
        var centerInfo = _centerService.GetCenterId();
        // One projected, untracked query; names are joined from first and last name as "First
        // Last". Payments are not filtered, so debt-settlement payments are listed together with
        // the ordinary ones.
        var info = await context.Receptions.FilterCenter(centerInfo).AsNoTracking()
            .Where(x => x.Id == receptionId)
            .Select(x => new GetReceptionInfoResponse
            {
                Id = x.Id,
                CustomId = x.CustomId,
                UniqueId = x.UniqueId,
                ReceptionDate = x.ReceptionDate,
                PatientId = x.PatientId,
                PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                DoctorId = x.DoctorId,
                DoctorFullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                AssistantId = x.AssistantId,
                DepartmentId = x.DepartmentId,
                DepartmentName = x.Department.Title,
                InsuranceId = x.InsuranceId,
                InsuranceName = x.Insurance.Name,
                ServicesCost = x.ServicesCost,
                PayAble = x.PayAble,
                Paid = x.Paid,
                Balance = x.Balance,
                Comment = x.Comment,
                StatusId = x.StatusId,
                NeedApproval = x.NeedApproval,
                IsVisited = x.IsVisited,
                Payments = x.ReceptionPayments.Select(p => new ReceptionPaymentDto
                {
                    BankId = p.BankId,
                    Amount = p.Amount,
                    PaidFromPatientAccount = p.PaidFromPatientAccount,
                    TrackingCode = p.TrackingCode,
                    CardNumber = p.CardNumber,
                    PayDate = p.PayDate
                }).ToList()
            })
            .FirstOrDefaultAsync();

        // A reception of another center is filtered out by FilterCenter above and ends here as not
        // found, the same as a missing id.
        if (info is null)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        // The services come from a second query, run only after the reception is known to exist in
        // this center.
        info.Services = (await GetReceptionServicesAsync(receptionId, centerInfo)).ToList();
        return info;
    }

    public async Task<IEnumerable<ReceptionServiceForResponse>> GetReceptionServicesAsync(int receptionId, BaseCenterDto baseCenterDto)
    {
        // Deleted done services are left out. The center test uses the clinic when the caller's
        // center has a ClinicId and the office otherwise, so an office reception is never matched
        // through a clinic id.
        return await context.DoneServices.AsNoTracking()
            .Where(x => x.ReceptionId == receptionId && !x.IsDelete)
            .Where(x => baseCenterDto.ClinicId != null
                ? x.Reception.ClinicId == baseCenterDto.ClinicId
                : x.Reception.OfficeId == baseCenterDto.OfficeId)
            .Select(x => new ReceptionServiceForResponse
            {
                Id = x.Id,
                CenterServiceDetailId = x.CenterServiceDetailId,
                ServiceName = x.CenterServiceDetail.ServiceDetail.Title,
                Count = x.Count,
                ServiceCost = x.ServiceCost,
                PatientShare = x.PatientShare,
                InsuranceShareAmount = x.InsuranceShareAmount,
                Discount = x.Discount + x.CenterDiscount + x.ServiceDiscount,
                AnswerDate = x.AnswerDate
            })
            .ToListAsync();
    }

    /// <summary>
    /// Prices the request again and replaces the reception's services, rental devices, assistants
    /// and non-settlement payments in one transaction. A visited or revoked reception is refused.
    /// </summary>
    public async Task<SubmitReceptionResponse> UpdateReceptionAsync(UpdateReceptionDto updateReceptionDto)
    {
        Ensure.ArgumentNotNull(updateReceptionDto, nameof(updateReceptionDto));
        var centerInfo = _centerService.GetCenterId();
        // The repository may return a revoked reception, so IsDelete is checked here as well as
        // null.
        var reception = await _receptionRepository.GetWithDetailsAsync(updateReceptionDto.ReceptionId, centerInfo);
        if (reception is null || reception.IsDelete)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        if (reception.IsVisited)
            throw new BadRequestException("پذیرش ویزیت شده قابل ویرایش نیست");

        // Pricing has to come first: it fills the Calc* fields copied below and _serviceAmounts,
        // which ValidateReceptionAsync uses for the discount check and AddReceptionServices uses
        // to price the rows it writes.
        await CalculateReceptionPriceAsync(updateReceptionDto);
        var centerSetting = await _centerSettingService.GetCenterSettingAsync();
        // Approval is needed only when the request carries some discount, rental-device discount
        // included, and the center's setting asks for approval; with no discount the flag is false
        // whatever the setting.
        var mustBeApproval = updateReceptionDto.CalcDiscounts > 0 && centerSetting.ReceptionNeedApproval;
        await ValidateReceptionAsync(updateReceptionDto.ReceptionInfo, updateReceptionDto.DoneServices, updateReceptionDto.RentalDevices, mustBeApproval, centerSetting);

        // Everything below commits or rolls back as a unit, including the saves that
        // AddReceptionServices and the rental-device and assistant helpers make on their own.
        await _unitOfWork.BeginTransactionAsync();
        try
        {
            // The mapper writes the request's reception info over the tracked entity; a request
            // without a reception date then falls back to the day the reception was created
            // instead of leaving the date empty.
            _mapper.Map(updateReceptionDto.ReceptionInfo, reception);
            if (!updateReceptionDto.ReceptionInfo.ReceptionDate.HasValue)
                reception.ReceptionDate = reception.CreateDate;
            // The totals worked out by CalculateReceptionPriceAsync are copied onto the reception
            // so its stored discounts, rental cost, rounding and score match the rows written
            // below.
            reception.DoctorDiscount = updateReceptionDto.CalcDrAsDiscount;
            reception.CenterDiscount = updateReceptionDto.CalcCenterDiscount;
            reception.ServiceDiscount = updateReceptionDto.CalcServiceDiscount;
            reception.InsuranceContractDiscount = updateReceptionDto.CalcInsuranceContractDiscount;
            reception.SupplementInsuranceContractDiscount = updateReceptionDto.CalcSupplementInsuranceContractDiscount;
            reception.RentalDeviceCost = updateReceptionDto.CalcRentalDevicePrice;
            reception.RentalDeviceDiscount = updateReceptionDto.CalcRentalDeviceDiscount;
            reception.ServicesRoundingOffset = updateReceptionDto.CalcServicesRoundingOffset;
            reception.CouponDiscount = updateReceptionDto.CalcCouponDiscount;
            reception.Score = updateReceptionDto.CalcScore;
            reception.NeedApproval = mustBeApproval;
            reception.HaveStep = updateReceptionDto.HaveStep;

            // An answer date already on the reception is kept; one is worked out only for a
            // reception that has none.
            var answerDate = reception.AnswerDate ?? await CalculateReceptionAnswerDateAsync(updateReceptionDto.DoneServices, updateReceptionDto.ReceptionInfo.DepartmentId);
            reception.AnswerDate = answerDate;
            // The date is stamped on each request row so AddReceptionServices writes it into every
            // DoneService.
            SetDoneServicesAnswerDate(updateReceptionDto.DoneServices, answerDate);

            // Only ordinary payments are replaced; debt-settlement payments stay with the
            // reception and keep counting toward Paid.
            var oldPayments = await context.ReceptionPayments.Where(x => x.ReceptionId == reception.Id && !x.DebtSettlement).ToListAsync();
            context.ReceptionPayments.RemoveRange(oldPayments);
            // Out of the reception's list too, or saving the reception finds them again and keeps them.
            reception.ReceptionPayments?.RemoveAll(oldPayments.Contains);
            // Reverses every bank and wallet posting of the reception, then posts the kept
            // settlements again, so the new payments added next are posted once each.
            await RollBackPaymentsAsync(reception);
            // Paid is the new payments plus the kept settlements; new payments of 300,000 and
            // settlements of 200,000 give Paid 500,000.
            reception.Paid = updateReceptionDto.CalcPaid
                             + await context.ReceptionPayments.Where(x => x.ReceptionId == reception.Id && x.DebtSettlement).SumAsync(x => x.Amount);
            await AddReceptionPaymentsAsync(updateReceptionDto.Payments, reception);
            // The balance is worked out from the PayAble the mapper copied and the Paid just set,
            // and the request decides whether it is stored as fixed.
            await ProcessReceptionBalanceAsync(reception, updateReceptionDto.FixBalance);

            // Edit mode deletes the reception's current done services and their users before
            // writing the new rows from the amounts priced above.
            var (materialsWillExpireSoon, warehouses) = await AddReceptionServices(updateReceptionDto.DoneServices, reception.Id, true);

            // Rental devices are removed through the loaded collection, assistants through a fresh
            // query; a reception loaded without devices removes none.
            context.ReceptionRentalDevices.RemoveRange(reception.RentalDevices ?? []);
            await AddReceptionRentalDeviceAsync(updateReceptionDto.RentalDevices, reception.Id);
            context.ReceptionAssistantSelecteds.RemoveRange(await context.ReceptionAssistantSelecteds.Where(x => x.ReceptionId == reception.Id).ToListAsync());
            await AddReceptionAssistantSelectedAsync(updateReceptionDto.ReceptionInfo.AssistantSelected, reception.Id);

            await _logService.AddLogsAsync(new()
            {
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                ReceptionId = reception.Id,
                DoctorId = updateReceptionDto.ReceptionInfo.DoctorId,
                PatientId = reception.PatientId,
                LogType = PrilalorLogType.EditReception,
                CreatorId = updateReceptionDto.CreatorId
            });

            // The save has to come before the commit; the catch below rolls back and rethrows on
            // any failure, so no part of the edit is kept.
            await _unitOfWork.SaveChangesAsync();
            await _unitOfWork.CommitTransactionAsync();

            // A reception without a CustomId answers with 0.
            return new SubmitReceptionResponse
            {
                ReceptionId = reception.Id,
                CustomId = reception.CustomId ?? 0,
                MustBeApproved = mustBeApproval,
                MaterialsWillExpireSoon = materialsWillExpireSoon.Keys,
                WareHousesReachedOrderLimit = warehouses
            };
        }
        catch (Exception)
        {
            await _unitOfWork.RollbackTransactionAsync();
            throw;
        }
    }

    public async Task UpdateReasonForReferenceCodeAsync(UpdateReasonForReferenceCodeDto updateReasonForReferenceCodeDto)
    {
        Ensure.ArgumentNotNull(updateReasonForReferenceCodeDto, nameof(updateReasonForReferenceCodeDto));
        // GetTrackedAsync limits the change to a reception of the current center that is not
        // revoked.
        var reception = await GetTrackedAsync(updateReasonForReferenceCodeDto.ReceptionId, _centerService.GetCenterId());
        reception.ReasonForReferenceId = updateReasonForReferenceCodeDto.ReasonForReferenceId;
        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>
    /// Marks the listed receptions, and their waiting-list rows, as visited. Receptions already
    /// visited, revoked or of another center are skipped.
    /// </summary>
    public async Task DeliverReceptionServicesAsync(UpdateIsVisitedStatusDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Ids that are unknown, already visited, revoked or of another center come back from the
        // repository as nothing, so they are passed over without an error.
        var receptions = await _receptionRepository.GetUnvisitedReceptionsAsync(request.ReceptionIds.ToArray(), _centerService.GetCenterId());
        // One timestamp and one user are taken for the whole call, so every service and waiting
        // row marked here shares the same time.
        var now = DateTime.Now;
        var userId = _httpContextAccessor.CurrentUserId();

        foreach (var reception in receptions)
        {
            reception.IsVisited = true;
            // Services with a delivery time keep it; only undelivered ones are stamped.
            foreach (var doneService in reception.DoneServices.Where(x => x.DeliveredAt == null))
            {
                doneService.DeliveredAt = now;
                doneService.DeliveredBy = userId;
            }
        }

        // The waiting rows are fetched for the receptions actually marked above, not for every id
        // in the request.
        foreach (var waiting in await waitingVisitRepository.GetAllNotVisitedByReceptionAsync(receptions.Select(x => x.Id).ToList()))
        {
            waiting.VisitState = true;
            waiting.VisitTime = now;
        }

        await _unitOfWork.SaveChangesAsync();
    }

    public async Task<GetReceptionInfoResponse> GetReceptionInfoByCustomIdAsync(GetByCustomIdParams getByCustomIdParams)
    {
        Ensure.ArgumentNotNull(getByCustomIdParams, nameof(getByCustomIdParams));
        var centerInfo = _centerService.GetCenterId();
        // A custom id is looked up within the caller's clinic when there is one and within the
        // office otherwise.
        var reception = centerInfo.ClinicId.HasValue
            ? await _receptionRepository.GetByCustomIdAndClinicId(getByCustomIdParams.CustomId, centerInfo.ClinicId.Value)
            : await _receptionRepository.GetByCustomIdAndOfficeId(getByCustomIdParams.CustomId, centerInfo.OfficeId);

        if (reception is null)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        // The found id is read again in full through GetReceptionInfoAsync, which also applies the
        // center filter.
        return await GetReceptionInfoAsync(reception.Id);
    }

    /// <summary>The current user's own receptions, as a patient, newest first.</summary>
    public async Task<IEnumerable<GetPatientReceptionResponse>> GetPatientReceptionsAsync()
    {
        // The int overload takes the current user's id and returns that user's receptions; a null
        // result becomes an empty list, and revoked receptions are dropped and the rest sorted in
        // memory.
        var receptions = await _receptionRepository.GetPatientReceptions(_httpContextAccessor.CurrentUserId()) ?? [];
        return receptions.Where(x => !x.IsDelete)
            .OrderByDescending(x => x.ReceptionDate)
            .Select(x => new GetPatientReceptionResponse
            {
                Id = x.Id,
                CustomId = x.CustomId,
                UniqueId = x.UniqueId,
                ReceptionDate = x.ReceptionDate,
                DoctorFullName = x.GetDoctorName(),
                PayAble = x.PayAble,
                Paid = x.Paid
            })
            .ToList();
    }

    /// <summary>Looks the reception up by the short code sent to the patient (its UniqueId).</summary>
    public async Task<GetPatientReceptionDetailsResponse> GetPatientReceptionDetailsAsync(string shortUrl)
    {
        // The string overload takes the short code and returns a single reception.
        var reception = await _receptionRepository.GetPatientReceptions(shortUrl);
        if (reception is null || reception.IsDelete)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        return new GetPatientReceptionDetailsResponse
        {
            Id = reception.Id,
            CustomId = reception.CustomId,
            UniqueId = reception.UniqueId,
            ReceptionDate = reception.ReceptionDate,
            DoctorFullName = reception.GetDoctorName(),
            PayAble = reception.PayAble,
            Paid = reception.Paid,
            Services = (await GetReceptionServicesAsync(reception.Id, new BaseCenterDto(reception.ClinicId, reception.OfficeId))).ToList()
        };
    }

    public async Task UpdateReceptionTrackingAsync(UpdateReceptionTrackingCodeDto trackingCodeDto)
    {
        Ensure.ArgumentNotNull(trackingCodeDto, nameof(trackingCodeDto));
        // Both codes are overwritten; a null in the request clears the stored code.
        var reception = await GetTrackedAsync(trackingCodeDto.ReceptionId, _centerService.GetCenterId());
        reception.TaminTrackingCode = trackingCodeDto.TaminTrackingCode;
        reception.SalamatTrackingCode = trackingCodeDto.SalamatTrackingCode;
        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>
    /// Writes one done service per requested row, priced by the pricing step (or here when it
    /// did not run), with a user row for each doctor and the row's assistant. In edit mode the
    /// reception's current services and their users are removed first. No materials are consumed
    /// by these rows, so both warehouse lists come back empty.
    /// </summary>
    public async Task<(Dictionary<int, List<int>> InsertDoneServices, List<int> EditDoneServices)> AddReceptionServices(List<ReceptionServiceDto> doneServices,
        int receptionId, bool editMode = false)
    {
        var centerInfo = _centerService.GetCenterId();
        // The reception is loaded tracked and without a center filter; only its PatientId is read
        // below, for pricing rows that were not priced before.
        var reception = await context.Receptions.FirstOrDefaultAsync(x => x.Id == receptionId)
                        ?? throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        if (editMode)
        {
            // Every done service of the reception is loaded with its users, and the users are
            // removed together with the services so no user row is left pointing at a removed
            // service.
            var old = await context.DoneServices.Include(x => x.DoneServiceUsers).Where(x => x.ReceptionId == receptionId).ToListAsync();
            context.DoneServiceUsers.RemoveRange(old.SelectMany(x => x.DoneServiceUsers));
            context.DoneServices.RemoveRange(old);
        }

        foreach (var item in doneServices ?? [])
        {
            // Rows priced by CalculateAsync in this instance are found here; any other row, such
            // as the auto-added ones, is priced now with the reception's patient.
            if (!_serviceAmounts.TryGetValue(item, out var amount))
                amount = await CalculateServiceAsync(item, reception.PatientId, centerInfo);

            var doneService = new DoneService
            {
                ReceptionId = receptionId,
                CenterServiceDetailId = item.CenterServiceDetailId,
                Count = item.Count,
                ServiceCost = amount.MainPrice,
                UnitCost = amount.UnitServiceCost,
                Discount = item.Discount,
                CenterDiscount = item.CenterDiscount,
                ServiceDiscount = item.ServiceDiscount,
                InsuranceShareAmount = amount.InsuranceShareAmount,
                SupplementInsuranceShareAmount = amount.SupplemetntInsuranceShareAmount,
                InsuranceContractDiscount = amount.InsuranceContractDiscount,
                SupplementInsuranceContractDiscount = amount.SupplementInsuranceContractDiscount,
                DiffAmount = amount.DiffAmount,
                PatientShare = amount.PatientShareAmount - item.Discount - item.CenterDiscount - item.ServiceDiscount,
                RoundingOffset = amount.RoundingOffset,
                CouponDiscount = amount.CouponDiscount,
                CouponDiscountPercent = amount.CouponDiscountPercent,
                DiscountAmountForInsurance = amount.DiscountAmountForInsurance,
                DiscountAmountForSupplementInsurance = amount.DiscountAmountForSupplementInsurance,
                UseCustomServiceCost = item.CustomServiceCost.HasValue,
                Comment = item.Comment,
                ToothLocation = item.ToothLocation,
                ToothNumber = item.ToothNumber,
                AnswerDate = item.AnswerDate,
                DoneServiceUsers = (item.DoctorIds ?? []).Select(d => new DoneServiceUsers { DoctorId = d })
                    .Concat(item.AssistantId.HasValue ? [new DoneServiceUsers { AssistantId = item.AssistantId }] : [])
                    .ToList()
            };
            context.DoneServices.Add(doneService);
        }

        // The rows are saved here, inside the caller's transaction when there is one, and the two
        // warehouse results always come back empty.
        await _unitOfWork.SaveChangesAsync();
        return (new Dictionary<int, List<int>>(), new List<int>());
    }

    /// <summary>
    /// Adds the payments as debt-settlement payments under one settlement group and raises the
    /// paid amount. More than the remaining debt is refused.
    /// </summary>
    public async Task DebtSettlementAsync(DebtSettlementDto debtSettlementDto)
    {
        Ensure.ArgumentNotNull(debtSettlementDto, nameof(debtSettlementDto));
        var reception = await GetTrackedAsync(debtSettlementDto.ReceptionId, _centerService.GetCenterId());
        // Missing payments sum to 0 and are refused below, the same as a zero or negative total.
        var amount = debtSettlementDto.Payments?.Sum(x => x.Amount) ?? 0;

        if (amount <= 0)
            throw new BadRequestException("مبلغ پرداختی معتبر نیست");
        // The check is made against the total of the call, not each row; a debt of 500,000 allows
        // rows of 200,000 and 300,000 but refuses a third of 1.
        if (amount > reception.CalculatePatientDebt())
            throw new BadRequestException("مبلغ پرداختی نمی تواند بیشتر از بدهی پذیرش باشد");

        // One group id is made for the whole call and stored on the reception, which keeps only
        // the group of its latest settlement.
        var group = Guid.NewGuid();
        // Each row is marked as a settlement, so PostPaymentAsync deposits it through the
        // settlement route, or takes it from the wallet when it was paid from the patient's
        // account.
        foreach (var row in debtSettlementDto.Payments.Select(x => ToPayment(x, reception.Id, true)))
        {
            context.ReceptionPayments.Add(row);
            await PostPaymentAsync(row, reception);
        }

        // PayAble 1,000,000 and Paid 600,000 with a settlement of 300,000 give Paid 900,000 and
        // Balance 100,000; IsBalanceFixed is not touched.
        reception.Paid += amount;
        reception.Balance = reception.PayAble - reception.Paid;
        reception.DebtSettlementGroup = group;
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task UpdateReagentAsync(UpdateReceptionReagentDto updateReceptionReagent)
    {
        Ensure.ArgumentNotNull(updateReceptionReagent, nameof(updateReceptionReagent));
        var reception = await GetTrackedAsync(updateReceptionReagent.ReceptionId, _centerService.GetCenterId());
        // A null reagent id clears the stored one.
        reception.ReagentId = updateReceptionReagent.ReagentId;
        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>
    /// Receptions of the current center whose services cost differs from the sum of its shares
    /// and discounts (the entity's IsServiceAmountsFix turned into a query), newest first.
    /// </summary>
    public async Task<PagedList<PatienDebtorstListResponse>> GetFinancialMismatchReceptionsAsync(SearchDebtorPatientDto searchPatient)
    {
        Ensure.ArgumentNotNull(searchPatient, nameof(searchPatient));
        // The query is sorted newest first before paging, so pages stay in a stable order.
        return await FinancialMismatchQuery().ToPagedListAsync(searchPatient.PageNumber, searchPatient.PageSize);
    }

    public async Task<MemoryStream> GetFinancialMismatchReceptionsToExcelAsync(SearchDebtorPatientDto searchPatient)
    {
        Ensure.ArgumentNotNull(searchPatient, nameof(searchPatient));
        // The same query with no paging: the whole matching list is loaded for the sheet.
        return documentService.ExportReportToExcel(new ExportToExcelModel<PatienDebtorstListResponse>
        {
            Items = await FinancialMismatchQuery().ToListAsync(),
            SheetName = "Receptions",
            Title = "پذیرش های دارای مغایرت مالی"
        });
    }

    public async Task<GetReceptionReceiptDto?> GetReceiptDataAsync(int id, bool? GetService = false) => await GetPrintInfoById(id, GetService);

    public async Task ApproveAsync(int receptionId)
    {
        // Revoked receptions and those of another center are not found, so they cannot be
        // approved.
        var reception = await GetTrackedAsync(receptionId, _centerService.GetCenterId());
        if (!reception.NeedApproval)
            throw new BadRequestException("این پذیرش نیاز به تایید ندارد");
        // Approval happens once; a reception already carrying an approver is refused rather than
        // approved again.
        if (reception.ApproverId.HasValue)
            throw new BadRequestException("این پذیرش قبلا تایید شده است");

        reception.ApproverId = _httpContextAccessor.CurrentUserId();
        // The approval time is the server's local time.
        reception.ApprovedTime = DateTime.Now;
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task UpdateReceptionUsersAsync(UpdateReceptionUsersRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The existence check under the current center comes first, since the update model carries
        // only ids and no center.
        if (!await _receptionRepository.IsExistByBaseCenter(request.ReceptionId, _centerService.GetCenterId()))
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        await _receptionRepository.Update(new ReceptionUpdateModel(request.ReceptionId, request.AssistantId, request.DoctorId, request.ExternalDoctorId));
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task CreateReceptionPaymentAsync(CreateReceptionPaymentDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var reception = await GetTrackedAsync(request.ReceptionId, _centerService.GetCenterId());
        // The payment is validated, staged and posted like any other; Paid rises by its amount
        // afterwards.
        await AddReceptionPaymentsAsync([request], reception);
        reception.Paid += request.Amount;
        // Passing false stores IsBalanceFixed as false, so a balance marked fixed before is no
        // longer marked after a payment.
        await ProcessReceptionBalanceAsync(reception, false);
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task UpdateCommentAsync(UpdateReceptionCommentRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The repository applies the change under the current center; the save commits it.
        await _receptionRepository.UpdateComment(request.ReceptionId, request.Comment, _centerService.GetCenterId());
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task UpdateReceptionDateAsync(UpdateReceptionDateDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The repository applies the change under the current center; the save commits it.
        await _receptionRepository.UpdateReceptionDate(request.ReceptionId, request.ReceptionDate, _centerService.GetCenterId());
        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>The doctors and assistants recorded on each done service of the reception.</summary>
    public async Task<IReadOnlyCollection<GetReceptionProvidersDto>> GetReceptionProvidersAsync(GetReceptionProvidersParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Deleted done services are left out. The name is the doctor's user name for a doctor row
        // and the assistant's own name otherwise.
        return await context.DoneServiceUsers.AsNoTracking()
            .Where(x => x.DoneService.ReceptionId == request.ReceptionId && !x.DoneService.IsDelete)
            .Where(x => centerInfo.ClinicId != null
                ? x.DoneService.Reception.ClinicId == centerInfo.ClinicId
                : x.DoneService.Reception.OfficeId == centerInfo.OfficeId)
            .Select(x => new GetReceptionProvidersDto
            {
                DoneServiceId = x.DoneServiceId,
                DoctorId = x.DoctorId,
                AssistantId = x.AssistantId,
                FullName = x.DoctorId != null
                    ? x.Doctor.User.FirstName + " " + x.Doctor.User.LastName
                    : x.Assistant.FirstName + " " + x.Assistant.LastName,
                UserShareAmount = x.UserShareAmount
            })
            .ToListAsync();
    }

    /// <summary>The center services used most often in this center's receptions.</summary>
    public async Task<IEnumerable<GetCommonCenterServicesResponse>> GetCommonCenterServicesAsync(GetCommonCenterRequestParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        var query = context.DoneServices.AsNoTracking()
            .Where(x => !x.IsDelete && !x.Reception.IsDelete)
            .Where(x => centerInfo.ClinicId != null
                ? x.Reception.ClinicId == centerInfo.ClinicId
                : x.Reception.OfficeId == centerInfo.OfficeId);

        // The department and doctor filters apply only when given; the doctor filter matches
        // services on which that doctor appears among the users.
        if (request.DepartmentId.HasValue)
            query = query.Where(x => x.Reception.DepartmentId == request.DepartmentId);
        if (request.DoctorId.HasValue)
            query = query.Where(x => x.DoneServiceUsers.Any(u => u.DoctorId == request.DoctorId));

        // UsageCount counts done-service rows, not their Count field: a row with Count 3 counts
        // once. Request.Take limits the list to that many of the most used services.
        return await query
            .GroupBy(x => new { x.CenterServiceDetailId, x.CenterServiceDetail.ServiceDetail.Title })
            .Select(g => new GetCommonCenterServicesResponse
            {
                CenterServiceDetailId = g.Key.CenterServiceDetailId,
                Title = g.Key.Title,
                UsageCount = g.Count()
            })
            .OrderByDescending(x => x.UsageCount)
            .Take(request.Take)
            .ToListAsync();
    }

    /// <summary>The stored amounts of a reception, in the same shape the calculation returns.</summary>
    public async Task<CalculateReceptionResponse> GetReceptionAmountAsync(int receptionId)
    {
        // Reads the stored amounts instead of pricing again, so the result reflects the reception
        // as written, not the current prices.
        var reception = await _receptionRepository.GetWithDetailsAsync(receptionId, _centerService.GetCenterId())
                        ?? throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        // Deleted services are left out of every sum below.
        var services = reception.DoneServices.Where(x => !x.IsDelete).ToList();

        return new CalculateReceptionResponse
        {
            PatientPayable = reception.PayAble,
            PatientRentalDeviceShareAmount = reception.RentalDeviceCost - reception.RentalDeviceDiscount,
            AnswerDate = reception.AnswerDate,
            MaterialPrice = new MaterialInfo
            {
                Cost = reception.UsedMaterialCost, PatientShareAmount = reception.UsedMaterialPatientShareAmount,
                InsuranceShareAmount = reception.UsedMaterialInsuranceShareAmount, SupplementInsuranceShareAmount = reception.UsedMaterialSupplementInsuranceShareAmount
            },
            ServicePrice = new ServiceInfo(
                services.Sum(x => x.ServiceCost),
                services.Sum(x => x.Discount),
                services.Sum(x => x.CenterDiscount),
                services.Sum(x => x.ServiceDiscount),
                services.Sum(x => x.DiffAmount ?? 0),
                services.Sum(x => x.PatientShare),
                services.Sum(x => x.InsuranceShareAmount),
                services.Sum(x => x.InsuranceContractDiscount),
                services.Sum(x => x.SupplementInsuranceShareAmount),
                services.Sum(x => x.SupplementInsuranceContractDiscount),
                services.Sum(x => x.DiscountAmountForInsurance),
                services.Sum(x => x.DiscountAmountForSupplementInsurance),
                services.Sum(x => x.CouponDiscount),
                [])
        };
    }

    /// <summary>
    /// Each doctor's and assistant's share of the priced services, by the percent or fixed amount
    /// set for them on the center service (DoctorCenterService); a user without a setting gets none.
    /// </summary>
    public async Task<List<CalculateReceptionUsersShareAmountResponse>> CalculateReceptionUsersShareAmount(CalculateReceptionAmountDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Prices the request the same way as CalculateReceptionAmountAsync and walks the rows with
        // their amounts.
        var (_, amounts) = await CalculateAsync(request, centerInfo);
        var result = new List<CalculateReceptionUsersShareAmountResponse>();

        foreach (var (service, amount) in amounts)
        {
            // FirstAsync throws when the row's center service does not exist.
            var serviceDetailId = await context.CenterServiceDetails.Where(x => x.Id == service.CenterServiceDetailId).Select(x => x.ServiceDetailId).FirstAsync();
            // Only the row's DoctorIds are walked; each doctor's setting is looked up for this
            // service in the current center.
            foreach (var doctorId in service.DoctorIds ?? [])
            {
                var setting = await context.DoctorCenterServices.FilterCenter(centerInfo).AsNoTracking()
                    .FirstOrDefaultAsync(x => x.DoctorId == doctorId && x.ServiceDetailId == serviceDetailId);
                // A fixed amount wins over the percent and is counted per unit: 80,000 with Count
                // 2 gives 160,000. Otherwise the percent is taken of the row's MainPrice: 15% of
                // 250,000 gives 37,500. No setting gives 0.
                var share = setting is null
                    ? 0
                    : setting.DoctorFinancialAmount > 0
                        ? setting.DoctorFinancialAmount.Value * service.Count
                        : (long)Math.Round(amount.MainPrice * (setting.DoctorFinancialPercent ?? 0) / 100, MidpointRounding.AwayFromZero);
                var name = await context.Doctors.Where(x => x.Id == doctorId).Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();
                // A doctor appears once in the result; shares from further services are added to
                // that doctor's row.
                var row = result.FirstOrDefault(x => x.DoctorId == doctorId);
                if (row is null)
                    result.Add(new CalculateReceptionUsersShareAmountResponse { DoctorId = doctorId, FullName = name, ShareAmount = share });
                else
                    row.ShareAmount += share;
            }
        }

        return result;
    }

    /// <summary>The current center's name, address, phone and logo for the receipt header.</summary>
    public async Task<GetReceptionReceiptMetaDataResponse> GetReceptionReceiptMetaDataAsync()
    {
        var centerInfo = _centerService.GetCenterId();
        // The center is the clinic when the caller has one and the office otherwise; the cast lets
        // both be read as BaseCenter.
        BaseCenter center = centerInfo.ClinicId.HasValue
            ? await context.Clinics.AsNoTracking().FirstOrDefaultAsync(x => x.Id == centerInfo.ClinicId)
            : (BaseCenter)await context.Offices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == centerInfo.OfficeId);

        if (center is null)
            throw new BadRequestException("اطلاعات مرکز یافت نشد");

        return new GetReceptionReceiptMetaDataResponse
        {
            ReceiptMetaData = new GetReceptionReceiptMetaDataResponse.ReceiptMetaDataDto
            {
                CenterInfo = new GetReceptionReceiptMetaDataResponse.CenterInfoDto
                {
                    Name = await _centerService.GetCenterName(centerInfo),
                    Address = center.Address,
                    PrimaryPhoneNumber = center.PrimaryPhoneNumber,
                    Logo = center.Logo == null ? null : Convert.ToBase64String(center.Logo)
                }
            }
        };
    }

    /// <summary>The rental devices of a physiotherapy reception, for its factor.</summary>
    public async Task<GetPhysioFactorResponse> GetPhysioReceiptMetaDataAsync(GetPhysioFactorRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // One untracked projection limited to the current center; a reception without rental
        // devices comes back with an empty device list.
        var response = await context.Receptions.FilterCenter(_centerService.GetCenterId()).AsNoTracking()
            .Where(x => x.Id == request.ReceptionId)
            .Select(x => new GetPhysioFactorResponse
            {
                ReceptionId = x.Id,
                CustomId = x.CustomId,
                PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                ReceptionDate = x.ReceptionDate,
                RentalDeviceCost = x.RentalDeviceCost,
                RentalDeviceDiscount = x.RentalDeviceDiscount,
                Devices = x.RentalDevices.Select(d => new GetPhysioFactorResponse.DeviceDto
                {
                    DeviceName = d.RentalDevice.Name,
                    RentalPeriod = d.RentalPeriod,
                    CalculationType = d.CalculationType,
                    Price = d.Price,
                    Discount = d.Discount
                }).ToList()
            })
            .FirstOrDefaultAsync();

        return response ?? throw new BadRequestException("اطلاعات پذیرش یافت نشد");
    }

    /// <summary>Replaces the reception's payments (debt-settlement payments stay) and works out its balance again.</summary>
    public async Task UpdateReceptionPaymentsAsync(UpdateReceptionPaymentDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var reception = await GetTrackedAsync(request.ReceptionId, _centerService.GetCenterId());
        // Only ordinary payments are replaced; debt-settlement payments stay with the reception.
        var oldPayments = await context.ReceptionPayments.Where(x => x.ReceptionId == reception.Id && !x.DebtSettlement).ToListAsync();
        context.ReceptionPayments.RemoveRange(oldPayments);
        // Reverses all bank and wallet postings of the reception and posts its settlements again
        // before the new payments are posted.
        await RollBackPaymentsAsync(reception);
        // Paid moves by the difference between the new and old ordinary payments: old 400,000 and
        // new 500,000 raise it by 100,000, so settlements already in Paid stay counted.
        reception.Paid += (request.Payments ?? []).Sum(x => x.Amount) - oldPayments.Sum(x => x.Amount);
        await AddReceptionPaymentsAsync(request.Payments, reception);
        // Passing false stores IsBalanceFixed as false.
        await ProcessReceptionBalanceAsync(reception, false);
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task UpdateDitasInfoAsync(UpdateDitasInfo request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The repository writes both ids onto the reception under the current center; the save
        // commits them.
        await _receptionRepository.UpdateDitasPatient(request.ReceptionId, request.DitasCompositionId, request.DitasPatientId, _centerService.GetCenterId());
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task SetNextVisitDateAsync(SetNextVisitDateRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var reception = await GetTrackedAsync(request.ReceptionId, _centerService.GetCenterId());
        // A null date or comment clears the stored one.
        reception.NextVisitDate = request.NextVisitDate;
        reception.NextVisitDateComment = request.NextVisitDateComment;
        await _unitOfWork.SaveChangesAsync();
    }

    public async Task IncreasePrintCountAsync(UpdateReceptionPrintCountRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // The reception is read first so the new count comes from its current value: a count of 2
        // is written as 3.
        var reception = await _receptionRepository.GetById(request.ReceptionId, centerInfo)
                        ?? throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        await _receptionRepository.UpdatePrintCount(reception.Id, reception.PrintCount + 1, centerInfo);
        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>
    /// Works out again the doctors' and assistants' shares of the done services of every reception
    /// of the attendance, by the percent or amount set on the doctor's center service.
    /// </summary>
    public async Task UpdateDoctorShareAmountAsync(int attendanceId)
    {
        // Every done service of the attendance's receptions is loaded tracked, with its users, its
        // center service and its reception, so the shares below are written back by one save.
        var doneServices = await context.DoneServices
            .Include(x => x.DoneServiceUsers)
            .Include(x => x.CenterServiceDetail)
            .Include(x => x.Reception)
            .Where(x => x.Reception.AttendanceId == attendanceId && !x.IsDelete)
            .ToListAsync();

        foreach (var doneService in doneServices)
        {
            // Assistant rows are passed over; only doctor rows get a share here.
            foreach (var user in doneService.DoneServiceUsers.Where(x => x.DoctorId.HasValue))
            {
                // The setting is matched by the reception's own clinic and office, not the
                // caller's center, so receptions of any center in the attendance find their own
                // settings.
                var setting = await context.DoctorCenterServices.AsNoTracking()
                    .FirstOrDefaultAsync(x => x.DoctorId == user.DoctorId
                                              && x.ServiceDetailId == doneService.CenterServiceDetail.ServiceDetailId
                                              && x.ClinicId == doneService.Reception.ClinicId
                                              && x.OfficeId == doneService.Reception.OfficeId);
                // A doctor without a setting keeps the share stored before.
                if (setting is null)
                    continue;

                // A fixed amount wins and counts per unit; otherwise the percent is taken of
                // ServiceCost. A cost of 200,000 at 20% gives the doctor 40,000 and the center
                // 160,000.
                var userShare = setting.DoctorFinancialAmount > 0
                    ? setting.DoctorFinancialAmount.Value * doneService.Count
                    : (long)Math.Round(doneService.ServiceCost * (setting.DoctorFinancialPercent ?? 0) / 100, MidpointRounding.AwayFromZero);
                // The percent is stored even when the fixed amount was used, and may be null.
                user.UserPercent = setting.DoctorFinancialPercent;
                user.UserShareAmount = userShare;
                user.CenterShareAmount = doneService.ServiceCost - userShare;
            }
        }

        await _unitOfWork.SaveChangesAsync();
    }

    #endregion

    #region Steps of CreateReceptionAsync

    /// <summary>
    /// A fast reception takes the doctor's auto-add services (one of each) as its service list.
    /// </summary>
    private async Task<List<ReceptionServiceDto>> HandleFastReceptionAsync(AddReceptionDto request)
    {
        // A fast reception cannot run without a doctor, since the doctor's auto-add list is its
        // only source of services.
        var doctorId = request.ReceptionInfo.DoctorId
                       ?? throw new BadRequestException("برای پذیرش سریع پزشک انتخاب نشده است");
        var serviceDetailIds = await autoAddDoctorCenterServiceRepository.GetServiceDetailsIdByDoctorId([doctorId]);
        // Each service detail is mapped to one center service of this center, the reception's
        // insurance contract first.
        var centerServiceIds = await FindCenterServicesAsync(serviceDetailIds, request.ReceptionInfo.InsuranceContractId);

        if (centerServiceIds.Count == 0)
            throw new BadRequestException("برای پذیرش سریع خدمت پیش فرضی برای پزشک تعریف نشده است");

        // Each service is added once, with Count 1 and the chosen doctor as its only doctor.
        return centerServiceIds.Select(id => new ReceptionServiceDto { CenterServiceDetailId = id, Count = 1, DoctorIds = [doctorId] }).ToList();
    }

    /// <summary>
    /// Prices the request through the center services' own pricing and fills its Calc* fields and
    /// the reception's cost, shares, payable and paid amounts.
    /// </summary>
    private async Task CalculateReceptionPriceAsync(AddReceptionDto request)
    {
        // CalculateAsync records each row's amounts in _serviceAmounts, which the rounding sum
        // below and the later validation and write steps read.
        var (response, _) = await CalculateAsync(request, _centerService.GetCenterId());
        var price = response.ServicePrice;

        request.CalcDrAsDiscount = price.Discount;
        request.CalcCenterDiscount = price.CenterDiscount;
        request.CalcServiceDiscount = price.ServiceDiscount;
        request.CalcInsuranceContractDiscount = price.InsuranceContractDiscount;
        request.CalcSupplementInsuranceContractDiscount = price.SupplementInsuranceContractDiscount;
        request.CalcCouponDiscount = price.CouponDiscount;
        // The rounding is summed over the amounts held in _serviceAmounts, not over the response.
        request.CalcServicesRoundingOffset = _serviceAmounts.Values.Sum(x => x.RoundingOffset);
        // A device at 50,000 for a period of 3 costs 150,000; its discount is subtracted
        // separately.
        request.CalcRentalDevicePrice = (request.RentalDevices ?? []).Sum(x => x.Price * x.RentalPeriod);
        request.CalcRentalDeviceDiscount = (request.RentalDevices ?? []).Sum(x => x.Discount);
        // This total, rental discount included, is what decides whether approval is needed.
        request.CalcDiscounts = price.Discount + price.CenterDiscount + price.ServiceDiscount + request.CalcRentalDeviceDiscount;
        request.CalcPaid = (request.Payments ?? []).Sum(x => x.Amount);
        // The score is the sum of the services' scores set for the center (ServiceDetailSettingService).
        var scores = await serviceDetailSettingRepository.GetByCenter(_centerService.GetCenterId());
        var serviceIds = (request.DoneServices ?? []).Select(x => x.CenterServiceDetailId).ToList();
        // Maps each chosen center service id to its service detail id, since the scores are read
        // by service detail.
        var serviceDetailIds = await context.CenterServiceDetails.Where(x => serviceIds.Contains(x.Id)).ToDictionaryAsync(x => x.Id, x => x.ServiceDetailId);
        // A service without a score, or without a known service detail, adds 0; a score of 5 on a
        // row with Count 2 adds 10.
        request.CalcScore = (request.DoneServices ?? []).Sum(x => scores.GetValueOrDefault(serviceDetailIds.GetValueOrDefault(x.CenterServiceDetailId)) * x.Count);

        // The reception info carries the totals so that mapping it onto the entity writes them
        // with the reception.
        request.ReceptionInfo.ServicesCost = price.Cost;
        request.ReceptionInfo.PatientShare = price.PatientShareAmount;
        request.ReceptionInfo.InsuranceShare = price.InsuranceShareAmount;
        request.ReceptionInfo.SupplemetInuranceShareAmount = price.SupplementInsuranceShareAmount;
        request.ReceptionInfo.PayAble = response.PatientPayable;
        request.ReceptionInfo.Paid = request.CalcPaid;
    }

    /// <summary>
    /// Prices every service row (keeping each row's amounts for the write step) and the rental
    /// devices; the patient pays the patient shares less the manual discounts, plus the devices.
    /// </summary>
    private async Task<(CalculateReceptionResponse Response, List<(ReceptionServiceDto Service, CalculateDoctorServiceAmountResponse Amount)> Amounts)> CalculateAsync(
        CalculateReceptionAmountDto request, BaseCenterDto centerInfo)
    {
        // Only the reception info is required; a request without services or devices prices to
        // zero.
        Ensure.ArgumentNotNull(request.ReceptionInfo, nameof(request.ReceptionInfo));
        var amounts = new List<(ReceptionServiceDto, CalculateDoctorServiceAmountResponse)>();

        foreach (var item in request.DoneServices ?? [])
        {
            // Each row is priced for the request's patient; its amounts are recorded under the row
            // object, replacing amounts recorded for the same row earlier.
            var amount = await CalculateServiceAsync(item, request.ReceptionInfo.PatientId, centerInfo);
            _serviceAmounts[item] = amount;
            amounts.Add((item, amount));
        }

        var services = amounts.Select(x => x.Item2).ToList();
        var discount = (request.DoneServices ?? []).Sum(x => x.Discount);
        var centerDiscount = (request.DoneServices ?? []).Sum(x => x.CenterDiscount);
        var serviceDiscount = (request.DoneServices ?? []).Sum(x => x.ServiceDiscount);
        // The manual discounts are summed from the request rows, not from the priced amounts.
        var patientShare = services.Sum(x => x.PatientShareAmount) - discount - centerDiscount - serviceDiscount;
        var rentalPrice = (request.RentalDevices ?? []).Sum(x => x.Price * x.RentalPeriod);
        var rentalShare = rentalPrice - (request.RentalDevices ?? []).Sum(x => x.Discount);

        var response = new CalculateReceptionResponse
        {
            PatientPayable = Math.Max(0, patientShare) + rentalShare,
            PatientRentalDeviceShareAmount = rentalShare,
            RentalDeviceDetails = (request.RentalDevices ?? []).Select(x => new CalculateReceptionRentalDevicePriceResponse
            {
                RentalDeviceId = x.RentalDeviceId, RentalPeriod = x.RentalPeriod, Price = x.Price, Discount = x.Discount,
                TotalPrice = x.Price * x.RentalPeriod, PatientShareAmount = x.Price * x.RentalPeriod - x.Discount
            }).ToList(),
            ServicePrice = new ServiceInfo(
                services.Sum(x => x.MainPrice),
                discount,
                centerDiscount,
                serviceDiscount,
                services.Sum(x => x.DiffAmount ?? 0),
                patientShare,
                services.Sum(x => x.InsuranceShareAmount),
                services.Sum(x => x.InsuranceContractDiscount),
                services.Sum(x => x.SupplemetntInsuranceShareAmount),
                services.Sum(x => x.SupplementInsuranceContractDiscount),
                services.Sum(x => x.DiscountAmountForInsurance),
                services.Sum(x => x.DiscountAmountForSupplementInsurance),
                services.Sum(x => x.CouponDiscount),
                services)
        };
        return (response, amounts);
    }

    private async Task<CalculateDoctorServiceAmountResponse> CalculateServiceAsync(ReceptionServiceDto item, int patientId, BaseCenterDto centerInfo)
    {
        var dto = new CalculateDoctorServiceAmountDto
        {
            CenterServiceDetailId = item.CenterServiceDetailId,
            Count = item.Count,
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
            PatientId = patientId,
            Discount = item.Discount,
            ServiceDiscount = item.ServiceDiscount,
            CenterDiscount = item.CenterDiscount
        };
        // A custom cost is passed only when the row has one; otherwise the pricing service works
        // from the center service's own price.
        if (item.CustomServiceCost.HasValue)
            dto.CustomServiceCost = item.CustomServiceCost.Value;

        return await centerServiceDetailService.CalculateServiceAmountAsync(dto);
    }

    /// <summary>
    /// Refuses a reception without a patient, department or service, with a service count below
    /// one, a service of another center, discounts above the patient's share, a rental device
    /// without a period, or (when approval is needed) a second unapproved reception of the
    /// patient on the same day.
    /// </summary>
    private async Task ValidateReceptionAsync(ReceptionDto receptionInfo, List<ReceptionServiceDto> doneServices,
        List<ReceptionRentalDeviceDto> rentalDevices, bool mustBeApproval, CenterSettingDto centerSetting)
    {
        Ensure.ArgumentNotNull(receptionInfo, nameof(receptionInfo));
        var centerInfo = _centerService.GetCenterId();

        // Checks run in this order, and the first failing one decides the message.
        if (!await context.Patients.AnyAsync(x => x.Id == receptionInfo.PatientId))
            throw new BadRequestException("اطلاعات بیمار یافت نشد");

        if (!await context.Departments.FilterCenter(centerInfo).AnyAsync(x => x.Id == receptionInfo.DepartmentId))
            throw new BadRequestException("دپارتمان انتخاب شده معتبر نیست");

        // A reception of rental devices only is allowed; it needs either a service or a device.
        if ((doneServices is null || doneServices.Count == 0) && (rentalDevices is null || rentalDevices.Count == 0))
            throw new BadRequestException("هیچ خدمتی برای پذیرش انتخاب نشده است");

        if (doneServices?.Any(x => x.Count < 1) == true)
            throw new BadRequestException("تعداد خدمت باید حداقل یک باشد");

        // Ids are made distinct first, so rows [4, 4, 7] need two center services found; a deleted
        // one, or one of another center, makes the counts differ.
        var ids = (doneServices ?? []).Select(x => x.CenterServiceDetailId).Distinct().ToList();
        var found = await context.CenterServiceDetails.FilterCenter(centerInfo).CountAsync(x => ids.Contains(x.Id) && !x.IsDelete);
        if (found != ids.Count)
            throw new BadRequestException("خدمت انتخاب شده در این مرکز تعریف نشده است");

        foreach (var item in doneServices ?? [])
        {
            // Rows without recorded amounts skip this check, which is why the callers price before
            // they validate.
            if (_serviceAmounts.TryGetValue(item, out var amount)
                && item.Discount + item.CenterDiscount + item.ServiceDiscount > amount.PatientShareAmount)
                throw new BadRequestException("مجموع تخفیف ها نمی تواند بیشتر از سهم بیمار باشد");
        }

        // A device needs a period of at least 1 and a discount no greater than its price times the
        // period.
        if (rentalDevices?.Any(x => x.RentalPeriod < 1 || x.Discount > x.Price * x.RentalPeriod) == true)
            throw new BadRequestException("اطلاعات دستگاه اجاره ای معتبر نیست");

        // Runs only when approval is needed; any reception the repository reports for the patient
        // today under this center refuses the new one.
        if (mustBeApproval && await _receptionRepository.IsReceptionExistAtSpecificDate(centerInfo, receptionInfo.PatientId, DateTime.Today))
            throw new BadRequestException("برای این بیمار پذیرش تایید نشده ای در امروز وجود دارد");
    }

    /// <summary>A random 8-character code, unique among receptions; the patient's link carries it.</summary>
    private async Task<string> GetReceptionUniqueId()
    {
        // The 32-character alphabet leaves out l, o, 0 and 1; eight picks give 32^8, about 1.1
        // trillion, codes.
        const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
        while (true)
        {
            // RandomNumberGenerator picks each index evenly from 0 to 31; the loop draws again
            // until the repository reports no reception with the code.
            var code = new string(Enumerable.Range(0, 8).Select(_ => chars[System.Security.Cryptography.RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
            if (!await _receptionRepository.IsExistByUniqueId(code))
                return code;
        }
    }

    /// <summary>
    /// The answer is due when the slowest service is delivered: now plus the longest delivery
    /// duration of the chosen center services; null when none has a duration.
    /// </summary>
    private async Task<DateTime?> CalculateReceptionAnswerDateAsync(List<ReceptionServiceDto> doneServices, int departmentId)
    {
        var ids = (doneServices ?? []).Select(x => x.CenterServiceDetailId).ToList();
        // The max runs over nullable values so an empty selection gives null and then 0; durations
        // of 30 and 120 minutes give now plus 120 minutes.
        var minutes = await context.CenterServiceDetails.Where(x => ids.Contains(x.Id))
            .Select(x => (int?)x.DeliveryDurationInMinutes).MaxAsync() ?? 0;
        return minutes > 0 ? DateTime.Now.AddMinutes(minutes) : null;
    }

    private static void SetDoneServicesAnswerDate(List<ReceptionServiceDto> doneServices, DateTime? answerDate)
    {
        // Overwrites each row's own date; a null list changes nothing.
        foreach (var item in doneServices ?? [])
            item.AnswerDate = answerDate;
    }

    /// <summary>Stages the payment rows and takes each from where it was paid; the callers keep the reception's paid amount.</summary>
    private async Task AddReceptionPaymentsAsync(List<ReceptionPaymentDto> payments, Reception reception)
    {
        foreach (var payment in payments ?? [])
        {
            // The checks are per row, so rows before an invalid one are already staged when it
            // throws; the callers only save after this returns.
            if (payment.Amount <= 0)
                throw new BadRequestException("مبلغ پرداختی معتبر نیست");
            // A bank is needed unless the payment comes from the patient's account.
            if (!payment.PaidFromPatientAccount && payment.BankId is null)
                throw new BadRequestException("صندوق پرداخت مشخص نشده است");

            var row = ToPayment(payment, reception.Id, false);
            context.ReceptionPayments.Add(row);
            // The row is added to the reception's list too, so code reading ReceptionPayments
            // before the save sees the new payment.
            reception.ReceptionPayments.Add(row);
            await PostPaymentAsync(row, reception);
        }
    }

    /// <summary>
    /// A payment from the patient's account decreases the wallet with the reception's id; one from a
    /// bank deposits into it for the reception (a debt settlement as one), staged for the
    /// reception's own save.
    /// </summary>
    private async Task PostPaymentAsync(ReceptionPayment row, Reception reception)
    {
        // The wallet is found through the patient's user id and decreased with the reception's id
        // and the payment date.
        if (row.PaidFromPatientAccount)
            await walletService.UpdateBalanceByUserIdAsync(new ChangeWalletBalanceByUserId
            {
                UserId = await context.Patients.Where(x => x.Id == reception.PatientId).Select(x => x.UserId).FirstAsync(),
                Type = WalletTransactionType.Decrease,
                Amount = row.Amount,
                ReceptionId = reception.Id,
                TransactionDate = row.PayDate,
                Description = "پرداخت بابت پذیرش"
            });
        else if (row.BankId is not int bankId)
            return;
        else if (row.DebtSettlement)
            await bankTransactionService.DepositForReceptionDebtSettlementAsync(new() { BankId = bankId, ReceptionIds = [reception.Id], Amount = row.Amount, TransactionDate = row.PayDate });
        else
            await bankTransactionService.DepositForReceptionAsync(new() { BankId = bankId, ReceptionId = reception.Id, Amount = row.Amount, TransactionDate = row.PayDate });
    }

    /// <summary>
    /// Rolls back what the reception put into banks and the patient's wallet before its payments
    /// are replaced; the debt settlements it keeps are posted again.
    /// </summary>
    private async Task RollBackPaymentsAsync(Reception reception)
    {
        // The rollback undoes every posting of the reception, settlements included; the kept
        // settlements are posted again only after it, since posting them first would be undone
        // too.
        await bankTransactionService.RollBackReceptionTransactionAsync(reception.Id);
        await walletService.RollBackReceptionTransactionAsync(reception.Id);
        foreach (var row in await context.ReceptionPayments.Where(x => x.ReceptionId == reception.Id && x.DebtSettlement).ToListAsync())
            await PostPaymentAsync(row, reception);
    }

    /// <summary>
    /// A payment without a date is dated now; the creator is the current user.
    /// </summary>
    private ReceptionPayment ToPayment(ReceptionPaymentDto payment, int receptionId, bool debtSettlement) => new()
    {
        ReceptionId = receptionId,
        BankId = payment.BankId,
        Amount = payment.Amount,
        PayDate = payment.PayDate ?? DateTime.Now,
        PaidFromPatientAccount = payment.PaidFromPatientAccount,
        TrackingCode = payment.TrackingCode,
        CardNumber = payment.CardNumber,
        DebtSettlement = debtSettlement,
        CreatorId = _httpContextAccessor.CurrentUserId()
    };

    /// <summary>
    /// The balance is what the patient still owes (negative when overpaid). A fixed balance is
    /// kept as settled: the reception is marked and its debt no longer counts.
    /// </summary>
    private Task ProcessReceptionBalanceAsync(Reception reception, bool fixBalance)
    {
        // PayAble 800,000 and Paid 1,000,000 give a balance of -200,000.
        reception.Balance = reception.PayAble - reception.Paid;
        // The flag is set to the argument on every call, so false clears a balance marked fixed
        // before.
        reception.IsBalanceFixed = fixBalance;
        return Task.CompletedTask;
    }

    /// <summary>
    /// What is paid from the patient's account must be covered by the patient's wallet in this
    /// center: taken from it already, the wallet may not be left below zero.
    /// </summary>
    private async Task ValidationWalletBalance(Reception reception)
    {
        // Only payments from the patient's account matter; without any the wallet is not read.
        var fromAccount = reception.ReceptionPayments.Where(x => x.PaidFromPatientAccount).Sum(x => x.Amount);
        if (fromAccount <= 0)
            return;

        var userId = await context.Patients.Where(x => x.Id == reception.PatientId).Select(x => x.UserId).FirstAsync();
        var centerInfo = _centerService.GetCenterId();
        // The user's wallets in this center are summed; 0 passes and any negative total, such as
        // -50,000, is refused.
        var walletBalance = await context.Wallets.FilterCenter(centerInfo).Where(x => x.UserId == userId).SumAsync(x => x.Balance);
        if (walletBalance < 0)
            throw new BadRequestException("موجودی کیف پول بیمار کافی نیست");
    }

    /// <summary>
    /// Adds the auto-add services of the reception's doctors that the reception does not have yet.
    /// </summary>
    private async Task AddAutoDoneServicesAsync(Reception reception)
    {
        // The doctors are those already on the reception's services, plus the reception's own
        // doctor when not among them.
        var doctorIds = await context.DoneServiceUsers
            .Where(x => x.DoneService.ReceptionId == reception.Id && x.DoctorId != null)
            .Select(x => x.DoctorId!.Value).Distinct().ToListAsync();
        if (reception.DoctorId.HasValue && !doctorIds.Contains(reception.DoctorId.Value))
            doctorIds.Add(reception.DoctorId.Value);
        if (doctorIds.Count == 0)
            return;

        // Present services are counted by service detail over all the reception's done services,
        // and Except also drops duplicate ids, so each missing service is added once.
        var serviceDetailIds = await autoAddDoctorCenterServiceRepository.GetServiceDetailsIdByDoctorId(doctorIds.ToArray());
        var present = await context.DoneServices.Where(x => x.ReceptionId == reception.Id).Select(x => x.CenterServiceDetail.ServiceDetailId).ToListAsync();
        var missing = serviceDetailIds.Except(present).ToList();
        if (missing.Count == 0)
            return;

        var centerServiceIds = await FindCenterServicesAsync(missing, reception.InsuranceContractId);
        // The new rows are not in _serviceAmounts, so AddReceptionServices prices each one; they
        // get Count 1, the reception's doctor and its answer date.
        await AddReceptionServices(centerServiceIds.Select(id => new ReceptionServiceDto
        {
            CenterServiceDetailId = id,
            Count = 1,
            DoctorIds = reception.DoctorId.HasValue ? [reception.DoctorId.Value] : [],
            AnswerDate = reception.AnswerDate
        }).ToList(), reception.Id);
    }

    private async Task AddReceptionRentalDeviceAsync(List<ReceptionRentalDeviceDto> rentalDevices, int receptionId)
    {
        // One row per requested device, with the recipient details as given; a null list adds
        // none.
        foreach (var device in rentalDevices ?? [])
        {
            context.ReceptionRentalDevices.Add(new ReceptionRentalDevice
            {
                ReceptionId = receptionId,
                DeviceId = device.RentalDeviceId,
                Price = device.Price,
                RentalPeriod = device.RentalPeriod,
                Discount = device.Discount,
                CalculationType = device.CalculationType,
                RecipientName = device.RecipientName,
                RecipientNationalCode = device.RecipientNationalCode,
                RecipientMobile = device.RecipientMobile,
                Description = device.Description,
                IdentityDocument = device.IdentityDocument
            });
        }

        await _unitOfWork.SaveChangesAsync();
    }

    private async Task AddReceptionAssistantSelectedAsync(List<int> assistantSelected, int receptionId)
    {
        // Duplicate ids are dropped: [3, 3, 5] gives two rows.
        foreach (var assistantId in (assistantSelected ?? []).Distinct())
            context.ReceptionAssistantSelecteds.Add(new ReceptionAssistantSelected { ReceptionId = receptionId, AssistantId = assistantId });

        await _unitOfWork.SaveChangesAsync();
    }

    /// <summary>
    /// Puts the patient in the room's queue (doctor's or assistant's) with the next queue number.
    /// A reception that waits for approval, or has no room, joins no queue.
    /// </summary>
    private async Task AddToWaitingVisitsAsync(Reception reception, bool mustBeApproval)
    {
        // A reception waiting for approval, without a room, or with neither a doctor nor an
        // assistant is not queued.
        if (mustBeApproval || reception.RoomId is null || (reception.DoctorId is null && reception.AssistantId is null))
            return;

        var centerInfo = _centerService.GetCenterId();
        // The numbering is per room and doctor, or per room and assistant when there is no doctor.
        var last = reception.DoctorId.HasValue
            ? await waitingVisitRepository.GetMaxDoctorQueueNumberAsync(reception.RoomId.Value, reception.DoctorId.Value, centerInfo)
            : await waitingVisitRepository.GetMaxAssistantQueueNumberAsync(reception.RoomId.Value, reception.AssistantId!.Value, centerInfo);

        // The assistant is stored only when there is no doctor. Last number 7 gives 8; an empty
        // queue gives 1.
        var waiting = new WaitingVisit
        {
            ReceptionId = reception.Id,
            PatientId = reception.PatientId,
            DoctorId = reception.DoctorId,
            AssistantId = reception.DoctorId.HasValue ? null : reception.AssistantId,
            QueueId = reception.QueueId,
            QueueDate = DateTime.Today,
            QueueTime = DateTime.Now.TimeOfDay,
            QueueNumber = (last ?? 0) + 1
        };
        // The center is stamped on the row so the max-number queries above find it under this
        // center.
        waiting.SetCenter(centerInfo);
        context.WaitingVisits.Add(waiting);
        await _unitOfWork.SaveChangesAsync();
    }

    #endregion

    #region Helpers

    private async Task<Reception> GetTrackedAsync(int receptionId, BaseCenterDto centerInfo)
    {
        // The reception is tracked, limited to the caller's center, loaded with its payments, and
        // skipped once revoked.
        var reception = await context.Receptions.FilterCenter(centerInfo).Include(x => x.ReceptionPayments)
            .FirstOrDefaultAsync(x => x.Id == receptionId && !x.IsDelete);
        return reception ?? throw new BadRequestException("اطلاعات پذیرش یافت نشد");
    }

    private async Task<List<int>> FindCenterServicesAsync(IEnumerable<int> serviceDetailIds, int? insuranceContractId)
    {
        // Service detail 12 with center services 40 on contract 3 and 41 on none gives 40 for
        // contract 3; for contract 5 it gives the first of the group.
        var ids = serviceDetailIds.Distinct().ToList();
        var services = await context.CenterServiceDetails.FilterCenter(_centerService.GetCenterId()).AsNoTracking()
            .Where(x => ids.Contains(x.ServiceDetailId) && !x.IsDelete)
            .Select(x => new { x.Id, x.ServiceDetailId, x.InsuranceContractId })
            .ToListAsync();

        // One center service per service: the reception's insurance contract first, else any.
        return services.GroupBy(x => x.ServiceDetailId)
            .Select(g => (g.FirstOrDefault(x => x.InsuranceContractId == insuranceContractId) ?? g.First()).Id)
            .ToList();
    }

    /// <summary>
    /// A reception with cost 1,000,000, shares 700,000, 200,000 and none, and discounts 50,000
    /// differs by 50,000 and is listed; a missing supplement share counts as 0.
    /// </summary>
    private IQueryable<PatienDebtorstListResponse> FinancialMismatchQuery() =>
        context.Receptions.FilterCenter(_centerService.GetCenterId()).AsNoTracking()
            .Where(x => !x.IsDelete)
            .Where(x => x.ServicesCost != x.PatientShare + x.InsuranceShare + (x.SupplemetInuranceShareAmount ?? 0)
                        + x.InsuranceContractDiscount + x.ServiceDiscount + x.CenterDiscount + x.DoctorDiscount)
            .OrderByDescending(x => x.ReceptionDate)
            .Select(x => new PatienDebtorstListResponse
            {
                ReceptionId = x.Id,
                CustomId = x.CustomId,
                PatientId = x.PatientId,
                PatientFullName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                ReceptionDate = x.ReceptionDate,
                ServicesCost = x.ServicesCost,
                Shares = x.PatientShare + x.InsuranceShare + (x.SupplemetInuranceShareAmount ?? 0),
                Discounts = x.InsuranceContractDiscount + x.ServiceDiscount + x.CenterDiscount + x.DoctorDiscount,
                Difference = x.ServicesCost - (x.PatientShare + x.InsuranceShare + (x.SupplemetInuranceShareAmount ?? 0)
                                               + x.InsuranceContractDiscount + x.ServiceDiscount + x.CenterDiscount + x.DoctorDiscount)
            });

    #endregion
}
