/*
 * Loads one Attendance asynchronously by its integer id.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IAttendanceRepository
{
    Task<Attendance> GetByIdAsync(int Id);
}
