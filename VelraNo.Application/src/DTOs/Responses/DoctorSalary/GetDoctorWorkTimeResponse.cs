/*
 * Carries a doctor's work time for a month. It is shaped like the assistant's, with a
 * DoctorWorkedType added and DoctorId in place of AssistantId. The values appear twice: in nested
 * WorkTimeSetting and WorkTime objects and in flat fields, which are stored apart and do not
 * update each other. The nested WorkedShiftModel also holds HolidaysAmountPerHour, which the
 * assistant's model lacks.
 */
using VelraNo.Application.DTOs.Responses.Doctor;

namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

/// <summary>
/// A doctor's work time of a month: how the doctor's work is counted, the standard days and
/// hours and what was worked.
/// </summary>
public class GetDoctorWorkTimeResponse
{
    public int Id { get; set; }
    public string FullName { get; set; }
    public DoctorWorkedTypeDto DoctorWorkedType { get; set; }
    public WorkTimeSettingDto WorkTimeSetting { get; set; }
    public WorkTimeDto WorkTime { get; set; }
    public int StandardWorkDays { get; set; }
    public decimal StandardWorkHours { get; set; }
    public int DoctorId { get; set; }
    public string Name { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    /// <summary>
    /// The flat WorkedShift uses the request-side WorkedShiftCountDto, not the nested
    /// WorkedShiftModel, so the two are filled separately.
    /// </summary>
    public VelraNo.Application.DTOs.Requests.DoctorSalary.WorkedShiftCountDto WorkedShift { get; set; }

    public class WorkTimeDto
    {
        public int TotalWorkedDays { get; set; }
        public decimal TotalWorkedHours { get; set; }
        public decimal TotalOvertimeWorkedHours { get; set; }
        public WorkedShiftModel WorkedShift { get; set; }
    }

    public class WorkedShiftModel
    {
        public int MorningShiftCount { get; set; }
        public int EveningShiftCount { get; set; }
        public int NightShiftCount { get; set; }
        public decimal NightShiftHour { get; set; }
        public decimal HolidayHour { get; set; }
        public decimal NightAmountPerHour { get; set; }
        public decimal HolidaysAmountPerHour { get; set; }
    }
}
