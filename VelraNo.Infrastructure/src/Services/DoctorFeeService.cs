/*
 * Records fees paid to a doctor within the current center. Each fee's payable amount is worked out
 * from the doctor's configured deductions and surplusages, the paid amount must match it, and the
 * paid sums are booked against the doctor's shares of done services. CreateAsync and UpdateAsync
 * follow the same path: ValidateAsync checks banks and payment types, FillAmounts runs
 * CalculateDoctorFeesAsync and copies its lines onto the fee, and GetDoneServiceUserSettlement
 * reverses any earlier settlements and applies the new ones. Every query is limited to the center
 * from ICenterService, and each write ends in one SaveChangesAsync on the shared context, so share
 * changes and the fee are saved together.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorFee;
using VelraNo.Application.DTOs.Responses.DoctorFee;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class DoctorFeeService : IDoctorFeeService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;
    private readonly IUserService _userService;

    public DoctorFeeService(ApplicationDbContext context, IMapper mapper, ICenterService centerService,
        IUserService userService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
        _userService = userService;
    }


    public async Task<DoctorFee> CreateAsync(CreateDoctorFeeDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        await ValidateAsync(request);

        // One timestamp serves both the payments that have no PayDate and CreateDate, so their
        // values match exactly.
        var now = DateTime.Now;

        foreach (var payment in request.Payments.Where(x => x.PayDate == null))
            payment.PayDate = now;

        var centerInfo = _centerService.GetCenterId();
        var doctorFee = _mapper.Map<DoctorFee>(request);
        doctorFee.SetCenter(centerInfo);
        doctorFee.CreateDate = now;
        doctorFee.CreatorId = _userService.CurrentUserId();

        // FillAmounts throws WarningException when PaidAmount differs from the calculated payable
        // amount, so in that case nothing is added or saved.
        await FillAmounts(doctorFee, request);

        // No fee id is passed, so no earlier settlements are reversed. The shares loaded here are
        // tracked, and their new paid totals are saved by the SaveChangesAsync below.
        doctorFee.DoneServiceUserSettlements =
            await GetDoneServiceUserSettlement(request.DoneServices, request.DoctorId);

        _context.DoctorFees.Add(doctorFee);
        await _context.SaveChangesAsync();
        return doctorFee;
    }

    public async Task UpdateAsync(UpdateDoctorFeeDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // UpdateDoctorFeeDto is passed where CreateDoctorFeeDto is expected, so the same
        // validation, mapping and calculation as in create apply to it.
        await ValidateAsync(request);


        var centerInfo = _centerService.GetCenterId();

        var doctorFee = await _context.DoctorFees
            .FilterCenter(centerInfo)
            .Include(x => x.Deductions)
            .Include(x => x.Surplusages)
            .Include(x => x.Payments)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        // A fee that belongs to another center is filtered out and reported as not found, the same
        // as an unknown id.
        if (doctorFee == null) throw new BadRequestException("اطلاعات پرداخت یافت نشد");


        var now = DateTime.Now;

        foreach (var payment in request.Payments.Where(x => x.PayDate == null))
            payment.PayDate = now;

        // Maps onto the tracked entity so the changes are picked up on save. CreateDate is then
        // reset to now.
        _mapper.Map<CreateDoctorFeeDto, DoctorFee>(request, doctorFee);
        doctorFee.SetCenter(centerInfo);
        doctorFee.CreateDate = now;

        // Recalculation uses the doctor's current deduction and surplusage settings, not the lines
        // stored with the fee, and replaces the fee's Surplusages and Deductions lists.
        await FillAmounts(doctorFee, request);

        // Passing the fee id makes the helper first reverse this fee's earlier settlements, so a
        // re-sent amount is not counted twice against a share.
        doctorFee.DoneServiceUserSettlements =
            await GetDoneServiceUserSettlement(request.DoneServices, request.DoctorId, doctorFee.Id);

        await _context.SaveChangesAsync();
    }

    public async Task<PagedList<GetDoctorFeeResponse>> GetAsync(GetDoctorFeeParams request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var centerId = _centerService.GetCenterId();
        var query = _context.DoctorFees
            .FilterCenter(centerId);

        if (request.From != null)
        {
            if (request.FromTime == null)
            {
                // Date-only bound: a fee created at any time on the From day qualifies.
                query = query.Where(x => x.CreateDate.Date >= request.From.Value.Date);
            }
            else
            {
                var fromDate = request.From.Value;
                var fromTimeSpan = request.FromTime.Value;
                // Seconds are dropped from the bound, and CreateDate is truncated to the minute in
                // SQL with DateTime2FromParts. For example, a fee created at 09:30:45 passes a
                // From time of 09:30.
                var fromDateTime = new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, fromTimeSpan.Hours,
                    fromTimeSpan.Minutes, 0);


                query = query.Where(x => EF.Functions.DateTime2FromParts(x.CreateDate.Date.Year, x.CreateDate.Month,
                    x.CreateDate.Day, x.CreateDate.Hour, x.CreateDate.Minute, 0, 0, 0) >= fromDateTime);
            }
        }

        if (request.UpTo != null)
        {
            if (request.UpToTime == null)
            {
                query = query.Where(x => x.CreateDate.Date <= request.UpTo.Value.Date);
            }
            else
            {
                var upToDate = request.UpTo.Value;
                var upToTimeSpan = request.UpToTime.Value.ToFixTime();
                var upToDateTime = new DateTime(upToDate.Year, upToDate.Month, upToDate.Day, upToTimeSpan.Hours,
                    upToTimeSpan.Minutes, upToTimeSpan.Seconds, upToTimeSpan.Milliseconds);

                // When IsFixTime holds for the adjusted time, the full CreateDate is compared with
                // the exact bound. Otherwise CreateDate is compared at minute precision, so with a
                // bound of 17:00:00 a fee created at 17:00:59 still matches.
                if (upToTimeSpan.IsFixTime())
                    query = query.Where(x => x.CreateDate <= upToDateTime);
                else
                    query = query.Where(x => EF.Functions.DateTime2FromParts(x.CreateDate.Date.Year, x.CreateDate.Month,
                        x.CreateDate.Day, x.CreateDate.Hour, x.CreateDate.Minute, 0, 0, 0) <= upToDateTime);
            }
        }

        var fromTime = request.FromTime;
        var upToTime = request.UpToTime.ToFixTime();
        // This extra time-of-day filter applies only when two different times are given and the
        // two dates differ.
        if (fromTime != null && upToTime != null && fromTime != upToTime)
        {
            if (request.From is not null && request.UpTo is not null && request.From.Value.Date != request.UpTo.Value.Date)
            {
                // Example: From the 1st at 08:00 and UpTo the 5th at 12:00 keeps only fees created
                // between 08:00 and 12:00 on each day of the range. The start is compared at
                // minute precision.
                if (fromTime is not null && upToTime is not null && fromTime != upToTime && fromTime <= upToTime)
                {
                    query = query.Where(x =>
                        EF.Functions.TimeFromParts(x.CreateDate.TimeOfDay.Hours, x.CreateDate.TimeOfDay.Minutes, 0, 0,
                            0) >= fromTime);

                    if (upToTime.Value.IsFixTime())
                        query = query.Where(x =>
                            x.CreateDate.TimeOfDay <= upToTime);
                    else
                        query = query.Where(x =>
                            EF.Functions.TimeFromParts(x.CreateDate.TimeOfDay.Hours, x.CreateDate.TimeOfDay.Minutes, 0,
                                0, 0) <= upToTime);
                }
                else
                    query = query.Where(x => !(x.CreateDate.TimeOfDay >= upToTime
                                               && x.CreateDate.TimeOfDay <= fromTime));
            }
        }

        if (request.DoctorId.HasValue)
            query = query.Where(x => x.DoctorId == request.DoctorId);


        // ToPagedList pages the results and maps them to GetDoctorFeeResponse through the
        // AutoMapper configuration. The query adds no ordering before paging.
        return await query
            .ToPagedList<DoctorFee, GetDoctorFeeResponse>(_mapper.ConfigurationProvider, request.PageNumber,
                request.PageSize);
    }

    /// <summary>
    /// Unlike update and delete, this also loads the settlements along with the other child lists
    /// before mapping.
    /// </summary>
    public async Task<GetDoctorFeeByIdResponse> GetByIdAsync(int id)
    {
        var centerId = _centerService.GetCenterId();
        var doctorFee = await _context.DoctorFees
            .FilterCenter(centerId)
            .Include(x => x.Deductions)
            .Include(x => x.Surplusages)
            .Include(x => x.Payments)
            .Include(x => x.DoneServiceUserSettlements)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (doctorFee == null) throw new BadRequestException("اطلاعات پرداخت یافت نشد");

        return _mapper.Map<GetDoctorFeeByIdResponse>(doctorFee);
    }


    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var doctorFee = await _context.DoctorFees
            .FilterCenter(centerInfo)
            .Include(x => x.Deductions)
            .Include(x => x.Surplusages)
            .Include(x => x.Payments)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (doctorFee == null) throw new BadRequestException("اطلاعات پرداخت یافت نشد");

        // The payments, surplusages and deductions that were loaded are removed explicitly along
        // with the fee in one save; its settlements are taken off the shares they paid and deleted.
        _context.DoctorFeePayments.RemoveRange(doctorFee.Payments);
        _context.DoctorFeeSurplusages.RemoveRange(doctorFee.Surplusages);
        _context.DoctorFeeDeductions.RemoveRange(doctorFee.Deductions);
        // Passing an empty list applies no new settlements, because the id check passes with zero
        // on both sides. The returned empty list is not used.
        await GetDoneServiceUserSettlement([], doctorFee.DoctorId, doctorFee.Id);
        _context.DoctorFees.Remove(doctorFee);
        await _context.SaveChangesAsync();
    }

    public async Task<CalculateDoctorFeeResponse> CalculateDoctorFeesAsync(CalculateDoctorFeeDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var centerInfo = _centerService.GetCenterId();

        // Only the doctor's configured rows in this center are used. If there are none, the
        // payable amount equals the request amount.
        var deductions = await _context.DoctorDeductions
            .FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId)
            .Select(x => new
            {
                x.Id,
                x.Deduction.Name,
                x.DeductionAmount,
                x.DeductionPercent
            })
            .ToListAsync();

        var surplusages = await _context.DoctorSurplusages
            .FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId)
            .Select(x => new
            {
                x.Id,
                x.Surplusage.Name,
                x.SurplusageAmount,
                x.SurplusagePercent
            })
            .ToListAsync();

        var amount = request.Amount;


        var doctorFeeDeductions = new List<CalculateDoctorFeeDeduction>();
        foreach (var deduction in deductions)
        {
            // Each line is its fixed amount plus its percent of the request amount. For example,
            // 10% of 1,000,000 is 100,000 before ToRoundMoney; adding a fixed 50,000 gives
            // 150,000.
            var percentAmount = ((decimal)deduction.DeductionPercent * amount / 100).ToRoundMoney();
            var fixAmount = deduction.DeductionAmount;
            doctorFeeDeductions.Add(new CalculateDoctorFeeDeduction
            {
                DeductionId = deduction.Id,
                Amount = fixAmount + percentAmount,
                Description = deduction.Name
            });
        }

        var doctorFeeSurplusages = new List<CalculateDoctorFeeSurplusage>();
        foreach (var surplusage in surplusages)
        {
            var percentAmount = ((decimal)surplusage.SurplusagePercent * amount / 100).ToRoundMoney();
            var fixAmount = surplusage.SurplusageAmount;
            doctorFeeSurplusages.Add(new CalculateDoctorFeeSurplusage
            {
                SurplusageId = surplusage.Id,
                Amount = fixAmount + percentAmount,
                Description = surplusage.Name
            });
        }


        // Example: 1,000,000 with that 150,000 deduction and a 50,000 surplusage gives 1,000,000 +
        // 50,000 − 150,000 = 900,000.
        var payableAmount = amount
                            + doctorFeeSurplusages.Sum(x => x.Amount)
                            - doctorFeeDeductions.Sum(x => x.Amount);

        return new CalculateDoctorFeeResponse
        {
            Deductions = doctorFeeDeductions,
            Surplusages = doctorFeeSurplusages,
            PayableAmount = payableAmount,
        };
    }

    #region Utilities

    private async Task FillAmounts(DoctorFee doctorFee, CreateDoctorFeeDto request)
    {
        var calcResult = await CalculateDoctorFeesAsync(new CalculateDoctorFeeDto
        {
            Amount = request.Amount,
            DoctorId = request.DoctorId
        });

        // Exact decimal equality is required, so the request must carry the same rounded value
        // that the calculation produces.
        if (request.PaidAmount != calcResult.PayableAmount)
            throw new WarningException("مبلغ پرداختی باید برابر با مبلغ محاسبه شده باشد");

        // Replaces the fee's lists with new entities built from the calculation lines.
        doctorFee.Surplusages = calcResult.Surplusages.Select(x => new DoctorFeeSurplusage
        {
            Amount = x.Amount,
            Description = x.Description,
            SurplusageId = x.SurplusageId
        }).ToList();

        doctorFee.Deductions = calcResult.Deductions.Select(x => new DoctorFeeDeduction
        {
            Amount = x.Amount,
            Description = x.Description,
            DeductionId = x.DeductionId
        }).ToList();


        // The totals stored on the fee are summed from the lines just built, so they agree with
        // the calculation.
        doctorFee.DeductionAmount = doctorFee.Deductions.Sum(x => x.Amount);
        doctorFee.SurplusageAmount = doctorFee.Surplusages.Sum(x => x.Amount);
    }

    /// <summary>
    /// For each payment, AllAsync with != is true when no bank of the current center has that id,
    /// including when the center has no banks at all, and that case throws. Payment types are
    /// checked the same way. An empty Payments list passes.
    /// </summary>
    private async Task ValidateAsync(CreateDoctorFeeDto request)
    {
        var centerInfo = _centerService.GetCenterId();

        foreach (var payment in request.Payments)
        {
            if (await _context.Banks.FilterCenter(centerInfo).AllAsync(x => x.Id != payment.BankId))
                throw new BadRequestException("کد بانک صحیح نمی باشد");
            if (await _context.PaymentTypes.FilterCenter(centerInfo).AllAsync(x => x.Id != payment.PaymentTypeId))
                throw new BadRequestException("کد نوع پرداخت صحیح نمی باشد");
        }
    }

    private async Task<List<DoneServiceUserSettlement>> GetDoneServiceUserSettlement(
        DoctorFeeDoneServiceDto[] doneServiceSettlements,
        int doctorId, int? doctorFeeId = null)
    {
        if (doctorFeeId is not null)
        {
            // The fee's earlier settlements are taken off the shares they paid before they go; those
            // shares are the stored fee's doctor's, who an edit may have changed. Both are saved
            // with the fee, so an edit refused below keeps them.
            foreach (var old in await _context.DoneServiceUserSettlements.AsNoTracking().Where(x => x.DoctorFeeId == doctorFeeId)
                         .Select(x => new { x.DoneServiceId, x.PaidAmount, x.DoctorFee.DoctorId }).ToListAsync())
            {
                // FirstAsync throws if that share row no longer exists. Because this query is
                // tracked, EF returns the same instances that the query below loads for the same
                // keys, so the new checks see the reduced PaidToUserAmount and the cleared flag.
                var user = await _context.DoneServiceUsers.FirstAsync(x => x.DoneServiceId == old.DoneServiceId && x.DoctorId == old.DoctorId);
                user.PaidToUserAmount -= old.PaidAmount;
                user.IsSettledWithUser = false;
            }
            _context.DoneServiceUserSettlements.RemoveRange(await _context.DoneServiceUserSettlements.Where(x => x.DoctorFeeId == doctorFeeId).ToListAsync());
        }

        var centerInfo = _centerService.GetCenterId();
        // A done service id that appears more than once is loaded once, and its amounts are summed
        // below.
        var doneServicesIds = doneServiceSettlements.Select(x => x.DoneServiceId).Distinct().ToList();

        // Shares must belong to the given doctor and to a reception in the current center's clinic
        // and office.
        var doneServiceUsers =
            await _context.DoneServiceUsers.Where(x =>
                    x.DoneService.Reception.ClinicId == centerInfo.ClinicId
                    && x.DoneService.Reception.OfficeId == centerInfo.OfficeId
                    && x.DoctorId == doctorId
                    && doneServicesIds.Contains(x.DoneServiceId))
                .ToListAsync();

        // Any id without such a share, whether for another doctor, another center or an unknown
        // service, makes the counts differ and rejects the whole request.
        if (doneServicesIds.Count != doneServiceUsers.Count)
            throw new BadRequestException("کد خدمت ارسال شده صحیح نمی باشد");

        foreach (var item in doneServiceUsers)
        {
            // A share that is already fully settled cannot receive more. Shares reopened above for
            // this same fee pass this check.
            if (item.IsSettledWithUser) throw new BadRequestException("وجود خدمات تسویه شده در لیست مجاز نمی باشد");

            var paidAmount = doneServiceSettlements
                .Where(x => x.DoneServiceId == item.DoneServiceId)
                .Sum(x => x.PaidAmount);

            // Example: a share of 1,000 with 600 already paid. A new 400 fills it and marks it
            // settled, 300 leaves it open, and 500 is rejected.
            if (item.PaidToUserAmount + paidAmount > item.UserShareAmount)
                throw new BadRequestException("مجموع پرداختی پزشک نمی تواند بیشتر از سهم پزشک باشد");


            item.IsSettledWithUser = item.PaidToUserAmount + paidAmount == item.UserShareAmount;
            item.PaidToUserAmount += paidAmount;
        }


        // One settlement is created per request line, and duplicate ids stay as separate rows.
        // DoctorFeeId is not set here; the callers assign the list to the fee's
        // DoneServiceUserSettlements.
        return doneServiceSettlements.Select(x => new DoneServiceUserSettlement
        {
            DoneServiceId = x.DoneServiceId,
            PaidAmount = x.PaidAmount
        }).ToList();
    }

    #endregion
}
