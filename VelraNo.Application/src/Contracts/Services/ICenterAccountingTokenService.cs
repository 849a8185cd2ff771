/*
 * Obtains a JwtToken for the center given in the BaseCenterDto, asynchronously.
 */
using VelraNo.Application.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterAccountingTokenService
    {
        Task<JwtToken> GetTokenAsync(BaseCenterDto baseCenterDto);
    }
}
