/*
 * Hot key contract: read and update per userId, plus UpdateDefaultAsync and a GetAsync that takes
 * no user.
 */
using VelraNo.Application.DTOs.Requests.HotKey;

namespace VelraNo.Application.Contracts.Services;

public interface IHotKeyService
{
    Task UpdateAsync(int userId, HotKeyDto hotKey);
    Task UpdateDefaultAsync(HotKeyDto hotKey);
    Task<HotKeyDto> GetAsync();
    Task<HotKeyDto> GetByUserIdAsync( int userId );
}
