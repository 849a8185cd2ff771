namespace VelraNo.Application.DTOs.Responses.Patient;

public class SinglePatientResponse
{
    public int CustomId { get; set; }
    public string ArchiveCode { get; set; }
}
