/*
 * Groups the per-service rows of the doctor's share with one Share amount and a description.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetDoctorShareAmountOfAssistantServiceGroupReportResponse
{
    public long Share { get; set; }
    public string Description { get; set; }
    public List<GetDoctorShareAmountOfAssistantServiceGroupReportDetyailResponse> List { get; set; }
}
