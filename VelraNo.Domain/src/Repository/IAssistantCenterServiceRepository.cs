/*
 * Looks up assistant-to-service links within a center: one record for an assistant and service
 * detail pair, or a flat list of ints for several assistants.
 */
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IAssistantCenterServiceRepository
{
    Task<AssistantCenterService> GetByAssistantAndCenterServiceDetail(int assistantId, int serviceDetailId, BaseCenterDto centerInfo);
    Task<List<int>> GetByAssistantIds(int[] doctorIds, BaseCenterDto centerInfo);
}
