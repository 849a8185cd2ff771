/*
 * Secretary variant, sharing the shift-count type from the DoctorSalary namespace with the other
 * two records.
 */
namespace VelraNo.Application.DTOs.Requests.Salary;

public record SecretaryWorkTimeDto(
    int SecretaryId,
    int TotalWorkedDays,
    decimal TotalWorkedHours,
    decimal TotalOvertimeWorkedHours,
    DoctorSalary.WorkedShiftCountDto WorkedShift
);
