/*
 * Loads one Attendance by id, returning null when none matches.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class AttendanceRepository(ApplicationDbContext context) : IAttendanceRepository, IScopedDependency
{
    /// <summary>
    /// The query is tracked, so edits to the returned entity are saved by a later SaveChanges on
    /// the same context.
    /// </summary>
    public async Task<Attendance> GetByIdAsync(int Id)
    {
        return await context.Attendances.FirstOrDefaultAsync(x => x.Id == Id);
    }
}
