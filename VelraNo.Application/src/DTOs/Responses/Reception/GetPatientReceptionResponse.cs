namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// One reception of a patient in the patient's list.
/// </summary>
public class GetPatientReceptionResponse
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public string UniqueId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public string DoctorFullName { get; set; }
    public string DepartmentName { get; set; }
    public long PayAble { get; set; }
    public long Paid { get; set; }
}
