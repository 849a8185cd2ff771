/*
 * Stages reception account documents for insertion. AddRange only marks them Added in the injected
 * context, so nothing is written until that context saves.
 */
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ReceptionAccountDocumentRepository:IReceptionAccountDocumentRepository
{
    private readonly ApplicationDbContext _context;

    public ReceptionAccountDocumentRepository(ApplicationDbContext context)
    {
        _context = context;
    }
    
    
    public void Adds(IEnumerable<ReceptionAccountDocument> items)
    {
        _context.ReceptionAccountDocuments.AddRange(items);
    }

}
