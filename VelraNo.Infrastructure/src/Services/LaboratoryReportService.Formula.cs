using VelraNo.Application.DTOs.Requests.DoneService;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The recalculation of a reception's formula results that LaboratoryReportService.ResultUpdates calls.
/// </summary>
public partial class LaboratoryReportService
{
    /// <summary>
    /// The reception's results whose test is worked out by a formula.
    /// </summary>
    private async Task<List<UpdateDoneServiceResultItemDto>> SearchFormulaDoneServicesAsync(int receptionId)
    {
        return await _context.DoneServices.AsNoTracking()
            .Where(x => x.ReceptionId == receptionId && x.CenterServiceDetail.HasFormula)
            .Select(x => new UpdateDoneServiceResultItemDto { DoneServiceId = x.Id, NumericResult = x.NumericResult, ResultText = x.ResultText })
            .ToListAsync();
    }

    /// <summary>
    /// Each done service's numeric result becomes its formula's value over the reception's other
    /// results; none while an operand has no result yet.
    /// </summary>
    private async Task UpdateDoneServiceResultAsync(List<int> doneServiceIds)
    {
        foreach (var doneService in await _context.DoneServices.Where(x => doneServiceIds.Contains(x.Id)).ToListAsync())
            doneService.NumericResult = await _formulaService.CalculateAsync(doneService.Id);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The formula results of each reception (the request of the differential results) are
    /// worked out again.
    /// </summary>
    private async Task UpdateDifferentialResultAsync(List<int> receptionIds)
    {
        foreach (var receptionId in receptionIds.Distinct())
            await UpdateFormulaDoneServicesAsync(receptionId);
    }
}
