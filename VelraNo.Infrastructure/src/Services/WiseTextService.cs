/*
 * Manages stored wise-text entries: admin-only create, update, soft-delete toggle and hard delete,
 * plus reads of all entries, one entry or a random one. Every write first checks through
 * ValidateUser that the current request's user has the Admin user type. It then saves and clears
 * the shared cache key, so the next GetAsync reloads from the database. GetAsync serves the full
 * list from the cache when present, while GetById and GetRandomAsync query the database each time.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.WiseText;
using VelraNo.Application.DTOs.Responses.WiseText;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public class WiseTextService : IWiseTextService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IHttpContextAccessor _contextAccessor;
    private readonly ICacheService _cacheService;

    /// <summary>
    /// One key holds the complete list returned by GetAsync, including entries flagged IsDelete.
    /// </summary>
    private const string CacheKey = "WiseText";

    public WiseTextService(
        ApplicationDbContext context,
        IHttpContextAccessor contextAccessor,
        ICacheService cacheService)
    {
        _context = context;
        _contextAccessor = contextAccessor;
        _cacheService = cacheService;
    }

    public async Task<WiseText> AddAsync(AddWiseTextDto addWiseTextDto)
    {
        Ensure.ArgumentNotNull(addWiseTextDto, nameof(addWiseTextDto));
        // The null check runs first, so a null DTO throws before any database access or permission
        // lookup.
        await ValidateUser();
        var data = new WiseText
        {
            Text = addWiseTextDto.Text
        };

        await _context.AddAsync(data);

        await _context.SaveChangesAsync();
        // Cleared only after SaveChangesAsync returns; if the save throws, the cached list is left
        // unchanged.
        _cacheService.Clear(CacheKey);
        return data;
    }

    public async Task UpdateAsync(UpdateWiseTextDto updateWiseTextDto)
    {
        Ensure.ArgumentNotNull(updateWiseTextDto, nameof(updateWiseTextDto));
        
        await ValidateUser();

        // FindAsync looks among entities the context already tracks before querying the database.
        var data = await _context.WiseTexts.FindAsync(updateWiseTextDto.Id);
        
        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        data.Text = updateWiseTextDto.Text;
        
        await _context.SaveChangesAsync();
        _cacheService.Clear(CacheKey);
    }

    public async Task<IEnumerable<GetWiseTextResponse>> GetAsync()
    {
        if (_cacheService.TryGetValue(CacheKey, out IEnumerable<GetWiseTextResponse> response))
        {
            return response;
        }

        // No IsDelete filter is applied, so soft-deleted entries are cached and returned with the
        // flag set for callers to handle.
        response = await _context.WiseTexts.Select(x => new GetWiseTextResponse
        {
            Id = x.Id,
            Text = x.Text,
            CreateDate = x.CreateDate,
            IsDelete = x.IsDelete
        }).ToListAsync();

        _cacheService.Set(CacheKey, response, 480);

        return response;
    }

    public async Task<GetWiseTextResponse> GetById(int id)
    {
        var data = await _context.WiseTexts.FindAsync(id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        var response = new GetWiseTextResponse
        {
            Id = data.Id,
            Text = data.Text,
            CreateDate = data.CreateDate,
            IsDelete = data.IsDelete
        };

        return response;
    }

    public async Task<GetWiseTextResponse?> GetRandomAsync()
    {
        // With providers that translate Guid.NewGuid, the database sorts rows by a fresh random
        // value, so each call can pick a different entry. Soft-deleted entries are not excluded.
        var response = _context.WiseTexts.OrderBy(r => Guid.NewGuid()).Select(x => new GetWiseTextResponse
        {
            Id = x.Id,
            Text = x.Text,
            CreateDate = x.CreateDate,
            IsDelete = x.IsDelete
        });

        // Returns null when the table has no rows.
        return await response.FirstOrDefaultAsync();
    }

    public async Task ToggleAsync(int id)
    {
        await ValidateUser();

        var data = await _context.WiseTexts.FindAsync(id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Each call flips the flag: the first call marks the entry deleted and a second call
        // restores it. The row stays in the table, unlike DeleteAsync.
        data.IsDelete = !data.IsDelete;

        await _context.SaveChangesAsync();
        _cacheService.Clear(CacheKey);
    }

    private async Task ValidateUser()
    {
        // The user id comes from the current request's identity. The check passes only if a
        // UserType row links that user to AppUserType.Admin.
        var userId = _contextAccessor.HttpContext.User.Identity.GetUserId();

        var userType = await _context.UserType
            .AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.Admin);

        if (!userType)
        {
            // A missing permission is reported with the same exception type as a missing entry.
            throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
        }
    }

    public async Task DeleteAsync(int id)
    {
        await ValidateUser();

        var data = await _context.WiseTexts.FindAsync(id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Removes the row permanently. ToggleAsync should be used to keep it recoverable.
        _context.WiseTexts.Remove(data);

        await _context.SaveChangesAsync();
        _cacheService.Clear(CacheKey);
    }
}
