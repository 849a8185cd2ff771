/*
 * Keeps hot key settings as rows keyed by a nullable UserId. The row with a null UserId holds the
 * defaults, and a user's own row is read in preference to it. Both update methods go through
 * SaveAsync, which creates the row on its first save and maps the DTO onto it every time.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.HotKey;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Hot keys: the default ones are the row of no user; a user's own row, once saved, takes their
/// place for that user.
/// </summary>
public class HotKeyService(ApplicationDbContext context, IMapper mapper) : IHotKeyService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;

    public Task UpdateAsync(int userId, HotKeyDto hotKey) => SaveAsync(userId, hotKey);

    public Task UpdateDefaultAsync(HotKeyDto hotKey) => SaveAsync(null, hotKey);

    public async Task<HotKeyDto> GetAsync() => _mapper.Map<HotKeyDto>(await Row(null));

    /// <summary>
    /// A user who has never saved their own row gets the default row instead.
    /// </summary>
    public async Task<HotKeyDto> GetByUserIdAsync(int userId) => _mapper.Map<HotKeyDto>(await Row(userId) ?? await Row(null));

    private Task<HotKey> Row(int? userId) => _context.HotKeys.FirstOrDefaultAsync(x => x.UserId == userId);

    private async Task SaveAsync(int? userId, HotKeyDto hotKey)
    {
        Ensure.ArgumentNotNull(hotKey, nameof(hotKey));
        var row = await Row(userId);
        // On the first save for this user, or for the defaults, a new row is added. Later saves
        // find that row and overwrite it, so this path never adds a second row.
        if (row == null)
            _context.HotKeys.Add(row = new HotKey { UserId = userId });

        _mapper.Map(hotKey, row);
        await _context.SaveChangesAsync();
    }
}
