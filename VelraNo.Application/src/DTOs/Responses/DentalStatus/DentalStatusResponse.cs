/*
 * Carries one dental status record of a patient in a clinic or office, with an optional link to a
 * reception.
 */
namespace VelraNo.Application.DTOs.Responses.DentalStatus;

/// <summary>
/// The DentalStatus's own columns, matched by name, and its patient's name.
/// </summary>
public class DentalStatusResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? ReceptionId { get; set; }
    public int PatientId { get; set; }
    /// <summary>
    /// FirstVisit is a plain flag kept beside the status, tooth type and location.
    /// </summary>
    public bool FirstVisit { get; set; }
    public DentalStatusType Status { get; set; }
    public ToothType ToothType { get; set; }
    public ToothLocation Location { get; set; }
    /// <summary>
    /// A nullable char, so it holds a single character and not a number.
    /// </summary>
    public char? ToothNumber { get; set; }
    public string Comment { get; set; }
    public string PatientFullName { get; set; }
}
