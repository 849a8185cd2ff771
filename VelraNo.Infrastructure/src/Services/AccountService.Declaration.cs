using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using System.Security.Principal;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Registered as a scoped dependency through the IScopedDependency marker; declares no members of
/// its own.
/// </summary>
public partial class AccountService : IAccountService, IScopedDependency
{
}
