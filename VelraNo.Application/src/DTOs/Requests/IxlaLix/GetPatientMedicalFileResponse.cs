namespace VelraNo.Application.DTOs.Requests.IxlaLix;

/// <summary>
/// One medical file (gallery item) of a patient; File is filled from the file store after the
/// page is read, and stays empty when the store has no file for the id.
/// </summary>
public class GetPatientMedicalFileResponse
{
    public int Id { get; set; }
    public string File { get; set; }
}
