using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.Services
{
    public partial class UserService : IUserService, IScopedDependency
    {
    }
}
