/*
 * Groups the month's work times by staff kind, each list with its own row type.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

public class GetWorkTimesResponse
{
    public List<GetDoctorWorkTimeResponse> Doctors { get; set; }
    public List<GetAssistantWorkTimeResponse> Assistants { get; set; }
    public List<VelraNo.Application.DTOs.Responses.Report.GetSecretaryWorkTimeResponse> Secretaries { get; set; }
}
