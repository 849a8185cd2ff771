using VelraNo.Application.Contracts.Services;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService, Application.Contracts.Services.Common.IScopedDependency
{
}
