/*
 * Carries a patient's tooth status, with an optional reception, a first-visit flag and a comment.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DentalStatus;
public class AddDentalStatusDto
{
    public int? ReceptionId { get; set; }
    public int PatientId { get; set; }
    public bool FirstVisit { get; set; }

    [Range(1, 6)]
    public DentalStatusType Status { get; set; }
    [Range(1, 3)]
    public ToothType ToothType { get; set; }
    [Range(1, 7)]
    public ToothLocation Location { get; set; }
    /// <summary>
    /// Typed as char rather than int, and it has no range check.
    /// </summary>
    public char? ToothNumber { get; set; }
    [MaxLength(700)]
    public string? Comment { get; set; }
}
