/*
 * Holds the optional filters of a grouped report on the doctor's share of assistants' services:
 * doctor, assistant, room, department, date and time bounds, activation and deletion flags, and a
 * service list.
 */
using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorShareAmountOfAssistantsServicesGroupReportParams
{
    public int? DoctorId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? AssistantId { get; set; }
    public bool? IsActivated { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public bool? IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int? DepartmentId { get; set; }
    /// <summary>
    /// Date bounds come both as DateTime values (From, UpTo) and as strings (FromDate, ToDate), as
    /// two separate pairs of properties.
    /// </summary>
    public string? FromDate { get; set; }
    public string? ToDate { get; set; }
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
    public string ChairAssistants { get; set; }
    public string CimsUsers { get; set; }
    public string PersonnelSalaryType { get; set; }
}
