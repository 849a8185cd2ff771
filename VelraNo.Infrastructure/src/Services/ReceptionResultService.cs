/*
 * Takes the database context and center service by primary constructor; its body declares no
 * members.
 */
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public class ReceptionResultService(
    ApplicationDbContext context,

    ICenterService centerService)
    : IReceptionResultService, IScopedDependency
{
}
