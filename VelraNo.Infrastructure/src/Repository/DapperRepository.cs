/*
 * Runs raw SQL through Dapper on the connection owned by the scoped EF Core context, rather than
 * opening a separate connection. Parameters are an anonymous or plain object whose properties
 * Dapper binds to named SQL parameters.
 */
using Dapper;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Repository;

public class DapperRepository: IDapperRepository, IScopedDependency
{
    private readonly ApplicationDbContext _context;

    public DapperRepository(ApplicationDbContext context)
    { 
        _context = context;
    }

    public async Task<T?> QueryFirstOrDefaultAsync<T>(string sql, object? parameters = null)
    {
        // Yields default(T) when the query returns no rows. Dapper opens a closed connection for
        // the call and closes it again afterwards.
        return await _context.Database.GetDbConnection().QueryFirstOrDefaultAsync<T>(sql, parameters);
    }

    public async Task<IEnumerable<T>> QueryAsync<T>(string sql, object? parameters = null)
    {
        return await _context.Database.GetDbConnection().QueryAsync<T>(sql, parameters);
    }
}
