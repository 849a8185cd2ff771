/*
 * Builds doctor salary receipt responses and related figures for one doctor and period by
 * combining repository lookups with calculations kept elsewhere in this partial service. Each
 * receipt method follows the same path. It takes a two-digit month, a "year/MM" label and the
 * doctor's name details, then the MeliCode, the previous debt and bank card amount, Calculate for
 * worktime and shift figures, and GetTotalCheckOut for surplus, deduction and checkout total. In
 * every receipt, CurrentReceipt is the worktime total minus the checkout total. The variants add
 * stuck-day counts, blacklist details or sums over a range of months. The only shared state is the
 * two injected repositories, and every call is awaited one after another.
 */
using DNTCommon.Web.Core;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Responses.SalarySettings;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Enums;
using VelraNo.Domain.Entities.SalarySetting;
using BranchSetting = VelraNo.Domain.Entities.BranchSetting;
using System;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService(IDoctorSalarySettingRepository doctorSalarySettingRepository,
                                        IChangingDoctorShareRepository changingDoctorShareRepository) : IDoctorSalaryService, IScopedDependency
{
    /// <summary>
    /// Picks this doctor's share for the service's assistant service group from the month's salary
    /// setting. SingleOrDefault throws if two entries match, so the setting must hold at most one
    /// share per doctor and group. When nothing matches, the response carries Share 0 and a fixed
    /// Persian description instead of the share title.
    /// </summary>
    public async Task<GetDoctorShareAmountOfAssistantServiceGroupReportResponse> GetDoctorShareAmountOfAssistantServiceGroup(decimal ammount, int doctorId, AccountingServiceType accountingService, int month, int year, CancellationToken cancellationToken)
    {
        var monthSalarySetting = await doctorSalarySettingRepository.GetMonthSalarySetting(month, year, cancellationToken);

        var share = (from doctorShare in monthSalarySetting.DoctorSharesOfAssistantServiceGroups
                     where doctorShare.DoctorId == doctorId
                     where doctorShare.AssistantServiceGroup == accountingService.AssistantServiceGroup
                     select doctorShare).SingleOrDefault();

        var amount = share?.Ammount ?? 0;

        // Accessory-drug services switch to the separate accessory amount. For example, a share
        // with Ammount 100 and AmmountForAccessoryDrug 60 yields 60 for an accessory drug and 100
        // for any other service.
        if (monthSalarySetting.DoctorSharesOfAssistantServiceGroups != null &&
            share != null &&
            accountingService.IsAccessoryDrug == true)
            amount = share.AmmountForAccessoryDrug;


        if (share != null)
        {
            return new GetDoctorShareAmountOfAssistantServiceGroupReportResponse()
            {
                Share = amount,
                Description = share.Title
            };
        }
        else
            return new GetDoctorShareAmountOfAssistantServiceGroupReportResponse()
            {
                Share = 0,
                Description = "سهم پیدا نشد"
            };
    }
    /// <summary>
    /// Basic receipt for one doctor and month. It is assembled from the shared helpers in the order
    /// header, identity, debt and card, worktime, then checkout.
    /// </summary>
    public async Task<GetSalaryReceiptResponse> GetSalaryReceipt(int doctorId, int year, int month, CancellationToken cancellationToken)
    {
        var (monthName, toDateString, doctorSalaryInfo1) = await GetMonthNameAndDates(year, month);

        var meliCode = await doctorSalarySettingRepository.GetDoctorMeliCode(doctorId,cancellationToken);

        var (previousDebt, currentCreditCard) = await GetPreviousDebtAndCreditCard(doctorId, cancellationToken);

        // Calculate takes month before year, unlike the other helpers here. Its last element,
        // toPaseKarboresh, is discarded because this response has no field for it.
        var (totalWorktime, currentDebt, workedShift, normalShare, workedShiftAmount, _) = await Calculate(doctorId, month, year);

        var (currentSurplus, currentDeduction, totalCheckoutAmount) = await GetTotalCheckOut(doctorId, year, month);

        // CurrentReceipt is worktime net of shift amount minus the checkout total. For example,
        // totalWorktime 8,000,000 and totalCheckoutAmount 3,000,000 give 5,000,000.
        return new GetSalaryReceiptResponse
        {
            CurrentCreditCard = currentCreditCard,
            CurrentDebt = currentDebt,
            CurrentReceipt = totalWorktime - totalCheckoutAmount,
            DoctorName = doctorSalaryInfo1.doctorName,
            Doctorid = doctorId,
            MeliCode = meliCode,
            ToDateString = toDateString,
            WorkMonth = monthName,
            TotalCheckoutAmount = totalCheckoutAmount,
            CurrentDeduction = currentDeduction,
            CurrentSurplus = currentSurplus,
            DoctorFatherName = doctorSalaryInfo1.doctorFatherName,
            PreviousDebt = previousDebt,
            WorkedShift = workedShift,
            NormalShare = normalShare,
            WorkedShiftAmount = workedShiftAmount,
        };
    }

    /// <summary>
    /// Produces the same tuple as GetMonthNameAndDates: the two-digit month text, the "year/MM"
    /// label and whatever GetDoctorSalaryInfo returns for that year and month.
    /// </summary>
    private async Task<(string monthName, string toDateString, (string doctorName, string doctorFatherName, DoctorCenterInfo doctorCenterInfo) doctorSalaryInfo)> GetDateForSalaryReceipt(int year, int month)
    {
        // Pads months below 10 with a leading zero, so month 7 becomes "07" and month 11 stays
        // "11".
        var monthName = month < 10 ? "0" + month : month.ToString();

        var doctorSalaryInfo = await doctorSalarySettingRepository.GetDoctorSalaryInfo(year, month);

        var toDateString = $"{year}/{monthName}";

        return (monthName, toDateString, doctorSalaryInfo);
    }

    /// <summary>
    /// Long receipt with the same figures as GetSalaryReceipt, plus worked stuck days from the
    /// share-change repository, a second "year/MM" label and the toPaseKarboresh amount from
    /// Calculate.
    /// </summary>
    public async Task<GetSalaryReceiptLongResponse> GetSalaryReceiptLong(int doctorId, int year, int month, CancellationToken cancellationToken)
    {
        // The padded month is built here because GetCountWorkedStuck takes the month as this
        // two-digit string rather than as an int.
        var monthDigit2 = month < 10 ? "0" + month : month.ToString();

        var monthNameAndDates = await GetDateForSalaryReceipt(year, month);

        var meliCode = await doctorSalarySettingRepository.GetDoctorMeliCode(doctorId,cancellationToken);

        var (previousDebt, currentCreditCard) = await GetPreviousDebtAndCreditCard(doctorId, cancellationToken);

        var (totalWorktime, currentDebt, workedShift, normalShare, workedShiftAmount, toPaseKarboresh) = await Calculate(doctorId, month, year);

        var (currentSurplus, currentDeduction, totalCheckoutAmount) = await GetTotalCheckOut(doctorId, year, month);

        var workedStuckDay = await changingDoctorShareRepository.GetCountWorkedStuck(doctorId, year, monthDigit2);


        #region کسر سراسری بابت بدهی
        decimal allDebtRecored = await doctorSalarySettingRepository.GetAllDebtRecordsByDoctorId(doctorId, year, month, cancellationToken);
        #endregion
        return new GetSalaryReceiptLongResponse
        {
            CurrentCreditCard = currentCreditCard,
            CurrentDebt = currentDebt,
            CurrentReceipt = totalWorktime - totalCheckoutAmount,
            DoctorName = monthNameAndDates.doctorSalaryInfo.doctorName,
            Doctorid = doctorId,
            MeliCode = meliCode,
            ToDateString = monthNameAndDates.toDateString,
            WorkMonth = monthNameAndDates.monthName,
            TotalCheckoutAmount = totalCheckoutAmount,
            CurrentDeduction = currentDeduction,
            CurrentSurplus = currentSurplus,
            DoctorFatherName = monthNameAndDates.doctorSalaryInfo.doctorFatherName,
            PreviousDebt = previousDebt,
            WorkedShift = workedShift,
            NormalShare = normalShare,
            WorkedShiftAmount = workedShiftAmount,
            WorkedStuckAmount = workedStuckDay,
            DoctorReceiptToDateString = $"{year}/{monthDigit2}",
            ToPaseKarboresh = toPaseKarboresh
        };
    }

    /// <summary>
    /// Shared header helper used by GetSalaryReceipt, GetSalaryReceiptForDoctor and
    /// GetSalaryReceiptIncomeCharts. The returned monthName is the padded string, not a month name.
    /// </summary>
    private async Task<(string monthName, string toDateString, (string doctorName, string doctorFatherName, DoctorCenterInfo doctorCenterInfo) doctorSalaryInfo)> GetMonthNameAndDates(int year, int month)
    {
        var monthName = month < 10 ? "0" + month : month.ToString();

        var doctorSalaryInfo = await doctorSalarySettingRepository.GetDoctorSalaryInfo(year, month);

        var toDateString = $"{year}/{monthName}";

        return (monthName, toDateString, doctorSalaryInfo);
    }


    /// <summary>
    /// مقدار فیش حقوقی زمان بدون شیفت
    /// </summary>
    public async Task<decimal> GetSalaryReceiptTotalCheckoutAmount(int doctorId, int year, int month, CancellationToken cancellationToken)
    {
        // Surplus and deduction are discarded, leaving only the checkout total that the receipt
        // methods subtract from worktime.
        var (_, _, totalCheckoutAmount) = await GetTotalCheckOut(doctorId, year, month);

        return totalCheckoutAmount;
    }


    /// <summary>
    /// Doctor-facing receipt that adds the blacklist title, id and description and reports the
    /// checkout total net of checkout debt records.
    /// </summary>
    public async Task<GetSalaryReceiptForDoctorResponse> GetSalaryReceiptForDoctor(int doctorId, int year, int month, int state, CancellationToken cancellationToken)
    {
        var (monthName, toDateString, doctorSalaryInfo1) = await GetMonthNameAndDates(year, month);

        var meliCode = await doctorSalarySettingRepository.GetDoctorMeliCode(doctorId,cancellationToken);

        var blackList = await doctorSalarySettingRepository.GetDoctorBlackListInfo(doctorId, cancellationToken);

        var (previousDebt, currentCreditCard) = await GetPreviousDebtAndCreditCard(doctorId, cancellationToken);

        var (totalWorktime, currentDebt, workedShift, normalShare, workedShiftAmount, _) = await Calculate(doctorId, month, year);

        // The checkout debt records reduce only the reported TotalCheckoutAmount, while
        // CurrentReceipt still subtracts the full checkout total. For example, with checkout
        // 3,000,000, debt records 500,000 and worktime 8,000,000, TotalCheckoutAmount is 2,500,000
        // and CurrentReceipt is 5,000,000.
        var allDebtRecored = await doctorSalarySettingRepository.GetAllCheckOutDebtRecordsByDoctorId(doctorId, year, month, cancellationToken);

        var (currentSurplus, currentDeduction, totalCheckoutAmount) = await GetTotalCheckOut(doctorId, year, month);

        // monthName here is the padded string from GetMonthNameAndDates, in the same format the
        // long receipt passes as monthDigit2.
        var workedStuckDay = await changingDoctorShareRepository.GetCountWorkedStuck(doctorId, year, monthName);


        return new GetSalaryReceiptForDoctorResponse
        {
            CurrentCreditCard = currentCreditCard,
            CurrentDebt = currentDebt,
            CurrentReceipt = totalWorktime - totalCheckoutAmount,
            DoctorName = doctorSalaryInfo1.doctorName,
            Doctorid = doctorId,
            MeliCode = meliCode,
            ToDateString = toDateString,
            WorkMonth = monthName,
            TotalCheckoutAmount = totalCheckoutAmount - allDebtRecored,
            CurrentDeduction = currentDeduction,
            CurrentSurplus = currentSurplus,
            DoctorFatherName = doctorSalaryInfo1.doctorFatherName,
            PreviousDebt = previousDebt,
            WorkedShift = workedShift,
            NormalShare = normalShare,
            WorkedShiftAmount = workedShiftAmount,
            WorkedStuckAmount = workedStuckDay,
            BlackListDescription = blackList.BlackListDescription,
            BlackListId = blackList.BlackListId,
            BlackListTitle = blackList.BlackListTitle
        };
    }



    /// <summary>
    /// Combines the without-shift payment model with the shift model for one month. Total minus
    /// WorkedShiftAmount becomes totalWorktime, so Total 10,000,000 and a shift amount of 2,000,000
    /// give 8,000,000. Bed is passed on as currentDebt and HospitalShare as normalShare.
    /// </summary>
    private async Task<(decimal totalWorktime, decimal currentDebt, decimal workedShift, decimal normalShare, long workedShiftAmount, decimal toPaseKarboresh)> Calculate(int doctorId, int month, int year)
    {
        var totalWorktimeWithoutShift = await CheckoutGetAmountPaymentWithoutShift(doctorId, year, month);
        var shiftAmounts = await GetShiftModel(doctorId, year, month);
        var workedShift = shiftAmounts.WorkedShift;
        var workedShiftAmount = shiftAmounts.WorkedShiftAmount;
        // WorkedShiftAmount is a long and converts implicitly to decimal in this subtraction, so
        // the result is exact for any long value.
        var totalWorktime = totalWorktimeWithoutShift.Total - workedShiftAmount;
        var currentDebt = totalWorktimeWithoutShift.Bed;
        var normalShare = totalWorktimeWithoutShift.HospitalShare;
        var toPaseKarboresh = shiftAmounts.AmountPaseKarborsh;

        return (totalWorktime, currentDebt, workedShift, normalShare, workedShiftAmount, toPaseKarboresh);
    }
    /// <summary>
    /// The surplus list is fetched first and the deduction list second, with the same month and
    /// year. Tuple elements evaluate left to right, so the two queries never run concurrently.
    /// </summary>
    public async Task<(List<DoctorSurplusage> SurringDoctors, List<DoctorDeduction> MinorDoctors)> GetSurringAndMinorDoctors(int month, int year, CancellationToken cancellationToken)
    {
        return (SurringDoctors: await doctorSalarySettingRepository.GetSurringDoctors(month, year, cancellationToken),
                MinorDoctors: await doctorSalarySettingRepository.GetMinorDoctors(month, year, cancellationToken));
    }

    /// <summary>
    /// The returned order is surplus, deduction, total, and callers deconstruct by position.
    /// Reordering the elements here would silently swap the receipt fields.
    /// </summary>
    private async Task<(decimal currentSurplus, decimal currentDeduction, decimal totalCheckoutAmount)> GetTotalCheckOut(int doctorId, int year, int month)
    {
        var checkoutAmount = await CheckOutForSalarySetting(doctorId, year, month);
        var currentDeduction = checkoutAmount.CurrentCashDeduction;
        var currentSurplus = checkoutAmount.CurrentCashSurplus;
        var totalCheckoutAmount = checkoutAmount.TotalCheckoutAmount;

        return (currentSurplus, currentDeduction, totalCheckoutAmount);
    }


    /// <summary>
    /// The bank card amount is used only when HasCartBankCheert is set and is 0 otherwise. Neither
    /// lookup takes a year or month, so every receipt for the doctor shows the same previous debt
    /// and card amount whatever period is requested.
    /// </summary>
    private async Task<(decimal previousDebt, decimal currentCreditCard)> GetPreviousDebtAndCreditCard(int doctorId, CancellationToken cancellationToken)
    {
        var bankCard = await doctorSalarySettingRepository.GetBankCardInformation(doctorId, cancellationToken);

        var currentCreditCard = bankCard.HasCartBankCheert ? bankCard.MuldeFirstCheckouybt : 0;

        var previousDebt = await doctorSalarySettingRepository.GetAllPreviousDebt(doctorId, cancellationToken);

        return (previousDebt.Check, currentCreditCard);
    }

    /// <summary>
    /// Sums the per-month figures over the inclusive range fMonth to toMonth within one year, while
    /// the header comes from fMonth alone. For example, fMonth 3 and toMonth 5 add three months and
    /// show WorkMonth "03". If fMonth is greater than toMonth, neither loop runs and every amount
    /// stays 0 while the headers are still filled.
    /// </summary>
    public async Task<GetSalaryReceiptResponse> GetSalaryReceiptIncomeCharts(int doctorId, int year, int fMonth, int toMonth, CancellationToken cancellationToken)
    {
        var (monthName, toDateString, doctorSalaryInfo) = await GetMonthNameAndDates(year, fMonth);

        var meliCode = await doctorSalarySettingRepository.GetDoctorMeliCode(doctorId, cancellationToken);

        var (previousDebt, currentCreditCard) = await GetPreviousDebtAndCreditCard(doctorId, cancellationToken);

        decimal totalWorktime = 0;

        decimal currentDebt = 0;

        decimal workedShift = 0;

        decimal normalShare = 0;

        long workedShiftAmount = 0;

        // Each month's Calculate is awaited in turn, so repository work grows linearly with the
        // length of the range.
        for (var i = fMonth; i <= toMonth; i++)
        {
            var calculate = await Calculate(doctorId, i, year);
            totalWorktime += calculate.totalWorktime;
            currentDebt += calculate.currentDebt;
            workedShift += calculate.workedShift;
            normalShare += calculate.normalShare;
            workedShiftAmount += calculate.workedShiftAmount;
        }


        decimal currentSurplus = 0;

        decimal currentDeduction = 0;

        decimal totalCheckoutAmount = 0;

        // A second pass over the same months gathers the checkout figures, so each month is
        // queried by both Calculate and GetTotalCheckOut.
        for (var i = fMonth; i <= toMonth; i++)
        {
            var checkoutAmount = await GetTotalCheckOut(doctorId, year, i);
            currentSurplus += checkoutAmount.currentSurplus;
            currentDeduction += checkoutAmount.currentDeduction;
            totalCheckoutAmount += checkoutAmount.totalCheckoutAmount;
        }

        // Because subtraction distributes over the sums, this CurrentReceipt equals the sum of the
        // single-month CurrentReceipt values for the range.
        return new GetSalaryReceiptResponse
        {
            CurrentCreditCard = currentCreditCard,
            CurrentDebt = currentDebt,
            CurrentReceipt = totalWorktime - totalCheckoutAmount,
            DoctorName = doctorSalaryInfo.doctorName,
            Doctorid = doctorId,
            MeliCode = meliCode,
            ToDateString = toDateString,
            WorkMonth = monthName,
            TotalCheckoutAmount = totalCheckoutAmount,
            CurrentDeduction = currentDeduction,
            CurrentSurplus = currentSurplus,
            DoctorFatherName = doctorSalaryInfo.doctorFatherName,
            PreviousDebt = previousDebt,
            WorkedShift = workedShift,
            NormalShare = normalShare,
            WorkedShiftAmount = workedShiftAmount
        };

    }
}
