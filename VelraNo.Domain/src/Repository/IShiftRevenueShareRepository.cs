/*
 * Reads one revenue share for an attendance, with optional doctor and assistant ids, and adds
 * shares singly or as a list.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IShiftRevenueShareRepository
{
    Task<ShiftRevenueShare> GetAsync(int? DoctorId, int? AssistantId, int AttendanceId);
    void Add(ShiftRevenueShare shiftRevenueShare);
    void AddRang(List<ShiftRevenueShare> shiftRevenueShare);
}
