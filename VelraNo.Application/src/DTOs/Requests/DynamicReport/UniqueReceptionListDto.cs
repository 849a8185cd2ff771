namespace VelraNo.Application.DTOs.Requests.DynamicReport;

/// <summary>
/// A reception with its day and patient, for counting patients once per day.
/// </summary>
public class UniqueReceptionListDto
{
    public int ReceptionId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public int PatientId { get; set; }
    public string PatientName { get; set; }
    public string NationalCode { get; set; }
}
