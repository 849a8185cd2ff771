/*
 * Reads the current center's switches for automatic reception credit, debt and debt-settlement
 * account documents, and works out an assistant's or a doctor's share of a done service. Each
 * share method looks up the center service detail to get its base service detail id and dental K
 * cost, then finds that person's pricing row for the service. It rejects a missing row, or a row
 * with neither a percent nor an amount, and passes the row, together with the done service's cost,
 * discounts, count and date, to the salary calculator. The two share methods follow the same steps
 * against different tables.
 */
using VelraNo.Application.DTOs.Requests.SalaryService;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
    #region [- Private Methods For Reception Accounts -]

    /// <summary>
    /// The three flags come back in a fixed order (credit, debt, debt settlement), so callers must
    /// deconstruct them by position or by the element names.
    /// </summary>
    private async Task<(bool AutoAddReceptionCredAccountDocument, bool AutoAddReceptionDebtAccountDocument, bool AutoAddReceptionDebtSettlementAccountDocument)> GetSettingAddAutoReceptionDebtCred()
    {
        var centerId = centerService.GetCenterId();
        // FilterCenter narrows the query to the center id from centerService, so only that
        // center's accounting switches are read.
        var centerSetting = await context.CenterSettings
            .FilterCenter(centerId)
            .Select(x => new
            {
                AutoAddReceptionCredAccountDocument = x.Accounting!.AutoAddReceptionCredAccountDocument,
                AutoAddReceptionDebtAccountDocument = x.Accounting!.AutoAddReceptionDebtAccountDocument,
                AutoAddReceptionDebtSettlementAccountDocument = x.Accounting!.AutoAddReceptionDebtSettlementAccountDocument,
            }).FirstOrDefaultAsync();

        // A center without a settings row has every switch off, as the default center setting.
        return (centerSetting?.AutoAddReceptionCredAccountDocument ?? false, centerSetting?.AutoAddReceptionDebtAccountDocument ?? false, centerSetting?.AutoAddReceptionDebtSettlementAccountDocument ?? false);
    }

    #endregion

    #region [- Private Methods For Medical Center Services -]

    private async Task<long> CalculateAssistantShareAmount(DoneService doneService, int assistantId, string assistantName)
    {
        var serviceDetail = await context.CenterServiceDetails
            .Where(x => x.Id == doneService.CenterServiceDetailId)
            .Select(x => new { x.ServiceDetailId, x.DentalKCost })
            .FirstOrDefaultAsync();

        // The pricing row is matched through the base ServiceDetailId found above, not through the
        // center-level CenterServiceDetailId held by the done service.
        var assistantCenterService = await context.AssistantCenterServices
            .FirstOrDefaultAsync(x => x.ServiceDetailId == serviceDetail!.ServiceDetailId && x.AssistantId == assistantId);

        if (assistantCenterService is null)
            throw new BadRequestException($"خدمتی با کد {doneService.CenterServiceDetailId} برای دستیار با کد {assistantName} در این مرکز به ثبت نرسیده است");

        // A row passes this check if it has either a percent or a fixed amount; it is rejected
        // only when both are null.
        if (assistantCenterService.AssistantFinancialPercent is null && assistantCenterService.AssistantFinancialAmount is null)
            throw new BadRequestException($"درصد سهم دستیار  {assistantName} در خدمت کد {doneService.CenterServiceDetailId} مشخص نشده است");

        // The DTO is seeded from the assistant's pricing row, and the other figures come from the
        // done service. ProvidingDateTime falls back to the done service's CreateDate when
        // Reception is null.
        var salaryResult = await salaryCalculatorService.CalculateUserAndCenterIncome(new CalculateUserAndCenterAmountDto(assistantCenterService)
        {
            Paid = doneService.ServiceCost,
            UserDiscount = doneService.Discount,
            CenterDiscount = doneService.CenterDiscount,
            ServiceDiscount = doneService.ServiceDiscount,
            ServiceCount = doneService.Count,
            DentalKCost = serviceDetail!.DentalKCost,
            ProvidingDateTime = doneService.Reception?.ReceptionDate ?? doneService.CreateDate
        });

        // A null UserShareAmount from the calculator is returned as 0, so callers always get a
        // number.
        return salaryResult.UserShareAmount ?? 0;
    }

    /// <summary>
    /// Follows the same steps as CalculateAssistantShareAmount, but uses the DoctorCenterServices
    /// table and the doctor's percent and amount fields.
    /// </summary>
    private async Task<long> CalculateDoctorShareAmount(DoneService doneService, int doctorId, string doctorName)
    {
        var serviceDetail = await context.CenterServiceDetails
            .Where(x => x.Id == doneService.CenterServiceDetailId)
            .Select(x => new { x.ServiceDetailId, x.DentalKCost })
            .FirstOrDefaultAsync();

        var doctorCenterService = await context.DoctorCenterServices
            .FirstOrDefaultAsync(x => x.ServiceDetailId == serviceDetail!.ServiceDetailId && x.DoctorId == doctorId);

        if (doctorCenterService is null)
            throw new BadRequestException($"خدمتی با کد {doneService.CenterServiceDetailId} برای پزشک  {doctorName} در این مرکز به ثبت نرسیده است");

        if (doctorCenterService.DoctorFinancialPercent is null && doctorCenterService.DoctorFinancialAmount is null)
            throw new BadRequestException($"درصد سهم پزشک  {doctorName} در خدمت کد {doneService.CenterServiceDetailId} مشخص نشده است");

        var salaryResult = await salaryCalculatorService.CalculateUserAndCenterIncome(new CalculateUserAndCenterAmountDto(doctorCenterService)
        {
            Paid = doneService.ServiceCost,
            UserDiscount = doneService.Discount,
            CenterDiscount = doneService.CenterDiscount,
            ServiceDiscount = doneService.ServiceDiscount,
            ServiceCount = doneService.Count,
            DentalKCost = serviceDetail!.DentalKCost,
            ProvidingDateTime = doneService.Reception?.ReceptionDate ?? doneService.CreateDate
        });

        // A null doctor share becomes 0, just as the assistant share does.
        return salaryResult.UserShareAmount ?? 0;
    }

    #endregion
}
