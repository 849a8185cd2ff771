namespace VelraNo.Application.DTOs.Responses.Patient;

/// <summary>
/// One patient of the current center as the search query reads it, with the center link's
/// deleted flag, before it is mapped to a list or export row.
/// </summary>
public class PatientDbSelect
{
    public bool IsDelete { get; set; }
    public global::VelraNo.Domain.Entities.Patient Patient { get; set; }
}
