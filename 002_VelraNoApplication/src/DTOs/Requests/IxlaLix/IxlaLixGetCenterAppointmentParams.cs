namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCenterAppointmentParams
{
    public string CenterSecretKey { get; set; }
    public string NationalCodeDoctor { get; set; }
    public string NationalCodePatient { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
