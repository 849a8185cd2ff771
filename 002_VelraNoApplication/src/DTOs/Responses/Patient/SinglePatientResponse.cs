namespace VelraNo.Application.DTOs.Responses.Patient;

public class SinglePatientResponse
{
    public int Id { get; set; }
    public string NationalCode { get; set; }
    public int CustomId { get; set; }
    public string ArchiveCode { get; set; }
}
