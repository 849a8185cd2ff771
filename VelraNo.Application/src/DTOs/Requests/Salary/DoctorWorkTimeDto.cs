/*
 * Same shape as the assistant record, keyed by doctor id; hours are decimal so fractional hours
 * survive.
 */
namespace VelraNo.Application.DTOs.Requests.Salary;

public record DoctorWorkTimeDto(
    int DoctorId,
    int TotalWorkedDays,
    decimal TotalWorkedHours,
    decimal TotalOvertimeWorkedHours,
    DoctorSalary.WorkedShiftCountDto WorkedShift
);
