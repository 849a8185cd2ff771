namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// One reception of a patient's record page, projected from the reception through the mapper.
/// </summary>
public class ReceptionForPatientRecordResponse
{
    public int Id { get; set; }
    public string InsuranceName { get; set; }
    public string ReceptionistName { get; set; }
    public int? CustomId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public string DoctorFullName { get; set; }
    public DateTime? NextVisitDate { get; set; }
    public string NextVisitDateComment { get; set; }
}
