/*
 * Runs raw SQL with optional parameters and maps either the first row or default, or every row, to
 * T.
 */
namespace VelraNo.Domain.Repository;

public interface IDapperRepository
{
    Task<T> QueryFirstOrDefaultAsync<T>(string sql, object parameters = null);
    Task<IEnumerable<T>> QueryAsync<T>(string sql, object parameters = null);
}
