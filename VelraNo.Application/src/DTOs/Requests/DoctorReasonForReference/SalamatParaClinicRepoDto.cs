/*
 * Paraclinic service entry tied to a doctor and a reason for reference; Name and NationalNumber
 * are required, and empty or whitespace strings fail too.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

public class SalamatParaClinicRepoDto
{
    public int? Id { get; set; }
    [Required]
    public string Name { get; set; }
    [Required]
    public string NationalNumber { get; set; }
    /// <summary>
    /// At most 100 characters when given.
    /// </summary>
    [MaxLength(100)]
    public string? LoincCode { get; set; }
    public string? TypeName { get; set; }
    public string ServiceType { get; set; }
    /// <summary>
    /// Nullable, so an omitted count stays null rather than 0.
    /// </summary>
    public int? Count { get; set; }
    public string Description { get; set; }
    public int? DoctorId { get; set; }
    public int? ReasonForReferenceId { get; set; }
}
