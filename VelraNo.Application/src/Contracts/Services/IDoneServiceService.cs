/*
 * Declares done-service operations: retreatment, status update, comment update, and a result
 * update keyed by sample id.
 */
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.Reception;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoneServiceService
    {
        Task RetreatmentAsync(RetreatmentRequestDto request);
        /// <summary>
        /// departmentId, isAutomated and useTransaction are optional, defaulting to null, false and
        /// true.
        /// </summary>
        Task UpdateStausAsync(UpdateDoneServiceStausDto request, int? departmentId = null, bool isAutomated = false, bool useTransaction = true);
        Task UpdateCommentAsync(UpdateDoneServiceCommentDto request);
        Task UpdateResultForPaid(int sampleId, bool result, bool isAbnormal);
    }
}
