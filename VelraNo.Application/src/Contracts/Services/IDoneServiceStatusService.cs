/*
 * Declares one synchronous member that returns DoneServiceStatusSelectListDto items as a select
 * list.
 */
using VelraNo.Application.DTOs.Requests.DoneServiceStatus;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoneServiceStatusService
    {
        IEnumerable<DoneServiceStatusSelectListDto> GetSelectListAsync();
    }
}
