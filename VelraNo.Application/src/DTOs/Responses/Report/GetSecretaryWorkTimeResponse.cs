/*
 * Gathers one secretary's work-time report: money totals of their receptions, identity and center
 * labels, work settings, standard and worked days and hours, shift counts, and three lists.
 * SecretaryWork, Receptions and Services start empty, while WorkTimeSetting and WorkedShift stay
 * null until set. Hours are decimal, so fractional hours can be held; days and counts are int.
 */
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
    public long PatientAmount { get; set; }
    public long TotalPaidAmount { get; set; }
    public long InsuranceSharedAmount { get; set; }
    public string WorkTime { get; set; }
    /// <summary>
    /// Id and SecretaryId, and FullName, Name and SecretaryName, are separate properties with no
    /// link between them here, so each must be set on its own.
    /// </summary>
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
    /// <summary>
    /// Text, unlike the integer TotalWorkedDays below.
    /// </summary>
    public string TotalWorkDays { get; set; }
    public int TotalRollCallDays { get; set; }
    public string Name { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    /// <summary>
    /// Of type WorkedShiftCountDto from another namespace, not the nested WorkedShiftModel that
    /// WorkTimeDto uses, so the two cannot be swapped.
    /// </summary>
    public WorkedShiftCountDto WorkedShift { get; set; }
    public List<GetSecretaryWorkTimeReceptionsResponse> Receptions { get; set; } = new();
    public List<GetSecretaryWorkShiftServices> Services { get; set; } = new();

    /// <summary>
    /// Repeats the worked totals of the outer type as a separate carrier, with its own shift model.
    /// </summary>
    public class WorkTimeDto
    {
        public int TotalWorkedDays { get; set; }
        public decimal TotalWorkedHours { get; set; }
        public decimal TotalOvertimeWorkedHours { get; set; }
        public GetSecretaryWorkTimeResponse.WorkedShiftModel WorkedShift { get; set; }
    }

    /// <summary>
    /// Holds shift counts and hours, and NightAmountPerHour as a per-hour amount. Nothing here
    /// multiplies them.
    /// </summary>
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

/// <summary>
/// The receptions a secretary registered for one doctor, and how many of them were revoked.
/// </summary>
public class GetSecretaryWorkTimeReceptionsResponse
{
    public int DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public int ReceptionCount { get; set; }
    public int RevokedReceptionCount { get; set; }
}

/// <summary>
/// How many times one service was done in the receptions a secretary registered.
/// </summary>
public class GetSecretaryWorkShiftServices
{
    public string ServiceName { get; set; }
    public int Count { get; set; }
}
