/*
 * Builds the system summary chart response for the given request, asynchronously.
 */
using VelraNo.Application.DTOs.Requests.Charts;

namespace VelraNo.Application.Contracts.Services
{
    public interface IChartService
    {
        Task<GetSystemSummaryChartResponse> GetSystemSummaryChartAsync(GetSystemSummaryChartRequest request);
    }
}
