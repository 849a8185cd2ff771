namespace VelraNo.Application.DTOs.Requests.Patient;

public class UpdatePatientFingerPrintRequestDto
{
    public int PatientId { get; set; }
    public string FingerPrintDataBytes { get; set; }
    public string FingerPrintImageBytes { get; set; }
}
