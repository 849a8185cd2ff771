/*
 * Handles persistence for done services. It adds single items or batches, removes lists, and loads
 * done services by reception, attendance or id. It also returns a done service's department, shift
 * time or reception service models. UpdateDoneServiceUserShareAsync writes the share split for one
 * done service.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IDoneServiceRepository
{
    void Add(DoneService doneService);
    void Add(IEnumerable<DoneService> doneService);
    void Remove(List<DoneService> items);

    Task<List<DoneService>> GetDoctorDoneServicesByReceptionIdAsync(int receptionId, BaseCenterDto baseCenterDto);

    Task<List<DoneService>> GetOldServices(int receptionId);

    Task<DoneService> GetWithReception(int id);

    Task<Department> GetDepartmentAsync(int doneServiceId);
    Task<List<ReceptionServiceModel>> GetByReceptionId(int receptionId);
    Task<ShiftTime> GetShiftTimeAsync(int doneServiceId);

    Task<List<DoneService>> GetByAttendanceIdAsync(int attendanceId);
    /// <summary>
    /// doctorId and assistantId are both nullable, so the share can be recorded against either
    /// provider. Amounts are long values and the percent is a decimal.
    /// </summary>
    Task UpdateDoneServiceUserShareAsync(int doneServiceId, int? doctorId, int? assistantId, long userShareAmount, long centerShareAmount, decimal userPercent);
    /// <summary>
    /// The reception's done services whose test is a differential one.
    /// </summary>
    Task<List<DoneService>> AnyDifferentialResultAsync(int receptionId);
}
