/*
 * Declares an immutable pairing of a service detail id with an ordering number.
 */
using Dapper;
using Microsoft.Data.SqlClient;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Being a positional record, two instances with the same id and order compare equal.
/// </summary>
public record CustomListModel(int ServiceDetailId, int Order);
