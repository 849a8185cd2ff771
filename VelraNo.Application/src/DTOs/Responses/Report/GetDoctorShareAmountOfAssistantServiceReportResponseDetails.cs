namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One done service of an assistant with the doctor's share of it; the dates are Persian text.
/// </summary>
public class GetDoctorShareAmountOfAssistantServiceReportResponseDetails
{
    public int AssistantDoctorId { get; set; }
    public string ReceptionType { get; set; }
    public int ReceptionId { get; set; }
    public int ReceptionNumber { get; set; }
    public string ReceptionDate { get; set; }
    public int ServiceId { get; set; }
    public string ServiceName { get; set; }
    public long ServicePrice { get; set; }
    public string AssistantDoctorName { get; set; }
    public string DoctorName { get; set; }
    public long? CenterFee { get; set; }
    public long? DoctorShareAmount { get; set; }
    public string DoctorShareAmountDescription { get; set; }
    public string CreatedBy { get; set; }
    public int? CreatedById { get; set; }
    public string CreatedDateTime { get; set; }
    public bool IsActivated { get; set; }
}
