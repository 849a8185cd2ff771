using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ShiftRevenueShareRepository(ApplicationDbContext context) : IShiftRevenueShareRepository
{
    /// <summary>
    /// Tracked. Doctor and assistant ids must match exactly, so a null id matches only rows that
    /// have none. Null when no share matches.
    /// </summary>
    public async Task<ShiftRevenueShare> GetAsync(int? DoctorId, int? AssistantId, int AttendanceId)
    {
        return await context.ShiftRevenueShare
            .FirstOrDefaultAsync(x => x.DoctorId == DoctorId
                                      && x.AssistantId == AssistantId
                                      && x.AttendanceId == AttendanceId);
    }

    public void Add(ShiftRevenueShare shiftRevenueShare)
    {
        context.ShiftRevenueShare.Add(shiftRevenueShare);
    }

    public void AddRang(List<ShiftRevenueShare> shiftRevenueShare)
    {
        context.ShiftRevenueShare.AddRange(shiftRevenueShare);
    }
}
