/*
 * Same shape as the add request: a doctor and a non-null array of test ids.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTests;

public class UpdateDoctorMedicalTestDto
{
    [Required]
    public int DoctorId { get; set; }
    [Required]
    public int[] MedicalTestIds { get; set; }
}
