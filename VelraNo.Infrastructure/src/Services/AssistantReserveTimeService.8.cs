using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
}
