namespace VelraNo.Application.DTOs.Requests.Laboratory;

/// <summary>
/// Column header of a printed work-list page: one reception and its patient.
/// </summary>
public class PatientInfo
{
    public int ReceptionId { get; set; }
    public int ReceptionCustomId { get; set; }
    public string FullName { get; set; }
    public string Age { get; set; }
    public DateTime ReceptionDate { get; set; }
}
