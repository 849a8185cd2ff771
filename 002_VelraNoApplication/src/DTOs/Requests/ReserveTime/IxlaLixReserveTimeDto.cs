namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class IxlaLixReserveTimeDto
{
    public string? SecretKey { get; set; }
    public string DoctorNationalCode { get; set; }
    public string PatientNationalCode { get; set; }
}
