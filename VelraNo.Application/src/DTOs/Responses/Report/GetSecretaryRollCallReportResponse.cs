using VelraNo.Application.DTOs.Responses.AssitantReserveTime;

namespace VelraNo.Application.DTOs.Responses.Report;

public class GetSecretaryRollCallReportResponse
{
    public List<AssistantReserveTimeDay> Days { get; set; }
    public double? DailyWorkingHours { get; set; }
    public List<GetSecretaryRollCallInfoResponse> SecretaryWork { get; set; } = new();
}

/// <summary>
/// One reception of a secretary's roll call: the patient, the amount, the services and consultations.
/// </summary>
public class GetSecretaryRollCallInfoResponse
{
    public int Count { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan Time { get; set; }
    public int SecretaryId { get; set; }
    public string SecretaryName { get; set; }
    public long Amount { get; set; }
    public string PatientName { get; set; }
    public string Service { get; set; }
    public string Consultation { get; set; }
}
