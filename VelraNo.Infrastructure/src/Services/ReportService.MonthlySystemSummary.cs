/*
 * Builds a monthly system summary by running aggregate queries over the reception, done-service
 * and patient queries that GetQuerySystemSummary returns, awaiting each one in turn.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    /// <summary>
    /// The end date comes before the start date in this parameter list, and both are passed through
    /// in that order.
    /// </summary>
    public async Task<CustomSystemSummaryResponse> GetMonthlySystemSummary(GetMonthlySystemSummaryParams request, DateTime end, DateTime start)
    {
        SystemSummaryQueries query = GetQuerySystemSummary(request, end, start);
        // Patients whose gender is neither Male nor Female count in neither total. A reception
        // with several prescription identifiers set still counts once as an electronic
        // prescription.
        var response = new CustomSystemSummaryResponse
        {
            TotalServicesCost = await query.Receptions.SumAsync(x => x.ServicesCost),
            TotalUsedMaterialCost = await query.Receptions.SumAsync(x => x.UsedMaterialCost),
            TotalReceptions = await query.Receptions.CountAsync(),
            TotalDoneServices = await query.DoneServices.CountAsync(),
            TotalPatients = new TotalPatientResponse
            {
                Male = await query.Patients.CountAsync(x => x.Patient.User.Gender == Gender.Male),
                Female = await query.Patients.CountAsync(x => x.Patient.User.Gender == Gender.Female),
            },
            TotalElectronicPrescribe =
                await query.Receptions.CountAsync(x => x.EprscId != null || x.SalamatTrackingCode != null || x.ParaClinicEprscId != null)
        };

        return response;
    }
}
