/*
 * Exposes the EF Core context's underlying database connection so Dapper queries can run on it.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Persistence.Extensions;

public static class DapperExtensions
{
    public static IDbConnection GetConnection(this DbContext context)
    {
        return context.Database.GetDbConnection();
    }
}
