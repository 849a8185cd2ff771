namespace VelraNo.Application.DTOs.Responses.Patient;

/// <summary>
/// A patient of the center with a fingerprint, as the fingerprint list's query selects it.
/// </summary>
public class GetPatientWithFingerPrintResponse
{
    public int PatientId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public byte[] FingerPrintData { get; set; }
}
