/*
 * Checks that an assistant exists and searches assistants by query string, returning reception
 * provider models.
 */
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IUserRepository
{
    Task<bool> IsAssistantExist(int assistantId);
    Task<List<GetReceptionProviderModel>> GetAssistantsAsync(string query, BaseCenterDto centerInfo);
}
