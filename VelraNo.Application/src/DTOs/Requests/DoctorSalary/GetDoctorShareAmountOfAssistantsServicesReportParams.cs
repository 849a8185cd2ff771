/*
 * Required date range and doctor, an optional activation filter, a reception type and the page,
 * for the doctor's share of assistants' services report.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorShareAmountOfAssistantsServicesReportParams
{
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public bool? IsActivated { get; set; }
    public string ReceptionType { get; set; }
    public int DoctorId { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
}
