using VelraNo.Application.DTOs.Responses.AssitantReserveTime;

namespace VelraNo.Application.DTOs.Responses.Report;

public class GetSecretaryRollCallReportResponse
{
    public List<AssistantReserveTimeDay> Days { get; set; }
    public double? DailyWorkingHours { get; set; }
    public string SecretaryWork { get; set; }
}
