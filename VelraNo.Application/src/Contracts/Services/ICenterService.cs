using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterService
    {
        /// <summary>
        /// Returns a BaseCenterDto, the type the other members take as input.
        /// </summary>
        BaseCenterDto GetCenterId();
        string CreateCenterTokenAsync(BaseCenterDto centerInfo);
        Task ToggleAsync(BaseCenterDto request);
        Task<string> GetCenterName(BaseCenterDto centerInfo);
        /// <summary>
        /// The ids of the users who hold a role in the request's center, each once.
        /// </summary>
        IQueryable<int> GetCenterUsers();
    }
}
