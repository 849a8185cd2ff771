/*
 * Saves pending changes and manages an explicit transaction with named savepoints, each method
 * async with an optional cancellation token.
 */
namespace VelraNo.Domain.Repository;

public interface IUnitOfWork
{
    Task SaveChangesAsync(CancellationToken cancellationToken = default);
    
    // Methods for transaction management
    Task BeginTransactionAsync(CancellationToken cancellationToken = default);
    Task CommitTransactionAsync(CancellationToken cancellationToken = default);
    Task RollbackTransactionAsync(CancellationToken cancellationToken = default);
    
    // Methods for savepoints to enable selective rollback
    Task CreateSavepointAsync(string name, CancellationToken cancellationToken = default);
    /// <summary>
    /// Rollback and release refer to a savepoint by the name given to CreateSavepointAsync.
    /// </summary>
    Task RollbackToSavepointAsync(string name, CancellationToken cancellationToken = default);
    Task ReleaseSavepointAsync(string name, CancellationToken cancellationToken = default);
}
