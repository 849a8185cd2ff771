using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
    {
    }
}
