/*
 * Reads assistant-to-service-detail links within one center. A single-link lookup returns the
 * entity untracked, or null when there is no match. A batch lookup returns only the distinct
 * service detail ids linked to a set of assistants.
 */
using System.Threading.Tasks;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Persistence.Repository
{
    public class AssistantCenterServiceRepository(ApplicationDbContext context) : IAssistantCenterServiceRepository
    {
        public async Task<AssistantCenterService> GetByAssistantAndCenterServiceDetail(int assistantId, int serviceDetailId, Services.Dto.Requests.BaseCenterDto centerInfo)
        {
            return await context.AssistantCenterServices.AsNoTracking()
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.AssistantId == assistantId && x.ServiceDetailId == serviceDetailId);
        }

        /// <summary>
        /// An empty assistandIds array matches nothing and yields an empty list. Distinct collapses
        /// ids shared by several assistants: assistants 4 and 7 both linked to detail 12 give [12].
        /// </summary>
        public async Task<List<int>> GetByAssistantIds(int[] assistandIds, Services.Dto.Requests.BaseCenterDto centerInfo)
        {
            return await context.AssistantCenterServices
                .FilterCenter(centerInfo)
                .Where(x=>assistandIds.Contains(x.AssistantId))
                .Select(x=>x.ServiceDetailId)
                .Distinct()
                .ToListAsync();
        }
    }
}
