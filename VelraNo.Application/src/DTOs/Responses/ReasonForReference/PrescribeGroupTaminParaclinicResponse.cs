/*
 * Carries one paraclinic entry linked to a prescribe group or reason for reference for a doctor;
 * either repository id may be null.
 */
namespace VelraNo.Application.DTOs.Responses.ReasonForReference;

/// <summary>
/// The PrescribeGroupParaClinic's own columns, matched by name.
/// </summary>
public class PrescribeGroupTaminParaclinicResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int? PrescribeGroupId { get; set; }
    public int? TaminParaClinicRepoId { get; set; }
    public int? SalamatParaClinicRepoId { get; set; }
    public int DoctorId { get; set; }
}
