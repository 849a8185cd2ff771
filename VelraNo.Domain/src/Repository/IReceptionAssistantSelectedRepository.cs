/*
 * Adds one selected assistant record, lists them by reception id, and removes a given list of
 * them.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IReceptionAssistantSelectedRepository
{
    void Add(ReceptionAssistantSelected item);

    Task<List<ReceptionAssistantSelected>> GetAllByReceptionId(int receptionId);

    void Remove(List<ReceptionAssistantSelected> items);

}
