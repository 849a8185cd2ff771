/*
 * Adds a batch of reception account documents in a single call.
 */
using VelraNo.Domain.Entities.Accounting;

namespace VelraNo.Domain.Repository;

public interface IReceptionAccountDocumentRepository
{
    void Adds(IEnumerable<ReceptionAccountDocument> items);
}
