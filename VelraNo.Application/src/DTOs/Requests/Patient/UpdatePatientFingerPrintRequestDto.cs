/*
 * A patient's fingerprint as two raw byte arrays: the data and the image.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class UpdatePatientFingerPrintRequestDto
{
    public int PatientId { get; set; }
    public byte[] FingerPrintDataBytes { get; set; }
    public byte[] FingerPrintImageBytes { get; set; }
}
