using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Responses.Report;

public class GetSecretaryWorkTimeResponse
{
    public long ServiceCost { get; set; }
    public long VisitsCost { get; set; }
    public int NewPatientRegisteredCount { get; set; }
    public long CenterDiscountAmount { get; set; }
    public long DoctorDiscountAmount { get; set; }
    public int PatientAmount { get; set; }
    public long TotalPaidAmount { get; set; }
    public long InsuranceSharedAmount { get; set; }
    public DateTime WorkTime { get; set; }
    public int Id { get; set; }
    public string FullName { get; set; }
    public VelraNo.Application.DTOs.Responses.Doctor.WorkTimeSettingDto WorkTimeSetting { get; set; }
    public int StandardWorkDays { get; set; }
    public decimal StandardWorkHours { get; set; }
    public List<GetSecretaryWorkTimeInfoResponse> SecretaryWork { get; set; } = new();
    public string CenterCode { get; set; }
    public string CenterTitle { get; set; }
    public int SecretaryId { get; set; }
    public string SecretaryName { get; set; }
    public string TotalWorkDays { get; set; }
    public int TotalRollCallDays { get; set; }
    public string Name { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    public WorkedShiftCountDto WorkedShift { get; set; }

    public class WorkTimeDto
    {
        public int TotalWorkedDays { get; set; }
        public decimal TotalWorkedHours { get; set; }
        public decimal TotalOvertimeWorkedHours { get; set; }
        public GetSecretaryWorkTimeResponse.WorkedShiftModel WorkedShift { get; set; }
    }

    public class WorkedShiftModel
    {
        public int MorningShiftCount { get; set; }
        public int EveningShiftCount { get; set; }
        public int NightShiftCount { get; set; }
        public decimal NightShiftHour { get; set; }
        public decimal HolidayHour { get; set; }
        public decimal NightAmountPerHour { get; set; }
    }
}

/// <summary>
/// One reception a secretary made: when, and by whom.
/// </summary>
public class GetSecretaryWorkTimeInfoResponse
{
    public int Count { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan Time { get; set; }
    public int SecretaryId { get; set; }
    public string SecretaryName { get; set; }
}
