/*
 * Stores and reads per-user UI preferences as two string fields through the injected EF Core
 * context. UpdateAsync turns the DTO values into strings and skips blank input. It then either
 * inserts a new row or overwrites the loaded one, and saves. GetAsync reads without tracking and
 * maps the row, or its absence, to a response.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.UiSetting;
using VelraNo.Application.DTOs.Responses.UiSetting;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Per-user UI preferences, at most one row looked up per UserId.
/// </summary>
public class UiSettingService : IUiSettingService, IScopedDependency
{
    private readonly ApplicationDbContext _context;

    public UiSettingService(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task UpdateAsync(UpdateUiSettingDto updateUiSettingDto)
    {
        Ensure.ArgumentNotNull(updateUiSettingDto, nameof(updateUiSettingDto));
        var browserAppearanceSetting = updateUiSettingDto.BrowserAppearanceSetting?.ToString();
        var quickAccessLinks = updateUiSettingDto.QuickAccessLinks?.ToString();
        // When both values are null or whitespace, nothing is written, so an existing row keeps
        // its old values.
        if (
            string.IsNullOrWhiteSpace(browserAppearanceSetting)
            && string.IsNullOrWhiteSpace(quickAccessLinks)
        )
            return;

        // The row is loaded tracked, so the edits in the else branch are saved by SaveChangesAsync
        // without an explicit Update call.
        var uiSetting = await _context.UiSettings.FirstOrDefaultAsync(x =>
            x.UserId == updateUiSettingDto.UserId
        );
        if (uiSetting == null)
        {
            uiSetting = new UiSetting
            {
                UserId = updateUiSettingDto.UserId,
                BrowserAppearanceSetting = !string.IsNullOrWhiteSpace(browserAppearanceSetting)
                    ? browserAppearanceSetting
                    : null,
                QuickAccessLinks = !string.IsNullOrWhiteSpace(quickAccessLinks)
                    ? quickAccessLinks
                    : null,
            };

            await _context.UiSettings.AddAsync(uiSetting);
        }
        else
        {
            // Both fields are replaced together: sending only QuickAccessLinks sets a stored
            // BrowserAppearanceSetting to null.
            uiSetting.BrowserAppearanceSetting = !string.IsNullOrWhiteSpace(
                browserAppearanceSetting
            )
                ? browserAppearanceSetting
                : null;
            uiSetting.QuickAccessLinks = !string.IsNullOrWhiteSpace(quickAccessLinks)
                ? quickAccessLinks
                : null;
        }
        await _context.SaveChangesAsync();
    }

    public async Task<GetUiSettingResponse> GetAsync(int userId)
    {
        var uiSetting = await _context
            .UiSettings.AsNoTracking()
            .FirstOrDefaultAsync(x => x.UserId == userId);

        // With no row for the user, both response fields are null.
        return new GetUiSettingResponse { BrowserAppearanceSetting = uiSetting?.BrowserAppearanceSetting, QuickAccessLinks = uiSetting?.QuickAccessLinks };
    }
}
