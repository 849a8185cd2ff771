/*
 * Queries users through the injected EF Core context to confirm that an id belongs to an assistant
 * and to list at most five assistants of one clinic and office for reception lookup.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class UserRepository : IUserRepository
{
    private readonly ApplicationDbContext _context;

    public UserRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<bool> IsAssistantExist(int assistantId)
    {
        // Both sides are cast to int, so the user type is compared by its numeric value;
        // AsNoTracking keeps the check out of the change tracker.
        return await _context.Users.AsNoTracking().AnyAsync(x => x.Id == assistantId && x.UserTypes.Any(a => (int)a.UserTypeId == (int)AppUserType.Assistant));
    }

    public async Task<List<GetReceptionProviderModel>> GetAssistantsAsync(string query, BaseCenterDto centerInfo)
    {
        // Candidates need at least one non-deleted department link in the given clinic and office.
        var users = _context.Users.Where(x => x.AssistantDepartments.Any(d => d.Department.ClinicId == centerInfo.ClinicId
            && d.Department.OfficeId == centerInfo.OfficeId && !d.IsDelete))!;

        // A blank query keeps all candidates; otherwise names match by substring and the custom id
        // only by exact text, so "12" matches id 12 but not 120.
        if (!string.IsNullOrWhiteSpace(query))
            users = users.Where(x => x.FirstName.Contains(query)
                            || x.LastName.Contains(query)
                            || (x.CustomAssistantIds.Any(c => c.ClinicId == centerInfo.ClinicId
                                                          && c.OfficeId == centerInfo.OfficeId
                                                          && c.CustomId.ToString() == query)));

        // Ordering by Id before Take(5) keeps the same five rows coming back for the same data.
        var result = await users.OrderBy(x => x.Id).Select(x =>
            new GetReceptionProviderModel(x.Id,
                x.CustomAssistantIds.FirstOrDefault(c => c.ClinicId == centerInfo.ClinicId
                                                      && c.OfficeId == centerInfo.OfficeId)!.CustomId,
                x.FirstName + " " + x.LastName, 'a')).Take(5).ToListAsync();

        return result;
    }
}
