/*
 * Immutable record of one assistant's worked days, worked and overtime hours, and shift counts.
 */
namespace VelraNo.Application.DTOs.Requests.Salary;

public record AssistantWorkTimeDto(
    int AssistantId,
    int TotalWorkedDays,
    decimal TotalWorkedHours,
    decimal TotalOvertimeWorkedHours,
    DoctorSalary.WorkedShiftCountDto WorkedShift
);
