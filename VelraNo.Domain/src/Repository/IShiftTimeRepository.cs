/*
 * Loads a shift time by id, returning null when none is found.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IShiftTimeRepository
{
    Task<ShiftTime?> GetByIdAsync(int Id);
}
