using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

/// <summary>
/// Works on the scope's ApplicationDbContext, the same instance the repositories and services of
/// the scope use, so their changes are saved and committed together. The transaction and its
/// savepoints are the context's current database transaction.
/// </summary>
public class UnitOfWork(ApplicationDbContext context) : IUnitOfWork
{
    public async Task SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        await context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Throws when the context already has a transaction open.
    /// </summary>
    public async Task BeginTransactionAsync(CancellationToken cancellationToken = default)
    {
        await context.Database.BeginTransactionAsync(cancellationToken);
    }

    /// <summary>
    /// Commits only what was saved; changes still pending in the context are not saved here.
    /// </summary>
    public async Task CommitTransactionAsync(CancellationToken cancellationToken = default)
    {
        await context.Database.CommitTransactionAsync(cancellationToken);
    }

    public async Task RollbackTransactionAsync(CancellationToken cancellationToken = default)
    {
        await context.Database.RollbackTransactionAsync(cancellationToken);
    }

    public async Task CreateSavepointAsync(string name, CancellationToken cancellationToken = default)
    {
        await context.Database.CurrentTransaction.CreateSavepointAsync(name, cancellationToken);
    }

    public async Task RollbackToSavepointAsync(string name, CancellationToken cancellationToken = default)
    {
        await context.Database.CurrentTransaction.RollbackToSavepointAsync(name, cancellationToken);
    }

    public async Task ReleaseSavepointAsync(string name, CancellationToken cancellationToken = default)
    {
        await context.Database.CurrentTransaction.ReleaseSavepointAsync(name, cancellationToken);
    }
}
