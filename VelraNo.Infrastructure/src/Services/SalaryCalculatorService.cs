/*
 * Splits a service payment into a provider share and a center share. CalculateUserAndCenterIncome
 * first picks the provider's percent and fixed amount from the request. Where a shift row for the
 * current center covers the providing time, that row's shift decides which rates apply. It then
 * uses either a per-service fixed amount (Counseling) or a percentage of the paid sum after dental
 * K costs. CalculateUserAndCenterIncomeFromReceptionPayment runs the same arithmetic with the
 * general rates only and without database access.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SalaryService;
using VelraNo.Application.DTOs.Responses.Salary;
using VelraNo.Application.Extensions;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class SalaryCalculatorService : ISalaryCalculatorService, IScopedDependency
{
    /// <summary>
    /// Used only for no-tracking reads of ShiftTimes.
    /// </summary>
    private readonly ApplicationDbContext _context;
    /// <summary>
    /// Supplies the center id that FilterCenter uses to limit the shift lookup.
    /// </summary>
    private readonly ICenterService _centerService;

    public SalaryCalculatorService(ApplicationDbContext context, ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    public async Task<CalculateUserAndCenterSalaryResponse> CalculateUserAndCenterIncome(
        CalculateUserAndCenterAmountDto request)
    {
        // Fetched once and reused for both the assistant and the doctor shift queries.
        var getCenterInfo = _centerService.GetCenterId();
        // Paid is reduced in place on the caller's request object, so everything below works on
        // the amount after the service discount.
        request.Paid -= request.ServiceDiscount;
        var providingTime = request.ProvidingTime;
        // بدست آوردن درصد سفارشی عوامل
        var percent = 0m;
        var financialAmount = 0L;
        if (request.AssistantCenterService != null)
        {
            // Takes the first assistant shift row whose inclusive From..UpTo range contains
            // providingTime.
            var assistantPreferences = await _context.ShiftTimes.AsNoTracking().FilterCenter(getCenterInfo)
                .FirstOrDefaultAsync(x => x.Type == ShiftTimeType.Assistant && providingTime >= x.From && providingTime <= x.UpTo);

            // DoNotUseShift makes assistants ignore a matching shift and use the general rates.
            if (assistantPreferences == null || request.DoNotUseShift)
            {
                percent = request.FinancialPercent;
                financialAmount = request.FinancialAmount;
            }
            else
            {
                // For assistants, a matching shift's rates are used even when they are zero.
                switch (assistantPreferences.TimeType)
                {
                    case ShiftType.Morning:
                        percent = request.MorningFinancialPercent;
                        financialAmount = request.MorningFinancialAmount;
                        break;
                    case ShiftType.Evening:
                        percent = request.EveningFinancialPercent;
                        financialAmount = request.EveningFinancialAmount;
                        break;
                    case ShiftType.Night:
                        percent = request.NightFinancialPercent;
                        financialAmount = request.NightFinancialAmount;
                        break;
                    default:
                        percent = request.FinancialPercent;
                        financialAmount = request.FinancialAmount;
                        break;
                }
            }
        }

        // Runs after the assistant block, so when both services are set the doctor's rates
        // overwrite the assistant's. This branch does not check DoNotUseShift.
        if (request.DoctorCenterService != null)
        {
            var doctorPreferences = await _context.ShiftTimes.AsNoTracking().FilterCenter(getCenterInfo)
                .FirstOrDefaultAsync(x => x.Type == ShiftTimeType.Doctor && providingTime >= x.From && providingTime <= x.UpTo);

            if (doctorPreferences == null)
            {
                percent = request.FinancialPercent;
                financialAmount = request.FinancialAmount;
            }
            else
            {
                switch (doctorPreferences.TimeType)
                {
                    case ShiftType.Morning:
                        // A doctor falls back to the general rates when the shift's percent and
                        // amount are both zero or less.
                        if (request.MorningFinancialPercent > 0 || request.MorningFinancialAmount > 0)
                        {
                            percent = request.MorningFinancialPercent;
                            financialAmount = request.MorningFinancialAmount;
                        }
                        else
                        {
                            percent = request.FinancialPercent;
                            financialAmount = request.FinancialAmount;
                        }

                        break;
                    case ShiftType.Evening:
                        if (request.EveningFinancialPercent > 0 || request.EveningFinancialAmount > 0)
                        {
                            percent = request.EveningFinancialPercent;
                            financialAmount = request.EveningFinancialAmount;
                        }
                        else
                        {
                            percent = request.FinancialPercent;
                            financialAmount = request.FinancialAmount;
                        }

                        break;
                    case ShiftType.Night:
                        if (request.NightFinancialPercent > 0 || request.NightFinancialAmount > 0)
                        {
                            percent = request.NightFinancialPercent;
                            financialAmount = request.NightFinancialAmount;
                        }
                        else
                        {
                            percent = request.FinancialPercent;
                            financialAmount = request.FinancialAmount;
                        }

                        break;
                    default:
                        percent = request.FinancialPercent;
                        financialAmount = request.FinancialAmount;
                        break;
                }
            }
        }

        // محاسبه فاکتور
        if (request.PaymentMethod == CenterServicePaymentMethodForProvider.Counseling)
        {
            // Counseling pays a fixed amount per service. Example: amount 50,000, count 2, Paid
            // 300,000, UserDiscount 10,000, CenterDiscount 5,000 gives user 90,000 and center
            // 195,000. Negative results are clamped to 0.
            var usserAmount = financialAmount * request.ServiceCount;
            var userPureIncome = usserAmount - request.UserDiscount;
            var centerPureIncome = request.Paid - usserAmount - request.CenterDiscount;
            return new CalculateUserAndCenterSalaryResponse
            {
                CenterShareAmount = Math.Max(0, centerPureIncome),
                UserShareAmount = Math.Max(0, userPureIncome),
                UserPrecent = percent
            };
        }


        // The K cost is charged per service and is taken off the basis before the provider's
        // percent is applied.
        var centerKCostUsedAmount = request.DentalKCost * request.ServiceCount;
        // Example: Paid 1,000,000 at basis 80 gives 800,000 (rounded by ToRoundMoney). Subtracting
        // K costs of 50,000 × 2 leaves 700,000. At 30 percent the provider gets 210,000.
        var userAmountDec =
            (((decimal)request.Paid * request.CalculationBasisPercent / 100m).ToRoundMoney() -
             centerKCostUsedAmount) *
            percent / 100m;

        // Clamps at zero when the K costs exceed the basis, so the center is not credited a
        // negative provider share.
        if (userAmountDec < 0) userAmountDec = 0;


        var userPureIncomeDec = userAmountDec - request.UserDiscount;
        // The center gives up the full provider amount before UserDiscount, so the user discount
        // is not returned to the center. In the example the user gets 200,000 and the center
        // 785,000.
        var centerPureIncomeDec = request.Paid - userAmountDec - request.CenterDiscount;
        return new CalculateUserAndCenterSalaryResponse
        {
            CenterShareAmount = Math.Max(0, centerPureIncomeDec).ToRoundMoney(),
            UserShareAmount = Math.Max(0, userPureIncomeDec).ToRoundMoney(),
            UserPrecent = percent
        };
    }

    /// <summary>
    /// Same split as CalculateUserAndCenterIncome but without the shift lookup, so it is
    /// synchronous and always uses FinancialPercent and FinancialAmount.
    /// </summary>
    public CalculateUserAndCenterSalaryResponse CalculateUserAndCenterIncomeFromReceptionPayment(
        CalculateUserAndCenterAmountDto request)
    {
        // Like the other method, this changes the caller's request in place.
        request.Paid -= request.ServiceDiscount;

        var percent = request.FinancialPercent;
        var financialAmount = request.FinancialAmount;
        // Counseling again ignores percent for the amounts but still returns it as UserPrecent.
        if (request.PaymentMethod == CenterServicePaymentMethodForProvider.Counseling)
        {
            var usserAmount = financialAmount * request.ServiceCount;
            var userPureIncome = usserAmount - request.UserDiscount;
            var centerPureIncome = request.Paid - usserAmount - request.CenterDiscount;
            return new CalculateUserAndCenterSalaryResponse
            {
                CenterShareAmount = Math.Max(0, centerPureIncome),
                UserShareAmount = Math.Max(0, userPureIncome),
                UserPrecent = percent
            };
        }


        // From here the percentage path is identical to the one in CalculateUserAndCenterIncome,
        // so changes to one usually need the same change in the other.
        var centerKCostUsedAmount = request.DentalKCost * request.ServiceCount;
        var userAmountDec =
            (((decimal)request.Paid * request.CalculationBasisPercent / 100m).ToRoundMoney() -
             centerKCostUsedAmount) *
            percent / 100m;

        if (userAmountDec < 0) userAmountDec = 0;


        var userPureIncomeDec = userAmountDec - request.UserDiscount;
        var centerPureIncomeDec = request.Paid - userAmountDec - request.CenterDiscount;
        return new CalculateUserAndCenterSalaryResponse
        {
            CenterShareAmount = Math.Max(0, centerPureIncomeDec).ToRoundMoney(),
            UserShareAmount = Math.Max(0, userPureIncomeDec).ToRoundMoney(),
            UserPrecent = percent
        };
    }
}
