/*
 * Reads supplementary insurance records for select lists and existence checks. One method lists
 * every insurance. Another keeps only insurances with an active, undeleted contract, limited by
 * FilterCenter using the value from the center service, then optionally narrows by title and id.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class SupplementaryInsuranceService : ISupplementaryInsuranceService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;

    public SupplementaryInsuranceService(ApplicationDbContext context, ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetAsync()
    {
        // Applies no filter, so insurances without any contract are listed too.
        return await _context.SupplementaryInsurances.Select(x => new SelectListResponseDto
        {
            Id = x.Id,
            Title = x.Title
        }).ToListAsync();
    }

    public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? id = null)
    {
        var centerInfo = _centerService.GetCenterId();

        // Loads the ids into memory first; Distinct keeps each insurance id once even when it has
        // several contracts.
        var supplementInsuranceIds = await _context.SupplementaryInsuranceContracts.FilterCenter(centerInfo).Where(x => x.IsDelete == false && x.IsActive == true).Select(x => x.SupplementaryInsuranceId).Distinct().ToListAsync();

        var query = _context.SupplementaryInsurances.Where(x=>supplementInsuranceIds.Contains(x.Id)).AsNoTracking();
        
        // A null or empty name skips the title filter, so no name means no narrowing.
        if (!string.IsNullOrEmpty(name))
            query = query.Where(x => x.Title.Contains(name));
        
        // When both name and id are given, a row must match both.
        if (id != null)
            query = query.Where(x => x.Id == id);

        return await query.Select(x => new SelectListItemDto
        {
            Id = x.Id,
            Title = x.Title,
        }).ToListAsync();
    }

    public async Task<bool> IsExistAsync(int supplementInsuranceId)
    {
        return await _context.SupplementaryInsurances.AsNoTracking().AnyAsync(x => x.Id == supplementInsuranceId);
    }
}
