using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Salaries;

/// <summary>
/// The amount a doctor earns for one shift type on one day (DoctorSalarySettingService.CalculateShiftSalaryAmount).
/// </summary>
public class DoctorShiftSalaryResponsePerDay
{
    public ShiftType ShiftType { get; set; }
    public long Amount { get; set; }
}
