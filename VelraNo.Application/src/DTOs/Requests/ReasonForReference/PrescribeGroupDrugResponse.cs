namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

/// <summary>
/// The PrescribeGroupDrug's own columns, matched by name.
/// </summary>
public class PrescribeGroupDrugResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? SalamatDrugRepoId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int? PrescribeGroupId { get; set; }
    public int DoctorId { get; set; }
}
