namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetReceptionDetailsParams
{
    public int CenterId { get; set; }
    public int ReceptionId { get; set; }
    public int PatientId { get; set; }
}
