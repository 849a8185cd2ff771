/*
 * Paraclinic service entry with service and group codes, tied to a doctor and a reason for
 * reference; SrvName and WsSrvCode are required.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

public class TaminParaClinicRepoDto
{
    public int? Id { get; set; }
    public string SrvId { get; set; }
    public string? SrvType { get; set; }
    [Required]
    public string SrvName { get; set; }
    public string DoseCode { get; set; }
    public string? ParGrpCode { get; set; }
    public string ParGrpDesc { get; set; }
    public string? ParGrpRem { get; set; }
    public string? GsrvCode { get; set; }
    public string? DentalServiceType { get; set; }
    /// <summary>
    /// Though declared nullable, Required still rejects null, empty and whitespace values.
    /// </summary>
    [Required]
    public string? WsSrvCode { get; set; }
    public string? SrvCodeComplete { get; set; }
    /// <summary>
    /// Nullable, so an omitted count stays null rather than 0.
    /// </summary>
    public int? Count { get; set; }

    public int? DoctorId { get; set; }
    public int? ReasonForReferenceId { get; set; }
}
