namespace VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;

public class GetWaitingForReportPatientsResponse
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public DateTime? AnswerDate { get; set; }
}
